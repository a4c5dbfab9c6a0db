/*
 * Protobuf contract for one message or comment; Comments.data and FacebookPhoto.CommentsList hold
 * these.
 */
using System;
using System.Linq;
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    /// <summary>
    ///     Facebook dao message body
    /// </summary>
    [ProtoContract]
    public class FacebookMessageBody
    {
        [ProtoMember(1)]
        public virtual string id { get; set; }

        [ProtoMember(2)]
        public virtual AnyUser from { get; set; }

        [ProtoMember(3)]
        public virtual string Message { get; set; }

        /// <summary>
        /// Unlike most time fields in these contracts, this is a nullable DateTime, so a missing
        /// time stays null.
        /// </summary>
        [ProtoMember(4)]
        public virtual DateTime? created_time { get; set; }

        [ProtoMember(5)]
        public virtual string CommentatorPhoto { get; set; }

        [ProtoMember(6)]
        public int like_count { get; set; }

        [ProtoMember(7)]
        public bool user_likes { get; set; }
    }
}
