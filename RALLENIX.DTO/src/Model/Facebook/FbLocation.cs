/*
 * Address parts and coordinates of a place, bound key by key by Json.NET; the text parts stay null
 * when absent.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbLocation
    {
        [JsonProperty]
        public string city { get; set; }
        [JsonProperty]
        public string country { get; set; }
        /// <summary>
        /// A float keeps about 7 significant digits, so a latitude such as 52.520008 may come back
        /// with its last decimal changed; an absent key reads as 0, which is also a real
        /// coordinate.
        /// </summary>
        [JsonProperty]
        public float latitude { get; set; }
        [JsonProperty]
        public string located_in { get; set; }
        [JsonProperty]
        public float longitude { get; set; }
        [JsonProperty]
        public string name { get; set; }
        [JsonProperty]
        public string region { get; set; }
        [JsonProperty]
        public string state { get; set; }
        [JsonProperty]
        public string street { get; set; }
        [JsonProperty]
        public string zip { get; set; }


    }
}
