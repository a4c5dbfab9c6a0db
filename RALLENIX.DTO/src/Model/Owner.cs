/*
 * Protobuf contract for an owner: a category string, its CategoryList entries, a name and an id;
 * none of these properties are virtual.
 */
#region

using System.Collections.Generic;
using ProtoBuf;

#endregion

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class Owner
    {
        [ProtoMember(1)]
        public string category { get; set; }

        [ProtoMember(2)]
        public List<CategoryList> category_list { get; set; }

        [ProtoMember(3)]
        public string name { get; set; }

        [ProtoMember(4)]
        public string id { get; set; }
    }
}
