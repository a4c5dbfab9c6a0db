/*
 * Protobuf contract for a page of FacebookMessageBody entries together with its Paging cursors.
 */
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class Comments
    {
        [ProtoMember(1)]
        public virtual FacebookMessageBody[ ] data { get; set; }

        [ProtoMember(2)]
        public virtual Paging paging { get; set; }
    }
}
