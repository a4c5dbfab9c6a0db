/*
 * Holds one group object that Json.NET reads from or writes to JSON, each property bound to the
 * key of the same name, with nested objects mapped onto the cover, profile, picture and edge
 * types.
 */
using Newtonsoft.Json;
using System;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbGroup
    {
        [JsonProperty]
        public string id { get; set; }
        [JsonProperty]
        public FbCoverPhoto cover { get; set; }
        [JsonProperty]
        public string description { get; set; }
        [JsonProperty]
        public string email { get; set; }
        [JsonProperty]
        public string icon { get; set; }
        [JsonProperty]
        public string link { get; set; }
        [JsonProperty]
        public string name { get; set; }
        [JsonProperty]
        public FbProfile owner { get; set; }
        [JsonProperty]
        public FbProfile parent { get; set; }
        [JsonProperty]
        public string privacy { get; set; }
        /// <summary>
        /// A missing key leaves DateTime.MinValue here, and an explicit JSON null makes Json.NET
        /// throw, since DateTime is not nullable.
        /// </summary>
        [JsonProperty]
        public DateTime updated_time { get; set; }

        [JsonProperty]
        public bool administrator { get; set; }
        [JsonProperty]
        public FbPicture picture { get; set; }
        /// <summary>
        /// Private, yet Json.NET still reads and writes it because of the attribute; other classes
        /// cannot reach it through ordinary code.
        /// </summary>
        [JsonProperty]
        private FbEdge<FbUser> members { get; set; }

    }
}
