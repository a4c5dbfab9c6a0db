/*
 * Builds request URLs and JSON bodies for the LinkedIn v1 REST API and hands them to an IRequest,
 * so results reach the caller only through the callbacks passed in. Each public method picks a
 * base endpoint from the static fields and adds a member or group selector plus a field selector
 * or sub-path. GetRequestUrl joins these parts, and SetAuth appends the access token as the first
 * query parameter. Reads call rqst.Request with the URL alone, while POST, PUT and DELETE cast
 * rqst to LinkedInRequest to use its overload that takes a verb and a body. A separate static
 * class answers, per network-type string, whether a profile avatar may be set.
 */
using System;
using System.Collections.Generic;
using RALLENIX.DTO.Interfaces;
using System.Xml.Linq;
using Newtonsoft.Json;
using RALLENIX.Core.Request;

using RALLENIX.DTO.Model.LinkedIn;
using RALLENIX.DTO.Mongo;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;

namespace RALLENIX.Core.Repository
{
    /// <summary>
    /// Keeps one IRequest and one access token for its whole lifetime; every method returns void
    /// and reports its outcome only through the callbacks it passes on.
    /// </summary>
    public class LinkedInRepository
    {
        #region Group Post Api
        public void PostUserShare(RequestCallback<LiUpdate> callback, ErrorCallback errorCallback, string message, string url = "~")
        {
            var usersUpdate = new XElement("share",
                 new XElement("comment", message),
                 new XElement("visibility",
                     new XElement("code", "anyone")
                     )
                 );

            // JsonConvert.ToString quotes and escapes the message, so quotes or newlines keep the
            // body valid JSON; for example, He said "hi" becomes "He said \"hi\"".
            string payLoadStr = @"{""comment"": " + JsonConvert.ToString(message) + @", ""visibility"": { ""code"": ""anyone"" }}";

            // An empty selector leaves the URL as the shares endpoint followed by
            // "?oauth2_access_token=" and the token.
            string rqURL = GetRequestUrl("Post", shares, "");
            (rqst as LinkedInRequest).Request(callback, errorCallback, rqURL, "POST", payLoadStr);
        }

