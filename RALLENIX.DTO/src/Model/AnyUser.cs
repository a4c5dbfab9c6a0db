/*
 * Protobuf contract for a user reference with just an id and a name, used as the author of a
 * CommentTM.
 */
using System;
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
	public class AnyUser
    {
        public AnyUser()
        {
        }

        [ProtoMember(1)]
		public virtual String id { get; set; }

        [ProtoMember(2)]
        public virtual String name { get; set; }
    }
}
