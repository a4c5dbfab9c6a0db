/*
 * Builds VKontakte API method URLs as query strings and hands each one to a VKontakteRequest,
 * which reports the typed result or an error through the callback pair the caller supplied. Every
 * call goes through GetReqestUrl, which appends the API version and the stored access token, so
 * the two constructor arguments are state shared by all methods. Where a user id is optional, an
 * empty one falls back to the logged-in user id. Free text is escaped by the individual methods,
 * while ids and paging values are concatenated as given. Photo posting chains three requests (get
 * an upload server, upload the bytes, save the photo), and the wall and message attachment path
 * blocks on wait handles until that chain finishes or times out.
 */
using System;
using RALLENIX.Core.Request;
using System.Collections.Generic;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model.VKontakte;
using System.Threading;
using System.Linq;
using Newtonsoft.Json;
using RALLENIX.DTO.Mongo;
using System.Net;
using RALLENIX.DTO.Model.RALLENIX;


namespace RALLENIX.Core.Repository
{
    /// <summary>
    /// Implements IRepository over the VKontakte method endpoint. Every public method returns void
    /// and reports its outcome only through the callbacks it passes on to rqst. The one exception
    /// is GetAttachmentsString, which returns a string and blocks the calling thread.
    /// </summary>
    public class VKRepository: IRepository
    {
        /// <summary>
        /// Default value of the v parameter appended by GetReqestUrl. GetCountries is the only
        /// method here that asks for another version, and only when it has no ISO list.
        /// </summary>
        private const string API_VERSION = "5.28";
        /// <summary>
        /// The request executor shared by every method. It is set once in a constructor, and every
        /// URL built here ends up in one of its Request or RequestUploadData calls.
        /// </summary>
        private VKontakteRequest rqst;
        /// <summary>
        /// Appended verbatim to every URL by GetReqestUrl, so all calls made through one instance
        /// use this single token.
        /// </summary>
        private string AccessToken { get; set; }
        /// <summary>
        /// Fallback id used wherever a method's userId argument is null or empty. It is also sent
        /// unconditionally as domain in the wall.get URLs.
        /// </summary>
        private string LoggedUserId { get; set; }

		/// <summary>
		/// Static and settable, but QueryStringLoginUrl reads it only at the moment that field is
		/// initialized.
		/// </summary>
		public static string APP_ID { get; set; }
		public static readonly string APP_SECURE_KEY = "YOUR_APP_SECURE_KEY";
		public static string SCOPE { get; set; }
		/// <summary>
		/// Used as the response_type value of the login URL below, so the authorize page is asked
		/// for a token response.
		/// </summary>
		public static readonly string RESPONSE_TYPE = "token";

		public static readonly string ACCESS_TOKEN = "YOUR_ACCESS_TOKEN";
		/// <summary>
		/// Concatenated once, during static initialization of the class, from the values APP_ID,
		/// SCOPE and RESPONSE_TYPE hold at that moment. Assigning APP_ID or SCOPE afterwards leaves
		/// this string unchanged unless it is reassigned as well.
		/// </summary>
		public static string QueryStringLoginUrl = "https://oauth.vk.com/authorize?client_id=" + APP_ID + 
			"&scope=" + SCOPE + "&redirect_uri=https://oauth.vk.com/blank.html&display=page&response_type=" + RESPONSE_TYPE;

		/// <summary>
		/// Creates its own VKontakteRequest. The user id and token are stored as given, without
		/// checks, and used by every later call.
		/// </summary>
		public VKRepository(string userId, string accessToken)
        {
            rqst = new VKontakteRequest();

            LoggedUserId = userId;
            AccessToken = accessToken;
        }
        /// <summary>
        /// Same as the other constructor, except that the caller supplies the VKontakteRequest
        /// instance that will carry all traffic.
        /// </summary>
        public VKRepository(VKontakteRequest request, string userId, string accessToken)
        {
            rqst = request;

            LoggedUserId = userId;
            AccessToken = accessToken;
        }

        /// <summary>
        /// Central URL builder for every API call: it prefixes the method name, keeps the caller's
        /// parameter string unchanged, then adds the version and the stored token. No escaping
        /// happens here, so each caller must escape free text itself. Example: "wall.delete" with
        /// "owner_id=1&amp;post_id=2" gives the method path followed by
        /// "wall.delete?owner_id=1&amp;post_id=2&amp;v=5.28&amp;access_token=" and the token.
        /// </summary>
        public String GetReqestUrl(String methodName, String parameters, String apiVersion = API_VERSION)
        {
            string url = "https://api.vk.com/method/" + methodName + "?";

            // An empty or null parameter string must not leave a dangling ampersand, so v becomes
            // the first query key. Otherwise v follows the caller's parameters after an '&'.
            if(String.IsNullOrEmpty(parameters) == true)
                url += "v=";
            else
                url += parameters + "&v=";

            url += apiVersion;
            // A null AccessToken concatenates as an empty string, leaving a bare access_token=
            // key.
            url += "&access_token=" + AccessToken;

            return url;
        }

        /// <summary>
        /// Null-tolerant wrapper over Uri.EscapeDataString, which throws on null; here a null value
        /// is sent as an empty parameter. Example: "a b&amp;c" becomes "a%20b%26c", so an ampersand
        /// in user text cannot split the query.
        /// </summary>
        private static string EscapeParameter(string value)
        {
            return value == null ? "" : Uri.EscapeDataString(value);
        }

        /// <summary>
        /// Requests users.get with a long field list. An empty userId falls back to LoggedUserId.
        /// Only when that is null too does the URL drop user_ids, and that second field list also
        /// asks for the personal field.
        /// </summary>
        public void GetProfile(RequestCallback<VKGenericRoot<List<VKUser>>> callback, ErrorCallback errorCallback, string userId = null)
        {
            if (String.IsNullOrEmpty(userId) == true)
                userId = LoggedUserId;

            String url = null;
            if (userId != null)
                url = GetReqestUrl("users.get", "fields=sex, bdate, city, country, photo_50, photo_100, photo_200_orig, " +
                                               "photo_200,is_friend, " +
                                               "photo_400_orig, photo_max, photo_max_orig, online, online_mobile, " +
                                               "domain, has_mobile, contacts, connections, site, education," +
                                               "universities, schools, can_post, can_see_all_posts, can_see_audio, " +
                                               "can_write_private_message, can_send_friend_request, status, last_seen, " +
                                               "common_count,relation, relatives, counters, screen_name, maiden_name, " +
                                               "timezone, occupation,activities, interests, music, movies, tv, books, " +
                                               "games, about, quotes&user_ids=" + userId, API_VERSION);
            else
                url = GetReqestUrl("users.get", "fields=sex, bdate, city, country, photo_50, photo_100, photo_200_orig, " +
                                               "photo_200,is_friend, " +
                                               "photo_400_orig, photo_max, photo_max_orig, online, online_mobile, " +
                                               "domain, has_mobile, contacts, connections, site, education," +
                                               "universities, schools, can_post, can_see_all_posts, can_see_audio, " +
                                               "can_write_private_message, can_send_friend_request, status, last_seen, " +
                                               "common_count,relation, relatives, counters, screen_name, maiden_name, " +
                                               "timezone, occupation,activities, interests, music, movies, tv, books, " +
                                               "games, about, quotes, personal", API_VERSION);
            rqst.Request<VKGenericRoot<List<VKUser>>>(callback, errorCallback, url);

        }
        /// <summary>
        /// Paged friends.get for userId, or for the logged-in user when userId is empty. count,
        /// offset and order are concatenated raw, and a null value yields an empty key such as
        /// "&amp;order=".
        /// </summary>
        public void GetFriends(RequestCallback<VKGenericRoot<VKList<VKUser>>> callback, ErrorCallback errorCallback, string count, string offset, string order, string userId = null)
        {
            if (String.IsNullOrEmpty(userId) == true)
                userId = LoggedUserId;

            String url = GetReqestUrl("friends.get", "user_id=" + userId + "&fields=nickname,domain,sex,bdate,city,country,timezone,photo_50,photo_100," +
                                                     "photo_200_orig,has_mobile,contacts,education,online,relation,last_seen,status,can_write_private_message,can_see_all_posts,can_post,universities" + "&count=" + count + "&offset=" + offset + "&order=" + order, API_VERSION);
            rqst.Request<VKGenericRoot<VKList<VKUser>>>(callback, errorCallback, url);
        }
        /// <summary>
        /// Calls execute.usersGetFollowers with the user id and paging values. An execute-prefixed
        /// name goes through GetReqestUrl like any other method name.
        /// </summary>
        public void GetFollowers(RequestCallback<VKGenericRoot<VKFollower>> callback, ErrorCallback errorCallback, string count, string offset, string userId = null)
        {
            if (String.IsNullOrEmpty(userId) == true)
                userId = LoggedUserId;

            String url = GetReqestUrl("execute.usersGetFollowers", "user_id=" + userId + "&count=" + count + "&offset=" + offset, API_VERSION);
            rqst.Request<VKGenericRoot<VKFollower>>(callback, errorCallback, url);
        }
        /// <summary>
        /// Calls execute.getOutcomingFriendsRequest with an empty parameter string, so the URL
        /// carries only the version and the token.
        /// </summary>
        public void GetOutcomingFriendRequest(RequestCallback<VKGenericRoot<VKList<VKUser>>> callback, ErrorCallback errorCallback, string count)
        {
            String url = GetReqestUrl("execute.getOutcomingFriendsRequest", "", API_VERSION);
            rqst.Request<VKGenericRoot<VKList<VKUser>>>(callback, errorCallback, url);
        }
        /// <summary>
        /// Incoming counterpart of the method above: execute.getIncomingFriendsRequest with only
        /// the version and the token.
        /// </summary>
        public void GetIncomingFriendRequest(RequestCallback<VKGenericRoot<VKList<VKUser>>> callback, ErrorCallback errorCallback, string count)
        {
            String url = GetReqestUrl("execute.getIncomingFriendsRequest", "", API_VERSION);
            rqst.Request<VKGenericRoot<VKList<VKUser>>>(callback, errorCallback, url);
        }
        /// <summary>
        /// Fetches communities by id through groups.getById. groupId is placed unescaped in
        /// group_ids, so a comma-separated id list passes through as is.
        /// </summary>
        public void GetGroup(RequestCallback<VKGenericRoot<List<VKGroup>>> callback, ErrorCallback errorCallback, string groupId)
        {
            String url = GetReqestUrl("groups.getById", "fields=city, country, place, description, wiki_page, members_count, counters, " +
                                                        "start_date, finish_date, can_post, can_see_all_posts, activity, status, contacts, links, " +
                                                        "fixed_post, verified, site,ban_infocity,country,place,description,wiki_page,members_count," +
                                                        "start_date,finish_date,can_post,can_see_all_posts,activity,status,links,contacts," +
                                                        "fixed_post, verified,site,ban_info&group_ids=" + groupId, API_VERSION);
            rqst.Request<VKGenericRoot<List<VKGroup>>>(callback, errorCallback, url);
        }
        public void GetFilteredGroups(RequestCallback<VKGenericRoot<VKList<VKGroup>>> callback, ErrorCallback errorCallback, string sortText, string type, string offset, string count)
        {
            // sortText is sent as q without escaping, so callers must encode it themselves if it
            // can contain reserved characters.
            String url = GetReqestUrl("groups.search", "q=" + sortText + "&type=" + type + "&offset=" + offset + "&count=" + count, API_VERSION);
            rqst.Request<VKGenericRoot<VKList<VKGroup>>>(callback, errorCallback, url);
        }
        /// <summary>
        /// Like GetGroup, but with a shorter field list and the id sent under group_id instead of
        /// group_ids.
        /// </summary>
        public void GetCommunityById(RequestCallback<VKGenericRoot<List<VKGroup>>> callback, ErrorCallback errorCallback, string groupId)
        {
            String url = GetReqestUrl("groups.getById", "fields=city,country,place,description,wiki_page,members_count,start_date,finish_date,can_post," +
                                                        "can_see_all_posts,activity,status,links,contacts,fixed_post, verified,site,ban_info&group_id=" + groupId, API_VERSION);
            rqst.Request<VKGenericRoot<List<VKGroup>>>(callback, errorCallback, url);
        }
        public void GetGroups(RequestCallback<VKGenericRoot<VKList<VKGroup>>> callback, ErrorCallback errorCallback, string userId, string count = null, string offset = null, string filter = "")
        {
            // A null userId drops the user_id key entirely instead of substituting LoggedUserId as
            // other methods do. count and offset default to null and are then sent as empty
            // values.
            String url = GetReqestUrl("groups.get", (userId != null ? "user_id=" + userId + "&" : "") + "extended=1&fields=status,can_post&count=" + count + "&offset=" + offset + "&filter=" + filter, API_VERSION);
            rqst.Request<VKGenericRoot<VKList<VKGroup>>>(callback, errorCallback, url);
        }
        public void CreateGroup(RequestCallback<VKGenericRoot<VKGroup>> callback, ErrorCallback errorCallback, CCommunityPage createGroup)
        {
            // Name and description are escaped. A null Profile.BIO is replaced with a single
            // space, so the description key always carries a value, encoded as %20. CommunityType
            // is appended in its string form without escaping.
            String url = GetReqestUrl("groups.create", "title=" + EscapeParameter(createGroup.Name) + "&description=" + EscapeParameter(createGroup.Profile.BIO ?? " ") + "&type=" + createGroup.CommunityType, API_VERSION);
            rqst.Request<VKGenericRoot<VKGroup>>(callback, errorCallback, url);
        }
        public void GetCountries(RequestCallback<VKGenericRoot<VKList<VKCountry>>> callback, ErrorCallback errorCallback, string isoList = null)
        {
            String url = null;
            // With no ISO list, the request pins version 5.35 instead of API_VERSION. With a list,
            // the default version is used and the codes go into code. Both requests ask for
            // need_all=1 and at most 300 rows.
            if (isoList == null)
                url = GetReqestUrl("database.getCountries", "need_all=1&count=300", "5.35");
            else
                url = GetReqestUrl("database.getCountries", "need_all=1&count=300&code=" + isoList, API_VERSION);
            rqst.Request<VKGenericRoot<VKList<VKCountry>>>(callback, errorCallback, url);
        }
        /// <summary>
        /// Searches one country's cities by name. A null q becomes an empty string so
        /// WebUtility.UrlEncode receives a value, and count=1 limits the result to at most one
        /// city.
        /// </summary>
        public void GetCities(RequestCallback<VKGenericRoot<VKList<VKCity>>> callback, ErrorCallback errorCallback, int countryId, string q = null)
        {
            if (q == null)
                q = "";
            String url = GetReqestUrl("database.getCities", "country_id=" + countryId.ToString() + "&q=" + WebUtility.UrlEncode(q) + "&count=1", API_VERSION);
            rqst.Request<VKGenericRoot<VKList<VKCity>>>(callback, errorCallback, url);
        }

