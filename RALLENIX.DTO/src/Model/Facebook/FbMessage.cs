/*
 * One message with its sender, its recipients wrapped in the generic edge type, its text and
 * subject, and its creation time.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbMessage
    {
        [JsonProperty]
        public DateTime created_time { get; set; }
        [JsonProperty]
        public FbProfile from { get; set; }
        [JsonProperty]
        public string id { get; set; }
        [JsonProperty]
        public string message { get; set; }
        [JsonProperty]
        public string subject { get; set; }
        /// <summary>
        /// The elements are typed object, so Json.NET returns JSON objects and arrays as JToken
        /// instances and scalars as primitive values.
        /// </summary>
        [JsonProperty]
        public List<object> tags { get; set; }
        [JsonProperty]
        public FbEdge<FbProfile> to { get; set; }
    }
}
