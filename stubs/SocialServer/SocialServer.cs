// Stand-in (not the real service) for every host that RALLENIX.Core calls: the RALLENIX API
// (ClientApi.ServerUrl) and its OAuth server, VK (api.vk.com), Facebook Graph, Twitter (api.twitter.com,
// upload.twitter.com), LinkedIn, the OSM geocoder and the URL shortener. It is not a social network: it keeps in
// memory what it is sent and answers reads from that, in the shapes the library's callers deserialise. Requests
// reach it through the base-address rule of RALLENIX.Core.Request.BaseAddress: "scheme://host/path?query" arrives
// as "/host/path?query", so the first path segment names the host. Sign-in is plain: the RALLENIX OAuth server
// issues tokens to registered users, and the other networks accept those tokens.
// Start: dotnet run --project stubs/SocialServer -- <port>
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace SocialServer
{
    /// <summary>An error answer: the status code and its message.</summary>
    public class Fail : Exception
    {
        public int Status;

        public Fail(int status, string message) : base(message) { Status = status; }
    }

    /// <summary>One request: route values and query in R, the parsed body, the uploaded files.</summary>
    public class Req
    {
        public string Verb, Host, Token, Me, Path, Query;
        public Dictionary<string, string> R = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public JsonNode Body;
        public List<(string Name, byte[] Data)> Files = new List<(string, byte[])>();

        public string this[string key] => R.TryGetValue(key, out var v) && v != "" && v != "null" ? v : null;
    }

    public partial class Server
    {
        const string Rx = "api.sample-network.example", OAuth = "auth.sample-network.example";

        public WebApplication App;
        public string BaseAddress;
        /// <summary>The mailbox: the last code sent to each e-mail address (password recovery, confirmation).</summary>
        public readonly Dictionary<string, string> Codes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public TimeSpan TokenLifetime = TimeSpan.FromHours(1);

        readonly Dictionary<string, List<JsonObject>> db = new Dictionary<string, List<JsonObject>>();
        readonly Dictionary<string, string> passwords = new Dictionary<string, string>(), refreshTokens = new Dictionary<string, string>();
        readonly Dictionary<string, (string Page, DateTime Until)> tokens = new Dictionary<string, (string, DateTime)>();
        readonly Dictionary<string, (byte[] Data, string Name)> files = new Dictionary<string, (byte[], string)>();
        readonly List<(string Host, string Verb, string[] Pattern, Func<Req, JsonNode> Handle)> routes = new List<(string, string, string[], Func<Req, JsonNode>)>();
        int seq = 100;

        public static void Main(string[] args)
        {
            var server = Start(args.Length > 0 ? int.Parse(args[0]) : 5080);
            Console.WriteLine("SocialServer listening on " + server.BaseAddress);
            server.App.WaitForShutdown();
        }

        /// <summary>Starts the server on 127.0.0.1:port (0 picks a free port); BaseAddress is where it listens.</summary>
        public static Server Start(int port)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            builder.Logging.ClearProviders();
            var server = new Server { App = builder.Build() };
            server.AddRxRoutes();
            server.AddNetworkRoutes();
            server.App.Run(server.Handle);
            server.App.Start();
            server.BaseAddress = server.App.Urls.First().TrimEnd('/');
            return server;
        }

        public void Stop() => App.StopAsync().Wait();

        async Task Handle(HttpContext http)
        {
            var request = http.Request;
            var segments = request.Path.Value.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length == 2 && segments[0] == "files" && files.TryGetValue(segments[1], out var file))
            {
                http.Response.ContentType = "application/octet-stream";
                await http.Response.Body.WriteAsync(file.Data);
                return;
            }
            var req = new Req { Verb = request.Method, Host = segments.FirstOrDefault()?.ToLowerInvariant(), Path = string.Join("/", segments.Skip(1)), Query = request.QueryString.Value };
            foreach (var pair in request.Query)
                req.R[pair.Key] = pair.Value.ToString();
            string auth = request.Headers.Authorization.ToString();
            // For an OAuth 1.0a header only the oauth_token value is read; oauth_signature,
            // oauth_nonce and oauth_timestamp are ignored, whereas Twitter rejects a request whose
            // signature does not verify.
            if (auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                req.Token = auth.Substring(7).Trim();
            else if (auth.StartsWith("OAuth ", StringComparison.OrdinalIgnoreCase))
                req.Token = auth.Split(',').Select(p => p.Trim().Replace("OAuth ", "")).Where(p => p.StartsWith("oauth_token="))
                    .Select(p => Uri.UnescapeDataString(p.Substring(12).Trim('"'))).FirstOrDefault();
            req.Token ??= req["access_token"] ?? req["oauth2_access_token"];
            if (request.HasFormContentType)
            {
                var form = await request.ReadFormAsync();
                var body = new JsonObject();
                foreach (var pair in form)
                    body[pair.Key] = req.R[pair.Key] = pair.Value.ToString();
                foreach (var formFile in form.Files)
                {
                    var stream = new System.IO.MemoryStream();
                    await formFile.CopyToAsync(stream);
                    req.Files.Add((formFile.FileName ?? formFile.Name, stream.ToArray()));
                }
                req.Body = body;
            }
            else
            {
                var text = await new System.IO.StreamReader(request.Body, Encoding.UTF8).ReadToEndAsync();
                if (text.Length > 0)
                    try { req.Body = JsonNode.Parse(text); } catch { req.Body = JsonValue.Create(text); }
            }
            int status = 200;
            JsonNode result;
            try
            {
                lock (db)
                    result = Dispatch(req, segments.Skip(1).ToArray());
            }
            catch (Fail fail)
            {
                // Every exception thrown while a route runs comes back as a bare {"message": ...}
                // object with the Fail's status, for every host. Graph wraps its errors in an
                // "error" object, Twitter uses an "errors" array, and VK answers with HTTP 200 and
                // an "error" object, so a caller sees another shape here.
                status = fail.Status;
                result = new JsonObject { ["message"] = fail.Message };
            }
            catch (Exception error)
            {
                status = 500;
                result = new JsonObject { ["message"] = error.Message };
            }
            if (status >= 400 && Environment.GetEnvironmentVariable("SOCIALSERVER_LOG") != null)
                Console.Error.WriteLine(status + " " + request.Method + " " + request.Path + request.QueryString + ": " + result.ToJsonString());
            http.Response.StatusCode = status;
            http.Response.ContentType = "application/json";
            await http.Response.WriteAsync(result?.ToJsonString() ?? "null");
        }

        /// <summary>Runs the route that matches the host, verb and path with the most literal segments.</summary>
        JsonNode Dispatch(Req req, string[] path)
        {
            Dictionary<string, string> best = null;
            Func<Req, JsonNode> handle = null;
            int bestLiterals = -1;
            foreach (var route in routes)
            {
                if (route.Host != req.Host || (route.Verb != "*" && route.Verb != req.Verb) || route.Pattern.Length != path.Length)
                    continue;
                var values = new Dictionary<string, string>();
                int literals = 0;
                for (int i = 0; i < path.Length && literals >= 0; i++)
                {
                    if (route.Pattern[i].StartsWith("{"))
                        values[route.Pattern[i].Trim('{', '}')] = path[i];
                    else
                        literals = string.Equals(route.Pattern[i], path[i], StringComparison.OrdinalIgnoreCase) ? literals + 1 : -1;
                }
                if (literals > bestLiterals)
                    (best, handle, bestLiterals) = (values, route.Handle, literals);
            }
            if (handle == null)
                throw new Fail(404, "no route for " + req.Verb + " /" + req.Host + "/" + string.Join("/", path));
            foreach (var value in best)
                req.R[value.Key] = value.Value;
            if (req.Host != OAuth && req.Host != "api.vk.com")
                SignedIn(req);
            return handle(req);
        }

        void SignedIn(Req req)
        {
            // A Graph app token, one that contains '|', is let through without any check and
            // without setting Me, whereas Graph validates an app token against its app.
            if (req.Token != null && !(req.Host == "graph.facebook.com" && req.Token.Contains('|')))   // a Graph app token names no user
                req.Me = UserOf(req.Token);
        }

        // ---- sign-in ----

        /// <summary>The page id a token was issued to; 401 when the token is unknown or expired.</summary>
        string UserOf(string token)
        {
            if (tokens.TryGetValue(token, out var issued) && issued.Until > DateTime.UtcNow && Find("pages", issued.Page, false) != null)
                return issued.Page;
            throw new Fail(401, "401 (Unauthorized): unknown or expired token");
        }

        static string Need(Req r) => r.Me ?? throw new Fail(401, "401 (Unauthorized): no token");

        JsonObject IssueToken(string pageId)
        {
            string access = Guid.NewGuid().ToString("N"), refresh = Guid.NewGuid().ToString("N");
            tokens[access] = (pageId, DateTime.UtcNow + TokenLifetime);
            refreshTokens[refresh] = pageId;
            return new JsonObject { ["access_token"] = access, ["refresh_token"] = refresh, ["token_type"] = "bearer",
                ["expires_in"] = ((int)TokenLifetime.TotalSeconds).ToString() };
        }

        /// <summary>Signs a user in (for tests and the example); the same as the password grant.</summary>
        public (string AccessToken, string RefreshToken) SignIn(string email, string password)
        {
            lock (db)
            {
                var token = PasswordGrant(email, password);
                return ((string)token["access_token"], (string)token["refresh_token"]);
            }
        }

        /// <summary>Ends the life of an access token, as time would.</summary>
        public void Expire(string accessToken)
        {
            lock (db)
                if (tokens.TryGetValue(accessToken, out var issued))
                    tokens[accessToken] = (issued.Page, DateTime.UtcNow.AddSeconds(-1));
        }

        /// <summary>Puts a bookmark on a post on the token's page, as another client of the service would.</summary>
        public void Bookmark(string accessToken, string postId)
        {
            lock (db)
                Field(Find("pages", UserOf(accessToken)), "Bookmark").Add(new JsonObject { ["PostId"] = postId });
        }

        JsonObject PasswordGrant(string email, string password)
        {
            var page = FindUser(email, null);
            if (page == null || passwords[S(page, "_id")] != password)
                throw new Fail(400, "invalid_grant: wrong user name or password");
            return IssueToken(S(page, "_id"));
        }

        JsonNode TokenEndpoint(Req r)
        {
            if (r["grant_type"] == "password")
                return PasswordGrant(r["username"], r["password"]);
            if (r["grant_type"] == "refresh_token" && r["refresh_token"] != null && refreshTokens.Remove(r["refresh_token"], out var pageId))
                return IssueToken(pageId);
            throw new Fail(400, "invalid_grant");
        }

        string Register(string email, string password, string firstName, string lastName)
        {
            if (string.IsNullOrEmpty(email) || FindUser(email, null) != null)
                throw new Fail(409, "409 (Conflict): this e-mail is registered");
            var page = Add("pages", new JsonObject { ["Email"] = email, ["FirstName"] = firstName, ["LastName"] = lastName,
                ["FullName"] = (firstName + " " + lastName).Trim(), ["Username"] = firstName, ["PageType"] = "User", ["Coins"] = 0,
                ["RegistrationState"] = 0, ["Profile"] = new JsonObject(), ["BoughtStickers"] = new JsonArray() }, null);
            passwords[S(page, "_id")] = password;
            return S(page, "_id");
        }

        JsonObject FindUser(string email, string phone) => C("pages").FirstOrDefault(p =>
            (email != null && string.Equals(S(p, "Email"), email, StringComparison.OrdinalIgnoreCase)) || (phone != null && S(p, "PhoneNumber") == phone));

        // ---- the store ----

        List<JsonObject> C(string name) => db.TryGetValue(name, out var list) ? list : db[name] = new List<JsonObject>();

        string NewId() => (++seq).ToString();

        JsonObject Find(string coll, string id, bool required = true) =>
            C(coll).FirstOrDefault(o => S(o, "_id") == id) ?? (required ? throw new Fail(404, coll + " " + id + " not found") : null);

        JsonObject Add(string coll, JsonObject item, string me)
        {
            item["_id"] ??= NewId();
            if (me != null && item["PageInfo"] == null)
                item["PageInfo"] = PageInfo(me);
            item["OwnerId"] ??= me;
            item["CreateDate"] ??= DateTime.UtcNow.ToString("o");
            C(coll).Add(item);
            return item;
        }

        /// <summary>Case-insensitive field read, as Newtonsoft matches names.</summary>
        static string S(JsonNode node, string key)
        {
            var value = Get(node, key);
            return value == null ? null : value is JsonValue v && v.TryGetValue(out string s) ? s : value.ToJsonString().Trim('"');
        }

        static JsonNode Get(JsonNode node, string key) =>
            (node as JsonObject)?.FirstOrDefault(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase)).Value;

        static void Set(JsonObject node, string key, JsonNode value)
        {
            var existing = node.FirstOrDefault(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase)).Key;
            node[existing ?? key] = value;
        }

        static JsonArray Arr(IEnumerable<JsonNode> items) => new JsonArray(items.Select(i => i?.DeepClone()).ToArray());

        JsonObject PageInfo(string pageId)
        {
            var page = Find("pages", pageId, false) ?? Find("communities", pageId.TrimStart('-'), false);
            return new JsonObject { ["PageId"] = pageId, ["Type"] = page != null && S(page, "PageType") == null ? "Community" : "User",
                ["Name"] = page == null ? null : S(page, "FullName") ?? S(page, "Name"), ["AvatarUrl"] = page == null ? null : S(page, "AvatarUrl") };
        }

        string Store(byte[] data, string name)
        {
            string id = NewId();
            files[id] = (data, name);
            return BaseAddress + "/files/" + id;
        }

        static byte[] Bytes(JsonNode node) => node is JsonValue v && v.TryGetValue(out string s) ? Convert.FromBase64String(s) : null;

        /// <summary>A post, comment or message from a WallMessageContent: its text (sent escaped) and its photos as stored files.</summary>
        JsonObject FromContent(JsonNode content, string me)
        {
            var item = new JsonObject();
            string text = S(content, "Text");
            item["Text"] = text == null ? null : Uri.UnescapeDataString(text);
            var photos = (Get(content, "BytePhotosList") ?? Get(content, "files")) as JsonArray;
            var names = (Get(content, "FileNamesList") as JsonArray)?.Select(n => (string)n).ToList();
            var attachments = new JsonArray();
            for (int i = 0; photos != null && i < photos.Count; i++)
            {
                string name = names != null && i < names.Count ? names[i] : "photo" + i + ".png";
                attachments.Add(new JsonObject { ["Url"] = Store(Bytes(photos[i]), name), ["Type"] = "photo", ["Title"] = name });
            }
            item["Attachment"] = attachments;
            if (S(content, "latitude") != null)
                item["Location"] = new JsonObject { ["Latitude"] = Get(content, "latitude").DeepClone(), ["Longitude"] = Get(content, "longitude")?.DeepClone() };
            if (S(content, "RepostId") != null)
                item["Repost"] = new JsonObject { ["PostId"] = S(content, "RepostId") };
            item["PageInfo"] = me == null ? null : PageInfo(me);
            return item;
        }

        void Notify(string pageId, string from, int type, string postId, string text)
        {
            if (pageId != null && pageId != from)
                Add("notifications", new JsonObject { ["PageId"] = pageId, ["Type"] = type, ["ParentPostId"] = postId, ["FeedBackText"] = text,
                    ["PageInfo"] = from == null ? null : PageInfo(from), ["IsRead"] = false, ["OwnerId"] = pageId }, null);
        }

        // ---- generic handlers over the store ----

        static readonly Func<JsonObject, JsonNode> Obj = o => o.DeepClone(), IdOf = o => S(o, "_id"), True = o => true;

        /// <summary>Adds the body (a JSON object) with the route values and the query to a collection.</summary>
        Func<Req, JsonNode> Create(string coll, Func<JsonObject, JsonNode> shape) => r =>
        {
            var item = r.Body is JsonObject body ? (JsonObject)body.DeepClone() : new JsonObject();
            foreach (var pair in r.R.Where(p => p.Key != "access_token" && p.Value != ""))
                if (Get(item, pair.Key) == null)
                    item[pair.Key] = pair.Value;
            return shape(Add(coll, item, r.Me));
        };

        /// <summary>Lists the items whose fields equal the given route/query values (blank values don't filter), newest first, paged by count and offset/cursor.</summary>
        Func<Req, JsonNode> List(string coll, bool paged, params string[] keys) => r =>
        {
            var items = C(coll).Where(o => keys.All(k => r[k] == null || S(o, k) == r[k] || (k == "OwnerId" && S(o, k) == r.Me))).Reverse().ToList();
            return Paged(r, items, paged);
        };

        static JsonNode Paged(Req r, List<JsonObject> items, bool paged)
        {
            int.TryParse(r["offset"] ?? r["cursor"], out int offset);
            int count = int.TryParse(r["count"], out int c) && c > 0 ? c : int.MaxValue;
            var page = Arr(items.Skip(offset).Take(count));
            return paged ? new JsonObject { ["data"] = page, ["total"] = items.Count } : page;
        }

        Func<Req, JsonNode> Read(string coll, string key = "id") => r => Find(coll, r[key]).DeepClone();

        Func<Req, JsonNode> Remove(string coll, string key = "id", Func<JsonObject, JsonNode> shape = null) => r =>
        {
            var item = Find(coll, r[key]);
            C(coll).Remove(item);
            return (shape ?? True)(item);
        };

        /// <summary>Copies query values (query key → field) into an item.</summary>
        Func<Req, JsonNode> Update(string coll, string key, Func<JsonObject, JsonNode> shape, params string[] fields) => r =>
        {
            var item = Find(coll, r[key]);
            for (int i = 0; i + 1 < fields.Length; i += 2)
                Set(item, fields[i + 1], r[fields[i]]);
            return shape(item);
        };

        /// <summary>Likes (on) or unlikes an item: the Like list holds the page infos, LikeCount follows it.</summary>
        Func<Req, JsonNode> Like(string coll, string key, bool on) => r =>
        {
            string me = Need(r);
            var item = Find(coll, r[key]);
            var likes = Get(item, "Like") as JsonArray ?? new JsonArray();
            var mine = likes.FirstOrDefault(l => S(Get(l, "PageInfo"), "PageId") == me);
            if (on && mine == null)
            {
                likes.Add(new JsonObject { ["_id"] = NewId(), ["PageInfo"] = PageInfo(me) });
                Notify(S(item, "OwnerId"), me, 0, S(item, "_id"), "like");
            }
            if (!on && mine != null)
                likes.Remove(mine);
            Set(item, "Like", likes);
            Set(item, "LikeCount", likes.Count);
            return true;
        };

        /// <summary>Sets a field of the signed-in user's page (or of its Profile) from a query value or the body.</summary>
        Func<Req, JsonNode> SetMine(string field, string queryKey, bool inProfile, JsonNode result = null) => r =>
        {
            var page = Find("pages", Need(r));
            var target = inProfile ? (JsonObject)(Get(page, "Profile") ?? (page["Profile"] = new JsonObject())) : page;
            Set(target, field, queryKey == null ? r.Body?.DeepClone() : r[queryKey]);
            return result?.DeepClone() ?? true;
        };

        IEnumerable<JsonObject> Mine(Req r, string coll) => C(coll).Where(o => S(o, "OwnerId") == Need(r));

        void On(string host, string verb, string pattern, Func<Req, JsonNode> handle) =>
            routes.Add((host, verb, pattern.Split('/', StringSplitOptions.RemoveEmptyEntries), handle));

        void Api(string verb, string pattern, Func<Req, JsonNode> handle) => On(Rx, verb, "api/" + pattern, handle);
    }
}