        /// <summary>
        /// Builds a users.search query from a JSON object whose integer keys select search fields.
        /// Example: {"0":"Ann Lee","5":"1","1":"2"} yields
        /// count=20&amp;offset=0&amp;fields=...&amp;q=Ann+Lee&amp;country=1&amp;sex=2, in the order
        /// the dictionary enumerates. Keys that the switch does not handle are ignored.
        /// </summary>
        public void SearchUsers(RequestCallback<VKGenericRoot<VKList<VKUser>>> callback, ErrorCallback errorCallback, string searchAttrs, string count = "20", string offset = "0")
        {
            string url = "";

            List<KeyValuePair<string, string>> nameValueCollection = new List<KeyValuePair<string, string>>();
            // Json.NET converts the JSON property names to int keys. A name that is not an integer
            // makes deserialization throw before any request is built.
            Dictionary<int, string> searchAttr = JsonConvert.DeserializeObject<Dictionary<int, string>>(searchAttrs);

            // count and offset are always added first. The list is therefore never empty, and the
            // trim of the trailing ampersand below always has a character to remove.
            nameValueCollection.Add(new KeyValuePair<string, string>("count", count));

            nameValueCollection.Add(new KeyValuePair<string, string>("offset", offset));

            nameValueCollection.Add(new KeyValuePair<string, string>("fields", "nickname,screen_name,sex,bdate,city,country,timezone,photo_50,photo_100,photo_200_orig,has_mobile,contacts,education,online,relation,last_seen,status,friend_status,can_write_private_message,can_see_all_posts,can_post,universities"));

            foreach (KeyValuePair<int, string> pair in searchAttr)
            {
                switch (pair.Key)
                {
                    case 0:
                        // Only the free-text q value is URL-encoded, with spaces becoming '+'.
                        // Every other attribute is copied raw, so it must already be numeric or
                        // otherwise safe in a query.
                        nameValueCollection.Add(new KeyValuePair<string, string>("q", WebUtility.UrlEncode(pair.Value)));
                        break;
                    case 5:
                        nameValueCollection.Add(new KeyValuePair<string, string>("country", pair.Value));
                        break;
                    case 7:
                        nameValueCollection.Add(new KeyValuePair<string, string>("city", pair.Value));
                        break;
                    case 13:
                        nameValueCollection.Add(new KeyValuePair<string, string>("status", pair.Value));
                        break;
                    case 2:
                        nameValueCollection.Add(new KeyValuePair<string, string>("age_from", pair.Value));
                        break;
                    case 3:
                        nameValueCollection.Add(new KeyValuePair<string, string>("age_to", pair.Value));
                        break;
                    case 14:
                        nameValueCollection.Add(new KeyValuePair<string, string>("birth_day", pair.Value));
                        break;
                    case 15:
                        nameValueCollection.Add(new KeyValuePair<string, string>("birth_month", pair.Value));
                        break;
                    case 16:
                        nameValueCollection.Add(new KeyValuePair<string, string>("birth_year", pair.Value));
                        break;
                    case 1:
                        nameValueCollection.Add(new KeyValuePair<string, string>("sex", pair.Value));
                        break;
                }
            }

            // Joins the pairs as key=value&, and the last '&' is removed next. Example: (count,20)
            // and (offset,0) give "count=20&offset=0&", which is trimmed to "count=20&offset=0".
            foreach (KeyValuePair<string, string> pair in nameValueCollection)
            {
                url = url + pair.Key + "=" + pair.Value + "&";
            }

            url = url.Substring(0, url.Length - 1);

            // The joined string goes to GetReqestUrl, which adds the version and the token after
            // it.
            string request = GetReqestUrl("users.search", url, API_VERSION);

            rqst.Request<VKGenericRoot<VKList<VKUser>>>(callback, errorCallback, request);
        }
        /// <summary>
        /// Same pattern as SearchUsers, for places.getCheckins. Key 20 becomes longitude and key 21
        /// latitude, no fields list is sent, and the results are typed as a list of users.
        /// </summary>
        public void GetCheckins(RequestCallback<VKGenericRoot<VKList<VKUser>>> callback, ErrorCallback errorCallback, string searchAttrs, string count = "20", string offset = "0")
        {
            // common search example
            //https://api.vk.com/method/people.getNearby?latitude=49.942785666&longitude=22.22250683813&count=1&from=mobile

            string url = "";

            List<KeyValuePair<string, string>> nameValueCollection = new List<KeyValuePair<string, string>>();
            Dictionary<int, string> searchAttr = JsonConvert.DeserializeObject<Dictionary<int, string>>(searchAttrs);

            nameValueCollection.Add(new KeyValuePair<string, string>("count", count));

            nameValueCollection.Add(new KeyValuePair<string, string>("offset", offset));

            foreach (KeyValuePair<int, string> pair in searchAttr)
            {
                switch (pair.Key)
                {
                    case 20:
                        nameValueCollection.Add(new KeyValuePair<string, string>("longitude", WebUtility.UrlEncode(pair.Value)));
                        break;
                    case 21:
                        nameValueCollection.Add(new KeyValuePair<string, string>("latitude", pair.Value));
                        break;
                }
            }

            foreach (KeyValuePair<string, string> pair in nameValueCollection)
            {
                url = url + pair.Key + "=" + pair.Value + "&";
            }

            url = url.Substring(0, url.Length - 1);

            string request = GetReqestUrl("places.getCheckins", url, API_VERSION);

            rqst.Request<VKGenericRoot<VKList<VKUser>>>(callback, errorCallback, request);
        }
        /// <summary>
        /// groups.search query built from a JSON attribute map. Here key 0 is the text, 2 the
        /// country and 4 the city. This numbering differs from SearchUsers, where 2 is age_from and
        /// 5 is the country. fields=status is always requested.
        /// </summary>
        public void SearchGroups(RequestCallback<VKGenericRoot<VKList<VKGroup>>> callback, ErrorCallback errorCallback, string searchAttrs, string count = "20", string offset = "0")
        {
            // common search example
            //https://api.vk.com/method/groups.search?q=%D0%9B%D1%8E%D0%B4%D0%BE%D1%81%D1%8C&country_id=1&city_id=1&count=1&offset=0&fields=status&extended=1
            // test with filed "Ужгород"

            String url = "";

            List<KeyValuePair<string, string>> nameValueCollection = new List<KeyValuePair<string, string>>();
            Dictionary<int, string> searchAttr = JsonConvert.DeserializeObject<Dictionary<int, string>>(searchAttrs);

            nameValueCollection.Add(new KeyValuePair<string, string>("count", count));

            nameValueCollection.Add(new KeyValuePair<string, string>("fields", "status"));

            nameValueCollection.Add(new KeyValuePair<string, string>("offset", offset));

            foreach (KeyValuePair<int, string> pair in searchAttr)
            {
                switch (pair.Key)
                {
                    case 0:
                        nameValueCollection.Add(new KeyValuePair<string, string>("q", WebUtility.UrlEncode(pair.Value)));
                        break;
                    case 2:
                        nameValueCollection.Add(new KeyValuePair<string, string>("country_id", pair.Value));
                        break;
                    case 4:
                        nameValueCollection.Add(new KeyValuePair<string, string>("city_id", pair.Value));
                        break;
                }
            }
			
            foreach (KeyValuePair<string, string> pair in nameValueCollection)
            {
                url = url + pair.Key + "=" + pair.Value + "&";
            }

            url = url.Substring(0, url.Length - 1);

            string request = GetReqestUrl("groups.search", url, API_VERSION);

            rqst.Request<VKGenericRoot<VKList<VKGroup>>>(callback, errorCallback, request);
        }
        /// <summary>
        /// Same key numbering as SearchGroups, but type=event is fixed and description is added to
        /// the requested fields, which restricts the search to the event community type.
        /// </summary>
        public void SearchEvents(RequestCallback<VKGenericRoot<VKList<VKGroup>>> callback, ErrorCallback errorCallback, string searchAttrs, string count = "20", string offset = "0")
        {
            // common search example
            //https://api.vk.com/method/groups.search?q=%D0%9B%D1%8E%D0%B4%D0%BE%D1%81%D1%8C&country_id=1&city_id=1&count=1&offset=0&type=event&fields=status,description

            String url = "";

            List<KeyValuePair<string, string>> nameValueCollection = new List<KeyValuePair<string, string>>();
            Dictionary<int, string> searchAttr = JsonConvert.DeserializeObject<Dictionary<int, string>>(searchAttrs);

            nameValueCollection.Add(new KeyValuePair<string, string>("count", count));

            nameValueCollection.Add(new KeyValuePair<string, string>("type", "event"));

            nameValueCollection.Add(new KeyValuePair<string, string>("fields", "status,description"));

            nameValueCollection.Add(new KeyValuePair<string, string>("offset", offset));

            foreach (KeyValuePair<int, string> pair in searchAttr)
            {
                switch (pair.Key)
                {
                    case 0:
                        nameValueCollection.Add(new KeyValuePair<string, string>("q", WebUtility.UrlEncode(pair.Value)));
                        break;
                    case 2:
                        nameValueCollection.Add(new KeyValuePair<string, string>("country_id", pair.Value));
                        break;
                    case 4:
                        nameValueCollection.Add(new KeyValuePair<string, string>("city_id", pair.Value));
                        break;
                }
            }

            foreach (KeyValuePair<string, string> pair in nameValueCollection)
            {
                url = url + pair.Key + "=" + pair.Value + "&";
            }

            url = url.Substring(0, url.Length - 1);

            string request = GetReqestUrl("groups.search", url, API_VERSION);

            rqst.Request<VKGenericRoot<VKList<VKGroup>>>(callback, errorCallback, request);
        }
        /// <summary>
        /// photos.search with only key 0 recognised, as the query text. Any other key in
        /// searchAttrs is ignored, which leaves just count and offset.
        /// </summary>
        public void SearchPhotos(RequestCallback<VKGenericRoot<VKList<VKPhoto>>> callback, ErrorCallback errorCallback, string searchAttrs, string count = "20", string offset = "0")
        {
            //https://api.vkontakte.ru/method/photos.search?q={STRING}&lat={DOUBLE}&long={DOUBLE}&start_time={INT}&end_time={INT}&sort={INT}&offset={INT}&count={INT}&radius={INT}
            //https://api.vkontakte.ru/method/photos.search?q=%D0%9B%D1%8E%D0%B4%D0%BE%D1%81%D1%8C&country_id=1&city_id=1&count=1&offset=0&fields=status
            // test with filed "Ужгород"

            String url = "";

            List<KeyValuePair<string, string>> nameValueCollection = new List<KeyValuePair<string, string>>();

            Dictionary<int, string> searchAttr = JsonConvert.DeserializeObject<Dictionary<int, string>>(searchAttrs);

            nameValueCollection.Add(new KeyValuePair<string, string>("count", count));

            nameValueCollection.Add(new KeyValuePair<string, string>("offset", offset));

            foreach (KeyValuePair<int, string> pair in searchAttr)
            {
                switch (pair.Key)
                {
                    case 0:
                        nameValueCollection.Add(new KeyValuePair<string, string>("q", WebUtility.UrlEncode(pair.Value)));
                        break;
                }
            }
			
            foreach (KeyValuePair<string, string> pair in nameValueCollection)
            {
                url = url + pair.Key + "=" + pair.Value + "&";
            }

            url = url.Substring(0, url.Length - 1);

            string request = GetReqestUrl("photos.search", url, API_VERSION);

            rqst.Request<VKGenericRoot<VKList<VKPhoto>>>(callback, errorCallback, request);
        }
        /// <summary>
        /// wall.search with extended=1 and a community field list. Unlike the other search methods,
        /// key 0 maps to the query parameter rather than q, and the result is typed as a news feed
        /// of wall posts.
        /// </summary>
        public void SearchPosts(RequestCallback<VKGenericRoot<VKNewsFeed<VKWallPost>>> callback, ErrorCallback errorCallback, string searchAttrs, string count = "20", string offset = "0")
        {
            // common search example
            //https://api.vkontakte.ru/method/wall.search?owner_id={INT}&domain={STRING}&query={STRING}
            //&offset={INT}&count={INT}&extended={0|1}&fields={STRING}
            //https://api.vkontakte.ru/method/wall.search?q=%D0%9B%D1%8E%D0%B4%D0%BE%D1%81%D1%8C&country_id=1&city_id=1&offset=0&count=100

            String url = "";

            List<KeyValuePair<string, string>> nameValueCollection = new List<KeyValuePair<string, string>>();
            
            Dictionary<int, string> searchAttr = JsonConvert.DeserializeObject<Dictionary<int, string>>(searchAttrs);

            nameValueCollection.Add(new KeyValuePair<string, string>("extended", "1"));
            nameValueCollection.Add(new KeyValuePair<string, string>("fields", "city, country, place, description, wiki_page, members_count, " +
                                                        "counters, start_date, finish_date, can_post, can_see_all_posts, activity, " +
                                                        "status, contacts, links, fixed_post, verified, site, can_create_topic"));

            nameValueCollection.Add(new KeyValuePair<string, string>("count", count));

            nameValueCollection.Add(new KeyValuePair<string, string>("offset", offset));

            foreach (KeyValuePair<int, string> pair in searchAttr)
            {
                switch (pair.Key)
                {
                    case 0:
                        nameValueCollection.Add(new KeyValuePair<string, string>("query", WebUtility.UrlEncode(pair.Value)));
                        break;
                }
            }

            foreach (KeyValuePair<string, string> pair in nameValueCollection)
            {
                url = url + pair.Key + "=" + pair.Value + "&";
            }

            url = url.Substring(0, url.Length - 1);

            string request = GetReqestUrl("wall.search", url, API_VERSION);

            rqst.Request<VKGenericRoot<VKNewsFeed<VKWallPost>>>(callback, errorCallback, request);
        }
        /// <summary>
        /// Unpaged variant of GetFriends with the same field list. It sends no count, offset or
        /// order.
        /// </summary>
        public void GetFriends(RequestCallback<VKGenericRoot<VKList<VKUser>>> callback, ErrorCallback errorCallback, string userId = null)
        {
            if (String.IsNullOrEmpty(userId) == true)
                userId = LoggedUserId;

            String url = GetReqestUrl("friends.get", "user_id=" + userId + "&fields=nickname,domain,sex,bdate,city,country,timezone,photo_50,photo_100," +
                                                     "photo_200_orig,has_mobile,contacts,education,online,relation,last_seen,status,can_write_private_message,can_see_all_posts,can_post,universities", API_VERSION);
            rqst.Request<VKGenericRoot<VKList<VKUser>>>(callback, errorCallback, url);
        }



