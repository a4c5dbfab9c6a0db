/*
 * Json.NET model of a direct message: sender and recipient as TwUsers plus their ids and screen
 * names, the text, the entities, and a creation time parsed by DateTimeConverter.
 */
using System;
using RALLENIX.DTO.Twitter.Helpers;
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    public class TwDirectMessage
    {
        [JsonProperty]
        [JsonConverter(typeof(DateTimeConverter))]
        public DateTime created_at { get; set; }

        [JsonProperty]
        public TwTweetsEntities entities { get; set; }

        /// <summary>
        /// Each id appears both as a long and as a string, mirroring the payload; neither copy is
        /// derived from the other here.
        /// </summary>
        [JsonProperty]
        public long id { get; set; }

        [JsonProperty]
        public string id_str { get; set; }

        [JsonProperty]
        public TwUsers recipient { get; set; }

        [JsonProperty]
        public long recipient_id { get; set; }

        [JsonProperty]
        public string recipient_id_str { get; set; }

        [JsonProperty]
        public string recipient_screen_name { get; set; }

        [JsonProperty]
        public TwUsers sender { get; set; }

        [JsonProperty]
        public long sender_id { get; set; }

        [JsonProperty]
        public string sender_id_str { get; set; }

        [JsonProperty]
        public string sender_screen_name { get; set; }

        [JsonProperty]
        public string text { get; set; }
    }
}
