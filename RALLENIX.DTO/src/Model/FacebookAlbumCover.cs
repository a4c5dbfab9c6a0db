/*
 * Protobuf contract for an album cover, holding source, creation time and id strings under tags 1
 * to 3.
 */
#region

using ProtoBuf;

#endregion

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class FacebookAlbumCover
    {
        [ProtoMember(1)]
        public string Source { get; set; }

        [ProtoMember(2)]
        public string Created_Time { get; set; }

        [ProtoMember(3)]
        public string Id { get; set; }
    }
}
