/*
 * Three parking flags, street, lot and valet, each reading false when the JSON omits it.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbParking
    {
        [JsonProperty]
        public bool street { get; set; }
        [JsonProperty]
        public bool lot { get; set; }
        [JsonProperty]
        public bool valet { get; set; }
    }
}