        //=======================================================================================================================================

        // COMMUNITY MEMBERS
        public void GetMembers(RequestCallback<VKGenericRoot<VKList<VKUser>>> callback, ErrorCallback errorCallback, string communityId, string offset, string count = "10", string type = null)
        {
            // An empty type lists all members with count and offset. "Administrator" switches to
            // filter=managers and omits offset.
            string url = "";
            if (String.IsNullOrEmpty(type) == true) // Collect All
                url = GetReqestUrl("groups.getMembers", "group_id=" + communityId + "&count=" + count + "&offset=" + offset + "&fields=sex,bdate,city," +
                                    "country,photo_50,photo_100,photo_200_orig,photo_200,photo_400_orig,photo_max,photo_max_orig,online,online_mobile,lists," +
                                    "domain,has_mobile,contacts,connections,site,education,universities,schools,can_post,can_see_all_posts,can_see_audio," +
                                    "can_write_private_message,status,last_seen,common_count,relation,relatives,counters", API_VERSION);
            else if (type == "Administrator") //Administrator
                url = GetReqestUrl("groups.getMembers", "group_id=" + communityId + "&count=" + count + "&filter=managers&fields=sex,bdate,city," +
                                     "country,photo_50,photo_100,photo_200_orig,photo_200,photo_400_orig,photo_max,photo_max_orig,online,online_mobile,lists," +
                                     "domain,has_mobile,contacts,connections,site,education,universities,schools,can_post,can_see_all_posts,can_see_audio," +
                                     "can_write_private_message,status,last_seen,common_count,relation,relatives,counters", API_VERSION);
            rqst.Request<VKGenericRoot<VKList<VKUser>>>(callback, errorCallback, url);
        }
        public void GetCommunityInvites(RequestCallback<VKGenericRoot<VKList<VKUser>>> callback, ErrorCallback errorCallback, string communityId,
											  string offset, string count = "10")
		{

			// Lists the users invited to the community through groups.getInvitedUsers, with the
			// same field set as GetFriends.
			String url = GetReqestUrl("groups.getInvitedUsers", "group_id=" + communityId + "&offset=" + offset + "&count=" + count +
                                     "&fields=nickname,domain,sex,bdate,city,country,timezone,photo_50,photo_100," +
                                              "photo_200_orig,has_mobile,contacts,education,online,relation,last_seen,status,can_write_private_message,can_see_all_posts,can_post,universities" ,  API_VERSION);
			rqst.Request<VKGenericRoot<VKList<VKUser>>>(callback, errorCallback, url);
		}
        public void GetCommunityFolowers(RequestCallback<VKGenericRoot<VKList<VKUser>>> callback, ErrorCallback errorCallback, string communityId,
                                              string offset, string count = "10")
        {

			// Reads pending join requests through groups.getRequests, asking for the full profile
			// field list and up to count entries.
			String url = GetReqestUrl("groups.getRequests", "group_id=" + communityId + "&count=" + count +
                                     "&fields=sex,bdate,city,country,photo_50,photo_100,photo_200_orig,photo_200,photo_400_orig,photo_max,photo_max_orig,online,online_mobile,domain,has_mobile,contacts,connections,site,education,universities,schools,can_post,can_see_all_posts,can_see_audio,can_write_private_message,status,last_seen,common_count,relation,relatives,counters,screen_name,maiden_name,timezone,occupation,activities,interests,music,movies,tv,books,games,about,quotes", API_VERSION);
			rqst.Request<VKGenericRoot<VKList<VKUser>>>(callback, errorCallback, url);
        }
        public void GetPotentialMembers(RequestCallback<VKGenericRoot<VKList<VKUser>>> callback, ErrorCallback errorCallback, string groupId)
        {
            string url = "";

            // Same endpoint and field list as GetMembers, but with filter=unsure and no paging
            // parameters.
            url = GetReqestUrl("groups.getMembers", "group_id=" + groupId + "&filter=unsure&fields=sex,bdate,city,country,photo_50,photo_100,photo_200_orig,photo_200," +
                                     "photo_400_orig,photo_max,photo_max_orig,online,online_mobile,lists,domain,has_mobile,contacts,connections,site,education,universities,schools," +
                                     "can_post,can_see_all_posts,can_see_audio,can_write_private_message,status,last_seen,common_count,relation,relatives,counters", API_VERSION);
            rqst.Request<VKGenericRoot<VKList<VKUser>>>(callback, errorCallback, url);
        }