        public void SharePost(RequestCallback<LiUpdate> callback, ErrorCallback errorCallback, LiShare liShare, string visibility = "anyone")
        {
            string comment = JsonConvert.ToString(liShare.comment);
            string payLoadStr = string.Empty;

            // The content block is sent only when content exists and has a non-empty image URL.
            // Title and description go out as empty strings, and that one URL fills both
            // submitted-url and submitted-image-url.
            if (liShare.content != null && !string.IsNullOrEmpty(liShare.content.submittedImageUrl))
            {
                payLoadStr = @"{ ""comment"": " + comment + @",""content"": {""title"": """
                    + @""",""description"": """
                    + @""",""submitted-url"": "
                    + JsonConvert.ToString(liShare.content.submittedImageUrl) + @",""submitted-image-url"": "
                    + JsonConvert.ToString(liShare.content.submittedImageUrl) + @"},""visibility"": {""code"": "
                    + JsonConvert.ToString(visibility) + @"}}";
            }
            else
            {
                // Visibility is escaped like the comment and defaults to "anyone".
                payLoadStr = @"{""comment"": " + comment + @",""visibility"": {""code"":" + JsonConvert.ToString(visibility) + @"}}";
            }

            string rqURL = GetRequestUrl("Post", shares, "");
            (rqst as LinkedInRequest).Request(callback, errorCallback, rqURL, "POST", payLoadStr);
        }
        #endregion

        #region People API

        #region User's Profile API

        public void GetPersonById(RequestCallback<LiPerson> callback, ErrorCallback errorCallback, string url = "~")
        {
            // "~" selects the authenticated member as "/~"; any other value is an id whose ':' and
            // '/' are percent-encoded so it stays one path segment, e.g. "a:1/b" becomes
            // "/id=a%3A1%2Fb".
            if (url != "~")
                url = "/id=" + url.Replace(":", "%3A").Replace("/", "%2F");
            else
                url = "/" + url;

            // The field selector follows the member selector directly, giving people + "/~" +
            // ":(...)" + "?oauth2_access_token=...".
            var rqURL = GetRequestUrl("GET",
               people,
               url,
               null,
               ":(email-address,id,first-name,last-name,maiden-name,formatted-name,phonetic-first-name,phonetic-last-name,formatted-phonetic-name,headline,location:(name,country:(code)),industry,distance,relation-to-viewer:(distance,related-connections,connections),current-status,current-status-timestamp,current-share,num-connections,num-connections-capped,summary,specialties,positions:(id,title,summary,start-date,end-date,is-current,company:(id,name,type,size,industry,ticker)),picture-url,site-standard-profile-request:(url,headers),api-standard-profile-request:(url,headers),public-profile-url,last-modified-timestamp,proposal-comments,associations,interests,publications,patents,languages,skills,certifications,educations,courses,volunteer,three-current-positions,three-past-positions,num-recommenders,recommendations-received,mfeed-rss-url,following,job-bookmarks,suggestions,date-of-birth,member-url-resources,related-profile-views,honors-awards)");

            rqst.Request(callback, errorCallback, rqURL);
        }

        public void CompanySearch(RequestCallback<LiCompanySearch> callback, ErrorCallback errorCallback, string searchAttrs)
        {
            // Parsing and sending share one try block, so a malformed searchAttrs ends in the
            // catch without reaching either callback.
            try
            {
                // searchAttrs must be a JSON object with integer keys; only key 0 is read as
                // keywords, other keys are ignored, and a missing key 0 leaves keywords empty.
                var res = JsonConvert.DeserializeObject<Dictionary<int, string>>(searchAttrs);
                string keywords = "";
                foreach (var item in res)
                {
                    switch (item.Key)
                    {
                        case 0:
                            keywords = item.Value;
                            break;
                    }
                }
                // SetAuth has already opened the query with "?", so keywords join with "&";
                // EscapeDataString encodes spaces and reserved characters, and a JSON null value
                // becomes empty.
                string urlRequest = SetAuth(companySearch + ":(companies:(id,name,type,size,industry,logo-url))") + "&keywords=" + Uri.EscapeDataString(keywords ?? string.Empty);
                rqst.Request(callback, errorCallback, urlRequest);
            }
            catch (Exception ex)
            {
                string t = ex.Message;
            }
        }

        #endregion

        #region Connections API

        /// <summary>
        /// Returns the whole connections list with no paging parameters.
        /// </summary>
        public void GetConnections(RequestCallback<LiCollection<LiPerson>> callback, ErrorCallback errorCallback, string url = "~")
        {
            if (url != "~")
                url = "/id=" + url.Replace(":", "%3A").Replace("/", "%2F");
            else
                url = "/" + url;

            var rqURL = GetRequestUrl("GET", people, url, null, "/connections");

            rqst.Request(callback, errorCallback, rqURL);
        }

        public void GetConnections(RequestCallback<LiCollection<LiPerson>> callback, ErrorCallback errorCallback, string count, string offset, string url = "~")
        {
            if (url != "~")
                url = "/id=" + url.Replace(":", "%3A").Replace("/", "%2F");
            else
                url = "/" + url;

            var rqURL = GetRequestUrl("GET", people, url, null, "/connections");

            // Paging goes after the token, and offset maps to start; count "25" with offset "50"
            // gives "...?oauth2_access_token=T&start=50&count=25". Both values are inserted
            // exactly as given.
            rqURL += String.Format("&start={0}&count={1}", offset, count);
            rqst.Request(callback, errorCallback, rqURL);
        }



        #endregion

        #region Status API

        public void GetProfileStatusByUrl(RequestCallback<string> callback, ErrorCallback errorCallback, string url = "~")
        {
            if (url != "~")
                url = "/url=" + url.Replace(":", "%3A").Replace("/", "%2F");
            else
                url = "/" + url;

            var rqURL = GetRequestUrl("GET", people, url, null, ":(current-status)");

            rqst.Request(callback, errorCallback, rqURL);
        }

        #endregion

        #region Network API

        /// <summary>
        /// AddLike and RemoveLike build the same URL and differ only in the body. The update key id
        /// is appended without encoding.
        /// </summary>
        public void AddLike(RequestCallback<bool> callback, ErrorCallback errorCallback, string id, string url = "~")
        {
            if (url != "~")
                url = "/url=" + url.Replace(":", "%3A").Replace("/", "%2F");
            else
                url = "/" + url;

            var rqURL = GetRequestUrl("PUT", people, url, null, "/network/updates/key=" + id + "/is-liked");
            // The body is the JSON string literal "true", quotes included.
            var _payLoad = "\"true\"";

            (rqst as LinkedInRequest).Request(callback, errorCallback, rqURL, "PUT", _payLoad);
        }

        public void RemoveLike(RequestCallback<bool> callback, ErrorCallback errorCallback, string id, string url = "~")
        {
            if (url != "~")
                url = "/url=" + url.Replace(":", "%3A").Replace("/", "%2F");
            else
                url = "/" + url;

            var rqURL = GetRequestUrl("PUT", people, url, null, "/network/updates/key=" + id + "/is-liked");
            var _payLoad = "\"false\"";

            (rqst as LinkedInRequest).Request(callback, errorCallback, rqURL, "PUT", _payLoad);
        }

        public void DeletePost(RequestCallback<bool> callback, ErrorCallback errorCallback, string id)
        {
            // Concatenating the null selector adds nothing, so the URL is the posts endpoint + "/"
            // + id + the token query.
            var rqURL = GetRequestUrl("DELETE", groupPosts, null, null, "/" + id);

            (rqst as LinkedInRequest).Request(callback, errorCallback, rqURL, "DELETE");
        }



        #endregion

        #region User's Membership API

        public void GetUserGroupMemberShip(RequestCallback<LiCollection<LiGroupMembership>> callback, ErrorCallback errorCallback, string id = null)
        {
            string url = String.Empty;
            // This method tests for null rather than "~"; a null id selects the authenticated
            // member.
            if (id != null)
                url = "/id=" + id.Replace(":", "%3A").Replace("/", "%2F");
            else
                url = "/~";

            var rqURL = GetRequestUrl("GET",
                people,
                url,
                null,
                "/group-memberships:(group:(id,name),membership-state)");

            rqst.Request(callback, errorCallback, rqURL);
        }

        #endregion

        #region Group API

        public void GetGroupById(RequestCallback<LiGroup> callback, ErrorCallback errorCallback, string id = null)
        {
            // The id is concatenated without encoding; a null id yields "/id=".
            var rqURL = GetRequestUrl("GET",
            groups, 
            "/id=" + id,
            null,
            ":(id,name,short-description,description,posts,counts-by-category,locale,location:(country,postal-code),site-group-url,small-logo-url,large-logo-url)");

            rqst.Request(callback, errorCallback, rqURL);
        }

        #endregion        
        #endregion


        #region People-to-People Messages API

        public void PostMessage(RequestCallback<LiUpdate> callback, ErrorCallback errorCallback, string subject, string message, string id)
        {
            // The recipient path, subject and body are each escaped through JsonConvert.ToString;
            // the whitespace inside the verbatim string is only JSON formatting.
            string payLoadStr = @"{
                              ""recipients"": {
                                ""values"": [
                                {
                                  ""person"": {
                                    ""_path"": " + JsonConvert.ToString("/people/" + id) + @"
                                   }
                                }]
                              },
                              ""subject"": " + JsonConvert.ToString(subject) + @",
                              ""body"": " + JsonConvert.ToString(message) + @"
                            }";


            string rqURL = GetRequestUrl("Post", peopleSendMessage, "");
            (rqst as LinkedInRequest).Request(callback, errorCallback, rqURL, "POST", payLoadStr);
        }

        #endregion

        #region Variables

        /// <summary>
        /// Base endpoints without a trailing slash; selectors and sub-paths supply their own
        /// leading "/" or ":".
        /// </summary>
        static string people = @"https://api.linkedin.com/v1/people";
        static string shares = @"https://api.linkedin.com/v1/people/~/shares";
        static string companySearch = @"https://api.linkedin.com/v1/company-search";
        static string peopleSendMessage = @"https://api.linkedin.com/v1/people/~/mailbox";
        static string company = @"https://api.linkedin.com/v1/companies";
        static string groups = @"https://api.linkedin.com/v1/groups";
        static string groupPosts = @"https://api.linkedin.com/v1/posts";

        #endregion
        /// <summary>
        /// Assigned only by the constructors; the write methods need it to be a LinkedInRequest for
        /// their cast to succeed.
        /// </summary>
        IRequest rqst { get; set; }        

        /// <summary>
        /// May be null; SetAuth then sends an empty token value.
        /// </summary>
        string AccessToken { get; set; }

        /// <summary>
        /// Lets callers inject the request sender; read-only calls work with any IRequest.
        /// </summary>
        public LinkedInRepository(IRequest rqst, string accessToken)
        {
            this.rqst = rqst;
            AccessToken = accessToken;
        }

        public LinkedInRepository(string accessToken)
        {
            // Defaults to LinkedInRequest, which the POST, PUT and DELETE methods cast to.
            this.rqst = new LinkedInRequest();
            this.AccessToken = accessToken;
        }


        #region Utils

        /// <summary>
        /// Always opens the query with "?", so the incoming URL must not already have a query; the
        /// token is appended without escaping.
        /// </summary>
        string SetAuth(string url)
        {
            var tkn = AccessToken ?? string.Empty;
            url = url + "?oauth2_access_token=" + tkn;
            return url;
        }

        /// <summary>
        /// Joins url, userOrId and every extra part in order, then adds the token; for example
        /// people + "/~" + "/connections" gives ".../people/~/connections?oauth2_access_token=T".
        /// </summary>
        string GetRequestUrl(string metod, string url, string userOrId, string payLoad = null, params string[] parametrs)
        {
            var result = url + userOrId;
            foreach (var param in parametrs)
            {
                result += param;
            }
            result = SetAuth(result);
            return result;
        }

        #endregion
    }


    public static class SnAbilityes
    {
        /// <summary>
        /// Maps a network-type name to whether avatar setting is enabled; the default string
        /// comparer makes lookups case-sensitive.
        /// </summary>
        private static Dictionary<string, bool> enabledSetProfile = new Dictionary<string, bool>()
        {
            {"VKontakte", true },
            {"Twitter",false},
            {"Facebook",false},
            {"RALLENIX",true}
        };

        public static bool CanSetProfileAvatar(Account account)
        {
            bool value;
            // Unknown network types yield false, while a null NetworkType makes TryGetValue throw
            // ArgumentNullException.
            if (enabledSetProfile.TryGetValue(account.NetworkType, out value))
            {
                return value;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Delegates to the same table, so the community answer always matches the profile answer.
        /// </summary>
        public static bool CanSetProfileAvatarCommunity(Account account)
        {
            return CanSetProfileAvatar(account);
        }
    }
}
