/*
 * Models one post: its text fields, author and recipients, attachments, comments, likes, shares,
 * place, privacy and timing, as Json.NET reads them. Lists and edge-wrapped collections stay null
 * when their keys are absent. Value types fall back to false or DateTime.MinValue.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbPost
    {
        [JsonProperty]
        public string id { get; set; }
        [JsonProperty]
        public List<FbAction> actions { get; set; }
        [JsonProperty]
        public FbApp application { get; set; }
        [JsonProperty]
        public FbEdge<FbAttachment> attachments { get; set; }
        [JsonProperty]
        public FbCallToAction call_to_action { get; set; }
        [JsonProperty]
        public string caption { get; set; }
        [JsonProperty]
        public FbEdge<FbComment> comments { get; set; }
        [JsonProperty]
        public DateTime created_time { get; set; }
        [JsonProperty]
        public string description { get; set; }
        [JsonProperty]
        public FbFeedTargeting feed_targeting { get; set; }
        [JsonProperty]
        public FbProfile from { get; set; }
        [JsonProperty]
        public string icon { get; set; }
        [JsonProperty]
        public bool is_hidden { get; set; }
        [JsonProperty]
        public FbEdge<FbLike> likes { get; set; }
        [JsonProperty]
        public string link { get; set; }
        [JsonProperty]
        public string message { get; set; }
        /// <summary>
        /// Typed object, so Json.NET returns whatever shape the JSON has, either as a JToken such
        /// as a JObject or JArray or as a primitive, and callers must inspect it before use.
        /// </summary>
        [JsonProperty]
        public Object message_tags { get; set; }
        [JsonProperty]
        public string name { get; set; }
        [JsonProperty]
        public string object_id { get; set; }
        [JsonProperty]
        public string picture { get; set; }
        [JsonProperty]
        public FbPage place { get; set; }
        [JsonProperty]
        public FbPrivacy privacy { get; set; }
        [JsonProperty]
        public List<FbProperty> properties { get; set; }
        /// <summary>
        /// Only the share count is kept; a missing shares key leaves this null rather than a count
        /// of 0.
        /// </summary>
        [JsonProperty]
        public FbShare shares { get; set; }
        [JsonProperty]
        public string source { get; set; }
        [JsonProperty]
        public string status_type { get; set; }
        [JsonProperty]
        public string story { get; set; }
        [JsonProperty]
        public FbEdge<FbProfile> to { get; set; }
        [JsonProperty]
        public string type { get; set; }
        /// <summary>
        /// Both DateTime members read DateTime.MinValue when absent, and Json.NET throws on an
        /// explicit null.
        /// </summary>
        [JsonProperty]
        public DateTime updated_time { get; set; }
        [JsonProperty]
        public FbEdge<FbProfile> with_tags { get; set; }
    }
}
