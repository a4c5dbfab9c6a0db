/*
 * Json.NET model of a place's bounding box: a type string and nested float coordinate arrays.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    public class TwBoundingBox
    {
        [JsonProperty]
        public List<float[][]> coordinates { get; set; }

        [JsonProperty]
        public string type { get; set; }
    }
}
