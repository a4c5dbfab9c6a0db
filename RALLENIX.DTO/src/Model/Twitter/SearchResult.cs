/*
 * Json.NET model of search results; Json.NET fills statuses by reflection, so the never-assigned
 * warning 649 is muted.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    public class SearchResult
    {
        [JsonProperty]
        #pragma warning disable 649
        public List<TwTweets> statuses;
    }
}
