/*
 * Json.NET model collecting a tweet's hashtags, media, symbols, urls and user mentions. TwTweets
 * uses it for both entities and extended_entities.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    public class TwTweetsEntities
    {
        [JsonProperty]
        public List<TwHashtags> hashtags { get; set; }

        [JsonProperty]
        public List<TwMedia> media { get; set; }

        [JsonProperty]
        public List<TwSymbols> symbols { get; set; }

        [JsonProperty]
        public List<TwUrls> urls { get; set; }

        [JsonProperty]
        public List<TwUserMentions> user_mentions { get; set; }
    }
}
