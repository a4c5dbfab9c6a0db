/*
 * Protobuf contract for a photo, with fields numbered 1 to 20. Likes and comments appear twice: as
 * Likes and Comments wrappers with paging, and as flat LikesList and CommentsList lists. Each form
 * has its own tag, so both forms travel when both are set.
 */
#region

using System.Collections.Generic;
using ProtoBuf;

#endregion

namespace RALLENIX.DTO.Model
{
    /// <summary>
    ///     Facebook dao class for photo
    /// </summary>
    [ProtoContract]
    public class FacebookPhoto
    {
        [ProtoMember(1)]
        public string PId { get; set; }

        [ProtoMember(2)]
        public int AId { get; set; }

        [ProtoMember(3)]
        public int OwnerID { get; set; }

        [ProtoMember(4)]
        public string Src { get; set; }

        [ProtoMember(5)]
        public string SrcBig { get; set; }

        [ProtoMember(6)]
        public string SrcSmall { get; set; }

        [ProtoMember(7)]
        public int Width { get; set; }

        [ProtoMember(8)]
        public int Height { get; set; }

        [ProtoMember(9)]
        public string Text { get; set; }

        /// <summary>
        /// Created is an int, unlike the string time fields used elsewhere.
        /// </summary>
        [ProtoMember(10)]
        public int Created { get; set; }

        [ProtoMember(11)]
        public string Access_key { get; set; }

        [ProtoMember(12)]
        public string Picture { get; set; }

        [ProtoMember(13)]
        public string Source { get; set; }

        [ProtoMember(14)]
        public virtual FacebookUser From { get; set; }

        [ProtoMember(15)]
        public virtual Likes Likes { get; set; }

        [ProtoMember(16)]
        public virtual Comments Comments { get; set; }

        /// <summary>
        /// protobuf-net writes no element for an empty list, so an empty LikesList or CommentsList
        /// comes back null after a round trip and must be checked for null.
        /// </summary>
        [ProtoMember(17)]
        public virtual List<UserProfileTM> LikesList { get; set; }

        [ProtoMember(18)]
        public virtual List<FacebookMessageBody> CommentsList { get; set; }

        [ProtoMember(19)]
        public virtual string Id { get; set; }

        [ProtoMember(20)]
        public virtual bool IsLiked { get; set; }
    }
}
