/*
 * Protobuf contract for one name, text and href triple listed in FacebookPost.Properties.
 */
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class Property
    {
        [ProtoMember(1)]
        public string name { get; set; }

        [ProtoMember(2)]
        public string text { get; set; }

        [ProtoMember(3)]
        public string href { get; set; }
    }
}
