/*
 * Share total; an absent count key reads as 0.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbShare
    {
        [JsonProperty]
        public int count { get; set; }
    }
}
