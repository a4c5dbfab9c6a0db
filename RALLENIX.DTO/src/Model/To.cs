/*
 * Protobuf contract wrapping the AnyUser recipients of a FacebookDialog.
 */
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class To
    {
        [ProtoMember(1)]
        public virtual AnyUser[ ] data { get; set; }
    }
}
