/*
 * Protobuf contract for a conversation: id, recipients in To, update time, and the messages as
 * Comments. The unread and unseen values are kept as strings rather than numbers or flags.
 */
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class FacebookDialog
    {
        [ProtoMember(1)]
        public virtual string id { get; set; }

        [ProtoMember(2)]
        public virtual To to { get; set; }

        [ProtoMember(3)]
        public virtual string updated_time { get; set; }

        [ProtoMember(4)]
        public virtual string unread { get; set; }

        [ProtoMember(5)]
        public virtual string unseen { get; set; }

        [ProtoMember(6)]
        public virtual Comments comments { get; set; }
    }
}
