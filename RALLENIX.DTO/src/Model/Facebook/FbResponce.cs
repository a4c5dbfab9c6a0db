/*
 * Reads a success flag; an absent key yields false, the same value as a reported failure.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbResponce
    {
        [JsonProperty]
        public bool success { get; set; }
    }
}