        // WALL
        public void GetWall(RequestCallback<VKGenericRoot<VKNewsFeed<VKWallPost>>> callback, ErrorCallback errorCallback,
										    string offset, string count = "10", string userId = null, bool isDeferredPosts = false, bool isCommunityPosts=false)
		{
            // An empty userId is replaced by LoggedUserId first, so owner_id is left out only when
            // LoggedUserId itself is null.
            if (String.IsNullOrEmpty(userId) == true)
				userId = LoggedUserId;
            String requestByUser = userId == null ? "" : "&owner_id=" + userId; // null - for Current User
			// domain always carries the logged-in user id, while owner_id selects the wall. The
			// filter is chosen in priority order: isDeferredPosts gives postponed even when
			// isCommunityPosts is also true, then isCommunityPosts gives owner, otherwise all.
			// Example: (false, true) yields filter=owner.
			String url = GetReqestUrl("wall.get", "domain=" + LoggedUserId + requestByUser +
                                      "&filter=" + (isDeferredPosts ? "postponed" : (isCommunityPosts ? "owner" : "all")) + "&count=" + count + "&offset=" + offset + "&extended=1", API_VERSION);
            rqst.Request<VKGenericRoot<VKNewsFeed<VKWallPost>>>(callback, errorCallback, url);
        }

        public void GetFavourites(RequestCallback<VKGenericRoot<VKNewsFeed<VKWallPost>>> callback, ErrorCallback errorCallback,
    string offset, string count = "10")
        {
            // Fetches favourite posts with fave.getPosts, paged by count and offset, with
            // extended=1.
            String url = GetReqestUrl("fave.getPosts", "count=" + count + "&offset=" + offset + "&extended=1", API_VERSION);
            rqst.Request<VKGenericRoot<VKNewsFeed<VKWallPost>>>(callback, errorCallback, url);
        }


        /// <summary>
        /// Integer-paged overload of GetWall. It always uses filter=all and always sends owner_id.
        /// A string offset selects the other overload and an int offset selects this one.
        /// </summary>
        public void GetWall(RequestCallback<VKGenericRoot<VKNewsFeed<VKWallPost>>> callback, ErrorCallback errorCallback, int offset, int count = 10, string userId = null)
        {
            if (String.IsNullOrEmpty(userId) == true)
                userId = LoggedUserId;

            String url = GetReqestUrl("wall.get", "domain=" + LoggedUserId + "&owner_id=" + userId + "&filter=all" + "&count=" + count + "&offset=" + offset + "&extended=1", API_VERSION);

            rqst.Request<VKGenericRoot<VKNewsFeed<VKWallPost>>>(callback, errorCallback, url);
        }
        public void DeferredPost(RequestCallback<VKGenericRoot<VKWallPost>> callback, ErrorCallback errorCallback, string text, long unixTime, string ownerId = null, List<byte[]> bytePhotosList = null, List<string> fileNamesList = null, string latitude = "", string longitude = "")
        {
            // Posts to ownerId's wall with publish_date set to the given seconds value, with the
            // photos and the check-in as PostOnWall sends them. A null ownerId leaves owner_id
            // empty. The extra "SendDeferredPostOnWall" string is handed to Request together with
            // the URL, unlike most calls here.
            string attachments = fileNamesList != null && fileNamesList.Count != 0 ? GetAttachmentsString(fileNamesList, bytePhotosList, ownerId) : "";
            string formedCheckin = !String.IsNullOrWhiteSpace(latitude) && !String.IsNullOrWhiteSpace(longitude) ? "&lat=" + latitude + "&long=" + longitude : "";
            String url = GetReqestUrl("wall.post", "owner_id=" + ownerId + "&message=" + EscapeParameter(text) + "&publish_date=" + unixTime + formedCheckin + (String.IsNullOrWhiteSpace(attachments) ? "" : "&attachments=" + attachments), API_VERSION);
            rqst.Request<VKGenericRoot<VKWallPost>>(callback, errorCallback, url, "SendDeferredPostOnWall");
        }

        public void GetDeferredPostWall(RequestCallback<VKGenericRoot<VKNewsFeed<VKWallPost>>> callback, ErrorCallback errorCallback, string offset, string count, string userId = null)
        {
            if (String.IsNullOrEmpty(userId) == true)
                userId = LoggedUserId;
            // Equivalent to GetWall with isDeferredPosts set, except that owner_id is always
            // present and Request also receives the "GetPostFromWall" string.
            String url = GetReqestUrl("wall.get", "domain=" + LoggedUserId + "&owner_id=" + userId + "&filter=postponed" + "&count=" + count + "&offset=" + offset + "&extended=1", API_VERSION);
            rqst.Request<VKGenericRoot<VKNewsFeed<VKWallPost>>>(callback, errorCallback, url, "GetPostFromWall");
        }

        public void GetNewsFeed(RequestCallback<VKGenericRoot<VKNewsFeed<VKWallPost>>> callback, ErrorCallback errorCallback, string startFrom, string count = "10")
        {
            // newsfeed.get restricted to posts. startFrom is sent unescaped as start_from to
            // select the page.
            String url = GetReqestUrl("newsfeed.get", "count=" + count + "&filters=post" + "&start_from=" + startFrom, API_VERSION);
            rqst.Request<VKGenericRoot<VKNewsFeed<VKWallPost>>>(callback, errorCallback, url);
        }
        public void DeletePost(RequestCallback<VKGenericRoot<int>> callback, ErrorCallback errorCallback, string ownerId, string postId)
        {
            // Deletes one wall post identified by owner and post id. The callback gets the integer
            // response.
            String url = GetReqestUrl("wall.delete", "owner_id=" + ownerId + "&post_id=" + postId, API_VERSION);
            rqst.Request<VKGenericRoot<int>>(callback, errorCallback, url);
        }
        public void GetNewsFeed(RequestCallback<VKGenericRoot<VKNewsFeed<VKWallPost>>> callback, ErrorCallback errorCallback, string startFrom, int count = 10)
        {
            // int count overload of GetNewsFeed that builds the same query.
            String url = GetReqestUrl("newsfeed.get", "count=" + count + "&filters=post" + "&start_from=" + startFrom, API_VERSION);
            rqst.Request<VKGenericRoot<VKNewsFeed<VKWallPost>>>(callback, errorCallback, url);
        }
        //DIALOGS
        public void GetDialogs(RequestCallback<VKGenericRoot<VKDialogs>> callback, ErrorCallback errorCallback, string currentUserId)
        {
            // Calls execute.getDialogs with the caller's id as myId. Here the id is not defaulted
            // to LoggedUserId.
            String url = GetReqestUrl("execute.getDialogs", "myId=" + currentUserId, API_VERSION);
            rqst.Request<VKGenericRoot<VKDialogs>>(callback, errorCallback, url);
        }

        //GET DIALOG WITH LOAD

        public void GetDialogsWithLoad(RequestCallback<VKGenericRoot<VKDialogs>> callback, ErrorCallback errorCallback, string currentUserId, string count = "10", string offset = "0")
        {

            // Paged version using execute.getDialogsWithLoad. count and offset default to 10 and
            // 0.
            String url = GetReqestUrl("execute.getDialogsWithLoad", "myId=" + currentUserId + "&count=" + count + "&offset=" + offset, API_VERSION);

            rqst.Request<VKGenericRoot<VKDialogs>>(callback, errorCallback, url);
        }

        public void GetCurrentDialog(RequestCallback<VKGenericRoot<VKHistoryDialog>> callback, ErrorCallback errorCallback, string userId, string myId = null, string chatId = null)
        {
            String url;

            // A non-null chatId selects the group-chat form and ignores userId and myId. Otherwise
            // the one-to-one history is requested with both user ids.
            if (chatId != null)
            {
                url = GetReqestUrl("execute.getHistory", "chat_id=" + chatId ?? null, API_VERSION);
            }
            else
            {
                url = GetReqestUrl("execute.getHistory", "user_id=" + userId + "&myId=" + myId, API_VERSION);
            }

            rqst.Request<VKGenericRoot<VKHistoryDialog>>(callback, errorCallback, url);
        }
        public void GetCurrentDialogWithLoad(RequestCallback<VKGenericRoot<VKHistoryDialog>> callback, ErrorCallback errorCallback, string userId, string myId = null, string chatId = null, string count = "10", string offset = "0")
        {
            String url;

            // Paged counterpart of GetCurrentDialog: the same chatId test chooses chat or user
            // history, and both branches append offset and count.
            if (chatId != null)
            {

                url = GetReqestUrl("execute.getHistoryWithLoad", "chat_id=" + chatId + "&offset=" + offset + "&count=" + count, API_VERSION);
            }
            else
            {
                url = GetReqestUrl("execute.getHistoryWithLoad", "user_id=" + userId + "&myId=" + myId + "&offset=" + offset + "&count=" + count, API_VERSION);
            }

            rqst.Request<VKGenericRoot<VKHistoryDialog>>(callback, errorCallback, url);
        }

        public void CreateNewMultiDialog(RequestCallback<VKGenericRoot<String>> callback, ErrorCallback errorCallback, String title, String ids)
        {
            // Creates a multi-user chat. ids is sent raw as user_ids and only the title is
            // escaped. The callback receives the response as a string.
            String url = GetReqestUrl("messages.createChat", "user_ids=" + ids + "&title=" + EscapeParameter(title), API_VERSION);

            rqst.Request<VKGenericRoot<String>>(callback, errorCallback, url);
        }

