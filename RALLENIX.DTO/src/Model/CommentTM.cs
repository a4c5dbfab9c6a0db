/*
 * Protobuf contract for one comment: its id, an AnyUser author, the text, an optional creation
 * time, a commenter photo, a like count and a UserLike flag.
 */
using System;
using System.Linq;
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class CommentTM
    {
        [ProtoMember(1)]
        public virtual String id { get; set; }

        [ProtoMember(2)]
        public virtual AnyUser from { get; set; }

        [ProtoMember(3)]
        public virtual String Message { get; set; }

        /// <summary>
        /// Nullable, so a comment without a time stays null rather than reading as
        /// DateTime.MinValue.
        /// </summary>
        [ProtoMember(4)]
        public virtual DateTime? created_time { get; set; }

        [ProtoMember(5)]
        public virtual String CommentatorPhoto { get; set; }

        [ProtoMember(6)]
        public virtual int CountLikes { get; set; }

        [ProtoMember(7)]
        public virtual Boolean UserLike { get; set; }
    }
}
