/*
 * Protobuf contract for a feed post with 23 tagged properties: author and target as FacebookUser,
 * content fields, privacy, likes and comments wrappers, actions and extra properties. Time fields
 * are strings, so no date parsing happens here.
 */
#region

using System;
using System.Collections.Generic;
using ProtoBuf;

#endregion

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class FacebookPost
    {
        #region Properties

        [ProtoMember(1)]
        public virtual string Id { get; set; }

        /// <summary>
        /// id differs from Id only by case. They are separate properties with separate tags, 1 and
        /// 2, and neither is copied into the other here.
        /// </summary>
        [ProtoMember(2)]
        public virtual string id { get; set; }

        [ProtoMember(3)]
        public virtual FacebookUser From { get; set; }

        [ProtoMember(4)]
        public virtual FacebookUser To { get; set; }

        [ProtoMember(5)]
        public virtual string Picture { get; set; }

        [ProtoMember(6)]
        public virtual string Link { get; set; }

        [ProtoMember(7)]
        public virtual string name { get; set; }

        [ProtoMember(8)]
        public virtual string icon { get; set; }

        [ProtoMember(9)]
        public virtual string Message { get; set; }

        /// <summary>
        /// Action here resolves to RALLENIX.DTO.Model.Action and not System.Action, because types
        /// of the enclosing namespace take precedence over the using System import.
        /// </summary>
        [ProtoMember(10)]
        public virtual List<Action> actions { get; set; }

        [ProtoMember(11)]
        public virtual Privacy privacy { get; set; }

        [ProtoMember(12)]
        public virtual string type { get; set; }

        [ProtoMember(13)]
        public virtual string status_type { get; set; }

        [ProtoMember(14)]
        public virtual string object_id { get; set; }

        [ProtoMember(15)]
        public virtual string created_time { get; set; }

        [ProtoMember(16)]
        public virtual string updated_time { get; set; }

        [ProtoMember(17)]
        public virtual Likes likes { get; set; }

        [ProtoMember(18)]
        public virtual Comments comments { get; set; }

        [ProtoMember(19)]
        public virtual bool is_liked { get; set; }

        [ProtoMember(20)]
        public virtual string Caption { get; set; }

        [ProtoMember(21)]
        public virtual List<Property> Properties { get; set; }

        /// <summary>
        /// String and string are the same type, so this field serializes like the other strings.
        /// </summary>
        [ProtoMember(22)]
        public String Source { get; set; }

        [ProtoMember(23)]
        public string Description { get; set; }

        #endregion
    }
}