        //PHOTO ALBUM
        public void GetPagePhotos(RequestCallback<VKGenericRoot<VKList<VKPhoto>>> callback, ErrorCallback errorCallback, string pageId, string count, string offset)
        {
            // Returns all photos of pageId with skip_hidden=1. The paging values are sent raw.
            String url = GetReqestUrl("photos.getAll", "owner_id=" + pageId + "&offset=" + offset + "&count=" + count + "&skip_hidden=1", API_VERSION);
            rqst.Request<VKGenericRoot<VKList<VKPhoto>>>(callback, errorCallback, url);
        }
        public void GetProfilePhotoAlbums(RequestCallback<VKGenericRoot<VKList<VKAlbum>>> callback, ErrorCallback errorCallback, string userId, string count = null, string offset = null)
        {
            // An empty userId falls back to LoggedUserId. need_covers, photo_sizes and need_system
            // are fixed at 1, and a null count or offset is sent as an empty value.
            if (String.IsNullOrEmpty(userId) == true)
                userId = LoggedUserId;
            string url = GetReqestUrl("photos.getAlbums", "owner_id=" + userId + "&offset=" + offset + "&count=" + count + "&need_covers=1" + "&photo_sizes=1&need_system=1", API_VERSION);
            rqst.Request<VKGenericRoot<VKList<VKAlbum>>>(callback, errorCallback, url);
        }
        public void GetAlbumsPhoto(RequestCallback<VKGenericRoot<VKList<VKPhoto>>> callback, ErrorCallback errorCallback, string userId, string albumId, string offset, string count, string photo_ids) //photoIds=-7934085_99028229,-7934085_99028244
        {
            if (String.IsNullOrEmpty(userId) == true)
                userId = LoggedUserId;
            // Reads the photos of one album with extended=1. photo_ids is always appended, and it
            // is empty when the argument is null.
            string url = GetReqestUrl("photos.get", "owner_id=" + userId + "&album_id=" + albumId + "&extended=1" +
                "&offset=" + offset + "&count=" + count + "&photo_ids=" + photo_ids, API_VERSION);
            rqst.Request<VKGenericRoot<VKList<VKPhoto>>>(callback, errorCallback, url);
        }
        public void GetAlbumsPhotoById(RequestCallback<VKGenericRoot<List<VKGroupPhoto>>> callback, ErrorCallback errorCallback, string groupId, string photoIds) //photoIds_userID=-7934085_99028229
        {
            // Joins groupId and photoIds with an underscore into the photos key: groupId "-5" and
            // photoIds "9" give photos=-5_9.
            string url = GetReqestUrl("photos.getById", "photos=" + groupId + "_" + photoIds + "&extended=1", API_VERSION);
            rqst.Request<VKGenericRoot<List<VKGroupPhoto>>>(callback, errorCallback, url);
        }
        public void GetPhotoComments(RequestCallback<VKGenericRoot<VKNewsFeed<VKComment>>> callback, ErrorCallback errorCallback, string userId, string photoId, string count, string offset = "")
        {
            if (String.IsNullOrEmpty(userId) == true)
                userId = LoggedUserId;
            // Comments on a photo, newest first, with likes and extended data. offset defaults to
            // an empty string rather than a number.
            string url = GetReqestUrl("photos.getComments", "owner_id=" + userId + "&photo_id=" + photoId + "&extended=1&need_likes=1&sort=desc&count="
                                                            + count + "&offset=" + offset, API_VERSION);
            rqst.Request<VKGenericRoot<VKNewsFeed<VKComment>>>(callback, errorCallback, url);
        }
        public void PutPhotoComments(RequestCallback<VKGenericRoot<int>> callback, ErrorCallback errorCallback, string userId, string photoId, string comment)
        {
            if (String.IsNullOrEmpty(userId) == true)
                userId = LoggedUserId;
            // Uses Uri.EscapeDataString directly rather than EscapeParameter, so a null comment
            // throws ArgumentNullException before any request is sent.
            string url = GetReqestUrl("photos.createComment", "owner_id=" + userId + "&photo_id=" + photoId + "&message=" + Uri.EscapeDataString(comment), API_VERSION);
            rqst.Request<VKGenericRoot<int>>(callback, errorCallback, url);
        }
        public void PutPhotoDescription(RequestCallback<VKGenericRoot<int>> callback, ErrorCallback errorCallback, string userId, string photoId, string desc)
        {
            // The caption is escaped in place, and a null desc throws here. Unlike its neighbours,
            // this method does not default userId to LoggedUserId.
            desc = Uri.EscapeDataString(desc);
            string url = GetReqestUrl("photos.edit", "owner_id=" + userId + "&photo_id=" + photoId +
                                                 "&caption=" + desc, API_VERSION);
            rqst.Request<VKGenericRoot<int>>(callback, errorCallback, url);
        }
        public void JoinCommunity(RequestCallback<VKGenericRoot<int>> callback, ErrorCallback errorCallback, string groupId = null, int notSure = 0)
        {
            // Joins the given community. A null groupId is sent as an empty group_id.
            String url = GetReqestUrl("groups.join", "group_id=" + groupId, API_VERSION);
            rqst.Request<VKGenericRoot<int>>(callback, errorCallback, url);
        }
        public void LeaveCommunity(RequestCallback<VKGenericRoot<int>> callback, ErrorCallback errorCallback, string groupId = null)
        {
            // Leaves the given community. A null groupId is sent as an empty value, as in
            // JoinCommunity.
            String url = GetReqestUrl("groups.leave", "group_id=" + groupId, API_VERSION);
            rqst.Request<VKGenericRoot<int>>(callback, errorCallback, url);
        }

        public void IsMember(RequestCallback<VKGenericRoot<int>> callback, ErrorCallback errorCallback, string groupId = null, string userId = null)
        {
            // Asks groups.isMember about one user. CheckIsGroupMember builds the same URL and
            // differs only in typing the response as a string instead of an int.
            string url = GetReqestUrl("groups.isMember", "group_id=" + groupId + "&user_id=" + userId, API_VERSION);
            rqst.Request<VKGenericRoot<int>>(callback, errorCallback, url);
        }

        /// <summary>
        /// Uploads every photo to the wall upload server and returns the attachment string
        /// "photo{owner}_{id}" joined by commas, for example "photo42_100,photo42_101" for two
        /// files. It blocks the calling thread: the outer wait allows 60 seconds in total and each
        /// photo's save gets up to 20 seconds. The two lists are paired by index and must have the
        /// same length.
        /// </summary>
        public string GetAttachmentsString(List<string> fileNamesList, List<byte[]> bytePhotosList, string ownerId=null)
        {
            string uploadUrl = "";
            string albumId = "";
            string respUserId = "";
            string attachments = ""; 
            // Released once every photo is saved or when any step fails, which ends the overall
            // wait.
            ManualResetEvent mre = new ManualResetEvent(false);
            // Released after each photo's save finishes or fails, so the loop uploads the photos
            // strictly one after another.
            ManualResetEvent innerMre = new ManualResetEvent(false);
            object attachmentsLock = new object();
            int savedCount = 0;

            // The whole upload loop runs inside this callback, on whatever thread rqst uses to
            // deliver it, while the calling thread waits on mre.
            GetWallPhotoUploadServer(response =>
            {
                albumId = response.response.album_id;
                uploadUrl = response.response.upload_url;
                respUserId = response.response.user_id;
                for (int i = 0; i < bytePhotosList.Count(); i++)
                {
                    // Each file is posted to the upload URL. The server, photo and hash values it
                    // returns are then passed to photos.saveWallPhoto.
                    UploadWallPhotoToServer(resp =>
                    {
                        SaveWallPhoto(re =>
                        {
                            // A save may complete after its 20 second wait has ended, so the
                            // string is built under a lock and a comma goes before every element
                            // except the first.
                            lock (attachmentsLock)
                            {
                                attachments += (attachments == "" ? "" : ",") + "photo" + re.response.First().owner_id + "_" + re.response.First().id;
                                // The outer wait is released once every photo has been saved.
                                // Earlier saves only release innerMre, so the loop moves on.
                                savedCount++;
                                if (savedCount == fileNamesList.Count())
                                {
                                    mre.Set();
                                }
                            }
                            innerMre.Set();
                        }, error =>
                        {
                            // A failed save releases both waits, so the method returns with the
                            // attachments gathered so far.
                            innerMre.Set();
                            mre.Set();
                        }, resp.photo, resp.server.ToString(), resp.hash,String.IsNullOrEmpty(ownerId) ? LoggedUserId : ownerId);
                    }, error =>
                    {
                        // An upload failure releases the outer wait, so the calling thread resumes
                        // with whatever was already collected.
                        mre.Set();
                    }, uploadUrl, fileNamesList[i], bytePhotosList[i]);
                    // Waits at most 20 seconds for this photo. The reset that follows makes the
                    // next iteration block again rather than pass straight through.
                    innerMre.WaitOne(20000);
                    innerMre.Reset();
                }
            }, error =>
            {
                mre.Set();
            }, !String.IsNullOrWhiteSpace(ownerId) && ownerId.StartsWith("-") ? ownerId.TrimStart('-') : null);
            // Returns after the last save, after a failure, or after 60 seconds, whichever comes
            // first. On a timeout the string holds only the photos saved so far.
            mre.WaitOne(60000);
            lock (attachmentsLock)
            {
                return attachments;
            }
        }

        /// <summary>
        /// Combines an attachment list with a link. With a non-blank link, the link is appended
        /// after a comma, or used alone when the list is empty: "photo1_2" plus link L gives
        /// "photo1_2,L". With a blank link, the method instead returns the list prefixed with
        /// "&amp;attachments=", or an empty string when the list is empty.
        /// </summary>
        private string GetAttachedLink(string formedAttachments, string link)
        {
            if (!String.IsNullOrWhiteSpace(link))
            {
                if (String.IsNullOrWhiteSpace(formedAttachments))
                {
                    formedAttachments = link;
                }
                else
                {
                    formedAttachments += $",{link}";
                }
            }
            else
            {
                formedAttachments = formedAttachments != "" ? "&attachments=" + formedAttachments : "";
            }

            return formedAttachments;
        }

        public void PostOnWall(RequestCallback<VKGenericRoot<VKWallPost>> callback, ErrorCallback errorCallback, string text, string ownerId = null, List<byte[]> bytePhotosList = null, List<string> fileNamesList = null, string latitude = "", string longitude = "", string sendByGroup = null, string link = null)
        {
            // Posts to a wall, optionally with photos, a link and coordinates. Photos are uploaded
            // synchronously before the post is sent, so this call can block for up to about a
            // minute.
            string attachments = "";
            if (fileNamesList != null && fileNamesList.Count != 0)
            {
               attachments = GetAttachmentsString(fileNamesList, bytePhotosList, ownerId);
            }

            if (!String.IsNullOrWhiteSpace(link))
            {
                // The link is merged only when it is non-blank, so GetAttachedLink always takes
                // its append branch here and the query prefix is added below.
                attachments = GetAttachedLink(attachments, link);
            }

            if (!String.IsNullOrWhiteSpace(attachments))
            {
                // The prefix for wall.post is "&attachments="; PostMessage uses the singular key
                // for messages.send.
                attachments = "&attachments=" + attachments;
            }           

            string formedCheckin = "";
            // A check-in is sent only when both coordinates are non-blank. Either coordinate alone
            // is dropped.
            if (!String.IsNullOrWhiteSpace(latitude) && !String.IsNullOrWhiteSpace(longitude))
            {
                formedCheckin = "&lat=" + latitude + "&long=" + longitude;
            }

            string url = "";
			// Three shapes: no owner_id at all when ownerId is empty, owner_id alone when
			// sendByGroup is empty, and owner_id with from_group otherwise. sendByGroup is ignored
			// when ownerId is empty.
			if (String.IsNullOrEmpty(ownerId) == true)
				url = GetReqestUrl("wall.post", "message=" + EscapeParameter(text) + formedCheckin + attachments, API_VERSION);
			else if (String.IsNullOrEmpty(sendByGroup) == true)
				url = GetReqestUrl("wall.post", "owner_id=" + ownerId + "&message=" + EscapeParameter(text) + formedCheckin + attachments, API_VERSION);
			else
				url = GetReqestUrl("wall.post", "owner_id=" + ownerId + "&message=" + EscapeParameter(text) + "&from_group=" + sendByGroup + formedCheckin + attachments, API_VERSION);
            
            // Request also receives the "SendPostOnWall" string, the same one deferredPost passes.
            rqst.Request<VKGenericRoot<VKWallPost>>(callback, errorCallback, url, "SendPostOnWall");
        }

