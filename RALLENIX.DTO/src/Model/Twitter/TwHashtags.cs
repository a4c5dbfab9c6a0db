/*
 * Json.NET model of a hashtag: its text and a list of integer indices.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    public class TwHashtags
    {
        [JsonProperty]
        public List<int> indices { get; set; }

        [JsonProperty]
        public string text { get; set; }
    }
}
