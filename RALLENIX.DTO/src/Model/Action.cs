/*
 * Protobuf contract pairing a name with a link; FacebookPost keeps a list of these.
 */
using System;
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class Action
    {
        [ProtoMember(1)]
        public virtual string name { get; set; }

        [ProtoMember(2)]
        public virtual string link { get; set; }
    }
}