        public void deferredPost(RequestCallback<VKGenericRoot<VKWallPost>> callback, ErrorCallback errorCallback, string text, string ownerId, string timetosent)
        {
            // Schedules a post from a date-time string: the text is parsed, converted to UTC and
            // turned into whole seconds for publish_date.
            String url = "";

            // Convert.ToDateTime parses with the current culture and throws FormatException on
            // text it cannot parse. A string without zone information is treated as local time by
            // ToUniversalTime below.
            DateTime dt = Convert.ToDateTime(timetosent);
            dt = dt.ToUniversalTime();
            // Ticks are 100-nanosecond units, so subtracting the fixed tick offset and dividing by
            // 10,000,000 yields whole seconds; integer division drops any fraction. Example: a
            // time 90.5 seconds past that offset is 905,000,000 ticks and becomes 90.
            Int64 unixTime = ((dt.Ticks - 621355968000000000) / 10000000);

            url = GetReqestUrl("wall.post", "owner_id=" + ownerId + "&message=" + EscapeParameter(text) + "&publish_date=" + unixTime, API_VERSION);
            
            rqst.Request<VKGenericRoot<VKWallPost>>(callback, errorCallback, url, "SendPostOnWall");
        }
        //SEND MESSAGE
        public void PostMessage(RequestCallback<VKGenericRoot<Int32>> callback, ErrorCallback errorCallback, string opponentId, string message,
                    bool isChat, string latitude, string longitude, List<string> fileNamesList, List<byte[]> bytePhotosList, string link = null)
        {
            // Sends a message to a user or, when isChat is true, to a chat id. Photos are uploaded
            // through GetAttachmentsString without an owner, so SaveWallPhoto saves them for
            // LoggedUserId.
            string url;

            string attachments = "";
            if (fileNamesList != null && fileNamesList.Count != 0)
            {
                attachments = GetAttachmentsString(fileNamesList, bytePhotosList);
            }

            if (!String.IsNullOrWhiteSpace(link))
            {
                attachments = GetAttachedLink(attachments, link);
            }

            if (!String.IsNullOrWhiteSpace(attachments))
            {
                // messages.send takes the singular key attachment, while wall.post uses
                // attachments.
                attachments = "&attachment=" + attachments;
            }

            // Coordinates are included only when latitude is non-empty, and commas in both are
            // replaced by dots, so a culture-formatted "49,94" is sent as "49.94".
            if (isChat == false)
                url = GetReqestUrl("messages.send", "user_id=" + opponentId + "&message=" + EscapeParameter(message) +
                                                    (!string.IsNullOrEmpty(latitude) ? "&lat=" + latitude.Replace(",", ".") + "&long=" + longitude.Replace(",", ".") : "") + attachments, API_VERSION);
            else
                url = GetReqestUrl("messages.send", "chat_id=" + opponentId + "&message=" + EscapeParameter(message) +
                                                    (!string.IsNullOrEmpty(latitude) ? "&lat=" + latitude.Replace(",", ".") + "&long=" + longitude.Replace(",", ".") : "") + attachments, API_VERSION);

            rqst.Request<VKGenericRoot<Int32>>(callback, errorCallback, url);
        }

        //POST ON WALL
        public void PostShare(RequestCallback<VKGenericRoot<VKRepost>> callback, ErrorCallback errorCallback, string ownerId, string postId, string message, string groupId = null)
        {
            // Builds the object key as wall{ownerId}_{postId}; owner -5 and post 10 give
            // wall-5_10. group_id is added only when groupId is non-null.
            string url = "object=wall" + ownerId + "_" + postId;
            url = url + "&message=" + EscapeParameter(message);
			url += (groupId != null) ? "&group_id=" + groupId : "";

			url = GetReqestUrl("wall.repost", url, API_VERSION);
            rqst.Request<VKGenericRoot<VKRepost>>(callback, errorCallback, url);
        }
        public void AddLike(RequestCallback<VKGenericRoot<VKLikes>> callback, ErrorCallback errorCallback, string type, string userId, string post_id)
		{
			// likes.add for an item of the given type. Type, owner and item id are all sent raw.
			string url = "type=" + type;
			url += "&owner_id=" + userId;
			url += "&item_id=" + post_id;

			url = GetReqestUrl("likes.add", url, API_VERSION);
			rqst.Request<VKGenericRoot<VKLikes>>(callback, errorCallback, url);
		}

		public void DeleteLike(RequestCallback<VKGenericRoot<VKLikes>> callback, ErrorCallback errorCallback, string type, string userId, string post_id)
		{
			// Mirror of AddLike that calls likes.delete with identical parameters.
			string url = "type=" + type;
			url += "&owner_id=" + userId;
			url += "&item_id=" + post_id;

			url = GetReqestUrl("likes.delete", url, API_VERSION);
			rqst.Request<VKGenericRoot<VKLikes>>(callback, errorCallback, url);
		}

		public void IsLiked(RequestCallback<VKGenericRoot<VKLikes>> callback, ErrorCallback errorCallback, string user_id, string type, string owner_id)
		{
			// likes.isLiked with user_id, type and owner_id taken as given.
			string url = "user_id=" + user_id;
			url += "&type=" + type;
			url += "&owner_id=" + owner_id;

			url = GetReqestUrl("likes.isLiked", url, API_VERSION);
			rqst.Request<VKGenericRoot<VKLikes>>(callback, errorCallback, url);
		}

		public void GetLike(RequestCallback<VKGenericRoot<VKList<long>>> callback, ErrorCallback errorCallback, string type, string userId, string post_id)
		{
            // Lists likers through likes.getList. The response is typed as a list of numeric ids.
            string url = "type=" + type;
            url += "&owner_id=" + userId;
            url += "&item_id=" + post_id;

			url = GetReqestUrl("likes.getList", url, API_VERSION);
			rqst.Request<VKGenericRoot<VKList<long>>>(callback, errorCallback, url);
		}

        public void GetRightLikes(RequestCallback<VKGenericRoot<VKList<VKUser>>> callback, ErrorCallback errorCallback, string type, string userId, string post_id)
        {
            // Uses execute.getLikes with object_type instead of type and returns full user
            // objects.
            string url = "object_type=" + type;
            url += "&owner_id=" + userId;
            url += "&item_id=" + post_id;

            url = GetReqestUrl("execute.getLikes", url, API_VERSION);
            rqst.Request<VKGenericRoot<VKList<VKUser>>>(callback, errorCallback, url);
        }

        public void DeleteComment(RequestCallback<VKGenericRoot<int>> callback, ErrorCallback errorCallback, string owner_id, string comment_id)
		{
			// Deletes a photo comment through photos.deleteComment. DeleteWallComment sends the
			// same two keys to wall.deleteComment.
			string url = "owner_id=" + owner_id;
			url += "&comment_id=" + comment_id;

			url = GetReqestUrl("photos.deleteComment", url, API_VERSION);
			rqst.Request<VKGenericRoot<int>>(callback, errorCallback, url);
		}
		public void DeleteWallComment(RequestCallback<VKGenericRoot<int>> callback, ErrorCallback errorCallback, string owner_id, string comment_id)
		{
			string url = "owner_id=" + owner_id;
			url += "&comment_id=" + comment_id;

			url = GetReqestUrl("wall.deleteComment", url, API_VERSION);
			rqst.Request<VKGenericRoot<int>>(callback, errorCallback, url);
		}
		public void GetPostComment(RequestCallback<VKGenericRoot<VKNewsFeed<VKWallPost>>> callback, ErrorCallback errorCallback, string ownerId, string postId, int offset = 0, int count = 10)
		{
			// Reads a page of a post's comments, newest first, with likes and extended data.
			// offset and count are ints, so they always appear as numbers.
			string url = "owner_id=" + ownerId;
            url += "&post_id=" + postId;
            url += "&offset=" + offset;
            url += "&count=" + count;
            url += "&sort=desc";
            url += "&need_likes=1";
            url += "&extended=1";

			url = GetReqestUrl("wall.getComments", url, API_VERSION);
			rqst.Request<VKGenericRoot<VKNewsFeed<VKWallPost>>>(callback, errorCallback, url);
		}
		public void AddComment(RequestCallback<VKGenericRoot<VKComment>> callback, ErrorCallback errorCallback, string ownerId, string postId, string text, string replyToComment = null, string attachments = null, string Sticker = null, string FromGroup = null)
		{
			// Only the text is escaped. Each optional argument adds its key only when it is
			// non-null, and attachments is inserted raw.
			string url = "&owner_id=" + ownerId;
			url += "&post_id=" + postId;
			url += "&text=" + EscapeParameter(text);
			url += (replyToComment == null) ? "" : "&reply_to_comment=" + replyToComment;
			url += (attachments == null) ? "" : "&attachments=" + attachments;
			url += (Sticker == null) ? "" : "&sticker_id=" + Sticker;
			url += (FromGroup == null) ? "" : "&from_group=" + FromGroup;

			url = GetReqestUrl("wall.addComment", url, API_VERSION);
			rqst.Request<VKGenericRoot<VKComment>>(callback, errorCallback, url);
		}
        public void GetPostsById(RequestCallback<VKGenericRoot<VKNewsFeed<VKWallPost>>> callback, ErrorCallback errorCallback, string postId, string pageId)
        {
            string url = null;
            // A null pageId sends postId alone, so postId must already carry the owner prefix.
            // Otherwise the two are joined as page_post; -5 and 10 give posts=-5_10.
            if (pageId == null)
                url = "posts=" + postId;
            else
                url = "posts=" + pageId + "_" + postId;
            url += "&extended=1";
            url = GetReqestUrl("wall.getById", url, API_VERSION);
            rqst.Request<VKGenericRoot<VKNewsFeed<VKWallPost>>>(callback, errorCallback, url);
        }

        public void GetManyPostsByIds(RequestCallback<VKGenericRoot<VKNewsFeed<VKWallPost>>> callback, ErrorCallback errorCallback, List<string> postId, List<string> userId)
        {
            string url = "posts=";
            // Pairs the two lists by index up to the shorter length. Example: posts [10, 11] with
            // users [-5, 7] give posts=-5_10,7_11.
            for (int i = 0; i < Math.Min(postId.Count, userId.Count); i++)
            {
                url = url + userId[i] + "_" + postId[i] + ",";
            }
            // Removes the trailing comma. With no pairs the string is still "posts=", so the '='
            // itself is removed.
            url = url.Remove(url.Length - 1, 1);
            url += "&extended=1";
            url = GetReqestUrl("wall.getById", url, API_VERSION);
            rqst.Request<VKGenericRoot<VKNewsFeed<VKWallPost>>>(callback, errorCallback, url);
        }

        public void GetVideoById(RequestCallback<VKGenericRoot<VKList<VKVideo>>> callback, ErrorCallback errorCallback, string ownerId, string videoId, string access_key)
        {
            string url = "";
            // Joins owner, video id and access key with underscores; owner 1, video 2 and key k
            // give videos=1_2_k.
            url = "videos=" + ownerId + "_" + videoId + "_" + access_key;
            url = GetReqestUrl("video.get", url, API_VERSION);
            rqst.Request<VKGenericRoot<VKList<VKVideo>>>(callback, errorCallback, url);
        }

        public void EditPost(RequestCallback<VKGenericRoot<int>> callback, ErrorCallback errorCallback, string ownerId, string messageId, string message)
        {
            // Edits a wall post's text. messageId is sent as post_id and the message is escaped.
            string url = "owner_id=" + ownerId;
            url += "&post_id=" + messageId;
            url += "&message=" + EscapeParameter(message);

            url = GetReqestUrl("wall.edit", url, API_VERSION);
            rqst.Request<VKGenericRoot<int>>(callback, errorCallback, url);
        }

