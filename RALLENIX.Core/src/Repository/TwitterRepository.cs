/*
 * Wraps Twitter's REST endpoints. Most public methods name an endpoint and its parameters as
 * alternating name/value strings and go through Get or Post, which pass the task from Send to
 * Answer. Send drops parameters whose value is null, rewrites the URL through BaseAddress, and
 * signs the request with an OAuth 1.0a header built by Authorization, SignatureBaseString and
 * Signature. It then deserializes the JSON answer, or throws an HttpRequestException carrying the
 * status. All instances share one static HttpClient and the static consumer key and secret, which
 * are read at signing time; the token pair belongs to each instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RALLENIX.Core.Request;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model.Twitter;
using static RALLENIX.DTO.Constants.SearchAttributes;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RALLENIX.Twitter.Tests")]

namespace RALLENIX.Core.Repository
{
    /// <summary>Twitter REST API 1.1, each request signed with OAuth 1.0a (HMAC-SHA1).</summary>
    public class TwitterRepository
    {
        /// <summary>
        /// Get and Post append every endpoint path to this base, so "statuses/show.json" becomes
        /// the full 1.1 URL.
        /// </summary>
        private const string API = "https://api.twitter.com/1.1/";

        /// <summary>
        /// Media uploads go to a separate host, and only UploadMedia uses it.
        /// </summary>
        private const string UPLOAD_API = "https://upload.twitter.com/1.1/";

        /// <summary>
        /// One client is shared by all instances and is not disposed here, so connections are
        /// reused across requests.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// These credentials are static and are read by Authorization on every request, so they
        /// apply to all instances. Escape signs a null value as the empty string.
        /// </summary>
        public static string CONSUMER_KEY;

        public static string CONSUMER_SECRET;

        /// <summary>
        /// This is the user's access token pair, fixed at construction. Token goes into oauth_token
        /// and TokenSecret into the signing key.
        /// </summary>
        private string Token { get; set; }

        private string TokenSecret { get; set; }

        public TwitterRepository(string token, string tokenSecret)
        {
            Token = token;
            TokenSecret = tokenSecret;
        }

        public void GetProfile(RequestCallback<TwUsers> callback, ErrorCallback errorCallback, string userId)
        {
            // A null userId asks for the signed-in account itself through verify_credentials; any
            // other value looks up that user.
            if (userId == null)
                Get(callback, errorCallback, "account/verify_credentials.json");
            else
                Get(callback, errorCallback, "users/show.json", "user_id", userId);
        }

        public void GetWall(RequestCallback<List<TwTweets>> callback, ErrorCallback errorCallback, string userId, int count, string cursor, bool flag)
        {
            // cursor goes out as max_id. Send leaves it out when it is null, so a first request
            // carries no max_id at all.
            Get(callback, errorCallback, "statuses/user_timeline.json", "user_id", userId, "count", count.ToString(), "max_id", cursor, "exclude_replies", Flag(flag));
        }

        public void GetNews(RequestCallback<List<TwTweets>> callback, ErrorCallback errorCallback, string count, string cursor)
        {
            Get(callback, errorCallback, "statuses/home_timeline.json", "count", count, "max_id", cursor);
        }

        public void GetWallMessageById(RequestCallback<TwTweets> callback, ErrorCallback errorCallback, string tweetId)
        {
            Get(callback, errorCallback, "statuses/show.json", "id", tweetId);
        }

        public void GetMentions(RequestCallback<List<TwTweets>> callback, ErrorCallback errorCallback, string count, string cursor, string sinceId)
        {
            Get(callback, errorCallback, "statuses/mentions_timeline.json", "count", count, "max_id", cursor, "since_id", sinceId);
        }

        public void GetRetweetsOfMe(RequestCallback<List<TwTweets>> callback, ErrorCallback errorCallback, string count, string cursor, string sinceId)
        {
            Get(callback, errorCallback, "statuses/retweets_of_me.json", "count", count, "max_id", cursor, "since_id", sinceId);
        }

        public void GetFavourites(RequestCallback<List<TwTweets>> callback, ErrorCallback errorCallback, string userId, string count, string cursor)
        {
            Get(callback, errorCallback, "favorites/list.json", "user_id", userId, "count", count, "max_id", cursor);
        }

        // mediaIds come joined by an escaped comma ("%2C")
        public void PostToWallInTime(RequestCallback<TwTweets> callback, ErrorCallback errorCallback, string text, double? latitude, double? longitude, string mediaIds)
        {
            // A null latitude or longitude drops its parameter. Coordinates use the invariant
            // culture so the separator is a dot, e.g. 51.5 stays "51.5". mediaIds are unescaped
            // back to a plain list, e.g. "1%2C2" becomes "1,2", because Send escapes every value
            // again.
            Post(callback, errorCallback, "statuses/update.json", "status", text,
                "lat", latitude?.ToString(CultureInfo.InvariantCulture), "long", longitude?.ToString(CultureInfo.InvariantCulture),
                "media_ids", string.IsNullOrEmpty(mediaIds) ? null : Uri.UnescapeDataString(mediaIds));
        }

        public void ReplyToTweet(RequestCallback<TwTweets> callback, ErrorCallback errorCallback, string tweetId, string comment, string user)
        {
            // When user is given, the text is prefixed with a mention, e.g. user "bob" and comment
            // "hi" send "@bob hi". An empty or null user sends the comment alone.
            Post(callback, errorCallback, "statuses/update.json", "status", string.IsNullOrEmpty(user) ? comment : "@" + user + " " + comment, "in_reply_to_status_id", tweetId);
        }

        public void RemoveTweet(RequestCallback<TwTweets> callback, ErrorCallback errorCallback, string tweetId)
        {
            // The tweet id is part of the path rather than a parameter, so it is signed as part of
            // the base URI. The POST carries an empty form body.
            Post(callback, errorCallback, "statuses/destroy/" + tweetId + ".json");
        }

        public void Retweet(RequestCallback<TwTweets> callback, ErrorCallback errorCallback, string tweetId)
        {
            Post(callback, errorCallback, "statuses/retweet/" + tweetId + ".json");
        }

        public void AddToFavourites(RequestCallback<TwTweets> callback, ErrorCallback errorCallback, string tweetId)
        {
            Post(callback, errorCallback, "favorites/create.json", "id", tweetId);
        }

        public void RemoveFromFavourites(RequestCallback<TwTweets> callback, ErrorCallback errorCallback, string tweetId)
        {
            Post(callback, errorCallback, "favorites/destroy.json", "id", tweetId);
        }

        public void UploadMedia(RequestCallback<MediaUpload> callback, ErrorCallback errorCallback, byte[] media)
        {
            // The media goes as a multipart part named "media". Send gets no parameters, so only
            // the oauth_* values are signed and the body is not.
            var body = new MultipartFormDataContent();
            body.Add(new ByteArrayContent(media), "media", "media");
            _ = Answer(callback, errorCallback, Send<MediaUpload>(HttpMethod.Post, UPLOAD_API + "media/upload.json", new string[0], body));
        }

        public void GetFriends(RequestCallback<TwUsersList> callback, ErrorCallback errorCallback, string userId, string cursor, int count, bool flag)
        {
            // Here cursor is sent as "cursor" rather than max_id. Flag turns the bool into "true"
            // or "false" for skip_status.
            Get(callback, errorCallback, "friends/list.json", "user_id", userId, "cursor", cursor, "count", count.ToString(), "skip_status", Flag(flag));
        }

        public void GetFollowers(RequestCallback<TwUsersList> callback, ErrorCallback errorCallback, string userId, string cursor, int count, bool flag)
        {
            Get(callback, errorCallback, "followers/list.json", "user_id", userId, "cursor", cursor, "count", count.ToString(), "skip_status", Flag(flag));
        }

        public void GetIncomingFriends(RequestCallback<TwUsersIds> callback, ErrorCallback errorCallback)
        {
            Get(callback, errorCallback, "friendships/incoming.json", "stringify_ids", "true");
        }

        public void GetRelation(RequestCallback<List<TwFriends>> callback, ErrorCallback errorCallback, string userId)
        {
            Get(callback, errorCallback, "friendships/lookup.json", "user_id", userId);
        }

        public void AddFriend(RequestCallback<TwUsers> callback, ErrorCallback errorCallback, string userId)
        {
            Post(callback, errorCallback, "friendships/create.json", "user_id", userId);
        }

        public void RemoveFriend(RequestCallback<TwUsers> callback, ErrorCallback errorCallback, string userId)
        {
            Post(callback, errorCallback, "friendships/destroy.json", "user_id", userId);
        }

        public void BlockUser(RequestCallback<TwTweets> callback, ErrorCallback errorCallback, string userId)
        {
            Post(callback, errorCallback, "blocks/create.json", "user_id", userId);
        }

        public void GetAllDirectMessages(RequestCallback<List<TwDialog>> callback, ErrorCallback errorCallback, int count)
        {
            // GetDialogs makes two requests, and the first failure ends the whole call with
            // errorCallback. callback gets the merged list only when both requests succeed.
            _ = Answer(callback, errorCallback, GetDialogs(count.ToString()));
        }

        // the text comes escaped (Uri.EscapeDataString)
        public void PostMessage(RequestCallback<TwDirectMessage> callback, ErrorCallback errorCallback, string userId, string text)
        {
            // The text is unescaped here because Send escapes every form value. Passing it through
            // still escaped would encode it twice, e.g. "%20" would go out as "%2520".
            Post(callback, errorCallback, "direct_messages/new.json", "user_id", userId, "text", Uri.UnescapeDataString(text));
        }

        // query: the search attributes as JSON, keyed by TweetsSearchAtributes (Location is "latitude,longitude,radius")
        public void SearchTweets(RequestCallback<SearchResult> callback, ErrorCallback errorCallback, string query, string count, string cursor, string filter = "")
        {
            // A key missing from the JSON yields null, and Send then leaves that parameter out.
            // Location goes through unchanged as geocode.
            var attributes = JsonConvert.DeserializeObject<Dictionary<int, string>>(query);
            // filter is appended and the result trimmed. So with no Query and the image filter, q
            // is "filter:images". With neither, q is sent as an empty string rather than dropped.
            Get(callback, errorCallback, "search/tweets.json", "q", (attributes.GetValueOrDefault((int)TweetsSearchAtributes.Query) + filter).Trim(),
                "lang", attributes.GetValueOrDefault((int)TweetsSearchAtributes.Language), "geocode", attributes.GetValueOrDefault((int)TweetsSearchAtributes.Location),
                "count", count, "max_id", cursor);
        }

        public void SearchTweetImages(RequestCallback<SearchResult> callback, ErrorCallback errorCallback, string query, string count, string cursor)
        {
            // The filter starts with a space so it stays separate from the query words.
            SearchTweets(callback, errorCallback, query, count, cursor, " filter:images");
        }

        public void SearchUsers(RequestCallback<List<TwUsers>> callback, ErrorCallback errorCallback, string query, string count, string cursor)
        {
            // For user search, cursor is sent as a page number.
            Get(callback, errorCallback, "users/search.json", "q", query, "count", count, "page", cursor);
        }

        public void ChangeTwitterData(RequestCallback<TwUsers> callback, ErrorCallback errorCallback, Dictionary<string, string> fields)
        {
            // The dictionary is flattened into the alternating form Post expects, e.g. {name: "A",
            // location: "B"} becomes ["name","A","location","B"]. Entries whose value is null are
            // dropped by Send.
            Post(callback, errorCallback, "account/update_profile.json", fields.SelectMany(field => new[] { field.Key, field.Value }).ToArray());
        }

        public void ChangeTwitterName(RequestCallback<TwUsers> callback, ErrorCallback errorCallback, string name)
        {
            Post(callback, errorCallback, "account/update_profile.json", "name", name);
        }

        public void ChangeTwitterBio(RequestCallback<TwUsers> callback, ErrorCallback errorCallback, string bio)
        {
            Post(callback, errorCallback, "account/update_profile.json", "description", bio);
        }

        public void ChangeTwitterLocation(RequestCallback<TwUsers> callback, ErrorCallback errorCallback, string location)
        {
            Post(callback, errorCallback, "account/update_profile.json", "location", location);
        }

        // received and sent messages, one dialog per opponent, newest first
        private async Task<List<TwDialog>> GetDialogs(string count)
        {
            // The two requests are awaited one after the other, so if the first throws, the second
            // is never sent.
            var received = await Send<List<TwDirectMessage>>(HttpMethod.Get, API + "direct_messages.json", new[] { "count", count });
            var sent = await Send<List<TwDirectMessage>>(HttpMethod.Get, API + "direct_messages/sent.json", new[] { "count", count });
            // Each message is tagged with the other party: the sender for received messages, the
            // recipient for sent ones. Sorting by id before grouping keeps each dialog newest
            // first. GroupBy keeps groups in order of first appearance, so the dialog with the
            // newest message leads. E.g. received ids 5 and 3 from A and sent id 4 to B give A [5,
            // 3], then B [4].
            return received.Select(message => new { opponent = message.sender, message })
                .Concat(sent.Select(message => new { opponent = message.recipient, message }))
                .OrderByDescending(item => item.message.id)
                .GroupBy(item => item.opponent.id)
                .Select(dialog => new TwDialog { Opponent = dialog.First().opponent, DirectMessages = dialog.Select(item => item.message).ToList() })
                .ToList();
        }

        private static string Flag(bool flag)
        {
            return flag ? "true" : "false";
        }

        private void Get<T>(RequestCallback<T> callback, ErrorCallback errorCallback, string path, params string[] parameters)
        {
            // The task from Answer is discarded, so the method returns before the request ends and
            // results reach the caller only through the callbacks.
            _ = Answer(callback, errorCallback, Send<T>(HttpMethod.Get, API + path, parameters));
        }

        private void Post<T>(RequestCallback<T> callback, ErrorCallback errorCallback, string path, params string[] parameters)
        {
            _ = Answer(callback, errorCallback, Send<T>(HttpMethod.Post, API + path, parameters));
        }

        // exactly one of the two callbacks, once (what a callback throws stays in the unobserved task)
        private async Task Answer<T>(RequestCallback<T> callback, ErrorCallback errorCallback, Task<T> request)
        {
            T result;
            try
            {
                result = await request;
            }
            catch (Exception error)
            {
                errorCallback(error);
                return;
            }

            callback(result);
        }

        // parameters: name, value, name, value...; a null value is left out. GET sends them in the query, POST as a form
        // unless a multipart body is given; the signature covers them, not a multipart body.
        private async Task<T> Send<T>(HttpMethod verb, string url, string[] parameters, HttpContent multipart = null)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            // The loop reads pairs; a trailing name without a value is ignored. A null value drops
            // its name as well, e.g. ["count","20","max_id",null] keeps only count=20.
            for (int i = 0; i + 1 < parameters.Length; i += 2)
            {
                if (parameters[i + 1] != null)
                    pairs.Add(new KeyValuePair<string, string>(parameters[i], parameters[i + 1]));
            }

            // The URL is rewritten before signing, so the signature covers the host and path
            // actually requested.
            url = BaseAddress.Apply(url);
            // The same escaped string serves as the GET query or the POST form body. With no pairs
            // it is empty, and a GET gets no "?".
            string query = string.Join("&", pairs.Select(pair => Escape(pair.Key) + "=" + Escape(pair.Value)));
            var request = new HttpRequestMessage(verb, verb == HttpMethod.Get && query != string.Empty ? url + "?" + query : url);
            if (verb != HttpMethod.Get)
                request.Content = multipart ?? new StringContent(query, Encoding.ASCII, "application/x-www-form-urlencoded");
            // The URL here carries no query; the pairs are handed over separately and still
            // decoded, as the base string needs them.
            request.Headers.Authorization = new AuthenticationHeaderValue("OAuth", Authorization(verb.Method, new Uri(url), pairs));

            using (var response = await client.SendAsync(request))
            {
                // The body is read before the status check so the error message can be built from
                // it.
                string body = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    throw new HttpRequestException((int)response.StatusCode + " (" + response.ReasonPhrase + "): " + ErrorText(body), null, response.StatusCode);
                return JsonConvert.DeserializeObject<T>(body);
            }
        }

        // Twitter answers {"errors":[{"code":89,"message":"Invalid or expired token."}]}
        private static string ErrorText(string body)
        {
            try
            {
                // Each error becomes "message (code)", and these are joined by "; ". A body that
                // is not a JSON object, or that has no errors array, throws inside the try, and
                // the raw body is returned instead.
                return string.Join("; ", JObject.Parse(body)["errors"].Select(error => (string)error["message"] + " (" + (string)error["code"] + ")"));
            }
            catch (Exception)
            {
                return body;
            }
        }

        private string Authorization(string verb, Uri url, List<KeyValuePair<string, string>> parameters)
        {
            // Ordinal sorting fixes the order of the header entries. The fresh nonce (a GUID as 32
            // hex digits, no dashes) and the current timestamp make each signature differ.
            var oauth = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "oauth_consumer_key", CONSUMER_KEY },
                { "oauth_nonce", Guid.NewGuid().ToString("N") },
                { "oauth_signature_method", "HMAC-SHA1" },
                { "oauth_timestamp", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() },
                { "oauth_token", Token },
                { "oauth_version", "1.0" },
            };
            // The request parameters and the oauth_* values go into the base string without
            // oauth_signature. The signature is added only afterwards and lands among the sorted
            // header keys.
            string baseString = SignatureBaseString(verb, url, parameters.Concat(oauth));
            oauth.Add("oauth_signature", Signature(baseString, CONSUMER_SECRET, TokenSecret));
            // Each value is escaped and quoted, e.g. oauth_version="1.0", and the pairs are joined
            // by ", ".
            return string.Join(", ", oauth.Select(pair => pair.Key + "=\"" + Escape(pair.Value) + "\""));
        }

        // RFC 5849 3.4.1: the parameters are given decoded (query, form and oauth_* parameters)
        internal static string SignatureBaseString(string verb, Uri url, IEnumerable<KeyValuePair<string, string>> parameters)
        {
            string baseUri = url.Scheme.ToLowerInvariant() + "://" + url.Host.ToLowerInvariant() + (url.IsDefaultPort ? string.Empty : ":" + url.Port) + url.AbsolutePath;
            // Keys and values are escaped first, then sorted by escaped key and, for equal keys,
            // by escaped value, both ordinally.
            string normalized = string.Join("&", parameters
                .Select(pair => new { key = Escape(pair.Key), value = Escape(pair.Value) })
                .OrderBy(pair => pair.key, StringComparer.Ordinal).ThenBy(pair => pair.value, StringComparer.Ordinal)
                .Select(pair => pair.key + "=" + pair.value));
            // The URI and the parameter string are escaped once more before joining, so an "="
            // inside the parameters becomes "%3D".
            return verb.ToUpperInvariant() + "&" + Escape(baseUri) + "&" + Escape(normalized);
        }

        // RFC 5849 3.4.2: HMAC-SHA1 keyed by the consumer secret and the token secret
        internal static string Signature(string baseString, string consumerSecret, string tokenSecret)
        {
            // The key is the escaped consumer secret, "&", and the escaped token secret, so a null
            // token secret leaves the key ending in "&".
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Escape(consumerSecret) + "&" + Escape(tokenSecret))))
            {
                // The digest is returned as Base64, and Authorization escapes it again for the
                // header.
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
            }
        }

        // RFC 3986 unreserved characters stay, everything else is percent-encoded (UTF-8)
        private static string Escape(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }
    }
}
