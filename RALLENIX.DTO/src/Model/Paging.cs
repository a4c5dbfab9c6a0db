/*
 * Protobuf contract that wraps the Cursors used to page lists.
 */
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class Paging
    {
        [ProtoMember(1)]
        public virtual Cursors cursors { get; set; }
    }
}