        public void Repost(RequestCallback<VKGenericRoot<VKRepost>> callback, ErrorCallback errorCallback, string objectId, string message = "", string groupId = "")
		{
			// objectId is sent whole, for example wall-5_10. message and groupId are added only
			// when they are non-empty.
			string url = "object=" + objectId;
			url += !string.IsNullOrEmpty(message) ? "&message=" + EscapeParameter(message) : string.Empty;
			url += !string.IsNullOrEmpty(groupId) ? "&group_id=" + groupId : string.Empty;

			url = GetReqestUrl("wall.repost", url, API_VERSION);
			rqst.Request<VKGenericRoot<VKRepost>>(callback, errorCallback, url);
		}

        public void AddToFriendList(RequestCallback<VKGenericRoot<int>> callback, ErrorCallback errorCallback, string userId, string message = null)
		{
			// Sends a friend request. A null message becomes an empty text value through
			// EscapeParameter.
			string url = GetReqestUrl("friends.add", "user_id=" + userId + "&text=" + EscapeParameter(message), API_VERSION);
			rqst.Request<VKGenericRoot<int>>(callback, errorCallback, url);
		}
		
		public void DeleteFromFriendsList(RequestCallback<VKGenericRoot<VKFriends>> callback, ErrorCallback errorCallback, string userId)
		{
			// Removes userId from the friend list. The response is typed as a single VKFriends
			// object.
			string url = GetReqestUrl("friends.delete", "user_id=" + userId, API_VERSION);
			rqst.Request<VKGenericRoot<VKFriends>>(callback, errorCallback, url);
		}

        public void CheckAreFriends(RequestCallback<VKGenericRoot<List<VKFriends>>> callback, ErrorCallback errorCallback, string userId)
		{
			// friends.areFriends for the ids in userId, sent raw as user_ids.
			string url = GetReqestUrl("friends.areFriends", "user_ids=" + userId, API_VERSION);
			rqst.Request<VKGenericRoot<List<VKFriends>>>(callback, errorCallback, url);
		}

        public void GetFriendsRequests(RequestCallback<VKGenericRoot<VKList<VKMessage>>> callback, ErrorCallback errorCallback, string requestType = "0")
        {
            //0 — входящие заявки;
            //1 — исходящие заявки(отправленные пользователем).
            string url = GetReqestUrl("friends.getRequests", "extended=1&out=" + requestType, API_VERSION);
            // requestType is sent raw as out, together with extended=1.
            rqst.Request<VKGenericRoot<VKList<VKMessage>>>(callback, errorCallback, url);
        }

        public void CheckIsGroupMember(RequestCallback<VKGenericRoot<string>> callback, ErrorCallback errorCallback, string userId, string groupId)
		{
			// Same URL as IsMember, with the response typed as a string.
			string url = GetReqestUrl("groups.isMember", "group_id=" + groupId + "&user_id=" + userId, API_VERSION);
			rqst.Request<VKGenericRoot<string>>(callback, errorCallback, url);
		}

        public void CheckFriendInGroup(RequestCallback<VKGenericRoot<List<VKIsMember>>> callback, ErrorCallback errorCallback, string userIds, string groupId)
		{
			// Checks several users at once with extended=1. The response becomes a list of
			// VKIsMember entries.
			string url = GetReqestUrl("groups.isMember", "group_id=" + groupId + "&user_ids=" + userIds + "&extended=1", API_VERSION);
			rqst.Request<VKGenericRoot<List<VKIsMember>>>(callback, errorCallback, url);
		}

        public void CheckIsCanPost(RequestCallback<VKGenericRoot<List<VKGroup>>> callback, ErrorCallback errorCallback, string groupId)
        {
            // Asks only for the community's can_post field.
            string url = GetReqestUrl("groups.getById", "fields=can_post&group_ids=" + groupId, API_VERSION);
            rqst.Request<VKGenericRoot<List<VKGroup>>>(callback, errorCallback, url);
        }

        public void CheckAdministratorOfGroup(RequestCallback<VKGenericRoot<GroupAdministrator>> callback, ErrorCallback errorCallback, string groupId)
		{
			// groups.getMembers with filter=managers and no field list, typed as
			// GroupAdministrator.
			string url = GetReqestUrl("groups.getMembers", "filter=managers&group_id=" + groupId, API_VERSION);
			rqst.Request<VKGenericRoot<GroupAdministrator>>(callback, errorCallback, url);
		}

        public void SendGroupInvite(RequestCallback<VKGenericRoot<string>> callback, ErrorCallback errorCallback, string groupId, string friendId)
		{
			// Invites one friend to the community. Both ids are sent raw.
			string url = GetReqestUrl("groups.invite", "group_id=" + groupId + "&user_id=" + friendId, API_VERSION);
			rqst.Request<VKGenericRoot<string>>(callback, errorCallback, url);
		}

        public void DeleteCommunityMember(RequestCallback<VKGenericRoot<string>> callback, ErrorCallback errorCallback, string communityId, string memberId)
		{
			// Removes a member from the community through groups.removeUser.
			string url = GetReqestUrl("groups.removeUser", "group_id=" + communityId + "&user_id=" + memberId, API_VERSION);
			rqst.Request<VKGenericRoot<string>>(callback, errorCallback, url);
		}

        public void AcceptRequestToJoinInGroup(RequestCallback<VKGenericRoot<string>> callback, ErrorCallback errorCallback, string communityId, string memberId)
		{
			// Approves one pending join request through groups.approveRequest.
			string url = GetReqestUrl("groups.approveRequest", "group_id=" + communityId + "&user_id=" + memberId, API_VERSION);
			rqst.Request<VKGenericRoot<string>>(callback, errorCallback, url);
		}

        public void EditMemberRights(RequestCallback<VKGenericRoot<string>> callback, ErrorCallback errorCallback, string communityId, string memberId, string newRole)
		{
			// The role key is omitted when newRole is exactly "Member"; any other value is sent as
			// the role, so "editor" gives &role=editor. The comparison is case-sensitive.
			String url = GetReqestUrl("groups.editManager", "group_id=" + communityId + "&user_id=" + memberId + (newRole != "Member" ? "&role=" + newRole : ""), API_VERSION);	
            rqst.Request<VKGenericRoot<string>>(callback, errorCallback, url);
		}

        public void UpdateGroupProfile(RequestCallback<VKGenericRoot<string>> callback, ErrorCallback errorCallback, GeneralCommunityPage community)
		{
			// Updates the title, description, website, email and phone from the page model. Every
			// text value goes through EscapeParameter, so nulls are sent as empty values.
			string url = GetReqestUrl("groups.edit", "group_id=" + community._id + "&title=" + EscapeParameter(community.Name) +
															"&description=" + EscapeParameter(community.Profile.BIO) + "&website=" + EscapeParameter(community.Profile.Website) + 
															"&email=" + EscapeParameter(community.Profile.Email) + "&phone=" + EscapeParameter(community.Profile.PhoneNumber), API_VERSION);
			rqst.Request<VKGenericRoot<string>>(callback, errorCallback, url);
		}

        public void GetMyInvitesInGroup(RequestCallback<VKGenericRoot<VKGroupInvitations>> callback, ErrorCallback errorCallback)
		{
			// groups.getInvites with no parameters, typed as VKGroupInvitations.
			String url = GetReqestUrl("groups.getInvites", "", API_VERSION);
			rqst.Request<VKGenericRoot<VKGroupInvitations>>(callback, errorCallback, url);
		}

        public void GetCities(RequestCallback<VKGenericRoot<List<VKCity>>> callback, ErrorCallback errorCallback, string Ids)
		{
			// Overload of GetCities that looks up cities by a raw comma list of ids rather than by
			// search.
			String url = GetReqestUrl("database.getCitiesById", "city_ids=" + Ids, API_VERSION);
			rqst.Request<VKGenericRoot<List<VKCity>>>(callback, errorCallback, url);
		}

        public void EditVkontakteStatus(RequestCallback<VKGenericRoot<int>> callback, ErrorCallback errorCallback, string newStatus)
		{
			// status.set with the new text escaped directly, so a null status throws
			// ArgumentNullException.
			string url = GetReqestUrl("status.set", "text=" + Uri.EscapeDataString(newStatus), API_VERSION);
			rqst.Request<VKGenericRoot<int>>(callback, errorCallback, url);
		}

		public void EditVkontakteData(RequestCallback<VKGenericRoot<VKProfileInfo>> callback, ErrorCallback errorCallback, Dictionary<string, string> fields)
		{
			string parameters;
			// Each value is escaped and each key is sent as given, joined with '&': {first_name:
			// "Ann B", sex: "1"} gives first_name=Ann%20B&sex=1. A null value throws. An empty
			// dictionary yields an empty string, which GetReqestUrl turns into a version-only
			// query.
			parameters = string.Join("&", fields.Select(pair => pair.Key + "=" + Uri.EscapeDataString(pair.Value)));
		   
			string url = GetReqestUrl("account.saveProfileInfo", parameters, API_VERSION);
			rqst.Request<VKGenericRoot<VKProfileInfo>>(callback, errorCallback, url);
		}

        public void EditVkontakteGeneralData(RequestCallback<VKGenericRoot<VKProfileInfo>> callback, ErrorCallback errorCallback, String firstName, String lastName, String sex)
        {
            // Saves the first name, last name and sex. All three are escaped, and nulls become
            // empty values.
            string url = GetReqestUrl("account.saveProfileInfo", "first_name=" + EscapeParameter(firstName) +
                                                      "&last_name=" + EscapeParameter(lastName) +
                                                      "&sex=" + EscapeParameter(sex), API_VERSION);
            rqst.Request<VKGenericRoot<VKProfileInfo>>(callback, errorCallback, url);
        }

        public void CreateNewVKAlbum(RequestCallback<VKGenericRoot<VKCreatedAlbum>> callback, ErrorCallback errorCallback, string name, string description, string groupId = null)
		{
			string url = "title=" + EscapeParameter(name) + "&description=" + EscapeParameter(description);
			
			if(!string.IsNullOrWhiteSpace(groupId))
			{
				// Substring(1) drops the first character of groupId, so a value written with a
				// leading minus, such as "-123", is sent as 123.
				url = url + "&group_id=" + groupId.Substring(1);
			}
			
			url = GetReqestUrl("photos.createAlbum", url, API_VERSION);
			rqst.Request<VKGenericRoot<VKCreatedAlbum>>(callback, errorCallback, url);
		}

        /// <summary>
        /// Chains three requests: get an owner-photo upload URL, upload the bytes, then save the
        /// photo. On success the callback receives "1", and when the save response body is null it
        /// receives null. A null response at either of the first two steps produces an error
        /// callback with an Exception. Errors reported by rqst itself go straight to errorCallback
        /// at every step.
        /// </summary>
        public void UploadProfilePhotoFromFile(RequestCallback<String> callback, ErrorCallback errorCallback, string fileName, byte[] bytePhoto, String owner_id, bool isGroup)
        {
            GetProfilePhotoUploadServer(response =>
            {
                if (response != null)
                {
                    UploadPhotoToServer(resp =>
                    {
                        if (resp != null)
                        {
                            SaveOwenerPhoto(re =>
                            {
                                if (re.response != null)
                                {
                                    callback("1");
                                }
                                else
                                {
                                    callback(null);
                                }
                            }, errorCallback, resp,owner_id);
                        }
                        else
                        {
                            errorCallback(new Exception("server not responsing"));
                        }

                    }, errorCallback, response.response.upload_url, fileName, bytePhoto);
                }
                else
                {
                    errorCallback(new Exception("server not responsing"));
                }
            }, errorCallback, owner_id, isGroup);
        }

