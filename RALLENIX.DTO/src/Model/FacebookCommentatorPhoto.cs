/*
 * Protobuf contract for a photo, holding a silhouette flag and a url string.
 */
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class FacebookCommentatorPhoto
    {
        [ProtoMember(1)]
        public virtual bool is_silhouette { get; set; }

        [ProtoMember(2)]
        public virtual string url { get; set; }
    }
}
