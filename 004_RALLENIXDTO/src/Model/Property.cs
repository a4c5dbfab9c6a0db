using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class Property
    {
        public string name { get; set; }

        public string text { get; set; }

        public string href { get; set; }
    }
}