        /// <summary>
        /// Same three-step chain for an album: the upload server for albumId, the upload, then
        /// photos.save. Success requires a non-empty list of saved photos.
        /// </summary>
        public void AddPhotoToAlbumFromFile(RequestCallback<String> callback, ErrorCallback errorCallback, string albumId, string fileName, byte[] bytePhoto, string groupId = null)
        {
            GetPhotoUploadServer(response =>
            {
                if (response != null)
                {
                    UploadPhotoToServer(resp =>
                    {
                        if (resp != null)
                        {
                            SaveUploadedPhoto(re =>
                            {
                                if (re.response != null && re.response.Count > 0)
                                {
                                    callback("1");
                                }
                                else
                                {
                                    callback(null);
                                }
                            }, errorCallback, resp, groupId);
                        }
                        else
                        {
                            errorCallback(new Exception("server not responsing"));
                        }
                    }, errorCallback, response.response.upload_url, fileName, bytePhoto);
                }
                else
                {
                    errorCallback(new Exception("server not responsing"));
                }
            }, errorCallback, albumId, groupId);
        }

        private void GetProfilePhotoUploadServer(RequestCallback<VKGenericRoot<VKPhotoGetUploadUrlResponse>> callback, ErrorCallback errorCallback, String owner_id, bool isGroup = false)
        {
            if (isGroup)
            {
                // isGroup negates the id textually, so "42" is sent as owner_id=-42.
                owner_id = "-"+owner_id;
            }
            string url = "owner_id=" + owner_id;
            url = GetReqestUrl("photos.getOwnerPhotoUploadServer", url, API_VERSION);
            rqst.Request<VKGenericRoot<VKPhotoGetUploadUrlResponse>>(callback, errorCallback, url);
        }
        private void GetPhotoUploadServer(RequestCallback<VKGenericRoot<VKPhotoGetUploadUrlResponse>> callback, ErrorCallback errorCallback, String album_id, string groupId = null)
        {
            // groupId is sent raw here, unlike CreateNewVKAlbum and DeleteAlbum, which strip its
            // first character.
            string url = "album_id=" + album_id;
            if (!string.IsNullOrWhiteSpace(groupId))
            {
                url = url + "&group_id=" + groupId;
            }
            url = GetReqestUrl("photos.getUploadServer", url, API_VERSION);
            rqst.Request<VKGenericRoot<VKPhotoGetUploadUrlResponse>>(callback, errorCallback, url);
        }
        private void GetWallPhotoUploadServer(RequestCallback<VKGenericRoot<VKPhotoGetUploadUrlResponse>> callback, ErrorCallback errorCallback, string groupId = null)
        {
            // Without a groupId the parameter string stays empty, so GetReqestUrl produces a
            // version-only query. GetAttachmentsString calls it that way unless the owner is a community.
            string url = "";
            if (!string.IsNullOrWhiteSpace(groupId))
            {
                url = url + "&group_id=" + groupId;
            }
            url = GetReqestUrl("photos.getWallUploadServer", url, API_VERSION);
            rqst.Request<VKGenericRoot<VKPhotoGetUploadUrlResponse>>(callback, errorCallback, url);
        }

        private void SaveWallPhoto(RequestCallback<VKGenericRoot<List<VKPhoto>>> callback, ErrorCallback errorCallback, string photo, string server, string hash, string ownerId = null)
        {
            String url = "";
            if (!String.IsNullOrWhiteSpace(ownerId))
            {
                // A negative ownerId has its minus stripped and goes into group_id, so "-77" gives
                // &group_id=77; any other value goes into user_id. int.Parse throws
                // FormatException for non-numeric text and OverflowException outside the int
                // range.
                if (int.Parse(ownerId) < 0)
                {
                    ownerId = ownerId.TrimStart('-');
                    url = url + "&group_id=" + ownerId;
                }
                else
                {
                    url = url + "&user_id=" + ownerId;
                }
            }

            // photo, server and hash come from the upload response and are appended unescaped.
            url = url + "&photo=" + photo;
            url = url + "&server=" + server;
            url = url + "&hash=" + hash;
            url = GetReqestUrl("photos.saveWallPhoto", url, API_VERSION);
            rqst.Request<VKGenericRoot<List<VKPhoto>>>(callback, errorCallback, url);
        }
        private void UploadPhotoToServer(RequestCallback<VKPhotoUploadedResponse> callback, ErrorCallback errorCallback, string url, string fileName, byte[] bytePhoto)
        {
            // Posts the bytes to the previously obtained upload URL under the form field name
            // "file". The reply is read as VKPhotoUploadedResponse.
            rqst.RequestUploadData<VKPhotoUploadedResponse>(callback, errorCallback, url, "file", fileName, bytePhoto);
        }
        private void UploadWallPhotoToServer(RequestCallback<VKWallPhotoUploadedResponse> callback, ErrorCallback errorCallback, string url, string fileName, byte[] bytePhoto)
        {
            // Wall variant of the upload. The reply type carries the server, photo and hash values
            // that SaveWallPhoto needs.
            rqst.RequestUploadData<VKWallPhotoUploadedResponse>(callback, errorCallback, url, "file", fileName, bytePhoto);
        }
        private void SaveOwenerPhoto(RequestCallback<VKGenericRoot<VKPhoto>> callback, ErrorCallback errorCallback, VKPhotoUploadedResponse param, string groupId=null)
        {
            // Confirms an owner-photo upload with the server, hash and photo values returned by
            // the upload.
            String url = "server=" + param.server;
            url = url + "&hash=" + param.hash;
            url = url + "&photo=" + param.photo;
            url = GetReqestUrl("photos.saveOwnerPhoto", url, API_VERSION);
            rqst.Request<VKGenericRoot<VKPhoto>>(callback, errorCallback, url);
        }
        private void SaveUploadedPhoto(RequestCallback<VKGenericRoot<List<VKPhoto>>> callback, ErrorCallback errorCallback, VKPhotoUploadedResponse param, string groupId = null)
        {
            // Confirms album uploads: aid, server, photos_list and hash are copied from the upload
            // response, and group_id is added when it is given.
            String url = "album_id=" + param.aid;
            url = url + "&server=" + param.server;
            url = url + "&photos_list=" + param.photos_list;
            url = url + "&hash=" + param.hash;
            if (!string.IsNullOrWhiteSpace(groupId))
            {
                url = url + "&group_id=" + groupId;
            }
            url = GetReqestUrl("photos.save", url, API_VERSION);
            rqst.Request<VKGenericRoot<List<VKPhoto>>>(callback, errorCallback, url);
        }

        public void DeleteAlbum(RequestCallback<VKGenericRoot<String>> callback, ErrorCallback errorCallback, string album_id,string groupId=null)
        {
            string url = "album_id=" + album_id;
            if (!string.IsNullOrWhiteSpace(groupId))
            {
                // As in CreateNewVKAlbum, the first character of groupId is dropped, turning
                // "-123" into 123.
                url = url + "&group_id=" + groupId.Substring(1);
            }
            url = GetReqestUrl("photos.deleteAlbum", url, API_VERSION);
            rqst.Request<VKGenericRoot<String>>(callback, errorCallback, url);
        }
        public void DeleteVKPhoto(RequestCallback<VKGenericRoot<String>> callback, ErrorCallback errorCallback, String photo_id,string owner_id=null)
        {
            String url = "photo_id=" + photo_id;
            // owner_id is added only when it is given.
            if (!string.IsNullOrWhiteSpace(owner_id))
            {
                url = url + "&owner_id=" + owner_id;
            }
            url = GetReqestUrl("photos.delete", url, API_VERSION);
            rqst.Request<VKGenericRoot<String>>(callback, errorCallback, url);
        }

        //PLACES

        public void GetPostsByLocation(RequestCallback<VKGenericRoot<VKNewsFeed<VKCheckin>>> callback, ErrorCallback errorCallback, double latitude, double longitude, bool friendsOnly, int count = 10, string offset = "0")
        {
            string url = "latitude=" + latitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
            url += "&longitude=" + longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
            url += friendsOnly == true ? "&friends_only=1" : "";
            url += "&count=" + count;
            url += "&offset=" + offset;
            url = GetReqestUrl("places.getCheckins", url, API_VERSION);
            // The comma-to-dot replacement runs on the complete URL, token included, so it changes
            // every comma in the query.
            url = url.Replace(',', '.');
            rqst.Request<VKGenericRoot<VKNewsFeed<VKCheckin>>>(callback, errorCallback, url);
        }

        public void EditWallComment(RequestCallback<VKGenericRoot<string>> callback, ErrorCallback errorCallback, string ownerId, string commentId, string text)
		{
			string url = "owner_id=" + ownerId;
            url += "&comment_id=" + commentId;
            // Edits a wall comment. The text is escaped directly, so a null text throws.
            url += "&message=" + Uri.EscapeDataString(text);

			url = GetReqestUrl("wall.editComment", url, API_VERSION);
			rqst.Request<VKGenericRoot<string>>(callback, errorCallback, url);
		}

        //NOTIFICATIONS
        public void GetNotifications(RequestCallback<VKGenericRoot<VKNotification>> callback, ErrorCallback errorCallback, string start, string count)
        {
            // start is sent raw as start_from, together with count.
            String url = "count=" + count;
            url = url + "&start_from=" + start;
            url = GetReqestUrl("notifications.get", url, API_VERSION);
            rqst.Request<VKGenericRoot<VKNotification>>(callback, errorCallback, url);
        }

        public void NotificationsMarkAsViewed(RequestCallback<VKGenericRoot<Int32>> callback, ErrorCallback errorCallback)
        {
            // Marks notifications as viewed. The parameter string is empty, so the URL carries
            // only the version and the token.
            String url = GetReqestUrl("notifications.markAsViewed", string.Empty, API_VERSION);
            rqst.Request<VKGenericRoot<Int32>>(callback, errorCallback, url);
        }

		public void MarkAsRead(RequestCallback<VKGenericRoot<Int32>> callback, ErrorCallback errorCallback, string start_message_id)
		{
			// The same id is sent as both message_ids and start_message_id.
			string url = GetReqestUrl("messages.markAsRead", "message_ids=" + start_message_id + "&start_message_id=" + start_message_id, API_VERSION);
			rqst.Request<VKGenericRoot<Int32>>(callback, errorCallback, url);
		}

		public void TrackVisitor(RequestCallback<VKGenericRoot<Int32>> callback, ErrorCallback errorCallback)
		{
			// stats.trackVisitor with no parameters of its own.
			string url = GetReqestUrl("stats.trackVisitor", "", API_VERSION);
			rqst.Request<VKGenericRoot<Int32>>(callback, errorCallback, url);
		}
    }
}
