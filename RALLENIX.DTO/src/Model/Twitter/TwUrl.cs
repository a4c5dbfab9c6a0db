/*
 * Json.NET model wrapping a list of TwUrls entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    public class TwUrl
    {
        [JsonProperty]
        public List<TwUrls> urls { get; set; }
    }
}
