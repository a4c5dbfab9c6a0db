/*
 * Json.NET model of a tweet. Nested objects map onto the other Tw types, and retweeted_status and
 * quoted_status hold further TwTweets, so a payload may nest tweets inside tweets. created_at goes
 * through DateTimeConverter instead of the default date parsing.
 */
using System;
using System.Collections.Generic;
using RALLENIX.DTO.Twitter.Helpers;
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    public class TwTweets
    {
        // Formatted version JSON return twitter
        [JsonProperty]
        public List<TwContributors> contributors { get; set; }

        [JsonProperty]
        public TwCoordinates coordinates { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(DateTimeConverter))]
        public DateTime created_at { get; set; }

        [JsonProperty]
        public TwTweetsEntities entities { get; set; }

        [JsonProperty]
        public TwTweetsEntities extended_entities { get; set; }

        [JsonProperty]
        public TwCoordinates geo { get; set; }

        [JsonProperty]
        public int favorite_count { get; set; }

        /// <summary>
        /// Nullable bools and longs, such as favorited and in_reply_to_status_id, accept a JSON
        /// null, which Json.NET cannot put into the plain bool, int and long fields.
        /// </summary>
        [JsonProperty]
        public bool? favorited { get; set; }

        [JsonProperty]
        public string filter_level { get; set; }

        [JsonProperty]
        public long id { get; set; }

        [JsonProperty]
        public string id_str { get; set; }

        [JsonProperty]
        public string in_reply_to_screen_name { get; set; }

        [JsonProperty]
        public long? in_reply_to_status_id { get; set; }

        /// <summary>
        /// This property has no JsonProperty, but as a public property it is still bound by
        /// Json.NET's default opt-out member handling.
        /// </summary>
        public string in_reply_to_status_id_str { get; set; }

        [JsonProperty]
        public long? in_reply_to_user_id { get; set; }

        [JsonProperty]
        public string in_reply_to_user_id_str { get; set; }

        [JsonProperty]
        public string lang { get; set; }

        [JsonProperty]
        public TwPlaces place { get; set; }

        [JsonProperty]
        public bool? possibly_sensitive { get; set; }

        /// <summary>
        /// Declared as object, so Json.NET keeps whatever shape arrives as a JSON token.
        /// </summary>
        [JsonProperty]
        public object scopes { get; set; }

        [JsonProperty]
        public int retweet_count { get; set; }

        [JsonProperty]
        public bool? retweeted { get; set; }

        [JsonProperty]
        public TwTweets retweeted_status { get; set; }

        [JsonProperty]
        public string source { get; set; }

        [JsonProperty]
        public string text { get; set; }

        [JsonProperty]
        public bool truncated { get; set; }

        [JsonProperty]
        public TwUsers user { get; set; }

        [JsonProperty]
        public bool withheld_copyright { get; set; }

        /// <summary>
        /// The withheld fields are filled only when the payload carries them; otherwise this list
        /// stays null.
        /// </summary>
        [JsonProperty]
        public List<string> withheld_in_countries { get; set; }

        [JsonProperty]
        public string withheld_scope { get; set; }

        [JsonProperty]
        public TwTweets quoted_status { get; set; }
    }
}
