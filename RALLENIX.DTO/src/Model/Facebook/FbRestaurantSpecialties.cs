/*
 * Five meal and drink specialties held as integers, each reading 0 when its key is missing from
 * the JSON.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbRestaurantSpecialties
    {
        [JsonProperty]
        public int coffee { get; set; }
        [JsonProperty]
        public int drinks { get; set; }
        [JsonProperty]
        public int breakfast { get; set; }
        [JsonProperty]
        public int dinner { get; set; }
        [JsonProperty]
        public int lunch { get; set; }
    }
}
