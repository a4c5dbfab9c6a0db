/*
 * Json.NET shape of one mentioned user, carrying both numeric and string ids.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    // пользователи, отмеченные в Twitter
    public class TwUserMentions
    {
        [JsonProperty]
        public long id { get; set; }
               
        [JsonProperty]
        public string id_str { get; set; }

        /// <summary>
        /// Positions of the mention, kept as received; nothing checks their count.
        /// </summary>
        [JsonProperty]
        public List<int> indices { get; set; }

        [JsonProperty]
        public string name { get; set; }

        [JsonProperty]
        public string screen_name { get; set; }
    }
}
