/*
 * Typed Facebook user profile that Newtonsoft.Json fills from a Graph-style user object. Each
 * [JsonProperty] has no name, so the property name itself is the JSON key, and the snake_case
 * names must match the incoming keys exactly. Nested objects and lists are read into other Fb
 * types, and connection fields such as feed, friends, inbox and likes are read through the generic
 * FbEdge wrapper. FbUserContext hangs off the user's context field and reuses that same wrapper
 * for mutual friends and likes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    /// <summary>
    /// Any key left out of the JSON stays null for reference types and false or 0 for the bool and
    /// int properties, so a missing value cannot be told apart from a real false or zero.
    /// </summary>
    public class FbUser
    {
        [JsonProperty]
        public string id { get; set; }
        [JsonProperty]
        public string about { get; set; }
        [JsonProperty]
        public string address { get; set; }
        [JsonProperty]
        public FbAgeRange age_range { get; set; }
        [JsonProperty]
        public string bio { get; set; }
        /// <summary>
        /// Kept as the raw string: BirthdayDateTimeConverter is not applied to this property, so
        /// any date parsing has to happen elsewhere.
        /// </summary>
        [JsonProperty]
        public string birthday { get; set; }
        [JsonProperty]
        public FbUserContext context { get; set; }
        [JsonProperty]
        public FbCoverPhoto cover { get; set; }
        [JsonProperty]
        public FbCurrency currency { get; set; }
        [JsonProperty]
        public List<FbDevice> devices { get; set; }
        [JsonProperty]
        public List<FbEducation> education { get; set; }
        [JsonProperty]
        public string email { get; set; }
        [JsonProperty]
        public List<FbPage> favorite_athletes { get; set; }
        [JsonProperty]
        public List<FbPage> favorite_teams { get; set; }
        [JsonProperty]
        public FbEdge<FbPost> feed { get; set; }
        [JsonProperty]
        public string first_name { get; set; }
        [JsonProperty]
        public FbEdge<FbUser> friends { get; set; }
        [JsonProperty]
        public string gender { get; set; }
        [JsonProperty]
        public FbEdge<FbPost> home { get; set; }
        [JsonProperty]
        public FbPage hometown { get; set; }
        [JsonProperty]
        public FbEdge<FbThread> inbox { get; set; }
        [JsonProperty]
        public List<FbPage> inspirational_people { get; set; }
        [JsonProperty]
        public bool installed { get; set; }
        [JsonProperty]
        public bool is_verified { get; set; }
        [JsonProperty]
        public List<FbPage> languages { get; set; }
        [JsonProperty]
        public string last_name { get; set; }
        [JsonProperty]
        public FbEdge<FbPage> likes { get; set; }
        [JsonProperty]
        public string link { get; set; }
        [JsonProperty]
        public string locale { get; set; }
        [JsonProperty]
        public FbPage location { get; set; }
        [JsonProperty]
        public string middle_name { get; set; }
        [JsonProperty]
        public string name { get; set; }
        [JsonProperty]
        public string name_format { get; set; }
        [JsonProperty]
        public FbPicture picture { get; set; }
        [JsonProperty]
        public string political { get; set; }
        [JsonProperty]
        public string quotes { get; set; }
        [JsonProperty]
        public string relationship_status { get; set; }
        [JsonProperty]
        public string religion { get; set; }
        [JsonProperty]
        public string rsvp_status { get; set; }
        /// <summary>
        /// Refers back to FbUser, so a nested user is read with this same set of fields.
        /// </summary>
        [JsonProperty]
        public FbUser significant_other { get; set; }
        /// <summary>
        /// Plain double, so a half-hour zone such as 5.5 is read, and a missing timezone reads
        /// as 0, the same as a real zero offset.
        /// </summary>
        [JsonProperty]
        public double timezone { get; set; }
        [JsonProperty]
        public string third_party_id { get; set; }
        [JsonProperty]
        public bool verified { get; set; }
        [JsonProperty]
        public string website { get; set; }
        [JsonProperty]
        public List<FbWork> work { get; set; }
    }
    /// <summary>
    /// Filled only when the JSON carries a context object, and each edge inside it is null when its
    /// key is absent.
    /// </summary>
    public class FbUserContext
    {
        [JsonProperty]
        public FbEdge<FbUser> mutual_friends { get; set; }
        [JsonProperty]
        public FbEdge<FbPage> mutual_likes { get; set; }
    }
}
