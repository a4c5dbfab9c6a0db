/*
 * Protobuf contract for the application behind a notification; @namespace uses the @ prefix
 * because namespace is a C# keyword.
 */
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    /// <summary>
    /// Class for Facebook notification  application
    /// </summary>
    [ProtoContract]
    public class Namespace
    {
        [ProtoMember(1)]
        public virtual string name { get; set; }

        [ProtoMember(2)]
        public virtual string @namespace { get; set; }

        [ProtoMember(3)]
        public virtual string id { get; set; }
    }
}
