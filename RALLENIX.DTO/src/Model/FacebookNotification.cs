/*
 * Protobuf contract for a notification: sender and receiver, times kept as strings, title, link,
 * originating application as Namespace, an unread marker and a related object.
 */
using System.Linq;
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class FacebookNotification
    {
        [ProtoMember(1)]
        public virtual string id { get; set; }

        [ProtoMember(2)]
        public virtual AnyUser from { get; set; }

        [ProtoMember(3)]
        public virtual AnyUser to { get; set; }

        [ProtoMember(4)]
        public virtual string created_time { get; set; }

        [ProtoMember(5)]
        public virtual string updated_time { get; set; }

        [ProtoMember(6)]
        public virtual string title { get; set; }

        [ProtoMember(7)]
        public virtual string link { get; set; }

        [ProtoMember(8)]
        public virtual Namespace application { get; set; }

        [ProtoMember(9)]
        public virtual string unread { get; set; }

        /// <summary>
        /// The @ prefix lets the C# keyword object serve as the property name; tag 10 remains its
        /// identity on the wire.
        /// </summary>
        [ProtoMember(10)]
        public virtual AnyUser @object { get; set; }
    }
}
