/*
 * Protobuf contract for a post's privacy setting, read through FacebookPost.privacy; all six
 * fields, including allow and deny, are plain strings rather than lists.
 */
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class Privacy
    {
        [ProtoMember(1)]
        public virtual string description { get; set; }

        [ProtoMember(2)]
        public virtual string value { get; set; }

        [ProtoMember(3)]
        public virtual string friends { get; set; }

        [ProtoMember(4)]
        public virtual string networks { get; set; }

        [ProtoMember(5)]
        public virtual string allow { get; set; }

        [ProtoMember(6)]
        public virtual string deny { get; set; }
    }
}
