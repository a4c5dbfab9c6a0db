/*
 * Exposes the backend's REST API to the rest of the program as one method per remote operation.
 * Each method turns its arguments into a URL under one of the base constants, sometimes builds a
 * body object, and passes both, along with the caller's success and error callbacks, to the single
 * NewRequestApi instance created in the constructor. Every method returns void, and the generic
 * type of the RequestCallback it receives names the result type expected for that call. The two
 * token calls, Login and RefreshToken, go to the separate OAuth host with a form-encoded string
 * body. The only other shared state is the static ClientId, which the token and device calls read
 * and which must be set before they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RALLENIX.Core.Request;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Mongo;
using CCommunityPage = RALLENIX.DTO.Mongo.CCommunityPage;
using ListRALLENIX = RALLENIX.DTO.Model.RALLENIX.ListRALLENIX<RALLENIX.DTO.Model.RALLENIX.GeneralImageAlbum>;
using Token = RALLENIX.DTO.Model.Token;
using School = RALLENIX.DTO.Mongo.School;


namespace RALLENIX.Core.Client
{
    /// <summary>
    /// Instances differ only in the token handed to their NewRequestApi; ClientId is static, so one
    /// assignment applies to every instance at once. Methods keep nothing between calls, so any two
    /// calls on one instance build their URLs independently of each other.
    /// </summary>
    public class ClientApi
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced, so every request from this instance
        /// goes through the same NewRequestApi. Every call passes 1 as the sixth argument, and only
        /// Login and RefreshToken pass the extra trailing true.
        /// </summary>
        private readonly NewRequestApi _nrqst;
        /// <summary>
        /// Read when a call is made, not copied at construction, so setting it late still affects
        /// later Login, RefreshToken and AddDeviceToPage calls. String.Format writes a null
        /// argument as an empty string, so an unset ClientId produces "client_id=" with no value
        /// rather than an exception.
        /// </summary>
        public static string ClientId { get; set; }
        /// <summary>
        /// Used only in the form bodies of Login and RefreshToken, where it follows ClientId as the
        /// client_secret field; it is a compile-time constant.
        /// </summary>
        private const string ClientSecret = "clientsecret";
        public const string Ip = "99";
        /// <summary>
        /// Root of every route constant below and of the literal paths some methods append to it
        /// directly; it ends with a slash, so relative paths are joined by plain concatenation.
        /// </summary>
        public const string ServerUrl = "http://api.sample-network.example/api/";
        /// <summary>
        /// Only Login and RefreshToken append "Token" to this root; every other call goes to
        /// ServerUrl.
        /// </summary>
        public const string OAuthServerUrl = "http://auth.sample-network.example/OAuth/";
        public const string SignalrServerUrl = "http://notification.sample-network.example/";
        /// <summary>
        /// Each route constant is ServerUrl plus a segment ending in "/", so methods append either
        /// an id ("accounts/" + "a1" gives "accounts/a1") or a query beginning with "?". Being
        /// const, these are folded into callers at compile time, so assemblies that read them keep
        /// the old text until recompiled. Several methods spell out ServerUrl plus the same literal
        /// segment instead of the constant, so editing a constant's segment does not move those
        /// calls.
        /// </summary>
        public const string AccountUrl = ServerUrl + "accounts/";
        public const string AlbumUrl = ServerUrl + "albums/";
        public const string AuthUrl = ServerUrl + "auth/";
        public const string BookmarkUrl = ServerUrl + "bookmarks/";
        public const string CensureUrl = ServerUrl + "censure/";
        public const string CommunityUrl = ServerUrl + "communities/";
        public const string DialogUrl = ServerUrl + "dialogs/";
        public const string FileUploadUrl = ServerUrl + "fileupload/";
        public const string FilterUrl = ServerUrl + "filters/";
        public const string FollowersUrl = ServerUrl + "followers/";
        public const string FriendUrl = ServerUrl + "friends/";
        public const string ManageUrl = ServerUrl + "manage/";
        public const string MeUrl = ServerUrl + "me/";
        public const string NewsUrl = ServerUrl + "news/";
        public const string NotificationsUrl = ServerUrl + "notifications/";
        public const string OpinionUrl = ServerUrl + "opinion/";
        public const string PhotoUrl = ServerUrl + "photos/";
        public const string ProfileUrl = ServerUrl + "profile/";
        public const string RegisterUrl = ServerUrl + "registration/";
        public const string SearchUrl = ServerUrl + "search/";
        public const string SettingUrl = ServerUrl + "setting/";
        public const string TagsUrl = ServerUrl + "tags/";
        public const string UsersUrl = ServerUrl + "users/";
        public const string WallUrl = ServerUrl + "wall/";
        public const string DeviceUrl = ServerUrl + "device/";
        public const string BlacklistUrl = ServerUrl + "blacklist/";
        public const string PasswordUrl = ServerUrl + "password/";

        /// <summary>
        /// Chains to the token constructor with null, so a client built this way has no token given
        /// to its NewRequestApi.
        /// </summary>
        public ClientApi() : this(null) { }
        /// <summary>
        /// The token is handed to NewRequestApi once; nothing in this class changes it later, so a
        /// different token needs a new ClientApi.
        /// </summary>
        public ClientApi(string token)
        {
            _nrqst = new NewRequestApi(token);
        }

        public void Login(RequestCallback<Token> callback, ErrorCallback errorCallback, string phoneNumber, string password)
        {
            // Builds a form-encoded body for the OAuth password grant, with the phone number as
            // the username and a fixed scope of "all". Phone and password are percent-encoded so
            // that characters such as "+" or "&" stay literal: a phone "+1 555" becomes
            // "%2B1%20555" instead of being decoded as a space or split into another field. A null
            // phone or password makes Uri.EscapeDataString throw ArgumentNullException before any
            // request is made.
            var requestSignIn = String.Format("username={0}&password={1}&scope={2}&grant_type=password&client_id={3}&client_secret={4}", Uri.EscapeDataString(phoneNumber),
                Uri.EscapeDataString(password), "all", ClientId, ClientSecret);

            // String.Format with no arguments returns its format text unchanged, so this is simply
            // the OAuth root followed by "Token".
            string signInOAuthApi = String.Format(OAuthServerUrl + "Token");

            // POST with the form string as the body; this and RefreshToken are the only calls that
            // pass the trailing true to Request.
            _nrqst.Request(callback, errorCallback, signInOAuthApi, NewRequestApi.MethodType.POST, requestSignIn, 1, true);
        }

        public void RefreshToken(RequestCallback<Token> callback, ErrorCallback errorCallback, string refreshToken)
        {
            // Same endpoint and form layout as Login but with the refresh_token grant; the refresh
            // token is placed into the body exactly as passed, and ClientId and ClientSecret again
            // follow it.
            var body = String.Format("grant_type=refresh_token&refresh_token={0}&client_id={1}&client_secret={2}",
                refreshToken, ClientId, ClientSecret);
            var url = String.Format(OAuthServerUrl + "Token");

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, body, 1, true);
        }

        public void GetMyPageId(RequestCallback<String> callback, ErrorCallback errorCallback)
        {
            // Plain GET on the "me/" route with no query; the callback expects a string result.
            string url = MeUrl;

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetAllAccounts(RequestCallback<List<Account>> callback, ErrorCallback errorCallback)
        {
            // GET on the accounts collection root; compare GetActiveAccounts, which reads the
            // active subset under the filters route instead.
            string url = AccountUrl;

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetActiveAccounts(RequestCallback<List<Account>> callback, ErrorCallback errorCallback)
        {
            // Active accounts are read from the filters route ("filters/accounts/active"), not
            // from the accounts route.
            string url = FilterUrl + "accounts/active";

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void AddAccountToPage(RequestCallback<string> callback, ErrorCallback errorCallback, Account accToAdd)
        {
            string url = AccountUrl;

            // POST to the collection root with the Account object as the body and no query string;
            // the callback is typed to receive a string.
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, accToAdd, 1);
        }

        public void GetAccountBySourceNetworkId(RequestCallback<Account> callback, ErrorCallback errorCallback, string sourceNetworkId)
        {
            // The id is inserted as given; a null id formats as empty, giving
            // "accounts/?sourceNetworkId=" with no value.
            string url = AccountUrl + String.Format("?sourceNetworkId={0}", sourceNetworkId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void DeleteAccountById(RequestCallback<bool> callback, ErrorCallback errorCallback, string accountId)
        {
            // The id is appended straight to the route, so "a1" gives "accounts/a1"; an empty id
            // leaves the DELETE aimed at "accounts/" itself.
            string url = AccountUrl + accountId;

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void CheckIfPageExistsByPhone(RequestCallback<string> callback, ErrorCallback errorCallback, string phoneNumber)
        {
            // The phone number is percent-encoded, so a leading "+" reaches the server as "%2B"
            // rather than being decoded as a space.
            string url = AuthUrl + String.Format("?phoneNumber={0}", Uri.EscapeDataString(phoneNumber));

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void CheckIfPageExistsByEmail(RequestCallback<string> callback, ErrorCallback errorCallback, string email)
        {
            // The email goes into the query as given, on the same auth route as the phone check.
            string url = AuthUrl + String.Format("?email={0}", email);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void ValidatePage(RequestCallback<string> callback, ErrorCallback errorCallback, string phoneNumber, string password)
        {
            // ServerUrl plus "auth/" is the same route as AuthUrl. Both values are
            // percent-encoded, so a password containing "&" becomes "%26" and cannot start a new
            // query parameter.
            string url = ServerUrl + "auth/?phoneNumber=" + Uri.EscapeDataString(phoneNumber) + "&password=" + Uri.EscapeDataString(password);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void SentMessageOnEmail(RequestCallback<string> callback, ErrorCallback errorCallback, string email, string texturl)
        {
            // Only "&" is rewritten in texturl, so "x?a=1&b=2" is sent as "x?a=1%26b=2" and stays
            // one CryptedUrl value; every other character passes through as it is. A null texturl
            // throws NullReferenceException at Replace before any request.
            string url = ServerUrl + "auth/?mail=" + email + "&CryptedUrl=" + texturl.Replace("&", "%26");

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetUserRallenixAccountForRecoveryPassword(RequestCallback<string> callback, ErrorCallback errorCallback, string myPhone, string myEmail, string myName)
        {
            // All three identifying values go into one query on the auth route, in the order
            // phone, email, name.
            string url = AuthUrl + String.Format("?phoneNumber={0}&email={1}&name={2}", myPhone, myEmail, myName);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void DecryptUrl(RequestCallback<string> callback, ErrorCallback errorCallback, string phoneNumber, string urlToGet)
        {
            // The email parameter is sent as the four-letter text "null", not as an empty value.
            // The three replacements turn "+", "=" and "/" into percent codes, so "ab+c/d==" is
            // sent as "ab%2Bc%2Fd%3D%3D" and a "+" is not decoded as a space nor an "=" read as a
            // key-value separator. A null urlToGet throws NullReferenceException before any
            // request.
            string url = AuthUrl + String.Format("?email={0}&url={1}", "null", urlToGet.Replace("+", "%2B").Replace("=", "%3D").Replace("/", "%2F"));

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetBookmarks(RequestCallback<List<GeneralPost>> callback, ErrorCallback errorCallback, string offset, string count)
        {
            // The parameters arrive as offset then count but are written count first; callers
            // passing positional strings must keep the method's order, not the query's.
            string url = BookmarkUrl + String.Format("?count={0}&offset={1}", count, offset);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetCommunities(RequestCallback<ListRALLENIX<GeneralCommunity>> callback, ErrorCallback errorCallback, string memberId, string filter, string count = "10", string offset = "0", string confirmed = "")
        {
            // memberId is a path segment and the rest are query values. With the defaults and
            // memberId "u1", filter "all" the URL ends
            // "users/u1/communities?count=10&offset=0&groupType=all&confirmed=", the empty
            // confirmed value being written with nothing after "=".
            string url = UsersUrl + String.Format("{0}/communities?count={1}&offset={2}&groupType={3}&confirmed={4}", memberId, count, offset, filter, confirmed);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetFilteredCommunities(RequestCallback<ListRALLENIX<GeneralCommunity>> callback, ErrorCallback errorCallback, string memberId, string filter, string filterText, string count = "10", string offset = "0")
        {
            string url = UsersUrl + String.Format("{0}/communities?count={1}&offset={2}&groupType={3}&confirmed={4}", memberId, count, offset, filter, filterText);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetCommunityById(RequestCallback<GeneralCommunityPage> callback, ErrorCallback errorCallback, string communityId)
        {
            // The community id is appended directly, so this reads a single community page rather
            // than a list.
            string url = CommunityUrl + communityId;

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetCommunityMembers(RequestCallback<ListRALLENIX<GeneralCommunityMember>> callback, ErrorCallback errorCallback, string communityId, string offset = "0", string count = "10",string memberType = "all",string confirmed = "")
        {
            // offset comes before count in the signature, but count is written first in the query.
            // With only communityId "c1" given, the defaults produce
            // "c1/members?count=10&offset=0&memberType=all&confirmed=".
            string url = CommunityUrl + String.Format("{0}/members?count={1}&offset={2}&memberType={3}&confirmed={4}", communityId, count, offset, memberType, confirmed);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetCommunityMembersByName(RequestCallback<ListRALLENIX<GeneralCommunityMember>> callback, ErrorCallback errorCallback, string communityId, string name, string offset, string count)
        {
            // Same members route as GetCommunityMembers but filtered by name instead of memberType
            // and confirmed; the name is inserted as given.
            string url = CommunityUrl + String.Format("{0}/members?count={1}&offset={2}&name={3}", communityId, count, offset, name);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetMembersRole(RequestCallback<string> callback, ErrorCallback errorCallback, string communityId, string memberId)
        {
            // The role of one member is read from "{community}/members/{member}/role/", with the
            // trailing slash kept in the path.
            string url = CommunityUrl + String.Format("{0}/members/{1}/role/", communityId, memberId);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void CreateCommunity(RequestCallback<string> callback, ErrorCallback errorCallback, CCommunityPage communityPage)
        {
            string url = CommunityUrl;

            // POST to the communities root with a CCommunityPage body; CCommunityPage here is the
            // alias for the Mongo-namespace type declared at the top of the file.
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, communityPage, 1);
        }


        public void DeleteCommunity(RequestCallback<string> callback, ErrorCallback errorCallback, string memberId, string communityId)
        {
            // The community id is the path segment and the acting member's id travels in the
            // query.
            string url = CommunityUrl + String.Format("{0}?memberId={1}", communityId, memberId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void UpdateCommuniyRallenix(RequestCallback<string> callback, ErrorCallback errorCallback, GeneralCommunityPage updatedCommunity)
        {
            // The id comes from the object's own _id, so the object must already carry it; a null
            // updatedCommunity throws NullReferenceException here before any request. The whole
            // object is then the PUT body.
            string url = CommunityUrl + String.Format("{0}", updatedCommunity._id);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, updatedCommunity, 1);
        }

        public void JoinCommunity(RequestCallback<string> callback, ErrorCallback errorCallback, string memberId, string communityId)
        {
            // POST with no body: the community is in the path and the joining member in the query.
            string url = CommunityUrl + String.Format("{0}/join?memberId={1}", communityId, memberId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void UpdateCommunityPrivacy(RequestCallback<string> callback, ErrorCallback errorCallback, string communityId, string type)
        {
            // PUT with no body; the new privacy type is the only value, passed in the query.
            string url = CommunityUrl + String.Format("{0}/type?type={1}", communityId, type);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void DeleteMember(RequestCallback<string> callback, ErrorCallback errorCallback, string memberId, string communityId)
        {
            // DELETE on the member's path under the community removes that one member.
            string url = CommunityUrl + String.Format("{0}/members/{1}", communityId, memberId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void EditMemberRights(RequestCallback<string> callback, ErrorCallback errorCallback, string memberId, string communityId, string role)
        {
            // PUT with no body, the new role given as a query value on the member's role path.
            string url = CommunityUrl + String.Format("{0}/members/{1}/role?role={2}", communityId, memberId, role);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void SetCommunityMemberAsAdmin(RequestCallback<string> callback, ErrorCallback errorCallback, string memberId, string communityId)
        {
            // This and SetCommunityMemberAsMember target the same "admin/" path; POST here grants
            // the admin mark and the DELETE in the other method removes it.
            string url = CommunityUrl + String.Format("{0}/members/{1}/admin/", communityId, memberId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void SetCommunityMemberAsMember(RequestCallback<string> callback, ErrorCallback errorCallback, string memberId, string communityId)
        {
            string url = CommunityUrl + String.Format("{0}/members/{1}/admin/", communityId, memberId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void InviteCommunityMember(RequestCallback<string> callback, ErrorCallback errorCallback, string communityId, string memberId)
        {
            string url = CommunityUrl + String.Format("{0}/invite?&memberId={1}", communityId, memberId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void AcceptCommunityRequest(RequestCallback<string> callback, ErrorCallback errorCallback, string memberId, string communityId)
        {
            // POST with no body on the member's "accept/" path.
            string url = CommunityUrl + String.Format("{0}/members/{1}/accept/", communityId, memberId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void CreateTopic(RequestCallback<string> callback, ErrorCallback errorCallback, string communityId, string title, Comment header)
        {
            // The title is sent in the query and the first message of the topic goes as the
            // Comment body.
            string url = CommunityUrl + String.Format("{0}/topics?title={1}", communityId, title);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, header, 1);
        }

        public void GetTopics(RequestCallback<ListRALLENIX<Topic>> callback, ErrorCallback errorCallback, string communityId, string offset, int count)
        {
            // offset is a string and count an int here; String.Format writes the int in its
            // default form, so 20 becomes "count=20".
            string url = CommunityUrl + String.Format("{0}/topics?offset={1}&count={2}", communityId, offset, count);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void UpdateTopic(RequestCallback<string> callback, ErrorCallback errorCallback, string communityId, string topicId, string title, Comment header)
        {
            // Same topic path as the read and delete calls, with the new title in the query and
            // the replacement header Comment as the PUT body.
            string url = CommunityUrl + String.Format("{0}/topics/{1}?title={2}", communityId, topicId, title);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, header, 1);
        }

        public async void DeleteTopic(RequestCallback<string> callback, ErrorCallback errorCallback, string communityId, string topicId)
        {
            // DELETE on the topic's own path, the same path that GetTopicMessages reads with
            // paging.
            string url = CommunityUrl + String.Format("{0}/topics/{1}", communityId, topicId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void GetTopicMessages(RequestCallback<ListRALLENIX<Comment>> callback, ErrorCallback errorCallback, string communityId, string topicId, string offset, int count)
        {
            // Messages are read from the topic path itself with paging, while AddTopicMessage
            // posts to the "/messages" child of that path.
            string url = CommunityUrl + String.Format("{0}/topics/{1}?offset={2}&count={3}", communityId, topicId, offset, count);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void AddTopicMessage(RequestCallback<string> callback, ErrorCallback errorCallback, string communityId, string topicId, Comment message)
        {
            // POST the Comment to the topic's messages collection.
            string url = CommunityUrl + String.Format("{0}/topics/{1}/messages", communityId, topicId);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, message, 1);
        }

        public void DeleteTopicMessage(RequestCallback<string> callback, ErrorCallback errorCallback, string communityId, string topicId, string messageId)
        {
            // The message id follows "/messages/" on the topic path.
            string url = CommunityUrl + String.Format("{0}/topics/{1}/messages/{2}", communityId, topicId, messageId);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void CreateSubcommunity(RequestCallback<string> callback, ErrorCallback errorCallback, string communityId, string name)
        {
            // A new subcommunity is created from just its name, sent in the query with no body.
            var url = CommunityUrl + String.Format("{0}/subcommunities?name={1}", communityId, name);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void GetSubcommunities(RequestCallback<List<SubCommunity>> callback, ErrorCallback errorCallback, string communityId)
        {
            // GET on the community's subcommunities collection, which also receives the POST from
            // CreateSubcommunity.
            string url = CommunityUrl + String.Format("{0}/subcommunities", communityId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetAvatarsByIs(RequestCallback<List<string>> callback, ErrorCallback errorCallback, List<string> ids)
        {
            // The ids are joined with commas and every hyphen is then removed from the joined
            // text, so ["-5", "a-b"] becomes "-5,a-b" and then "5,ab". A null list makes
            // String.Join throw ArgumentNullException, while an empty list yields "ids=" with no
            // value.
            string joinedIdsString = String.Join(",", ids);
            joinedIdsString = joinedIdsString.Replace("-", "");
            string url = CommunityUrl + string.Format("avatars?ids={0}", joinedIdsString);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetBuyableStickers(RequestCallback<List<CCommunityPage>> callback, ErrorCallback errorCallback)
        {
            // Both sticker reads go to the API root rather than a named route; this one expects a
            // list of CCommunityPage.
            string url = ServerUrl + String.Format("paidStickers");

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetPaidStickers(RequestCallback<List<string>> callback, ErrorCallback errorCallback)
        {
            // Sibling of GetBuyableStickers on the root "stickers" path, expecting only a list of
            // strings.
            string url = ServerUrl + String.Format("stickers");

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void UpdateSubcommunity(RequestCallback<string> callback, ErrorCallback errirCallback, string communityId, string subcommunityId, string newName)
        {
            // PUT with no body; the replacement name travels in the query.
            string url = CommunityUrl + String.Format("{0}/subcommunities/{1}?newName={2}", communityId, subcommunityId, newName);
            _nrqst.Request(callback, errirCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void AddUsersToSubcommunity(RequestCallback<string> callback, ErrorCallback errorCallback, string communityId, string subcommunityId, List<PageInfo> users)
        {
            // Add and remove share this exact URL; POST carries the PageInfo list to add and
            // RemoveUsersFromSubcommunity sends the same kind of list with DELETE.
            var url = CommunityUrl + String.Format("{0}/subcommunities/{1}/members", communityId, subcommunityId);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, users, 1);
        }

        public void RemoveUsersFromSubcommunity(RequestCallback<string> callback, ErrorCallback errorCallback, string communityId, string subcommunityId, List<PageInfo> users)
        {
            var url = CommunityUrl + String.Format("{0}/subcommunities/{1}/members", communityId, subcommunityId);
            // DELETE with a body: the list of users to remove is sent as the request body, not in
            // the URL.
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, users, 1);
        }

        public void GetAdminRoles(RequestCallback<List<AdminCommunityRole>> callback, ErrorCallback errorCallback, string communityId)
        {
            // GET on "{community}/admin" lists all roles, while the create, edit, assign and
            // delete calls below reuse that same path and differ only by HTTP method and query
            // keys.
            string url = CommunityUrl + String.Format("{0}/admin", communityId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetMyAdminRole(RequestCallback<AdminCommunityRole> callback, ErrorCallback errorCallback, string communityId)
        {
            // Reads the caller's own role from the "{community}/my" path rather than from the
            // admin path.
            string url = CommunityUrl + String.Format("{0}/my", communityId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void CreateAdminRole(RequestCallback<bool> callback, ErrorCallback errorCallback, string communityId, string roleName)
        {
            // POST on the admin path with only roleName creates a role; the bool callback reports
            // the outcome.
            string url = CommunityUrl + String.Format("{0}/admin?roleName={1}", communityId, roleName);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void EditAdminRole(RequestCallback<bool> callback, ErrorCallback errorCallback, string communityId, string roleId, string roleName, RoleCapability roleParts)
        {
            // PUT with both roleId and roleName in the query and the RoleCapability object as the
            // body, so the role's name and capabilities travel in one call.
            string url = CommunityUrl + String.Format("{0}/admin?roleId={1}&roleName={2}", communityId, roleId, roleName);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, roleParts, 1);
        }

        public void ChangeUserRole(RequestCallback<bool> callback, ErrorCallback errorCallback, string communityId, string userId, string newRoleId)
        {
            // Also a PUT on the admin path, but with userId and roleId and no body, which tells it
            // apart from EditAdminRole on the same path.
            string url = CommunityUrl + String.Format("{0}/admin?userId={1}&roleId={2}", communityId, userId, newRoleId);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void DeleteAdminRole(RequestCallback<bool> callback, ErrorCallback errorCallback, string communityId, string roleId)
        {
            // DELETE with only roleId in the query.
            string url = CommunityUrl + String.Format("{0}/admin?roleId={1}", communityId, roleId);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void GetDialogs(RequestCallback<List<GeneralDialogInfo>> callback, ErrorCallback errorCallback, string count, string offset)
        {
            // Unlike GetBookmarks, count precedes offset both in the signature and in the query.
            string url = DialogUrl + String.Format("?count={0}&offset={1}", count, offset);
            
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        

        public void GetMessages(RequestCallback<GeneralDialog> callback, ErrorCallback errorCallback, string dialogId, string count, string offset)
        {
            // The dialog id is the path segment, so GET on the dialog returns its paged messages
            // as one GeneralDialog.
            string url = DialogUrl + String.Format("{0}?count={1}&offset={2}", dialogId, count, offset);
            
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetDialogId(RequestCallback<String> callback, ErrorCallback errorCallback, string pageId, String userId)
        {
            // Two ids joined with a comma, so "p1" and "u2" give "id?userIds=p1,u2"; a null id is
            // concatenated as empty text, leaving a trailing or leading comma.
            string joinedIds = pageId + "," + userId;
            string url = DialogUrl + String.Format("id?userIds={0}", joinedIds);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetUnreadDialogsCount(RequestCallback<string> callback, ErrorCallback errorCallback)
        {
            // GET with no query; the unread count comes back as a string.
            string url = DialogUrl + "unread/";

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void CreateDialog(RequestCallback<string> callback, ErrorCallback errorCallback, string text, List<string> participantsId, string dialogName, 
            List<string> fileNamesList = null, List<byte[]> bytePhotosList = null, List<MediaItem> mediaItems = null, Geo location = null)
        {
            // Aggregate joins the ids with commas, so ["a","b","c"] gives "a,b,c" and a single id
            // is used unchanged. An empty list makes Aggregate throw InvalidOperationException and
            // a null list ArgumentNullException, in both cases before any request is sent.
            string joinedIds = participantsId.Aggregate((x, y) => x + "," + y);
            // The message body uses the same WallMessageContent shape as wall posts; omitted
            // optional arguments stay null in it.
            var sendMessageToDialogbody = new WallMessageContent { Text = text, FileNamesList = fileNamesList, BytePhotosList = bytePhotosList, FileMediaList = mediaItems, Geo = location };

            // Participants and dialog name go in the query while the first message content is the
            // POST body.
            string url = DialogUrl + String.Format("?participantsIds={0}&dialogName={1}", joinedIds,dialogName);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, sendMessageToDialogbody, 1);
        }

        public void RenameDialog(RequestCallback<string> callback, ErrorCallback errorCallback, string dialogId, string newDialogName)
        {
            // POST with no body; the new name is sent as the dialogName query value.
            string url = DialogUrl + String.Format("{0}/name?dialogName={1}", dialogId, newDialogName);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void AddUsersToDialog(RequestCallback<string> callback, ErrorCallback errorCallback, string dialogId, List<string> participantsId)
        {
            // Same Aggregate join as CreateDialog, so an empty participant list throws before the
            // request.
            string joinedIds = participantsId.Aggregate((x, y) => x + "," + y);

            // The comma-joined ids form one path segment, giving "{dialog}/users/a,b";
            // RemoveUserFromDialog uses the same path shape with a single id and DELETE.
            string url = DialogUrl + String.Format("{0}/users/{1}", dialogId, joinedIds);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void RemoveUserFromDialog(RequestCallback<string> callback, ErrorCallback errorCallback, string dialogId, string userId)
        {
            string url = DialogUrl + String.Format("{0}/users/{1}", dialogId, userId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void CheckNewMessagesFromUsers(RequestCallback<List<KeyValuePair<string, bool>>> callback, ErrorCallback errorCallback, List<string> userIds)
        {
            // String.Join tolerates an empty list and yields "checkMessages/from/" with nothing
            // after it; a null list throws ArgumentNullException.
            string url = DialogUrl + String.Format("checkMessages/from/{0}", String.Join(",", userIds));

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void SendMessageToDialog(RequestCallback<string> callback, ErrorCallback errorCallback, string text, string dialogId,
            Geo location, PageInfo myPageInfo = null, List<string> fileNamesList = null, List<byte[]> bytePhotosList = null,
            List<MediaItem> mediaItems = null)
        {
            // This overload sends message content; location has no default, so every caller must
            // pass it, though null is accepted and simply stored in the body.
            string url = DialogUrl + String.Format("{0}/messages", dialogId);

            // The body gathers text, optional files, media, sender info and location into one
            // WallMessageContent; fields left null are passed on as null.
            var messageBody = new WallMessageContent
            {
                BytePhotosList =bytePhotosList,
                FileNamesList = fileNamesList,
                Text = text,
                MyPageInfo = myPageInfo,
                FileMediaList = mediaItems,
                Geo = location
            };
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, messageBody, 1);
        }

        public void SendMessageToDialog(RequestCallback<string> callback, ErrorCallback errorCallback, string dialogId, string postId)
        {
            // This overload sends no body: it forwards an existing post to the dialog by id
            // through the postId query value.
            string url = DialogUrl + String.Format("{0}/messages?postId={1}", dialogId, postId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void CreateDialog(RequestCallback<string> callback, ErrorCallback errorCallback, string postId, string userId)
        {
            // Overload of CreateDialog that takes a post and a single user instead of a
            // participant list and message body, so no Aggregate join happens here.
            string url = DialogUrl + String.Format("?postId={0}&userId={1}", postId, userId);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void DeleteMessage(RequestCallback<Boolean> callback, ErrorCallback errorCallback, string dialogId, string messageId)
        {
            // DELETE on one message path within the dialog.
            string url = DialogUrl + String.Format("{0}/messages/{1}", dialogId, messageId);
            
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void SetMessageIsRead(RequestCallback<Boolean> callback, ErrorCallback errorCallback, string dialogId, string messageId)
        {
            // Marks a single message via POST to its "read" child; SetLastMessagesAreRead does
            // many at once.
            string url = DialogUrl + String.Format("{0}/messages/{1}/read", dialogId, messageId);
            
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void SetLastMessagesAreRead(RequestCallback<string> callback, ErrorCallback errorCallback, Dictionary<string,string> needToSetRead)
        {
            // Batch form of SetMessageIsRead: the dictionary is the whole POST body and the path
            // has no dialog id.
            string url = DialogUrl + String.Format("messages/read");

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, needToSetRead, 1);
        }

        public void SetAutoAnswerTemplate(RequestCallback<AutoAnswerInfo> callback, ErrorCallback errorCallback, string autoAnswerId, string template, string message)
        {
            // An empty or null id means no template exists yet, so the call creates one with POST
            // on "template"; any other id updates it with PUT on "template/{id}". Both branches
            // send template and message in the query with no body.
            if (String.IsNullOrEmpty(autoAnswerId))
            {
                var url = DialogUrl + string.Format("template?template={0}&message={1}", template, message);
                _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
            }
            else
            {
                var url = DialogUrl + string.Format("template/{0}?template={1}&message={2}", autoAnswerId, template, message);
                _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
            }
            
        }

        public void DeleteAutoAnswerTemplate(RequestCallback<bool> callback, ErrorCallback errorCallback, string autoAnswerId)
        {
            // DELETE on the template id path; the id is appended as given.
            var url = DialogUrl + String.Format("template/{0}", autoAnswerId);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void AddPhotoToAlbum(RequestCallback<List<GeneralImageInfo>> callback, ErrorCallback errorCallback, string pageId, string authorId, string albumId, List<byte[]> files, List<string> fileNames, bool isEmpty)
        {
            // String.Format writes the bool as "True" or "False", so isEmpty true yields
            // "isEmpty=True". albumName is always the literal text "null" in this call.
            string url = FileUploadUrl + String.Format("newPhotoToAlbum/{0}?authorId={1}&albumId={2}&isEmpty={3}&albumName=null",
                pageId, authorId, albumId, isEmpty);

            // The file bytes and names are placed in the body as given; this method does not check
            // that the two lists are the same length.
            var photosToAlbum = new PhotosToAlbumContent { files = files, fileNamesList = fileNames };

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, photosToAlbum, 1);
        }

        public void UploadRallenixProfilePictureFromFile(RequestCallback<String> callback, ErrorCallback errorCallback, string myRallenixPageId, byte[] file, string fileName)
        {
            // The single file and name are wrapped in one-element lists so the same
            // PhotosToAlbumContent shape serves album uploads and single-picture uploads.
            var photosToAlbum = new PhotosToAlbumContent { files = new List<byte[]> { file }, fileNamesList = new List<string> { fileName } };

            // Same path as UploadNewAvatar; the two methods differ only in argument order and in
            // the result type their callbacks expect.
            var url = FileUploadUrl + string.Format("newAvatar/{0}", myRallenixPageId);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, photosToAlbum, 1);
        }

        public void SetPhotoAsRallenixProfilePicture(RequestCallback<String> callback, ErrorCallback errorCallback, string myRallenixPageId, string src)
        {
            // PUT with no body; the picture source is sent in the query as given.
            var url = FileUploadUrl + string.Format("changeProfilePicture/{0}?picture={1}", myRallenixPageId, src);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void DeleteRallenixProfilePicture(RequestCallback<String> callback, ErrorCallback errorCallback, string myRallenixPageId, string src)
        {
            // DELETE with the page id and picture source both in the query rather than the path.
            string url = FileUploadUrl + string.Format("DeleteRALLENIXProfilePicture?myRALLENIXPageId={0}&src={1}", myRallenixPageId, src);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void UploadNewCover(RequestCallback<string> callback, ErrorCallback errorCallback, string pageId, byte[] file, string fileName)
        {
            // Cover upload reuses the one-element PhotosToAlbumContent wrapping and posts to
            // "newCover/{page}".
            var photosToAlbum = new PhotosToAlbumContent { files = new List<byte[]> { file }, fileNamesList = new List<string> { fileName } };
            var url = FileUploadUrl + string.Format("newCover/{0}", pageId);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, photosToAlbum, 1);
        }

        public void UploadNewUserCover(RequestCallback<string> callback, ErrorCallback errorCallback, byte[] file)
        {
            // Unlike UploadNewCover, the raw byte array itself is the body, with no wrapper and no
            // file name.
            string url = ServerUrl + "cover";
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, file, 1);
        }

        public void ChangeProfilePicture(RequestCallback<bool> callback, ErrorCallback errorCallback, string pageId, string photoId, string albumId, bool isProfilePic, string picture)
        {
            // isProfilePic is written through String.Format, so it reaches the server as "True" or
            // "False".
            string url = FileUploadUrl + String.Format("ChangeProfilePicture?pageId={0}&photoId={1}&albumId={2}&isProfilePic={3}&picture={4}", pageId, photoId, albumId, isProfilePic, picture);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void UploadNewAvatar(RequestCallback<List<GeneralImageInfo>> callback, ErrorCallback errorCallback, byte[] file, string fileName, string pageId)
        {
            // Single file wrapped in one-element lists; the result is expected as a list of
            // GeneralImageInfo.
            var photosToAlbum = new PhotosToAlbumContent { files = new List<byte[]> { file }, fileNamesList = new List<string> { fileName } };
            var url = FileUploadUrl + string.Format("newAvatar/{0}",  pageId);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, photosToAlbum, 1);
        }

        public void UploadNewGroupAvatar(RequestCallback<List<GeneralImageInfo>> callback, ErrorCallback errorCallback, byte[] file, string fileName, string pageId)
        {
            var photosToAlbum = new PhotosToAlbumContent { files = new List<byte[]> { file }, fileNamesList = new List<string> { fileName } };
            // A "-" is put in front of the page id, so page "42" posts to "newAvatar/-42" while
            // UploadNewAvatar for the same id posts to "newAvatar/42".
            var url = FileUploadUrl + string.Format("newAvatar/{0}", "-" + pageId);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, photosToAlbum, 1);
        }

        public void GetUserFilters(RequestCallback<List<GeneralAccountFilter>> callback, ErrorCallback errorCallback)
        {
            // GET on the filters root returns every filter for the user; GetActiveFilter and
            // GetDefaultFilter read single entries under it.
            string url = FilterUrl;
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetActiveFilter(RequestCallback<GeneralAccountFilter> callback, ErrorCallback errorCallback)
        {
            // String.Format without arguments leaves "active" unchanged, so the path is just
            // "filters/active".
            string url = FilterUrl + String.Format("active");
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetDefaultFilter(RequestCallback<GeneralAccountFilter> callback, ErrorCallback errorCallback)
        {
            // Same pattern as GetActiveFilter with the "default" segment.
            string url = FilterUrl + String.Format("default");
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void SetFilterChecked(RequestCallback<bool> callback, ErrorCallback errorCallback, string filterId)
        {
            // PUT with no body on "{filter}/enable"; no disable counterpart for whole filters
            // appears in this class.
            string url = FilterUrl + String.Format("{0}/enable", filterId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void SetAccountChecked(RequestCallback<bool> callback, ErrorCallback errorCallback, string accountId, string filterId, bool isEnabled)
        {
            string url;
            // The flag only chooses the last path segment; both branches send PUT with no body to
            // "{filter}/accounts/{account}/" followed by "enable/" or "disable/".
            if (isEnabled)
            {
                url = FilterUrl + String.Format("{0}/accounts/{1}/enable/", filterId, accountId);
            }
            else
            {
                url = FilterUrl + String.Format("{0}/accounts/{1}/disable/", filterId, accountId);
            }
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void CreateFilter(RequestCallback<string> callback, ErrorCallback errorCallback, string filterName, List<string> accountIds)
        {
            // A null list becomes an empty value instead of making String.Join throw, so
            // CreateFilter("f", null) sends "?filterName=f&accountIds="; ["a","b"] sends
            // "accountIds=a,b".
            var joinedIds = accountIds != null ? String.Join(",", accountIds) : String.Empty;

            string url = FilterUrl + String.Format("?filterName={0}&accountIds={1}", filterName, joinedIds);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void DeleteFilter(RequestCallback<bool> callback, ErrorCallback errorCallback, string filterId)
        {
            // Format with a single placeholder just appends the id, giving "filters/{id}".
            string url = FilterUrl + String.Format("{0}", filterId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void RemoveAccountInFilters(RequestCallback<bool> callback, ErrorCallback errorCallback, string accountId)
        {
            // Without a filter id in the path this targets the account across filters, unlike
            // DeleteAccountFromFilter, which names one filter.
            string url = FilterUrl + String.Format("accounts/{0}/", accountId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void AddAccountToFilter(RequestCallback<bool> callback, ErrorCallback errorCallback, string filterId, string accountId)
        {
            // The account id goes in the query for POST here, whereas the matching removal puts it
            // in the path.
            string url = FilterUrl + String.Format("{0}/accounts?accountId={1}", filterId, accountId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void DeleteAccountFromFilter(RequestCallback<bool> callback, ErrorCallback errorCallback, string filterId, string accountId)
        {
            // DELETE on "{filter}/accounts/{account}" removes the account from that one filter
            // only.
            string url = FilterUrl + String.Format("{0}/accounts/{1}", filterId, accountId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void SendFriendRequest(RequestCallback<bool> callback, ErrorCallback errorCallback, string opponentId)
        {
            // Sending and cancelling a request share "request/to/{id}"; POST here sends it and
            // RemoveRequest uses DELETE on the same path.
            string url = FriendUrl + String.Format("request/to/{0}", opponentId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void RemoveRequest(RequestCallback<bool> callback, ErrorCallback errorCallback, string opponentId)
        {
            // DELETE on the outgoing request path withdraws a pending request rather than an
            // existing friendship.
            string url = FriendUrl + String.Format("request/to/{0}", opponentId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void AcceptFriend(RequestCallback<bool> callback, ErrorCallback errorCallback, string opponentId)
        {
            // Incoming requests are addressed with "request/from/{id}", the reverse direction of
            // the sending path.
            string url = FriendUrl + String.Format("request/from/{0}/accept", opponentId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void RemoveFriend(RequestCallback<bool> callback, ErrorCallback errorCallback, string opponentId)
        {
            // DELETE on the plain id under friends/ ends an existing friendship.
            string url = FriendUrl + String.Format("{0}", opponentId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void GetFriends(RequestCallback<ListRALLENIX<GeneralFriend>> callback, ErrorCallback errorCallback, string pageId, string count, string offset, string friendType)
        {
            // All four values are query parameters; the page whose friends are listed is sent as
            // userId.
            string url = FriendUrl + String.Format("?userId={0}&count={1}&offset={2}&friendType={3}", pageId, count, offset, friendType);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetNewFollowers(RequestCallback<ListRALLENIX<GeneralFriend>> callback, ErrorCallback errorCallback, string pageId, string count, string offset)
        {
            // New followers are read from "followers/new" with the same paging keys as GetFriends.
            string url = FollowersUrl + String.Format("new?userId={0}&count={1}&offset={2}", pageId, count, offset);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void CheckFriendState(RequestCallback<string> callback, ErrorCallback errorCallback, string opponentPageId)
        {
            // The friendship state toward one page comes back as a string from "state/to/{id}".
            string url = FriendUrl + String.Format("state/to/{0}", opponentPageId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void LeaveInSubscribers(RequestCallback<string> callback, ErrorCallback errorCallback, string opponentPageId)
        {
            string url = FollowersUrl + String.Format("{0}", opponentPageId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetNews(RequestCallback<List<GeneralPost>> callback, ErrorCallback errorCallback, string count, string sinceId=null)
        {
            // A null sinceId formats as empty, so count "20" with no cursor gives
            // "news/?count=20&cursor=".
            string url = NewsUrl + String.Format("?count={0}&cursor={1}", count, sinceId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetNotifications(RequestCallback<List<GeneralNotificationInfo>> callback, ErrorCallback errorCallback, string count, string sinceId = null)
        {
            // Same cursor paging as GetNews; an omitted cursor is sent as an empty value.
            string url = NotificationsUrl + String.Format("?count={0}&cursor={1}", count, sinceId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void SetRallenixNotificationIsRead(RequestCallback<string> callback, ErrorCallback errorCallback, string notificationId)
        {
            // PUT with no body on "{notification}/read" marks that single notification.
            string url = NotificationsUrl + String.Format("{0}/read", notificationId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void ReadAllNotifications(RequestCallback<string> callback, ErrorCallback errorCallback)     
        {
            // ServerUrl plus "notifications/read" is the same path as NotificationsUrl plus
            // "read", with no id segment, so it applies to all notifications.
            string url = ServerUrl + String.Format("notifications/read");
        
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void GetNotificationsCount(RequestCallback<string> callback, ErrorCallback errorCallback)
        {
            // The count comes back as a string, not a number.
            string url = ServerUrl + String.Format("notifications/count");

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void DeleteNotification(RequestCallback<string> callback, ErrorCallback errorCallback, string notificationId)
        {
            // DELETE on the notification's id path.
            string url = NotificationsUrl + String.Format("{0}", notificationId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void GetCharacter(RequestCallback<List<Opinion>> callback, ErrorCallback errorCallback, string pageId)
        {
            // Opinions about a page are read from "users/{page}/opinion/".
            string url = UsersUrl + String.Format("{0}/opinion/", pageId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void ChangeUserOpinion(RequestCallback<bool> callback, ErrorCallback errorCallback, string recipientPageId, string characterName, bool isLike)
        {
            // The characterName is a path segment and isLike is written as "True" or "False" by
            // String.Format.
            string url = UsersUrl + String.Format("{0}/opinion/{1}?isLike={2}", recipientPageId, characterName, isLike);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void LikeToWallMessage(RequestCallback<bool> callback, ErrorCallback errorCallback, string wallMessageId, string characterName, string mark)
        {
            string url = WallUrl + String.Format("{0}/opinion/{1}?mark={2}", wallMessageId, characterName, mark);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        #region Photo&Albums

        /// <summary>
        /// The bare name ListRALLENIX is the alias from the top of the file for a list of
        /// GeneralImageAlbum, while ListRALLENIX with an explicit type argument names the generic
        /// list type for other items. Defaults give "?pageId={page}&amp;count=10&amp;offset=0".
        /// </summary>
        public void GetAlbums(RequestCallback<ListRALLENIX> callback, ErrorCallback errorCallback, string pageId, string count = "10", string offset = "0")
        {
            string url = AlbumUrl + String.Format("?pageId={0}&count={1}&offset={2}", pageId, count, offset);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetPhotosInAlbum(RequestCallback<RALLENIX.DTO.Model.RALLENIX.ListRALLENIX<GeneralImageInfo>> callback, ErrorCallback errorCallback, String pageId, String albumId, String count, String offset)
        {
            // The album id is the path segment, and the owning page id is repeated in the query
            // next to the paging values.
            string url = AlbumUrl + String.Format("{0}/photos?pageId={1}&count={2}&offset={3}", albumId, pageId, count, offset);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetAllPhotos(RequestCallback<ListRALLENIX<GeneralImageInfo>> callback, ErrorCallback errorCallback, string pageId, string count, string offset)
        {
            // GET on the photos root returns all of a page's photos regardless of album, paged by
            // count and offset.
            string url = PhotoUrl + String.Format("?pageId={0}&count={1}&offset={2}", pageId, count, offset);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetProfilePictures(RequestCallback<List<string>> callback, ErrorCallback errorCallback, string pageId)
        {
            // Profile pictures are listed under the users route, not the photos or albums routes,
            // as plain strings.
            string url = UsersUrl + String.Format("{0}/photos", pageId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void CreateAlbum(RequestCallback<String> callback, ErrorCallback errorCallback, String pageId, String name, String description)
        {
            // Name and description are query values inserted as given; there is no body.
            string url = AlbumUrl + String.Format("?pageId={0}&name={1}&description={2}", pageId, name, description);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void DeleteAlbum(RequestCallback<Boolean> callback, ErrorCallback errorCallback, String albumId, String pageId)
        {
            // The album id is the path segment and the page id a query value.
            string url = AlbumUrl + String.Format("{0}?pageId={1}", albumId, pageId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void GetFullImage(RequestCallback<GeneralImage> callback, ErrorCallback errorCallback, string photoId)
        {
            // A single photo's full record is read by appending its id to the photos route.
            string url = PhotoUrl + String.Format("{0}", photoId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void LikeToPhoto(RequestCallback<bool> callback, ErrorCallback errorCallback, string photoId, string pageId)
        {
            // Like and unlike share "{photo}/likes?pageId=..."; POST here adds the like and
            // UnlikeToPhoto uses DELETE.
            string url = PhotoUrl + String.Format("{0}/likes?pageId={1}", photoId, pageId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void UnlikeToPhoto(RequestCallback<bool> callback, ErrorCallback errorCallback, string photoId, string pageId)
        {
            // DELETE on the same likes URL that LikeToPhoto posts to.
            string url = PhotoUrl + String.Format("{0}/likes?pageId={1}", photoId, pageId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void SendCommentToPhoto(RequestCallback<GeneralComment> callback, ErrorCallback errorCallback, PageInfo myPageInfo, string photoId, string text)
        {
            // Only sender info and text are filled in; the file and media fields of
            // WallMessageContent stay unset.
            var messageBody = new WallMessageContent {MyPageInfo=myPageInfo, Text=text};

            // The trailing slash after "comments" is part of the path this POST uses.
            string url = PhotoUrl + String.Format("{0}/comments/", photoId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, messageBody, 1);
        }

        public void DeleteCommentToPhoto(RequestCallback<bool> callback, ErrorCallback errorCallback, string photoId, string commentId)
        {
            // DELETE on one comment path under the photo.
            string url = PhotoUrl + String.Format("{0}/comments/{1}", photoId, commentId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void LikeCommentToPhoto(RequestCallback<bool> callback, ErrorCallback errorCallback, string photoId, string commentId)
        {
            // Comment likes use POST on "{photo}/comments/{comment}/likes"; UnlikeCommentToPhoto
            // sends DELETE to the same path.
            string url = PhotoUrl + String.Format("{0}/comments/{1}/likes", photoId, commentId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void UnlikeCommentToPhoto(RequestCallback<bool> callback, ErrorCallback errorCallback, string photoId, string commentId)
        {
            // DELETE on the same comment likes path as LikeCommentToPhoto.
            string url = PhotoUrl + String.Format("{0}/comments/{1}/likes", photoId, commentId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void DeletePhoto(RequestCallback<bool> callback, ErrorCallback errorCallback, String pageId, string albumId, string photoId)
        {
            // Photo deletion goes through the album route with album and photo in the path and the
            // page id in the query.
            string url = AlbumUrl + String.Format("{0}/photos/{1}?pageId={2}", albumId, photoId, pageId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void ChangeAlbumCover(RequestCallback<bool> callback, ErrorCallback errorCallback, string pageId, string albumId, string cover)
        {
            // PUT with no body; the new cover is passed in the query as given.
            string url = AlbumUrl + String.Format("{0}/cover?pageId={1}&cover={2}", albumId, pageId, cover);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void GetExtraCommentsToPhoto(RequestCallback<List<GeneralComment>> callback, ErrorCallback errorCallback, string photoId, string offset, string count)
        {
            // Paging on photo comments is offset then count in both signature and query.
            string url = PhotoUrl + String.Format("{0}/comments?offset={1}&count={2}", photoId, offset, count);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void UpdateImageDescription(RequestCallback<string> callback, ErrorCallback errorCallback, string photoId, string description)
        {
            // The description is percent-encoded before formatting, so "a & b" is sent as
            // "a%20%26%20b"; a null description makes EscapeDataString throw
            // ArgumentNullException.
            description = Uri.EscapeDataString(description);
            string url = PhotoUrl + String.Format("{0}/description?description={1}", photoId, description);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void GetAlbumByName(RequestCallback<GeneralImageAlbum> callback, ErrorCallback errorCallback, string pageId, string name)
        {
            // GetAlbums, this method and GetAlbumById all GET the albums root and are told apart
            // only by query keys: here pageId and name.
            string url = AlbumUrl + String.Format("?pageId={0}&name={1}", pageId, name);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetAlbumById(RequestCallback<GeneralImageAlbum> callback, ErrorCallback errorCallback, string pageId, string albumId)
        {
            // Same albums root as GetAlbumByName, but keyed by albumId.
            string url = AlbumUrl + String.Format("?pageId={0}&albumId={1}", pageId, albumId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        #endregion

        public void GetGeneralPage(RequestCallback<GeneralPage> callback, ErrorCallback errorCallback, string userId, List<string> parts)
        {
            // The parts list is joined with commas through Aggregate, so ["info","wall"] gives
            // "parts=info,wall"; an empty list throws InvalidOperationException and a null list
            // ArgumentNullException, before the request.
            string joinedParts = parts.Aggregate((x, y) => x + "," + y);
            string url = ProfileUrl + String.Format("{0}?parts={1}", userId, joinedParts);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void DeleteRallenixProfile(RequestCallback<Boolean> callback, ErrorCallback errorCallback)
        {
            // DELETE on the profile root with no id, so it acts on the profile of the token in
            // use.
            string url = ProfileUrl;

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        /*Editing profile*/
        public void EditRallenixData(RequestCallback<String> callback, ErrorCallback errorCallback, Dictionary<string, object> fields)
        {
            // The dictionary becomes a list of string-to-dynamic pairs, the same body shape the
            // three fixed-field edit methods below build by hand, so all four PUT the same kind of
            // list to the profile root. A null dictionary makes Select throw
            // ArgumentNullException.
            var fieldsKvPair = fields.Select(field => new KeyValuePair<string, dynamic>(field.Key, field.Value)).ToList();

            string url = ProfileUrl;
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, fieldsKvPair, 1);
        }

        public void EditRallenixGeneralData(RequestCallback<String> callback, ErrorCallback errorCallback, string firstName, string lastName, string gender)
        {
            // generalData = name + surname + gender
            string url = ProfileUrl;

            // Keys are fixed strings the server reads by name; a null argument is still included
            // as a pair with a null value rather than dropped.
            var generalData = new List<KeyValuePair<string, dynamic>>
            {
                new KeyValuePair<string, dynamic>("FirstName", firstName), 
                new KeyValuePair<string, dynamic>("LastName", lastName), 
                new KeyValuePair<string, dynamic>("Gender", gender)
            };

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, generalData, 1);
        }

        public void EditRallenixContactData(RequestCallback<String> callback, ErrorCallback errorCallback, string email, string website, string skype)
        {
            // contactData = email + website + skype
            string url = ProfileUrl;

            // Same pair-list body as the general data edit, with keys Email, Website and Skype.
            var contactData = new List<KeyValuePair<string, dynamic>>
            {
                new KeyValuePair<string, dynamic>("Email", email),
                new KeyValuePair<string, dynamic>("Website", website),
                new KeyValuePair<string, dynamic>("Skype", skype)
            };

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, contactData, 1);
        }

        public void EditRallenixOtherData(RequestCallback<String> callback, ErrorCallback errorCallback, string username, string bio, string aboutMyself)
        {
            // otherData = name + bio + aboutMyself
            string url = ProfileUrl;

            // Pair-list body again; note the bio key is the upper-case "BIO" and the about text
            // uses the key "About".
            var otherData = new List<KeyValuePair<string, dynamic>>
            {
                new KeyValuePair<string, dynamic>("UserName", username),
                new KeyValuePair<string, dynamic>("BIO", bio),
                new KeyValuePair<string, dynamic>("About", aboutMyself)
            };

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, otherData, 1);
        }



        public void UpdateName(RequestCallback<bool> callback, ErrorCallback errorCallback, string userId, string username)
        {
            // PUT on "profile/name" naming the user in the query; EditName uses the same path
            // without a userId.
            string url = ProfileUrl + String.Format("name?userId={0}&name={1}", userId, username);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void EditName(RequestCallback<string> callback, ErrorCallback errorCallback, string username)
        {
            // Same "name" path as UpdateName but without userId, and the callback expects a string
            // instead of a bool.
            string url = ProfileUrl + string.Format("name?name={0}",username);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void UpdateSurname(RequestCallback<bool> callback, ErrorCallback errorCallback, string surname)
        {
            // The single-field profile updates from here on all PUT to "profile/{field}" with the
            // value in the query, inserted as given, and no body.
            string url = ProfileUrl + String.Format("surname?surname={0}", surname);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void UpdateGender(RequestCallback<bool> callback, ErrorCallback errorCallback, string gender)
        {
            // Gender is sent as free text under the gender key, not as an enum.
            string url = ProfileUrl + String.Format("gender?gender={0}", gender);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void UpdatePhone(RequestCallback<bool> callback, ErrorCallback errorCallback, string phone)
        {
            // Phone value goes into the query under the phone key.
            string url = ProfileUrl + String.Format("phone?phone={0}", phone);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void UpdateEmail(RequestCallback<bool> callback, ErrorCallback errorCallback, string email)
        {
            // Email value goes into the query under the email key.
            string url = ProfileUrl + String.Format("email?email={0}", email);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void UpdateWebsite(RequestCallback<bool> callback, ErrorCallback errorCallback, string website)
        {
            // Website value goes into the query under the website key.
            string url = ProfileUrl + String.Format("website?website={0}", website);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void UpdateSkype(RequestCallback<bool> callback, ErrorCallback errorCallback, string skype)
        {
            // Skype value goes into the query under the skype key.
            string url = ProfileUrl + String.Format("skype?skype={0}", skype);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void UpdateAbout(RequestCallback<bool> callback, ErrorCallback errorCallback, string about)
        {
            // About text goes into the query under the about key.
            string url = ProfileUrl + String.Format("about?about={0}", about);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void UpdateStatus(RequestCallback<bool> callback, ErrorCallback errorCallback, string status)
        {
            string url = ProfileUrl + String.Format("status?about={0}", status);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void UpdateReligion(RequestCallback<bool> callback, ErrorCallback errorCallback, string religion)
        {
            // Religion value goes into the query under the religion key.
            string url = ProfileUrl + String.Format("religion?religion={0}", religion);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void UpdatePolitics(RequestCallback<bool> callback, ErrorCallback errorCallback, string politics)
        {
            // Politics value goes into the query under the politics key.
            string url = ProfileUrl + String.Format("politics?politics={0}", politics);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }


        public void UpdateAdresses(RequestCallback<bool> callback, ErrorCallback errorCallback, List<Address> addresses)
        {
            // List-valued profile fields are sent whole as the PUT body to a "{field}/" path
            // rather than as query values.
            string url = ProfileUrl + String.Format("addresses/");

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, addresses, 1);
        }

        public void UpdateHighSchools(RequestCallback<bool> callback, ErrorCallback errorCallback, List<HighSchool> highSchoolList)
        {

            string url = ProfileUrl + String.Format("highSchools/");

            // The high school list is the entire PUT body for "highSchools/".
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, highSchoolList, 1);
        }

        public void UpdateSchools(RequestCallback<bool> callback, ErrorCallback errorCallback, List<School> schoolsList)
        {
            string url = ProfileUrl + String.Format("schools/");

            // School here is the alias for the Mongo-namespace type declared at the top of the
            // file.
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, schoolsList, 1);
        }

        public void UpdateJobs(RequestCallback<bool> callback, ErrorCallback errorCallback, List<Job> jobs)
        {
            string url = ProfileUrl + String.Format("jobs/");

            // The job list is the entire PUT body for "jobs/".
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, jobs, 1);
        }
        /*Editing profile close*/

        public void GetCoinsCount(RequestCallback<int> callback, ErrorCallback errorCallback)
        {
            // Without a page id this reads the caller's own coins; GetForeignCoinsCount adds the
            // page id as a path segment.
            string url = ProfileUrl + String.Format("coins/");
            
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetForeignCoinsCount(RequestCallback<int> callback, ErrorCallback errorCallback, string pageId)
        {
            // Another page's coin balance, read from "coins/{page}" under the profile route.
            string url = ProfileUrl + String.Format("coins/{0}", pageId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetCommunityCoinsCount(RequestCallback<int> callback, ErrorCallback errorCallback, string group_id)
        {
            // Community coin balances live under the communities route rather than profile.
            string url = CommunityUrl + String.Format("{0}/coins", group_id);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void EditMonetaryPolicy(RequestCallback<bool> callback, ErrorCallback errorCallback, string groupId, MonetaryPolicy monetaryPolicy)
        {
            // The MonetaryPolicy object is the whole PUT body for "{group}/policy".
            string url = CommunityUrl + String.Format("{0}/policy", groupId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, monetaryPolicy, 1);
        }

        public void ManageAdvCoins(RequestCallback<bool> callback, ErrorCallback errorCallback, string groupId)
        {
            // POST with no body or query on "{group}/advcoins".
            string url = CommunityUrl + String.Format("{0}/advcoins", groupId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void SetShouldViewAds(RequestCallback<bool> callback, ErrorCallback errorCallback, string groupId, bool shouldView)
        {
            // The bool is written as "True" or "False", so shouldView true yields
            // "adpolicy?option=True".
            string url = CommunityUrl + String.Format("{0}/adpolicy?option={1}", groupId, shouldView);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void BuyAvatarSet(RequestCallback<bool> callback, ErrorCallback errorCallback, string groupId)
        {
            // Buying uses POST on "stickers/{group}/buy", while DeleteAvatarSet sends DELETE to
            // "stickers/{group}" without the "buy" segment.
            var url = ServerUrl + String.Format("stickers/{0}/buy", groupId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void VerifyMarketCoins(RequestCallback<String> callback, ErrorCallback errorCallback, int AddCoins)
        {
            // The inner Format produces, for 5, "coins?count=5"; the outer Format has no arguments
            // and returns that text unchanged.
            var url = ServerUrl + String.Format(String.Format("coins?count={0}", AddCoins));
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void DeleteAvatarSet(RequestCallback<bool> callback, ErrorCallback errorCallback, string groupId)
        {
            // DELETE on the sticker set's path under the root stickers route.
            var url = ServerUrl + String.Format("stickers/{0}", groupId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        #region Registration
        public void RegisterNewUserByEmail(RequestCallback<string> callback, ErrorCallback errorCallback, string email, string username, string password, string language)
        {
            // Email registration sends all four values in an EmailRegisterModel body rather than
            // in the URL.
            var emailBody = new EmailRegisterModel
            {
                Email = email, 
                Username = username, 
                Password = password, 
                Language = language
            };

            // ServerUrl plus this literal is the same as RegisterUrl plus "email/".
            string url = ServerUrl + "registration/email/";

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, emailBody, 1);
        }
        
        /// <summary>
        /// Registration post
        /// </summary>
        public void RegisterNewUser(RequestCallback<string> callback, ErrorCallback errorCallback, string firstName, string lastName, string email, string password, string language)
        {
            // This overload sends first and last name, email, password and language in one
            // RegistrationModel posted to the registration root.
            var registerBody = new RegistrationModel { FirstName = firstName, LastName = lastName, Email=email, Password = password, Language = language};
            string url = RegisterUrl;

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, registerBody, 1);
        }

        public void RegisterNewUser(RequestCallback<string> callback, ErrorCallback errorCallback, string token, string existingUserId = null)
        {
            // String concatenation treats null as empty, so the default leaves "?existingUserId="
            // with no value. The token string itself is the POST body.
            string url = ServerUrl + "registration/google/?existingUserId=" + existingUserId;
            
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, token, 1);
        }

        public void CreateUserFolder(RequestCallback<string> callback, ErrorCallback errorCallback, string pageId)
        {
            // POST with no body on "registration/{page}/folder/".
            string url = RegisterUrl + String.Format("{0}/folder/", pageId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void AfterRegisterNewUser(RequestCallback<bool> callback, ErrorCallback errorCallback, string pageId, string email, string gravatar, string gender, DateTime birthday, byte[] photoFromFile, string fileName)
        {
            // Post-registration details, including optional photo bytes and name, travel together
            // in one AfterRegisterModel body.
            var postAfterRegisterBody = new AfterRegisterModel { PageId = pageId, Birthday = birthday, Email = email, Gender = gender, Gravatar = gravatar, PhotoBytes = photoFromFile, PhotoName = fileName };
            string url = ServerUrl + "registration/afterRegistration/";

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, postAfterRegisterBody, 1);
        }

        public void SaveRegistrationStatus(RequestCallback<bool> callback, ErrorCallback errorCallback)
        {
            // POST with no body to "registration/endRegistration".
            string url = ServerUrl + "registration/endRegistration";

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void GetRegistrationStatus(RequestCallback<RegistrationStateEnum> callback, ErrorCallback errorCallback)
        {
            // The status comes back as a RegistrationStateEnum value.
            string url = ServerUrl + "registration/registrationStatus/";

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void SetRegistrationStatus(RequestCallback<RegistrationStateEnum> callback, ErrorCallback errorCallback, DateTime birthday)
        {
            // The birthday DateTime itself is the POST body, and the reply is again a
            // RegistrationStateEnum.
            string url = ServerUrl + "registration/status/age";

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, birthday, 1);
        }
        #endregion

        public void NewSearchUser(RequestCallback<ListRALLENIX<GeneralPage>> callback, ErrorCallback errorCallback, string query, string count, string offset)
        {
            // Users, groups and events share the pattern "search/{kind}?count=&offset=&query="
            // with the query inserted as given.
            string url = SearchUrl + String.Format("users?count={0}&offset={1}&query={2}", count, offset, query);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void NewSearchGroups(RequestCallback<ListRALLENIX<CCommunityPage>> callback, ErrorCallback errorCallback, string query, string count, string offset)
        {
            // Group search returns CCommunityPage items.
            string url = SearchUrl + String.Format("groups?count={0}&offset={1}&query={2}", count, offset, query);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void NewSearchEvents(RequestCallback<ListRALLENIX<CCommunityPage>> callback, ErrorCallback errorCallback, string query, string count, string offset)
        {
            // Event search also returns CCommunityPage items, on the "events" path.
            string url = SearchUrl + String.Format("events?count={0}&offset={1}&query={2}", count, offset, query);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetPostsByTag(RequestCallback<ListRALLENIX<GeneralPost>> callback, ErrorCallback errorCallback, string tagName, string offset, string count)
        {
            // The tag is percent-encoded because it becomes a path segment: "#a b" turns into
            // "%23a%20b". A null tag throws ArgumentNullException.
            tagName = Uri.EscapeDataString(tagName);
            string url = SearchUrl + String.Format("postsByTag/{0}?count={1}&offset={2}", tagName, count, offset);
            
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void SearchPosts(RequestCallback<ListRALLENIX<GeneralPost>> callback, ErrorCallback errorCallback, string query, string offset, string count)
        {
            // The query is percent-encoded before formatting, so spaces and "&" stay inside the
            // query value.
            query = Uri.EscapeDataString(query);
            string url = SearchUrl + String.Format("posts?query={0}&count={1}&offset={2}", query, count, offset);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void SearchPostsByLocation(RequestCallback<ListRALLENIX<GeneralPost>> callback, ErrorCallback errorCallback, double latitude, double longitude, string offset, string count)
        {
            // Formatting with the invariant culture always writes a dot as the decimal separator,
            // so 55.75 stays "55.75" even when the current culture would write "55,75".
            string url = SearchUrl + String.Format(System.Globalization.CultureInfo.InvariantCulture, "postsByLocation?latitude={0}&longitude={1}&count={2}&offset={3}", latitude, longitude, count, offset);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetImagesByTag(RequestCallback<ListRALLENIX<GeneralImage>> callback, ErrorCallback errorCallback, string tagName, string offset, string count)
        {
            // Same encoding as GetPostsByTag, since the tag is again a path segment.
            tagName = Uri.EscapeDataString(tagName);
            string url = SearchUrl + String.Format("imagesByTag/{0}?count={1}&offset={2}", tagName, count, offset);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void SearchBookmarksBySubstring(RequestCallback<List<GeneralPost>> callback, ErrorCallback errorCallback, string substring, string offset, string count)
        {
            // The substring is placed as a path segment as given.
            string url = SearchUrl + String.Format("bookmarksBySubstring/{0}?count={1}&offset={2}", substring, count, offset);
            
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetPossibleFriendsByPhone(RequestCallback<ListRALLENIX<CPage>> callback, ErrorCallback errorCallback, ContactListInfo contactListInfo, string offset, string count)
        {
            // The contact list is the POST body while paging stays in the query.
            var url = SearchUrl + String.Format("possibleFriends/phone?count={0}&offset={1}", count, offset);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, contactListInfo, 1);
        }

        public void GetCountryList(RequestCallback<List<GeneralCountry>> callback, ErrorCallback errorCallback)
        {
            // ServerUrl plus "search/countries" equals SearchUrl plus "countries"; no query is
            // sent.
            string url = ServerUrl + "search/countries";
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void UpdateSettings(RequestCallback<bool> callback, ErrorCallback errorCallback, Setting settings)
        {
            // The whole Setting object is the PUT body on the settings root.
            string url = SettingUrl;
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, settings, 1);
        }

        public void UpdateNotificationSettings(RequestCallback<bool> callback, ErrorCallback errorCallback, string deviceId, string registrationId)
        {
            // Built by concatenation, which turns a null id into empty text rather than throwing.
            string url = ServerUrl + "setting/notification?deviceId=" + deviceId + "&registrationId=" + registrationId;
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        public void CreateTagInPage(RequestCallback<bool> callback, ErrorCallback errorCallback, string tagName)
        {
            // The tag name is percent-encoded for the query; adding and removing a tag use the
            // same URL with POST and DELETE.
            tagName = Uri.EscapeDataString(tagName);

            string url = TagsUrl + String.Format("?name={0}", tagName);
             _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void RemoveTagInPage(RequestCallback<bool> callback, ErrorCallback errorCallback, string tagName)
        {
            tagName = Uri.EscapeDataString(tagName);

            // Same encoded "?name=" URL as CreateTagInPage, sent with DELETE.
            string url = TagsUrl + String.Format("?name={0}", tagName);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void CreateCensure(RequestCallback<bool> callback, ErrorCallback errorCallback, string censure)
        {
            // Censure entries follow the same pattern as tags: encoded name in the query, POST to
            // add.
            censure = Uri.EscapeDataString(censure);

            string url = CensureUrl + String.Format("?name={0}", censure);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void RemoveCensure(RequestCallback<bool> callback, ErrorCallback errorCallback, string censure)
        {
            // DELETE on the same encoded URL as CreateCensure removes the entry.
            censure = Uri.EscapeDataString(censure);

            string url = CensureUrl + String.Format("?name={0}", censure);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void EditItemTags(RequestCallback<bool> callback, ErrorCallback errorCallback, ItemTagChange itemTagsChange, PageTagChange pageTagsChange)
        {
            // Item and page tag changes are combined into one TotalTagChange so a single POST
            // carries both.
            var tagsBody = new TotalTagChange {ItemTagsChange = itemTagsChange, PageTagsChange = pageTagsChange};

            string url = TagsUrl;
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, tagsBody, 1);
        }

        #region Wall - Temp methods

        public void GetWall(RequestCallback<List<GeneralPost>> callback, ErrorCallback errorCallback, String pageId, String myPageId, String count = null, String cursor = null, Boolean isDelayPosts = false, bool isLoadCommunityPosts = false)
        {
            // An empty or null pageId falls back to myPageId, so GetWall(cb, err, "", "me1") reads
            // the wall of "me1".
            if (string.IsNullOrEmpty(pageId)) {
                pageId = myPageId;
            }
            // Null count and cursor format as empty values and the two bools as "True" or "False";
            // with the defaults the tail is "isDelayPosts=False&isLoadCommunityPosts=False".
            string url = WallUrl + String.Format("?pageId={0}&count={1}&cursor={2}&myPageId={3}&isDelayPosts={4}&isLoadCommunityPosts={5}", pageId, count, cursor, myPageId, isDelayPosts, isLoadCommunityPosts);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void GetWallMessageById(RequestCallback<GeneralPost> callback, ErrorCallback errorCallback, string wallmessageId)
        {
            string url = WallUrl + String.Format("{0}", wallmessageId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void SendRallenixMessageToWall(RequestCallback<GeneralPost> callback, ErrorCallback errorCallback,
            string text, string recipientId, List<byte[]> bytePhotosList, List<string> fileNamesList,
            List<MediaItem> mediaItems = null, string repostId = null, String date = "null",
            double? longitude = null, double? latitude = null, PageInfo myPageInfo = null,
            bool sendByGroup = false)
        {
            // A null text is replaced by an empty string first because Uri.EscapeDataString throws
            // on null.
            text = text ?? "";

            // Only recipient, date and the sendByGroup flag go in the URL; date defaults to the
            // literal text "null".
            string url = WallUrl + String.Format("?recipientId={0}&date={1}&sendByGroup={2}", recipientId, date, sendByGroup);
            // The percent-encoded form of the text, not the raw text, is what goes into the body's
            // Text field, so "a b" is stored as "a%20b".
            string encodeText = Uri.EscapeDataString(text);
            // Coordinates are nullable and left null when not given; the same content type carries
            // photos, names, media and an optional repost id.
            var postToWallBody = new WallMessageContent 
            {BytePhotosList = bytePhotosList, FileNamesList = fileNamesList, RepostId = repostId,
                latitude = latitude,longitude = longitude, Text = encodeText,MyPageInfo=myPageInfo,
                FileMediaList = mediaItems };

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, postToWallBody, 1);
        }

        public void GetCommentsFromWallMessage(RequestCallback<List<GeneralComment>> callback, ErrorCallback errorCallback, string postId, String count, String cursor)
        {
            // Comment paging on posts writes the cursor argument under the offset key.
            string url = WallUrl + String.Format("{0}/comments?count={1}&offset={2}", postId, count, cursor);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void SendCommentToPost(RequestCallback<GeneralComment> callback, ErrorCallback errorCallback, string postId, string commentText, PageInfo myPageInfo)
        {
            string url = WallUrl + String.Format("{0}/comments", postId);

            // The comment text is placed in the body as given, without the encoding
            // SendRallenixMessageToWall applies to post text.
            var postCommentBody = new WallMessageContent
            {Text = commentText, MyPageInfo = myPageInfo};

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, postCommentBody, 1);
        }

        public void DeleteCommentFromPost(RequestCallback<Boolean> callback, ErrorCallback errorCallback, string commentId, string postId)
        {
            // The arguments come in as comment then post, but the path lists the post first.
            string url = WallUrl + String.Format("{0}/comments/{1}", postId, commentId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void DeletePost(RequestCallback<Boolean> callback, ErrorCallback errorCallback, string postId, string pageId)
        {
            // DELETE on the post path, with the owning page id in the query.
            string url = WallUrl + String.Format("{0}?pageId={1}", postId, pageId); 

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void LikeToPost(RequestCallback<bool> callback, ErrorCallback errorCallback, string postId)
        {
            // Post likes use POST on "{post}/likes"; UnLikeToPost sends DELETE to the same path.
            string url = WallUrl + String.Format("{0}/likes", postId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void UnLikeToPost(RequestCallback<Boolean> callback, ErrorCallback errorCallback, string postId)
        {
            // DELETE on the same likes path as LikeToPost.
            string url = WallUrl + String.Format("{0}/likes", postId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void LikeToCommentToPost(RequestCallback<bool> callback, ErrorCallback errorCallback, string commentId, string postId)
        {
            // Comment likes on posts: POST on "{post}/comments/{comment}/likes".
            string url = WallUrl + String.Format("{0}/comments/{1}/likes", postId, commentId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void UnLikeCommentToPost(RequestCallback<bool> callback, ErrorCallback errorCallback, string commentId, string postId)
        {
            // DELETE on the same comment likes path as LikeToCommentToPost.
            string url = WallUrl + String.Format("{0}/comments/{1}/likes", postId, commentId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void AddExternalPostInfoToWallMessage(RequestCallback<bool> callback, ErrorCallback errorCallback, string postId, ExternalPosts externalPostsInfo)
        {
            // The ExternalPosts object is the POST body on "{post}/externalPosts/".
            string url = WallUrl + String.Format("{0}/externalPosts/", postId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, externalPostsInfo, 1);
        }

        public void EditWallMessage(RequestCallback<GeneralPost> callback, ErrorCallback errorCallback, 
            string postId, string text, List<byte[]> bytePhotosList = null, List<string> fileNamesList = null,
            List<MediaItem> mediaItems = null)
        {
            // Replacement content for an existing post; the text is placed as given.
            var fileBody = new WallMessageContent
            {BytePhotosList = bytePhotosList, FileNamesList = fileNamesList, FileMediaList = mediaItems, Text = text};
            // PUT on the post's id path with the new content as the body.
            string url = WallUrl + String.Format("{0}", postId);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, fileBody, 1);
        }

        public void PublishDelayPost(RequestCallback<bool> callback, ErrorCallback errorCallback, string postId)
        {
            // PUT with no body on "{post}/publish".
            string url = WallUrl + String.Format("{0}/publish", postId);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        /// <summary>
        /// Edit comment
        /// </summary>
        public void EditCommentFromPost(RequestCallback<bool> callback, ErrorCallback errorCallback, string text, string commentId, string postId)
        {
            // The new text travels in the query, so it is percent-encoded first; a null text
            // throws ArgumentNullException.
            string url = WallUrl + String.Format("{0}/comments/{1}?text={2}", postId, commentId, Uri.EscapeDataString(text));

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.PUT, null, 1);
        }

        #endregion Wall

        public void GetBlacklist(RequestCallback<List<PageInfo>> callback, ErrorCallback errorCallback)
        {
            // GET on the blacklist root returns the blocked pages as PageInfo entries.
            string url = BlacklistUrl;

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void AddToBlacklist(RequestCallback<string> callback, ErrorCallback errorCallback, PageInfo user)
        {
            // The PageInfo to block is the POST body.
            string url = BlacklistUrl;

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, user, 1);
        }

        public void RemoveFromBlacklist(RequestCallback<string> callback, ErrorCallback errorCallback, string userId)
        {
            // Removal names the user in the query, not the path.
            string url = BlacklistUrl + String.Format("?userId={0}", userId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }

        public void IsBlacklistedByUser(RequestCallback<bool> callback, ErrorCallback errorCallback, string userId)
        {
            // Reads "{user}/blacklist" directly under the API root instead of under the blacklist
            // route.
            var url = ServerUrl+ "/" + userId + "/blacklist";

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void IsUserInBlacklist(RequestCallback<bool> callback, ErrorCallback errorCallback, string userId)
        {
            // The user id is appended to the blacklist route, so "u1" gives "blacklist/u1".
            string url = BlacklistUrl + userId;

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void AcceptLicence(RequestCallback<string> callback, ErrorCallback errorCallback)
        {
            // POST with no body on "registration/licence/accept".
            string url = ServerUrl + "registration/licence/accept";
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void VerifyRegistrationByParent(RequestCallback<string> callback, ErrorCallback errorCallback, string email)
        {
            string url = ServerUrl + "registration/verify";

            // The email string itself is the POST body.
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, email, 1);
        }

        #region Devices

        public void GetDevices(RequestCallback<List<Device>> callback, ErrorCallback errorCallback)
        {
            // GET on the device root returns the registered devices as Device records.
            string url = DeviceUrl;

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.GET, null, 1);
        }

        public void AddDeviceToPage(RequestCallback<string> callback, ErrorCallback errorCallback, string registrationId, OSType osType)
        {
            // The enum is written with ToString, which gives the member's name; the static
            // ClientId is read at call time.
            string url = DeviceUrl + string.Format("?registrationId={0}&clientId={1}&ostype={2}", registrationId, ClientId, osType.ToString());

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void AddDeviceToPage(RequestCallback<string> callback, ErrorCallback errorCallback, string deviceId, string registrationId = null)
        {
            // A null registrationId formats as empty, leaving "registrationId=" with no value
            // before the clientId.
            string url = DeviceUrl + string.Format("?deviceId={0}&registrationId={1}&clientId={2}", deviceId, registrationId, ClientId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void RemoveDeviceFromPage(RequestCallback<string> callback, ErrorCallback errorCallback, string registrationId)
        {
            // DELETE keyed by registrationId in the query.
            string url = DeviceUrl + string.Format("?registrationId={0}", registrationId);

            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.DELETE, null, 1);
        }
        #endregion

        #region Restore password

        public void SendConfirmationCodeToEmail(RequestCallback<string> callback, ErrorCallback errorCallback)
        {
            // POST with no body; the caller is identified by the request itself rather than by any
            // argument.
            string url = ServerUrl + "registration/confirmationCode/send";
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void ConfirmEmail(RequestCallback<string> callback, ErrorCallback errorCallback, string code)
        {
            string url = ServerUrl + "registration/email/confirm";
            // The confirmation code string is the POST body.
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, code, 1);
        }

        public void ForgotPassword(RequestCallback<string> callback, ErrorCallback errorCallback, string email)
        {
            // Built by concatenation, so the email is inserted as given into the query.
            string url = ServerUrl + "password/forgot?email=" + email;
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void CheckRefreshingCode(RequestCallback<string> callback, ErrorCallback errorCallback, string email, string code)
        {
            // The code is checked with POST, with email and code both in the query.
            string url = ServerUrl + "password/refresh/check?email=" + email + "&code=" + code;
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }

        public void RefreshPassword(RequestCallback<string> callback, ErrorCallback errorCallback, string email, string code, string password)
        {
            // Code and new password are percent-encoded, so a password "a+b&c" is sent as
            // "a%2Bb%26c" and neither "+" nor "&" changes the query.
            string url = ServerUrl + "password/refresh?email=" + email + "&code=" + Uri.EscapeDataString(code) + "&newPassword=" + Uri.EscapeDataString(password);
            _nrqst.Request(callback, errorCallback, url, NewRequestApi.MethodType.POST, null, 1);
        }
        #endregion
    }
}
