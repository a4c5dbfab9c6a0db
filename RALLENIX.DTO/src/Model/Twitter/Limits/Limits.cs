/*
 * Deserialization model for the Twitter rate-limit status JSON: RateLimits is the root, Resources
 * groups endpoint families, and most families map literal endpoint-path keys to a
 * limit/remaining/reset triple. Json.NET binds the slash-path keys through JsonProperty names, so
 * the C# property names can differ freely from the keys. A property whose key is absent stays
 * null, and an absent counter reads as 0, so callers must null-check before reading a counter.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter.Limits
{
    /// <summary>
    /// Context block of the response; only the access token is bound from it.
    /// </summary>
    public class RateLimitContext
    {
        public string access_token { get; set; }
    }

    /// <summary>
    /// Has no members, so Json.NET's default of ignoring unknown members drops anything under the
    /// lists key, though the empty object is still created.
    /// </summary>
    public class Lists
    {
    }

    /// <summary>
    /// Same three counters as Limits, but a separate type used only by Application.
    /// </summary>
    public class ApplicationRateLimitStatus
    {
        public int limit { get; set; }
        public int remaining { get; set; }
        public int reset { get; set; }
    }

    public class Application
    {
        /// <summary>
        /// Binding goes by this full path key; renaming the property does not change which JSON
        /// value it receives.
        /// </summary>
        [JsonProperty(PropertyName = "/application/rate_limit_status")]
        public ApplicationRateLimitStatus rate_limit_status { get; set; }
    }

    /// <summary>
    /// Counter triple reused by most endpoint families; values bind as plain ints with no
    /// conversion, so reset holds whatever integer the response carries and a missing field reads
    /// as 0.
    /// </summary>
    public class Limits
    {
        public int limit { get; set; }
        public int remaining { get; set; }
        public int reset { get; set; }
    }

    public class Mutes
    {
        /// <summary>
        /// Mutes list and ids are separate endpoints with separate counters, so a read of one says
        /// nothing about the other.
        /// </summary>
        [JsonProperty("/mutes/users/list")]
        public Limits list { get; set; }

        [JsonProperty("/mutes/users/ids")]
        public Limits ids { get; set; }
    }

    public class Friendships
    {
        [JsonProperty("/friendships/outgoing")]
        public Limits outgoing { get; set; }

        /// <summary>
        /// Despite the short property name, this binds the no_retweets ids path, not a plain
        /// friendships ids endpoint.
        /// </summary>
        [JsonProperty("/friendships/no_retweets/ids")]
        public Limits ids { get; set; }

        [JsonProperty("/friendships/lookup")]
        public Limits lookup { get; set; }

        [JsonProperty("/friendships/incoming")]
        public Limits incoming { get; set; }

        [JsonProperty("/friendships/show")]
        public Limits show { get; set; }
    }

    public class Blocks
    {
        [JsonProperty("/blocks/list")]
        public Limits list { get; set; }

        [JsonProperty("/blocks/ids")]
        public Limits ids { get; set; }
    }

    public class Geo
    {
        [JsonProperty("/geo/similar_places")]
        public Limits similar_places { get; set; }

        /// <summary>
        /// Placeholders such as :place_id are matched as literal key text, not expanded as
        /// templates.
        /// </summary>
        [JsonProperty("/geo/id/:place_id")]
        public Limits place_id { get; set; }

        [JsonProperty("/geo/reverse_geocode")]
        public Limits reverse_geocode { get; set; }

        [JsonProperty("/geo/search")]
        public Limits search { get; set; }
    }

    public class Users
    {
        [JsonProperty("/users/report_spam")]
        public Limits report_spam { get; set; }

        /// <summary>
        /// The property named id holds the counters for the users/show/:id path.
        /// </summary>
        [JsonProperty("/users/show/:id")]
        public Limits id { get; set; }

        [JsonProperty("/users/search")]
        public Limits search { get; set; }

        /// <summary>
        /// slug is the suggestions/:slug endpoint, while members below is
        /// suggestions/:slug/members; the two keys differ only by the trailing segment.
        /// </summary>
        [JsonProperty("/users/suggestions/:slug")]
        public Limits slug { get; set; }

        [JsonProperty("/users/derived_info")]
        public Limits derived_info { get; set; }

        [JsonProperty("/users/profile_banner")]
        public Limits profile_banner { get; set; }

        [JsonProperty("/users/suggestions/:slug/members")]
        public Limits members { get; set; }

        [JsonProperty("/users/lookup")]
        public Limits lookup { get; set; }

        [JsonProperty("/users/suggestions")]
        public Limits suggestions { get; set; }
    }

    public class Followers
    {
        /// <summary>
        /// Followers ids and list each carry their own counter triple.
        /// </summary>
        [JsonProperty("/followers/ids")]
        public Limits ids { get; set; }

        [JsonProperty("/followers/list")]
        public Limits list { get; set; }
    }

    public class Statuses
    {
        /// <summary>
        /// ids here is the retweeters ids path, not a generic statuses ids endpoint.
        /// </summary>
        [JsonProperty("/statuses/retweeters/ids")]
        public Limits ids { get; set; }

        [JsonProperty("/statuses/retweets_of_me")]
        public Limits retweets_of_me { get; set; }

        [JsonProperty("/statuses/home_timeline")]
        public Limits home_timeline { get; set; }

        [JsonProperty("/statuses/show/:id")]
        public Limits show_id { get; set; }

        [JsonProperty("/statuses/user_timeline")]
        public Limits user_timeline { get; set; }

        [JsonProperty("/statuses/friends")]
        public Limits friends { get; set; }

        [JsonProperty("/statuses/retweets/:id")]
        public Limits retweets_id { get; set; }

        [JsonProperty("/statuses/mentions_timeline")]
        public Limits mentions_timeline { get; set; }

        [JsonProperty("/statuses/oembed")]
        public Limits oembed { get; set; }

        [JsonProperty("/statuses/lookup")]
        public Limits lookup { get; set; }
    }

    public class Contacts
    {
        [JsonProperty("/contacts/uploaded_by")]
        public Limits uploaded_by { get; set; }

        [JsonProperty("/contacts/users")]
        public Limits users { get; set; }

        [JsonProperty("/contacts/addressbook")]
        public Limits addressbook { get; set; }

        [JsonProperty("/contacts/users_and_uploaded_by")]
        public Limits users_and_uploaded_by { get; set; }

        /// <summary>
        /// status is bound to the contacts delete status path.
        /// </summary>
        [JsonProperty("/contacts/delete/status")]
        public Limits status { get; set; }
    }

    public class Help
    {
        [JsonProperty("/help/tos")]
        public Limits tos { get; set; }

        [JsonProperty("/help/configuration")]
        public Limits configuration { get; set; }

        [JsonProperty("/help/settings")]
        public Limits settings { get; set; }

        [JsonProperty("/help/privacy")]
        public Limits privacy { get; set; }

        [JsonProperty("/help/languages")]
        public Limits languages { get; set; }
    }

    public class Friends
    {
        /// <summary>
        /// following_ids and following_list cover the friends/following paths, while ids and list
        /// below cover the plain friends paths.
        /// </summary>
        [JsonProperty("/friends/following/ids")]
        public Limits following_ids { get; set; }

        [JsonProperty("/friends/following/list")]
        public Limits following_list { get; set; }

        [JsonProperty("/friends/list")]
        public Limits list { get; set; }

        [JsonProperty("/friends/ids")]
        public Limits ids { get; set; }
    }

    public class DirectMessages
    {
        [JsonProperty("/direct_messages/sent")]
        public Limits sent { get; set; }

        /// <summary>
        /// Binds the bare /direct_messages key, kept apart from the sent, show and
        /// sent_and_received keys.
        /// </summary>
        [JsonProperty("/direct_messages")]
        public Limits direct_messages { get; set; }

        [JsonProperty("/direct_messages/sent_and_received")]
        public Limits sent_and_received { get; set; }

        [JsonProperty("/direct_messages/show")]
        public Limits show { get; set; }
    }

    /// <summary>
    /// The four account types repeat the Limits fields as separate classes and Account uses them in
    /// place of Limits, so code that reads counters generically must handle both type sets.
    /// </summary>
    public class AccountLoginVerificationEnrollment
    {
        public int limit { get; set; }
        public int remaining { get; set; }
        public int reset { get; set; }
    }

    public class AccountUpdateProfile
    {
        public int limit { get; set; }
        public int remaining { get; set; }
        public int reset { get; set; }
    }

    public class AccountVerifyCredentials
    {
        public int limit { get; set; }
        public int remaining { get; set; }
        public int reset { get; set; }
    }

    public class AccountSettings
    {
        public int limit { get; set; }
        public int remaining { get; set; }
        public int reset { get; set; }
    }

    public class Account
    {
        [JsonProperty("/account/login_verification_enrollment")]
        public AccountLoginVerificationEnrollment login_verification_enrollment { get; set; }

        [JsonProperty("/account/update_profile")]
        public AccountUpdateProfile update_profile { get; set; }

        [JsonProperty("/account/verify_credentials")]
        public AccountVerifyCredentials verify_credentials { get; set; }

        [JsonProperty("/account/settings")]
        public AccountSettings settings { get; set; }
    }

    public class Favorites
    {
        [JsonProperty("/favorites/list")]
        public Limits list { get; set; }
    }

    public class Device
    {
        [JsonProperty("/device/token")]
        public Limits token { get; set; }
    }

    public class SavedSearches
    {
        /// <summary>
        /// destroy_id and show_id map to the :id-templated saved search paths; the suffix keeps the
        /// two C# names distinct.
        /// </summary>
        [JsonProperty("/saved_searches/destroy/:id")]
        public Limits destroy_id { get; set; }

        [JsonProperty("/saved_searches/show/:id")]
        public Limits show_id { get; set; }

        [JsonProperty("/saved_searches/list")]
        public Limits list { get; set; }
    }

    public class Search
    {
        [JsonProperty("/search/tweets")]
        public Limits tweets { get; set; }
    }

    public class Trends
    {
        [JsonProperty("/trends/closest")]
        public Limits closest { get; set; }

        [JsonProperty("/trends/available")]
        public Limits available { get; set; }

        [JsonProperty("/trends/place")]
        public Limits place { get; set; }
    }

    /// <summary>
    /// No JsonProperty attributes here, so Json.NET matches each family by property name, and keys
    /// such as direct_messages and saved_searches must arrive with that spelling.
    /// </summary>
    public class Resources
    {
        public Lists lists { get; set; }
        public Application application { get; set; }
        public Mutes mutes { get; set; }
        public Friendships friendships { get; set; }
        public Blocks blocks { get; set; }
        public Geo geo { get; set; }
        public Users users { get; set; }
        public Followers followers { get; set; }
        public Statuses statuses { get; set; }
        public Contacts contacts { get; set; }
        public Help help { get; set; }
        public Friends friends { get; set; }
        public DirectMessages direct_messages { get; set; }
        public Account account { get; set; }
        public Favorites favorites { get; set; }
        public Device device { get; set; }
        public SavedSearches saved_searches { get; set; }
        public Search search { get; set; }
        public Trends trends { get; set; }
    }

    /// <summary>
    /// Root type to deserialize into; walk resources, then family, then endpoint to reach a
    /// counter, e.g. resources.statuses.home_timeline.remaining.
    /// </summary>
    public class RateLimits
    {
        public RateLimitContext rate_limit_context { get; set; }
        public Resources resources { get; set; }
    }


}
