/*
 * Protobuf contract for a friend request between two AnyUser values, with its creation time and
 * unread marker both kept as strings.
 */
using System.Linq;
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class FacebookFriendRequest
    {
        [ProtoMember(1)]
        public virtual AnyUser from { get; set; }

        [ProtoMember(2)]
        public virtual AnyUser to { get; set; }

        [ProtoMember(3)]
        public virtual string created_time { get; set; }

        [ProtoMember(4)]
        public virtual string unread { get; set; }
    }
}
