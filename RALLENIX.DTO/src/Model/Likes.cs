/*
 * Protobuf contract for a page of liking users, with paging.
 */
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class Likes
    {
        [ProtoMember(1)]
        public virtual AnyUser[ ] data { get; set; }

        [ProtoMember(2)]
        public virtual Paging paging { get; set; }

        /// <summary>
        /// This property and CountLikes have no ProtoMember, so protobuf-net skips both.
        /// </summary>
        public virtual string created_time { get; set; }

        public virtual int CountLikes { get; set; }
    }
}
