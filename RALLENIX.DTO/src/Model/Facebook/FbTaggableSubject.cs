/*
 * One tag on a photo: the tagged subject's id and name, the tagging user, the creation time, and
 * float x and y values.
 */
using Newtonsoft.Json;
using System;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbTaggableSubject
    {
        [JsonProperty]
        public string id { get; set; }
        [JsonProperty]
        public string name { get; set; }
        [JsonProperty]
        public DateTime created_time { get; set; }
        [JsonProperty]
		public FbUser tagging_user { get; set; }
        /// <summary>
        /// Both are floats; an absent key reads as 0, which cannot be told apart from a real 0.
        /// </summary>
        [JsonProperty]
        public float x { get; set; }
        [JsonProperty]
        public float y { get; set; }
    }
}
