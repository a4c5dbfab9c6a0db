/*
 * Protobuf contract holding the after and before cursor strings that Paging wraps.
 */
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class Cursors
    {
        [ProtoMember(1)]
        public virtual string after { get; set; }

        [ProtoMember(2)]
        public virtual string before { get; set; }
    }
}
