/*
 * Protobuf query parameters holding Phone, Email and SnType as fields 1 to 3, the same layout
 * SnMessageQueryParamsTM starts with.
 */
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class SnQueryParamsTM
    {
        [ProtoMember(1)]
        public virtual string Phone { get; set; }

        [ProtoMember(2)]
        public virtual string Email { get; set; }

        [ProtoMember(3)]
        public virtual string SnType { get; set; }
    }
}
