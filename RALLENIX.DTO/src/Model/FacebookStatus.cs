/*
 * Protobuf contract for a status update: id, author, message, a nullable update time and its
 * comments. A status with no known update time keeps updated_time null.
 */
#region

using System;
using System.Linq;
using ProtoBuf;

#endregion

namespace RALLENIX.DTO.Model
{
    #region

    #endregion

    [ProtoContract]
    public class FacebookStatus
    {
        [ProtoMember(1)]
        public virtual string id { get; set; }

        [ProtoMember(2)]
        public virtual AnyUser from { get; set; }

        [ProtoMember(3)]
        public virtual string Message { get; set; }

        [ProtoMember(4)]
        public virtual DateTime? updated_time { get; set; }

        [ProtoMember(5)]
        public virtual Comments comments { get; set; }
    }
}
