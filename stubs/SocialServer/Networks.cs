// Stand-in for the other networks that RALLENIX.Core calls (see SocialServer.cs). Here: VK users, walls, news feed,
// posts, comments, likes, reposts, photo upload and read, status, profile and friends (the rest of VK is in Vk.cs),
// Twitter (api.twitter.com, upload.twitter.com), LinkedIn (people, connections, shares and their likes, the mailbox,
// groups, company search), the OSM geocoder and the URL shortener; Facebook Graph is in Facebook.cs.
// A user of each network is a user registered with the RALLENIX stand-in (the same numeric id), and each network
// accepts the tokens the RALLENIX OAuth stand-in issued. Written from the callers in
// RALLENIX.Core/src/Repository and src/Request; Twitter's OAuth signature is not checked, only its token.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace SocialServer
{
    public partial class Server
    {
        void AddNetworkRoutes()
        {
            var vk = VkMethods();
            AddVkMethods(vk);
            On("api.vk.com", "*", "method/{method}", r =>
            {
                try
                {
                    if (!vk.TryGetValue(r["method"], out var method))
                        throw new Fail(3, "Unknown method passed");
                    if (r.Token == null)
                        throw new Fail(5, "User authorization failed: no access_token passed.");
                    SignedIn(r);
                    return new JsonObject { ["response"] = method(r) };
                }
                catch (Fail fail)
                {
                    int code = fail.Status == 401 ? 5 : fail.Status == 404 ? 100 : fail.Status;
                    return new JsonObject { ["error"] = new JsonObject { ["error_code"] = code, ["error_msg"] = code == 5 ? "User authorization failed: invalid access_token" : fail.Message } };
                }
            });
            On("vk-upload", "POST", "photo", r =>
            {
                var file = r.Files.FirstOrDefault();
                if (file.Data == null)
                    return new JsonObject { ["error"] = "no file" };
                string url = Store(file.Data, file.Name);
                // The server number is always 1 and the hash is the file's length in hex in this
                // stub. VK's upload servers return their own server and hash values, but
                // VkSavePhoto here checks only that the photo URL starts with BaseAddress.
                return new JsonObject { ["server"] = 1, ["photo"] = url, ["photos_list"] = url, ["aid"] = long.TryParse(r["aid"], out long aid) ? aid : 0, ["hash"] = file.Data.Length.ToString("x") };
            });
            AddTwitterRoutes();

            AddFacebookRoutes();

            // LinkedIn v1: people ("~" is the signed-in person, "id=<id>" or "url=<profile url>" another) with their
            // connections (the confirmed friends), shares and their likes, the mailbox, groups and the company search
            const string Li = "api.linkedin.com";
            On(Li, "GET", "v1/{person}", r => r["person"].StartsWith("company-search")
                ? LiCollection(r, C("li.companies").Where(c => Matches(S(c, "name"), r["keywords"] ?? "")).Select(c => (JsonNode)c.DeepClone()).ToList(), "companies")
                : LiPerson(Need(r), r.Me));
            On(Li, "GET", "v1/people/{person}", r =>
            {
                var person = LiPerson(LiWho(r), Need(r));
                return r["person"].EndsWith(":(current-status)") ? person["currentStatus"].DeepClone() : person;
            });
            On(Li, "GET", "v1/people/{person}/{edge}", r =>
            {
                string who = LiWho(r);
                Need(r);
                if (r["edge"] == "connections")
                    return LiCollection(r, FriendsOf(who).Select(f => (JsonNode)LiPerson(f, r.Me)).ToList());
                if (r["edge"].StartsWith("group-memberships"))
                    return LiCollection(r, C("li.groups").Where(g => Holds(g, "members", who)).Select(g => (JsonNode)new JsonObject {
                        ["group"] = new JsonObject { ["id"] = S(g, "_id"), ["name"] = S(g, "name") }, ["membershipState"] = new JsonObject { ["code"] = "member" } }).ToList());
                throw new Fail(404, "Unknown field " + r["edge"]);
            });
            On(Li, "GET", "v1/groups/{id}", r => { Need(r); var g = Find("li.groups", r["id"].Split(':')[0]); return new JsonObject { ["id"] = S(g, "_id"), ["name"] = S(g, "name"),
                ["shortDescription"] = S(g, "description"), ["description"] = S(g, "description") }; });
            On(Li, "POST", "v1/people/~/shares", r =>
            {
                var share = Add("li.shares", (JsonObject)(r.Body?.DeepClone() ?? new JsonObject()), Need(r));
                share["likers"] = new JsonArray();
                return new JsonObject { ["updateKey"] = "UPDATE-" + S(share, "_id"), ["updateUrl"] = BaseAddress + "/li/" + S(share, "_id") };
            });
            On(Li, "PUT", "v1/people/~/network/updates/{key}/is-liked", r =>
            {
                var likers = Field(Find("li.shares", r["key"].Split('-').Last()), "likers");
                var mine = likers.FirstOrDefault(l => (string)l == Need(r));
                if (r.Body?.ToJsonString().Trim('"') == "true" && mine == null)
                    likers.Add(r.Me);
                if (r.Body?.ToJsonString().Trim('"') == "false" && mine != null)
                    likers.Remove(mine);
                return true;
            });
            On(Li, "DELETE", "v1/posts/{id}", r =>
            {
                var share = Find("li.shares", r["id"].Split('-').Last());
                if (S(share, "OwnerId") != Need(r))
                    throw new Fail(403, "Not the author");
                return C("li.shares").Remove(share);
            });
            On(Li, "POST", "v1/people/~/mailbox", r =>
            {
                var message = Add("li.messages", (JsonObject)(r.Body?.DeepClone() ?? new JsonObject()), Need(r));
                return new JsonObject { ["updateKey"] = "MSG-" + S(message, "_id"), ["updateType"] = "MSG", ["timestamp"] = Unix(S(message, "CreateDate")) * 1000 };
            });

            // OSM (MapQuest nominatim): places whose name holds the query
            On("open.mapquestapi.com", "GET", "nominatim/v1/search.php", r => new JsonArray(Places.Where(p => Matches(p.City + ", " + p.Country, r["q"]) || Matches(r["q"], p.City))
                .Select(p => (JsonNode)new JsonObject { ["place_id"] = p.City, ["lat"] = p.Lat, ["lon"] = p.Lon, ["display_name"] = p.City + ", " + p.Country,
                    ["address"] = new JsonObject { ["city"] = p.City, ["country"] = p.Country } }).ToArray()));

            // URL shortener: a short address for each long one
            On("www.googleapis.com", "POST", "urlshortener/v1/url", r =>
            {
                string longUrl = S(r.Body, "longUrl") ?? throw new Fail(400, "longUrl missing");
                var entry = C("short").FirstOrDefault(s => S(s, "longUrl") == longUrl) ?? Add("short", new JsonObject { ["longUrl"] = longUrl }, null);
                return new JsonObject { ["kind"] = "urlshortener#url", ["id"] = "https://goo.gl/" + S(entry, "_id"), ["longUrl"] = longUrl };
            });
        }

        /// <summary>
        /// The geocoder knows only these four cities, while nominatim searches all of
        /// OpenStreetMap.
        /// </summary>
        static readonly (string City, string Country, string Lat, string Lon)[] Places =
            { ("Kyiv", "Ukraine", "50.4501", "30.5234"), ("Lviv", "Ukraine", "49.8397", "24.0297"), ("Warsaw", "Poland", "52.2297", "21.0122"), ("Berlin", "Germany", "52.5200", "13.4050") };

        // ---- LinkedIn ----

        string LiWho(Req r)
        {
            string person = Uri.UnescapeDataString(r["person"].Split(":(")[0]);
            return person == "~" ? Need(r) : person.StartsWith("url=") ? person.Split('/').Last() : person.StartsWith("id=") ? person.Substring(3) : person;
        }

        JsonObject LiPerson(string id, string me)
        {
            var page = Find("pages", id);
            // publicProfileUrl is built from the numeric id here, while LinkedIn's public profile
            // addresses use the member's vanity name.
            return new JsonObject { ["id"] = id, ["firstName"] = S(page, "FirstName"), ["lastName"] = S(page, "LastName"), ["formattedName"] = S(page, "FullName"),
                ["emailAddress"] = id == me ? S(page, "Email") : null, ["pictureUrl"] = S(page, "AvatarUrl"), ["headline"] = S(page, "Status"), ["currentStatus"] = S(page, "Status"),
                ["publicProfileUrl"] = "https://www.linkedin.com/in/" + id, ["numConnections"] = FriendsOf(id).Count() };
        }

        static JsonObject LiCollection(Req r, List<JsonNode> all, string wrapper = null)
        {
            int.TryParse(r["start"], out int start);
            int count = int.TryParse(r["count"], out int c) && c > 0 ? c : all.Count;
            var page = new JsonObject { ["_total"] = all.Count, ["_start"] = start, ["_count"] = Math.Min(count, Math.Max(0, all.Count - start)), ["values"] = Arr(all.Skip(start).Take(count)) };
            return wrapper == null ? page : new JsonObject { [wrapper] = page };
        }

        // ---- VK ----

        static long Unix(string isoDate) => DateTimeOffset.Parse(isoDate, CultureInfo.InvariantCulture).ToUnixTimeSeconds();

        JsonObject VkUser(string id, string me)
        {
            var page = Find("pages", id);
            string avatar = S(page, "AvatarUrl");
            // Every photo size gets the same avatar URL, and can_post and
            // can_write_private_message are always 1 here. VK returns an image at each size and
            // sets those flags from the user's privacy settings.
            return new JsonObject { ["id"] = long.Parse(id), ["first_name"] = S(page, "FirstName"), ["last_name"] = S(page, "LastName"),
                ["screen_name"] = "id" + id, ["sex"] = S(page, "Gender") == "female" ? 1 : S(page, "Gender") == "male" ? 2 : 0, ["status"] = S(page, "Status"),
                ["photo_50"] = avatar, ["photo_100"] = avatar, ["photo_200"] = avatar, ["photo_max"] = avatar, ["photo_max_orig"] = avatar,
                ["bdate"] = S(Get(page, "Profile"), "BirthDay"), ["can_post"] = 1, ["can_write_private_message"] = 1,
                ["is_friend"] = id != me && Relation(me, id) is JsonObject f && (bool)f["IsConfirmed"] ? 1 : 0 };
        }

        /// <summary>
        /// All four photo_* sizes give the one stored URL, unlike VK, which scales the upload to
        /// each size.
        /// </summary>
        JsonObject VkPhoto(JsonObject photo) => new JsonObject { ["id"] = long.Parse(S(photo, "_id")), ["owner_id"] = long.Parse(S(photo, "owner_id")),
            ["album_id"] = long.Parse(S(photo, "album_id") ?? "0"), ["date"] = Unix(S(photo, "CreateDate")), ["text"] = S(photo, "text") ?? "",
            ["photo_75"] = S(photo, "url"), ["photo_130"] = S(photo, "url"), ["photo_604"] = S(photo, "url"), ["photo_807"] = S(photo, "url") };

        JsonObject VkPost(JsonObject post, string me)
        {
            var likes = (JsonArray)post["likes"];
            // can_like and can_publish are always 1 in this stub, while VK sets them from the
            // viewer and the post.
            var result = new JsonObject { ["id"] = long.Parse(S(post, "_id")), ["post_id"] = long.Parse(S(post, "_id")), ["owner_id"] = long.Parse(S(post, "owner_id")),
                ["from_id"] = long.Parse(S(post, "from_id")), ["to_id"] = long.Parse(S(post, "owner_id")), ["date"] = Unix(S(post, "CreateDate")),
                ["post_type"] = S(post, "postponed") == "true" ? "postpone" : "post", ["text"] = S(post, "text"), ["can_delete"] = S(post, "from_id") == me ? 1 : 0,
                ["likes"] = new JsonObject { ["count"] = likes.Count, ["user_likes"] = likes.Any(l => (string)l == me) ? 1 : 0, ["can_like"] = 1, ["can_publish"] = 1 },
                ["comments"] = new JsonObject { ["count"] = C("vk.comments").Count(c => S(c, "post_id") == S(post, "_id")) },
                ["reposts"] = new JsonObject { ["count"] = C("vk.posts").Count(p => S(p, "copy_of") == S(post, "_id")) },
                ["attachments"] = new JsonArray(((S(post, "attachments") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)).Select(a =>
                {
                    var photo = a.StartsWith("photo") ? Find("vk.photos", a.Split('_').Last(), false) : null;
                    return (JsonNode)(photo != null ? new JsonObject { ["type"] = "photo", ["photo"] = VkPhoto(photo) }
                        : new JsonObject { ["type"] = "link", ["link"] = new JsonObject { ["url"] = a, ["title"] = a } });
                }).ToArray()) };
            if (S(post, "copy_of") is string original && Find("vk.posts", original, false) is JsonObject source)
                result["copy_history"] = new JsonArray(VkPost(source, me));
            if (S(post, "lat") != null)
                result["geo"] = new JsonObject { ["type"] = "point", ["coordinates"] = S(post, "lat") + " " + S(post, "long") };
            return result;
        }

        /// <summary>posts as wall.get answers them: count, items, and the profiles of their authors.</summary>
        JsonObject VkFeed(Req r, List<JsonObject> posts)
        {
            var items = (JsonArray)Paged(r, posts, false);
            var authors = items.Select(p => S(p, "from_id")).Distinct().Where(a => !a.StartsWith("-"));
            // groups is always empty here, so community wall authors come without their community
            // profiles, which VK's extended answers carry.
            return new JsonObject { ["count"] = posts.Count, ["items"] = new JsonArray(items.Select(p => (JsonNode)VkPost((JsonObject)p, r.Me)).ToArray()),
                ["profiles"] = new JsonArray(authors.Select(a => (JsonNode)VkUser(a, r.Me)).ToArray()), ["groups"] = new JsonArray() };
        }

        JsonObject VkFind(Req r) => Find("vk.posts", r["post_id"] ?? r["item_id"]);

        Dictionary<string, Func<Req, JsonNode>> VkMethods() => new Dictionary<string, Func<Req, JsonNode>>(StringComparer.OrdinalIgnoreCase)
        {
            ["users.get"] = r => new JsonArray((r["user_ids"] ?? Need(r)).Split(',').Select(id => (JsonNode)VkUser(id.Trim(), r.Me)).ToArray()),
            ["wall.get"] = r =>
            {
                string owner = r["owner_id"] ?? Need(r);
                bool postponed = r["filter"] == "postponed";
                return VkFeed(r, C("vk.posts").Where(p => S(p, "owner_id") == owner && (S(p, "postponed") == "true") == postponed
                    && (r["filter"] != "owner" || S(p, "from_id") == owner)).Reverse().ToList());
            },
            ["newsfeed.get"] = r =>
            {
                // newsfeed.get answers in wall.get's shape in this stub, with count, post items
                // and profiles. VK's news feed items carry source_id and a type, and the answer
                // pages with next_from.
                var pages = FriendsOf(Need(r)).Append(r.Me).ToHashSet();
                return VkFeed(r, C("vk.posts").Where(p => pages.Contains(S(p, "owner_id")) && S(p, "postponed") != "true").Reverse().ToList());
            },
            ["wall.post"] = r =>
            {
                string me = Need(r), owner = r["owner_id"] ?? me;
                var post = Add("vk.posts", new JsonObject { ["owner_id"] = owner, ["from_id"] = r["from_group"] == "1" ? owner : me, ["text"] = r["message"] ?? "",
                    ["attachments"] = r["attachments"], ["likes"] = new JsonArray(), ["postponed"] = r["publish_date"] != null, ["lat"] = r["lat"], ["long"] = r["long"] }, me);
                return new JsonObject { ["post_id"] = long.Parse(S(post, "_id")) };
            },
            ["wall.getById"] = r => VkFeed(r, (r["posts"] ?? "").Split(',').Select(p => Find("vk.posts", p.Split('_').Last(), false)).Where(p => p != null).ToList()),   // callers ask extended=1
            ["wall.delete"] = r => { Need(r); C("vk.posts").Remove(VkFind(r)); return 1; },
            ["wall.edit"] = r => { Need(r); var p = VkFind(r); p["text"] = r["message"]; p["attachments"] = r["attachments"] ?? S(p, "attachments"); return 1; },
            ["wall.repost"] = r =>
            {
                var source = Find("vk.posts", (r["object"] ?? "").Split('_').Last());
                var post = Add("vk.posts", new JsonObject { ["owner_id"] = r["group_id"] is string g ? "-" + g : Need(r), ["from_id"] = r.Me, ["text"] = r["message"] ?? "",
                    ["copy_of"] = S(source, "_id"), ["likes"] = new JsonArray(), ["postponed"] = false }, r.Me);
                return new JsonObject { ["success"] = 1, ["post_id"] = long.Parse(S(post, "_id")), ["reposts_count"] = C("vk.posts").Count(p => S(p, "copy_of") == S(source, "_id")),
                    ["likes_count"] = ((JsonArray)source["likes"]).Count };
            },
            ["likes.add"] = r => VkLike(r, true),
            ["likes.delete"] = r => VkLike(r, false),
            ["wall.getComments"] = r => VkComments(r, C("vk.comments").Where(c => S(c, "post_id") == r["post_id"]).ToList()),
            ["wall.addComment"] = r =>
            {
                VkFind(r);
                var comment = Add("vk.comments", new JsonObject { ["post_id"] = r["post_id"], ["text"] = r["text"] ?? r["message"], ["likes"] = new JsonArray() }, Need(r));
                return new JsonObject { ["comment_id"] = long.Parse(S(comment, "_id")) };
            },
            ["wall.deleteComment"] = r => { Need(r); C("vk.comments").Remove(Find("vk.comments", r["comment_id"])); return 1; },
            ["wall.editComment"] = r => { Need(r); Find("vk.comments", r["comment_id"])["text"] = r["message"]; return 1; },
            ["photos.getWallUploadServer"] = r => new JsonObject { ["upload_url"] = BaseAddress + "/vk-upload/photo", ["album_id"] = "-14", ["user_id"] = Need(r) },
            ["photos.getUploadServer"] = r => new JsonObject { ["upload_url"] = BaseAddress + "/vk-upload/photo?aid=" + r["album_id"], ["album_id"] = r["album_id"], ["user_id"] = Need(r) },
            ["photos.getOwnerPhotoUploadServer"] = r => new JsonObject { ["upload_url"] = BaseAddress + "/vk-upload/photo", ["user_id"] = Need(r) },
            ["photos.saveWallPhoto"] = r => new JsonArray(VkSavePhoto(r, r["user_id"] ?? r["group_id"] ?? Need(r), "-14")),
            ["photos.save"] = r => new JsonArray(VkSavePhoto(r, r["group_id"] ?? Need(r), r["album_id"])),
            ["photos.saveOwnerPhoto"] = r =>
            {
                var photo = VkSavePhoto(r, Need(r), "-6");
                Find("pages", r.Me)["AvatarUrl"] = S(photo, "photo_604");
                return new JsonObject { ["photo_src"] = S(photo, "photo_604"), ["photo_hash"] = r["hash"] };
            },
            ["photos.getAll"] = r => VkPhotos(r, p => S(p, "owner_id") == (r["owner_id"] ?? Need(r))),
            ["photos.get"] = r => VkPhotos(r, p => S(p, "owner_id") == (r["owner_id"] ?? Need(r)) && S(p, "album_id") == r["album_id"]),
            ["photos.getById"] = r => new JsonArray((r["photos"] ?? "").Split(',').Select(p => (JsonNode)VkPhoto(Find("vk.photos", p.Split('_').Last()))).ToArray()),
            ["photos.delete"] = r => { Need(r); C("vk.photos").Remove(Find("vk.photos", r["photo_id"])); return 1; },
            ["status.set"] = r => { Find("pages", Need(r))["Status"] = r["text"]; return 1; },
            ["account.saveProfileInfo"] = r =>
            {
                var page = Find("pages", Need(r));
                foreach (var (query, field) in new[] { ("first_name", "FirstName"), ("last_name", "LastName"), ("status", "Status") })
                    if (r[query] != null)
                        page[field] = r[query];
                if (r["sex"] != null)
                    page["Gender"] = r["sex"] == "1" ? "female" : "male";
                return new JsonObject { ["changed"] = 1 };
            },
            ["stats.trackVisitor"] = r => { Need(r); return 1; },
            ["friends.get"] = r =>
            {
                var friends = FriendsOf(r["user_id"] ?? Need(r)).ToList();
                return new JsonObject { ["count"] = friends.Count, ["items"] = new JsonArray(friends.Select(f => (JsonNode)VkUser(f, r.Me)).ToArray()) };
            },
            ["friends.add"] = r => { string me = Need(r); if (Relation(me, r["user_id"]) == null) Add("friends", new JsonObject { ["From"] = me, ["To"] = r["user_id"], ["IsConfirmed"] = false }, null);
                else Relation(me, r["user_id"])["IsConfirmed"] = true; return 1; },
            ["friends.delete"] = r => new JsonObject { ["success"] = C("friends").Remove(Relation(Need(r), r["user_id"])) ? 1 : 0 },
            ["friends.areFriends"] = r => new JsonArray((r["user_ids"] ?? "").Split(',').Select(id => (JsonNode)new JsonObject { ["user_id"] = long.Parse(id),
                ["friend_status"] = Relation(Need(r), id) is JsonObject f ? ((bool)f["IsConfirmed"] ? 3 : S(f, "From") == r.Me ? 1 : 2) : 0 }).ToArray()),
        };

        JsonNode VkLike(Req r, bool on)
        {
            string me = Need(r);
            var item = r["type"] == "comment" ? Find("vk.comments", r["item_id"]) : r["type"] == "photo" ? Find("vk.photos", r["item_id"]) : Find("vk.posts", r["item_id"]);
            var likes = (JsonArray)(item["likes"] ??= new JsonArray());
            var mine = likes.FirstOrDefault(l => (string)l == me);
            if (on && mine == null)
                likes.Add(me);
            if (!on && mine != null)
                likes.Remove(mine);
            return new JsonObject { ["likes"] = likes.Count };
        }

        JsonObject VkSavePhoto(Req r, string owner, string album)
        {
            string photo = r["photo"] ?? r["photos_list"];   // photos.save sends the album upload's photos_list
            if (photo == null || !photo.StartsWith(BaseAddress))
                throw new Fail(100, "One of the parameters specified was missing or invalid: photo");
            return VkPhoto(Add("vk.photos", new JsonObject { ["owner_id"] = owner, ["album_id"] = album, ["url"] = photo, ["text"] = r["caption"] }, Need(r)));
        }

        JsonObject VkPhotos(Req r, Func<JsonObject, bool> which)
        {
            var photos = C("vk.photos").Where(which).Reverse().ToList();
            return new JsonObject { ["count"] = photos.Count, ["items"] = new JsonArray(((JsonArray)Paged(r, photos, false)).Select(p => (JsonNode)VkPhoto((JsonObject)p)).ToArray()) };
        }

        // ---- Twitter (REST 1.1) ----

        void AddTwitterRoutes()
        {
            void Tw(string verb, string path, Func<Req, JsonNode> handle) => On("api.twitter.com", verb, "1.1/" + path, r =>
            {
                Need(r);
                return handle(r);
            });
            Tw("GET", "account/verify_credentials.json", r => TwUser(r.Me, r.Me));
            Tw("GET", "users/show.json", r => TwUser(r["user_id"] ?? r.Me, r.Me));
            Tw("GET", "statuses/user_timeline.json", r => Timeline(r, t => S(t, "OwnerId") == (r["user_id"] ?? r.Me)));
            Tw("GET", "statuses/home_timeline.json", r =>
            {
                var followed = C("tw.follows").Where(f => S(f, "OwnerId") == r.Me).Select(f => S(f, "user_id")).Append(r.Me).ToHashSet();
                return Timeline(r, t => followed.Contains(S(t, "OwnerId")));
            });
            Tw("GET", "statuses/mentions_timeline.json", r => Timeline(r, t => (S(t, "text") ?? "").Contains("@" + TwName(r.Me))));
            Tw("GET", "statuses/retweets_of_me.json", r => Timeline(r, t => S(t, "OwnerId") == r.Me && C("tweets").Any(x => S(x, "retweet_of") == S(t, "_id"))));
            Tw("GET", "favorites/list.json", r => Timeline(r, t => ((JsonArray)t["favorited_by"]).Any(u => (string)u == (r["user_id"] ?? r.Me))));
            Tw("GET", "search/tweets.json", r =>
            {
                string query = (r["q"] ?? "").Replace(" filter:images", "");
                var at = (r["geocode"] ?? "").Split(',');   // "lat,long,radius": tweets sent near there
                return new JsonObject { ["statuses"] = Timeline(r, t => Matches(S(t, "text"), query) && (!(r["q"] ?? "").EndsWith("filter:images") || ((JsonArray)t["media"]).Count > 0)
                    && (at.Length < 2 || Near(S(t, "lat"), S(t, "long"), at[0], at[1]))),
                    ["search_metadata"] = new JsonObject { ["query"] = r["q"] } };
            });
            Tw("GET", "statuses/show.json", r => Tweet(Find("tweets", r["id"]), r.Me));
            Tw("POST", "statuses/update.json", r =>
            {
                if (string.IsNullOrEmpty(r["status"]) && r["media_ids"] == null)
                    throw new Fail(400, "Missing required parameter: status.");
                var media = (r["media_ids"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(id => S(Find("tw.media", id), "url"));
                return Tweet(Add("tweets", new JsonObject { ["text"] = r["status"], ["media"] = new JsonArray(media.Select(m => (JsonNode)m).ToArray()), ["favorited_by"] = new JsonArray(),
                    ["in_reply_to_status_id"] = r["in_reply_to_status_id"], ["lat"] = r["lat"], ["long"] = r["long"] }, r.Me), r.Me);
            });
            Tw("POST", "statuses/destroy/{id}", r =>
            {
                var tweet = Find("tweets", r["id"].Replace(".json", ""));
                if (S(tweet, "OwnerId") != r.Me)
                    throw new Fail(403, "You may not delete another user's status.");
                C("tweets").Remove(tweet);
                return Tweet(tweet, r.Me);
            });
            Tw("POST", "statuses/retweet/{id}", r =>
            {
                var source = Find("tweets", r["id"].Replace(".json", ""));
                // The retweet text is "RT " plus the source text, while Twitter's retweets put "RT
                // @screen_name: " before it.
                return Tweet(Add("tweets", new JsonObject { ["text"] = "RT " + S(source, "text"), ["retweet_of"] = S(source, "_id"), ["media"] = new JsonArray(), ["favorited_by"] = new JsonArray() }, r.Me), r.Me);
            });
            Tw("POST", "favorites/create.json", r => TwFavourite(r, true));
            Tw("POST", "favorites/destroy.json", r => TwFavourite(r, false));
            Tw("GET", "friends/list.json", r => TwUsers(r, C("tw.follows").Where(f => S(f, "OwnerId") == (r["user_id"] ?? r.Me)).Select(f => S(f, "user_id"))));
            Tw("GET", "followers/list.json", r => TwUsers(r, C("tw.follows").Where(f => S(f, "user_id") == (r["user_id"] ?? r.Me)).Select(f => S(f, "OwnerId"))));
            Tw("GET", "friendships/incoming.json", r => new JsonObject { ["ids"] = new JsonArray(C("tw.follows").Where(f => S(f, "user_id") == r.Me && S(f, "OwnerId") != r.Me)
                .Select(f => (JsonNode)S(f, "OwnerId")).ToArray()), ["next_cursor"] = 0 });
            Tw("GET", "friendships/lookup.json", r => new JsonArray((r["user_id"] ?? "").Split(',').Select(id => (JsonNode)new JsonObject { ["id"] = long.Parse(id), ["id_str"] = id,
                ["screen_name"] = TwName(id), ["connections"] = new JsonArray(new[] { Follows(r.Me, id) ? "following" : null, Follows(id, r.Me) ? "followed_by" : null }
                    .Where(c => c != null).Select(c => (JsonNode)c).Append("none").Take(Math.Max(1, (Follows(r.Me, id) ? 1 : 0) + (Follows(id, r.Me) ? 1 : 0))).ToArray()) }).ToArray()));
            Tw("POST", "friendships/create.json", r =>
            {
                Find("pages", r["user_id"]);
                if (!Follows(r.Me, r["user_id"]))
                    Add("tw.follows", new JsonObject { ["user_id"] = r["user_id"] }, r.Me);
                return TwUser(r["user_id"], r.Me);
            });
            Tw("POST", "friendships/destroy.json", r => { C("tw.follows").RemoveAll(f => S(f, "OwnerId") == r.Me && S(f, "user_id") == r["user_id"]); return TwUser(r["user_id"], r.Me); });
            Tw("POST", "blocks/create.json", r =>
            {
                C("tw.follows").RemoveAll(f => (S(f, "OwnerId") == r["user_id"] && S(f, "user_id") == r.Me) || (S(f, "OwnerId") == r.Me && S(f, "user_id") == r["user_id"]));
                Add("tw.blocks", new JsonObject { ["user_id"] = r["user_id"] }, r.Me);
                return TwUser(r["user_id"], r.Me);
            });
            Tw("GET", "users/search.json", r => new JsonArray(((JsonArray)Paged(r, C("pages").Where(p => Matches(S(p, "FullName"), r["q"])).ToList(), false))
                .Select(p => (JsonNode)TwUser(S(p, "_id"), r.Me)).ToArray()));
            Tw("POST", "account/update_profile.json", r =>
            {
                var page = Find("pages", r.Me);
                foreach (var (query, field) in new[] { ("name", "FullName"), ("description", "Status"), ("location", "Location"), ("url", "Website") })
                    if (r[query] != null)
                        page[field] = r[query];
                return TwUser(r.Me, r.Me);
            });
            Tw("GET", "direct_messages.json", r => new JsonArray(C("tw.messages").Where(m => S(m, "recipient_id") == r.Me).Reverse().Select(m => TwMessage(m, r.Me)).ToArray()));
            Tw("GET", "direct_messages/sent.json", r => new JsonArray(C("tw.messages").Where(m => S(m, "OwnerId") == r.Me).Reverse().Select(m => TwMessage(m, r.Me)).ToArray()));
            Tw("POST", "direct_messages/new.json", r => TwMessage(Add("tw.messages", new JsonObject { ["recipient_id"] = r["user_id"], ["text"] = r["text"] }, r.Me), r.Me));
            On("upload.twitter.com", "POST", "1.1/media/upload.json", r =>
            {
                Need(r);
                var file = r.Files.FirstOrDefault();
                if (file.Data == null)
                    throw new Fail(400, "media missing");
                var media = Add("tw.media", new JsonObject { ["url"] = Store(file.Data, "media") }, r.Me);
                // image_type is always image/png whatever was uploaded, and it sits at the top
                // level. Twitter reports the real type inside an image object, along with the
                // image's width and height.
                return new JsonObject { ["media_id"] = long.Parse(S(media, "_id")), ["media_id_string"] = S(media, "_id"), ["size"] = file.Data.Length, ["image_type"] = "image/png" };
            });
        }

        bool Follows(string from, string to) => C("tw.follows").Any(f => S(f, "OwnerId") == from && S(f, "user_id") == to);

        string TwName(string id) => "user" + id;

        static string TwDate(string isoDate) => DateTimeOffset.Parse(isoDate, CultureInfo.InvariantCulture).ToUniversalTime().ToString("ddd MMM dd HH:mm:ss zzzz yyyy", CultureInfo.InvariantCulture);

        JsonObject TwUser(string id, string me)
        {
            var page = Find("pages", id);
            string avatar = S(page, "AvatarUrl") ?? BaseAddress + "/files/default_profile_normal.png";   // Twitter always names an image
            return new JsonObject { ["id"] = long.Parse(id), ["id_str"] = id, ["name"] = S(page, "FullName"), ["screen_name"] = TwName(id), ["description"] = S(page, "Status"),
                ["location"] = S(page, "Location"), ["url"] = S(page, "Website"), ["profile_image_url"] = avatar, ["profile_image_url_https"] = avatar,
                ["created_at"] = TwDate(S(page, "CreateDate")), ["following"] = Follows(me, id),
                ["followers_count"] = C("tw.follows").Count(f => S(f, "user_id") == id), ["friends_count"] = C("tw.follows").Count(f => S(f, "OwnerId") == id),
                ["statuses_count"] = C("tweets").Count(t => S(t, "OwnerId") == id), ["favourites_count"] = C("tweets").Count(t => ((JsonArray)t["favorited_by"]).Any(u => (string)u == id)) };
        }

        JsonObject Tweet(JsonObject tweet, string me)
        {
            var favourites = (JsonArray)tweet["favorited_by"];
            // Media ids are the 1-based position in the tweet, not the id that media/upload
            // returned. On Twitter, entities carry the media's own id.
            var media = new JsonArray(((JsonArray)tweet["media"]).Select((m, i) => (JsonNode)new JsonObject { ["id"] = i + 1, ["id_str"] = (i + 1).ToString(), ["type"] = "photo",
                ["media_url"] = (string)m, ["media_url_https"] = (string)m, ["url"] = (string)m, ["display_url"] = (string)m, ["expanded_url"] = (string)m }).ToArray());
            // hashtags, urls and user_mentions stay empty whatever the text holds, while Twitter
            // fills them by parsing the tweet text.
            var result = new JsonObject { ["id"] = long.Parse(S(tweet, "_id")), ["id_str"] = S(tweet, "_id"), ["text"] = S(tweet, "text"), ["created_at"] = TwDate(S(tweet, "CreateDate")),
                ["user"] = TwUser(S(tweet, "OwnerId"), me), ["favorite_count"] = favourites.Count, ["favorited"] = favourites.Any(u => (string)u == me),
                ["retweet_count"] = C("tweets").Count(t => S(t, "retweet_of") == S(tweet, "_id")), ["retweeted"] = C("tweets").Any(t => S(t, "retweet_of") == S(tweet, "_id") && S(t, "OwnerId") == me),
                ["entities"] = new JsonObject { ["media"] = media, ["hashtags"] = new JsonArray(), ["urls"] = new JsonArray(), ["user_mentions"] = new JsonArray() },
                ["extended_entities"] = new JsonObject { ["media"] = media.DeepClone() } };
            if (S(tweet, "in_reply_to_status_id") is string reply)
                result["in_reply_to_status_id"] = long.Parse(reply);
            if (S(tweet, "retweet_of") is string original && Find("tweets", original, false) is JsonObject source)
                result["retweeted_status"] = Tweet(source, me);
            return result;
        }

        /// <summary>Tweets newest first, count of them, at or below max_id.</summary>
        JsonArray Timeline(Req r, Func<JsonObject, bool> which)
        {
            long maxId = long.TryParse(r["max_id"], out long m) ? m : long.MaxValue;
            int count = int.TryParse(r["count"], out int c) && c > 0 ? c : 20;
            return new JsonArray(C("tweets").Where(t => long.Parse(S(t, "_id")) <= maxId && which(t)).Reverse().Take(count).Select(t => (JsonNode)Tweet(t, r.Me)).ToArray());
        }

        JsonNode TwFavourite(Req r, bool on)
        {
            var tweet = Find("tweets", r["id"]);
            var favourites = (JsonArray)tweet["favorited_by"];
            var mine = favourites.FirstOrDefault(u => (string)u == r.Me);
            if (on && mine == null)
                favourites.Add(r.Me);
            if (!on && mine != null)
                favourites.Remove(mine);
            return Tweet(tweet, r.Me);
        }

        JsonNode TwUsers(Req r, IEnumerable<string> ids)
        {
            // Cursors are plain offsets into the id list here, and negative ones such as Twitter's
            // starting -1 count as 0. Twitter's cursors are opaque values.
            long cursor = long.TryParse(r["cursor"], out long c) && c > 0 ? c : 0;
            int count = int.TryParse(r["count"], out int n) && n > 0 ? n : 20;
            var all = ids.ToList();
            var page = all.Skip((int)cursor).Take(count).ToList();
            return new JsonObject { ["users"] = new JsonArray(page.Select(id => (JsonNode)TwUser(id, r.Me)).ToArray()),
                ["next_cursor"] = cursor + page.Count < all.Count ? cursor + page.Count : 0, ["previous_cursor"] = cursor };
        }

        JsonNode TwMessage(JsonObject message, string me) => new JsonObject { ["id"] = long.Parse(S(message, "_id")), ["id_str"] = S(message, "_id"), ["text"] = S(message, "text"),
            ["created_at"] = TwDate(S(message, "CreateDate")), ["sender_id"] = long.Parse(S(message, "OwnerId")), ["recipient_id"] = long.Parse(S(message, "recipient_id")),
            ["sender"] = TwUser(S(message, "OwnerId"), me), ["recipient"] = TwUser(S(message, "recipient_id"), me),
            ["sender_screen_name"] = TwName(S(message, "OwnerId")), ["recipient_screen_name"] = TwName(S(message, "recipient_id")) };
    }
}
