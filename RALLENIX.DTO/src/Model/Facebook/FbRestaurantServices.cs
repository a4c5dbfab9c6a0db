/*
 * Nine restaurant service indicators, held as integers rather than booleans, which Json.NET binds
 * each to the key of its own name.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbRestaurantServices
    {
        /// <summary>
        /// A missing key reads as 0, the same value as an explicit 0.
        /// </summary>
        [JsonProperty]
        public int kids { get; set; }
        [JsonProperty]
        public int delivery { get; set; }
        [JsonProperty]
        public int walkins { get; set; }
        [JsonProperty]
        public int catering { get; set; }
        [JsonProperty]
        public int reserve { get; set; }
        [JsonProperty]
        public int groups { get; set; }
        [JsonProperty]
        public int waiter { get; set; }
        [JsonProperty]
        public int outdoor { get; set; }
        [JsonProperty]
        public int takeout { get; set; }
    }
}
