/*
 * Protobuf parameters for a message query. Phone, Email and SnType use the same numbers 1 to 3 as
 * SnQueryParamsTM, and Message text and a Recipient follow as 4 and 5.
 */
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class SnMessageQueryParamsTM
    {
        [ProtoMember(1)]
        public virtual string Phone { get; set; }

        [ProtoMember(2)]
        public virtual string Email { get; set; }

        [ProtoMember(3)]
        public virtual string SnType { get; set; }

        [ProtoMember(4)]
        public virtual string Message { get; set; }

        [ProtoMember(5)]
        public virtual string Recipient { get; set; }
    }
}
