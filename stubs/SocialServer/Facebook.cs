// Stand-in (not the real service) for the Facebook Graph API (v2.2) that FacebookRepository calls: users ("me" or an
// id) with their friends and inbox, feeds and the home feed, posts ("<page>_<id>"), photos, albums, comments, likes,
// groups (events are groups too: created through <app>/groups, with members, admins and attending/maybe lists),
// search (users, groups, events, places) and the picture of a page. Lists are edges {data, paging}, and paging.next
// is a Graph URL (https://graph.facebook.com/...) that the library sends back through its base address. Everything
// is read from and written to the in-memory store; written from the callers in FacebookRepository.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace SocialServer
{
    public partial class Server
    {
        static readonly string[] FbKinds = { "fb.posts", "fb.photos", "fb.comments", "fb.albums", "fb.groups", "fb.threads" };

        /// <summary>The stored object an id names (a post id "page_id" by its last part), with its collection; null for users and unknown ids.</summary>
        (string Coll, JsonObject Item) FbFind(string id)
        {
            string key = (id ?? "").Split('_').Last();
            return FbKinds.Select(k => (k, Find(k, key, false))).FirstOrDefault(x => x.Item2 != null);
        }

        JsonObject FbNeed(Req r) => FbFind(r["id"]).Item ?? throw new Fail(404, "Unsupported request: object " + r["id"] + " does not exist");

        string FbId(Req r) => r["id"] == "me" ? Need(r) : r["id"];

        static string FbTime(string isoDate) => DateTimeOffset.Parse(isoDate, CultureInfo.InvariantCulture).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss+0000", CultureInfo.InvariantCulture);

        /// <summary>
        /// Without a stored picture, url is null and is_silhouette is true; the Graph API gives the
        /// default silhouette image's URL instead of null.
        /// </summary>
        JsonObject FbPicture(string url) => new JsonObject { ["data"] = new JsonObject { ["url"] = url, ["is_silhouette"] = url == null } };

        JsonObject FbProfile(string id)
        {
            var page = Find("pages", id, false) ?? Find("fb.groups", id, false);
            return new JsonObject { ["id"] = id, ["name"] = S(page, "FullName") ?? S(page, "name"), ["picture"] = FbPicture(S(page, "AvatarUrl") ?? S(page, "picture")) };
        }

        JsonObject FbUser(string me, string id)
        {
            var page = Find("pages", id == "me" ? me : id);
            string pageId = S(page, "_id");
            // about and bio both carry the stored status here, while the Graph API keeps them as
            // separate profile fields.
            var user = new JsonObject { ["id"] = pageId, ["name"] = S(page, "FullName"), ["first_name"] = S(page, "FirstName"), ["last_name"] = S(page, "LastName"),
                ["email"] = S(page, "Email"), ["gender"] = S(page, "Gender"), ["about"] = S(page, "Status"), ["bio"] = S(page, "Status"), ["link"] = "https://www.facebook.com/" + pageId,
                ["picture"] = FbPicture(S(page, "AvatarUrl")), ["hometown"] = S(page, "Location") == null ? null : new JsonObject { ["name"] = S(page, "Location") },
                ["friends"] = new JsonObject { ["data"] = Nodes(FriendsOf(pageId), FbProfile), ["summary"] = new JsonObject { ["total_count"] = FriendsOf(pageId).Count() } } };
            if (pageId == me)
                user["inbox"] = new JsonObject { ["data"] = Nodes(C("fb.threads").Where(t => Holds(t, "to", me)), t => FbRender("fb.threads", t, me)) };
            return user;
        }

        /// <summary>An edge: the page of items that limit and offset select, and a next URL while more remain.</summary>
        JsonObject FbEdge(Req r, List<JsonNode> items)
        {
            int.TryParse(r["offset"], out int offset);
            int limit = int.TryParse(r["limit"], out int l) && l > 0 ? l : 25;
            // A summary with total_count is added to every edge here; the Graph API returns a
            // summary only when the request asks for one.
            var edge = new JsonObject { ["data"] = Arr(items.Skip(offset).Take(limit)), ["paging"] = new JsonObject(), ["summary"] = new JsonObject { ["total_count"] = items.Count } };
            if (offset + limit < items.Count)
            {
                var query = (r.Query ?? "").TrimStart('?').Split('&').Where(p => !p.StartsWith("offset=") && p != "");
                edge["paging"]["next"] = "https://graph.facebook.com/" + r.Path + "?" + string.Join("&", query.Append("offset=" + (offset + limit)));
            }
            if (offset > 0)
                edge["paging"]["previous"] = "https://graph.facebook.com/" + r.Path + "?" + string.Join("&", (r.Query ?? "").TrimStart('?').Split('&')
                    .Where(p => !p.StartsWith("offset=") && p != "").Append("offset=" + Math.Max(0, offset - limit)));
            return edge;
        }

        JsonObject FbLikes(JsonObject item) => new JsonObject { ["data"] = Nodes(Field(item, "likers").Select(l => (string)l), FbProfile),
            ["summary"] = new JsonObject { ["total_count"] = Field(item, "likers").Count } };

        JsonObject FbComments(JsonObject item, string me)
        {
            var comments = C("fb.comments").Where(c => S(c, "parent") == S(item, "_id")).ToList();
            return new JsonObject { ["data"] = Nodes(comments, c => FbRender("fb.comments", c, me)), ["summary"] = new JsonObject { ["total_count"] = comments.Count } };
        }

        /// <summary>
        /// Width and height are fixed at 600 whatever the stored picture measures; the Graph API
        /// reports each image's real size.
        /// </summary>
        JsonObject FbImage(JsonObject photo) => new JsonObject { ["src"] = S(photo, "source"), ["source"] = S(photo, "source"), ["width"] = 600, ["height"] = 600 };

        /// <summary>A stored object in the shape of its Graph type (FbPost, FbPhoto, FbComment, FbAlbum, FbGroup/FbEvent, FbThread).</summary>
        JsonObject FbRender(string coll, JsonObject o, string me)
        {
            string id = S(o, "_id"), owner = S(o, "OwnerId"), created = FbTime(S(o, "CreateDate"));
            bool liked = Field(o, "likers").Any(l => (string)l == me);
            switch (coll)
            {
                case "fb.posts":
                    var attached = Ids(S(o, "object_attachment")).Select(a => FbFind(a).Item).Where(p => p != null).ToList();
                    var photo = attached.FirstOrDefault();
                    var post = new JsonObject { ["id"] = S(o, "PageId") + "_" + id, ["from"] = FbProfile(owner), ["to"] = new JsonObject { ["data"] = new JsonArray(FbProfile(S(o, "PageId"))) },
                        ["message"] = S(o, "message"), ["link"] = S(o, "link"), ["created_time"] = created, ["updated_time"] = created, ["type"] = photo != null ? "photo" : S(o, "link") != null ? "link" : "status",
                        ["status_type"] = photo != null ? "added_photos" : S(o, "link") != null ? "shared_story" : "mobile_status_update", ["likes"] = FbLikes(o), ["comments"] = FbComments(o, me),
                        ["shares"] = new JsonObject { ["count"] = C("fb.posts").Count(p => S(p, "copy_of") == id) } };
                    if (photo != null)
                    {
                        post["object_id"] = S(photo, "_id");
                        post["picture"] = S(photo, "source");
                        post["source"] = S(photo, "source");
                        post["attachments"] = new JsonObject { ["data"] = Nodes(attached, p => new JsonObject { ["type"] = "photo", ["url"] = S(p, "source"),
                            ["media"] = new JsonObject { ["image"] = FbImage(p) }, ["target"] = new JsonObject { ["id"] = S(p, "_id"), ["url"] = S(p, "source") } }) };
                    }
                    return post;
                case "fb.photos":
                    var album = Find("fb.albums", S(o, "album_id"), false);
                    return new JsonObject { ["id"] = id, ["source"] = S(o, "source"), ["picture"] = S(o, "source"), ["images"] = new JsonArray(FbImage(o)), ["width"] = 600, ["height"] = 600,
                        ["from"] = FbProfile(owner), ["name"] = S(o, "message") ?? S(o, "name"), ["created_time"] = created, ["updated_time"] = created, ["link"] = S(o, "source"),
                        ["album"] = album == null ? null : new JsonObject { ["id"] = S(album, "_id"), ["name"] = S(album, "name") }, ["likes"] = FbLikes(o), ["comments"] = FbComments(o, me) };
                case "fb.comments":
                    // can_like and can_comment are fixed at true here, while the Graph API sets
                    // them from the viewer's permissions.
                    return new JsonObject { ["id"] = id, ["message"] = S(o, "message"), ["from"] = FbProfile(owner), ["created_time"] = created, ["like_count"] = Field(o, "likers").Count,
                        ["user_likes"] = liked, ["can_like"] = true, ["can_remove"] = owner == me, ["can_comment"] = true, ["comment_count"] = C("fb.comments").Count(c => S(c, "parent") == id),
                        ["likes"] = FbLikes(o) };
                case "fb.albums":
                    var photos = C("fb.photos").Where(p => S(p, "album_id") == id).ToList();
                    // type and privacy are fixed values, the cover is the newest photo and the
                    // photos field holds only that photo; the Graph API reports each album's own
                    // type, privacy and chosen cover.
                    return new JsonObject { ["id"] = id, ["name"] = S(o, "name"), ["description"] = S(o, "description"), ["from"] = FbProfile(owner), ["created_time"] = created,
                        ["updated_time"] = photos.Count > 0 ? FbTime(S(photos.Last(), "CreateDate")) : created, ["count"] = photos.Count, ["type"] = "normal", ["can_upload"] = owner == me,
                        ["privacy"] = "everyone", ["link"] = "https://www.facebook.com/album/" + id, ["cover_photo"] = photos.Count > 0 ? S(photos.Last(), "_id") : null,
                        ["picture"] = FbPicture(photos.Count > 0 ? S(photos.Last(), "source") : null), ["likes"] = FbLikes(o),
                        ["photos"] = new JsonObject { ["data"] = Nodes(photos.AsEnumerable().Reverse().Take(1), p => FbRender("fb.photos", p, me)) } };
                case "fb.groups":
                    string rsvp = Holds(o, "attending", me) ? "attending" : Holds(o, "maybe", me) ? "unsure" : Holds(o, "declined", me) ? "declined" : "not_replied";
                    // Privacy is only CLOSED or OPEN, never the Graph API's SECRET, and start_time
                    // and updated_time both give the creation time rather than an event's own
                    // start and last change.
                    return new JsonObject { ["id"] = id, ["name"] = S(o, "name"), ["description"] = S(o, "description"), ["privacy"] = S(o, "privacy") == "Close" ? "CLOSED" : "OPEN",
                        ["icon"] = S(o, "picture"), ["picture"] = FbPicture(S(o, "picture")), ["cover"] = S(o, "cover_url") == null ? null : new JsonObject { ["source"] = S(o, "cover_url") },
                        ["owner"] = FbProfile(owner), ["administrator"] = Holds(o, "admins", me), ["updated_time"] = created, ["start_time"] = created, ["rsvp_status"] = rsvp,
                        ["link"] = "https://www.facebook.com/groups/" + id, ["members"] = new JsonObject { ["data"] = Nodes(Field(o, "members"), m => FbMember(o, S(m, "id"))) } };
                default:
                    var messages = C("fb.messages").Where(m => S(m, "thread") == id).ToList();
                    // unread and unseen are fixed at 0 here, whatever the thread holds; the Graph
                    // API counts the viewer's unread and unseen messages.
                    return new JsonObject { ["id"] = id, ["to"] = new JsonObject { ["data"] = Nodes(Field(o, "to"), m => FbProfile(S(m, "id"))) },
                        ["comments"] = new JsonObject { ["data"] = Nodes(messages, m => new JsonObject { ["id"] = S(m, "_id"), ["message"] = S(m, "message"), ["from"] = FbProfile(S(m, "OwnerId")),
                            ["created_time"] = FbTime(S(m, "CreateDate")) }) },
                        ["updated_time"] = messages.Count > 0 ? FbTime(S(messages.Last(), "CreateDate")) : created, ["unread"] = 0, ["unseen"] = 0 };
            }
        }

        JsonObject FbMember(JsonObject group, string id)
        {
            var member = FbProfile(id);
            member["administrator"] = Holds(group, "admins", id);
            return member;
        }

        /// <summary>An admin of the group signed in, or the token of the app that created it ("app|secret").</summary>
        void FbNeedAdmin(Req r, JsonObject group)
        {
            // Only the part of the token before '|' is compared with the group's app, and the
            // secret is not checked here; the Graph API validates the whole app access token.
            if (!(r.Me == null && r.Token?.Split('|')[0] == S(group, "app")) && !Holds(group, "admins", Need(r)))
                throw new Fail(403, "(#200) Requires an administrator");
        }

        JsonNode FbLike(Req r, bool on)
        {
            string me = Need(r);
            var likers = Field(FbNeed(r), "likers");
            var mine = likers.FirstOrDefault(l => (string)l == me);
            if (on && mine == null)
                likers.Add(me);
            if (!on && mine != null)
                likers.Remove(mine);
            return new JsonObject { ["success"] = true };
        }

        /// <summary>The groups (and events) of a user with the given relation (members, attending, ...), rendered.</summary>
        List<JsonNode> FbGroupsOf(string user, string me, params string[] lists) =>
            C("fb.groups").Where(g => lists.Any(l => Holds(g, l, user))).Select(g => (JsonNode)FbRender("fb.groups", g, me)).ToList();

        void AddFacebookRoutes()
        {
            const string Fb = "graph.facebook.com";
            List<JsonNode> Render(string coll, IEnumerable<JsonObject> items, string me) => items.Select(o => (JsonNode)FbRender(coll, o, me)).ToList();
            var edges = new Dictionary<string, Func<Req, string, List<JsonNode>>>
            {
                ["feed"] = (r, id) => Render("fb.posts", C("fb.posts").Where(p => S(p, "PageId") == id).Reverse(), r.Me),
                ["statuses"] = (r, id) => Render("fb.posts", C("fb.posts").Where(p => S(p, "PageId") == id && S(p, "OwnerId") == id).Reverse(), r.Me),
                ["home"] = (r, id) => { var pages = FriendsOf(id).Append(id).ToHashSet(); return Render("fb.posts", C("fb.posts").Where(p => pages.Contains(S(p, "PageId"))).Reverse(), r.Me); },
                ["photos"] = (r, id) => Render("fb.photos", C("fb.photos").Where(p => S(p, "album_id") == id || S(p, "PageId") == id).Reverse(), r.Me),
                ["albums"] = (r, id) => Render("fb.albums", C("fb.albums").Where(a => S(a, "PageId") == id), r.Me),
                ["comments"] = (r, id) => Render("fb.comments", C("fb.comments").Where(c => S(c, "parent") == id.Split('_').Last()), r.Me),
                ["likes"] = (r, id) => ((JsonArray)FbLikes(FbNeed(r))["data"]).Select(l => l.DeepClone()).ToList(),
                ["attachments"] = (r, id) => ((FbRender("fb.posts", FbNeed(r), r.Me)["attachments"] as JsonObject)?["data"] as JsonArray ?? new JsonArray()).Select(a => a.DeepClone()).ToList(),
                ["friends"] = (r, id) => FriendsOf(id).Select(f => (JsonNode)FbProfile(f)).ToList(),
                ["groups"] = (r, id) => FbGroupsOf(id, r.Me, "members"),
                ["events"] = (r, id) => FbGroupsOf(id, r.Me, "attending", "maybe", "declined"),
                ["inbox"] = (r, id) => Render("fb.threads", C("fb.threads").Where(t => Holds(t, "to", id)), r.Me),
                ["members"] = (r, id) => Field(FbNeed(r), "members").Select(m => (JsonNode)FbMember(FbNeed(r), S(m, "id"))).ToList(),
                ["attending"] = (r, id) => Field(FbNeed(r), "attending").Select(m => (JsonNode)FbMember(FbNeed(r), S(m, "id"))).ToList(),
                ["maybe"] = (r, id) => Field(FbNeed(r), "maybe").Select(m => (JsonNode)FbMember(FbNeed(r), S(m, "id"))).ToList(),
            };
            On(Fb, "GET", "v2.2/{id}", r =>
            {
                string me = Need(r);
                var (coll, item) = FbFind(r["id"]);
                return item != null ? FbRender(coll, item, me) : FbUser(me, FbId(r));
            });
            On(Fb, "GET", "v2.2/{id}/{edge}", r =>
            {
                Need(r);
                if (r["edge"] == "picture")
                    return FbPicture(S(Find("pages", FbId(r)), "AvatarUrl"));
                if (!edges.TryGetValue(r["edge"], out var edge))
                    throw new Fail(400, "Unknown path components: /" + r["edge"]);
                return FbEdge(r, edge(r, FbId(r)));
            });
            On(Fb, "GET", "v2.2/search", r =>
            {
                string me = Need(r), query = r["q"] ?? "";
                switch (r["type"])
                {
                    case "user":
                        return FbEdge(r, C("pages").Where(p => Matches(S(p, "FullName"), query)).Select(p => (JsonNode)FbUser(me, S(p, "_id"))).ToList());
                    case "group":
                    case "event":
                        return FbEdge(r, Render("fb.groups", C("fb.groups").Where(g => Matches(S(g, "name"), query) || Matches(S(g, "description"), query)), me));
                    case "place":
                        var center = (r["center"] ?? "").Split(',');
                        // Place search returns only the cities of Places that Near accepts around
                        // the center, each with category City and its name as id; the Graph API
                        // searches every kind of place.
                        return FbEdge(r, Places.Where(p => center.Length == 2 && Near(p.Lat, p.Lon, center[0], center[1])).Select(p => (JsonNode)new JsonObject { ["id"] = p.City,
                            ["name"] = p.City, ["category"] = "City", ["location"] = new JsonObject { ["city"] = p.City, ["country"] = p.Country,
                                ["latitude"] = double.Parse(p.Lat, CultureInfo.InvariantCulture), ["longitude"] = double.Parse(p.Lon, CultureInfo.InvariantCulture) } }).ToList());
                    default:
                        throw new Fail(400, "(#100) Unsupported search type: " + r["type"]);
                }
            });
            On(Fb, "POST", "v2.2/{id}", r =>
            {
                Need(r);
                var item = FbNeed(r);
                foreach (var key in new[] { "message", "name", "description", "cover_url" })
                    if (r[key] != null)
                        item[key] = r[key];
                return new JsonObject { ["success"] = true };
            });
            On(Fb, "POST", "v2.2/{id}/feed", r =>
            {
                string me = Need(r), page = FbId(r);
                if (string.IsNullOrEmpty(r["message"]) && r["link"] == null && r["object_attachment"] == null)
                    throw new Fail(400, "(#100) Missing message or attachment");
                // A link whose query holds story_fbid makes the new post a copy of that post, and
                // a post's shares count is the number of such copies in the store.
                string link = r["link"], shared = link == null ? null : Uri.UnescapeDataString(link).Split('?', '&').Where(p => p.StartsWith("story_fbid=")).Select(p => p.Substring(11)).FirstOrDefault();
                var post = Add("fb.posts", new JsonObject { ["PageId"] = page, ["message"] = r["message"], ["link"] = link, ["object_attachment"] = r["object_attachment"],
                    ["copy_of"] = shared, ["likers"] = new JsonArray() }, me);
                return new JsonObject { ["id"] = page + "_" + S(post, "_id") };
            });
            On(Fb, "POST", "v2.2/{id}/photos", r =>
            {
                string me = Need(r);
                var file = r.Files.FirstOrDefault();
                if (file.Data == null && r["url"] == null)
                    throw new Fail(400, "(#324) Requires upload file");
                var album = Find("fb.albums", r["id"], false);
                var photo = Add("fb.photos", new JsonObject { ["PageId"] = album != null ? S(album, "PageId") : FbId(r), ["album_id"] = S(album, "_id"), ["message"] = r["message"],
                    ["source"] = file.Data != null ? Store(file.Data, file.Name) : r["url"], ["likers"] = new JsonArray() }, me);
                return new JsonObject { ["id"] = S(photo, "_id"), ["post_id"] = S(photo, "PageId") + "_" + S(photo, "_id") };
            });
            On(Fb, "POST", "v2.2/{id}/albums", r => FbRender("fb.albums", Add("fb.albums", new JsonObject { ["PageId"] = FbId(r), ["name"] = r["name"] ?? "",
                ["description"] = r["description"], ["likers"] = new JsonArray() }, Need(r)), r.Me));
            On(Fb, "POST", "v2.2/{id}/comments", r =>
            {
                var parent = FbNeed(r);
                var comment = Add("fb.comments", new JsonObject { ["parent"] = S(parent, "_id"), ["message"] = r["message"], ["likers"] = new JsonArray() }, Need(r));
                return FbRender("fb.comments", comment, r.Me);
            });
            On(Fb, "POST", "v2.2/{id}/likes", r => FbLike(r, true));
            On(Fb, "DELETE", "v2.2/{id}/likes", r => FbLike(r, false));
            On(Fb, "POST", "v2.2/{id}/groups", r =>
            {
                // created with the app's token ("app|secret"): the first admin named owns the group
                string me = r.Me ?? (r.Token.Contains('|') ? Ids(r["admin"]).FirstOrDefault() : null) ?? Need(r);
                Find("pages", me);
                var group = Add("fb.groups", new JsonObject { ["name"] = r["name"] ?? throw new Fail(400, "(#100) name is required"), ["description"] = r["description"],
                    ["privacy"] = r["privacy"], ["app"] = r["id"] }, me);
                foreach (var admin in Ids(r["admin"]).Append(me))
                {
                    Put(group, "members", admin);
                    Put(group, "admins", admin);
                }
                return FbRender("fb.groups", group, me);
            });
            On(Fb, "POST", "v2.2/{id}/members", r => { Need(r); Find("pages", r["member"]); Put(FbNeed(r), "members", r["member"]); return new JsonObject { ["success"] = true }; });
            On(Fb, "DELETE", "v2.2/{id}/members", r =>
            {
                var group = FbNeed(r);
                FbNeedAdmin(r, group);
                Drop(group, "members", r["member"]);
                Drop(group, "admins", r["member"]);
                return new JsonObject { ["success"] = true };
            });
            On(Fb, "POST", "v2.2/{id}/admins/{member}", r =>
            {
                var group = FbNeed(r);
                FbNeedAdmin(r, group);
                if (!Holds(group, "members", r["member"]))
                    throw new Fail(403, "(#200) Requires a member");
                Put(group, "admins", r["member"]);
                return new JsonObject { ["success"] = true };
            });
            On(Fb, "DELETE", "v2.2/{id}/admins", r =>
            {
                var group = FbNeed(r);
                FbNeedAdmin(r, group);
                Drop(group, "admins", r["uid"]);
                return new JsonObject { ["success"] = true };
            });
            foreach (var rsvp in new[] { "attending", "maybe", "declined" })
                On(Fb, "POST", "v2.2/{id}/" + rsvp, r =>
                {
                    var group = FbNeed(r);
                    foreach (var list in new[] { "attending", "maybe", "declined" })
                        Drop(group, list, Need(r));
                    Put(group, rsvp, r.Me);
                    return new JsonObject { ["success"] = true };
                });
            On(Fb, "DELETE", "v2.2/{id}", r =>
            {
                string me = Need(r);
                var (coll, item) = FbFind(r["id"]);
                if (item == null)
                    throw new Fail(404, "Unsupported delete request: " + r["id"]);
                if (S(item, "OwnerId") != me && S(item, "PageId") != me)
                    throw new Fail(403, "(#200) Permissions error");
                C(coll).Remove(item);
                if (coll != "fb.comments")
                    C("fb.comments").RemoveAll(c => S(c, "parent") == S(item, "_id"));
                return new JsonObject { ["success"] = true };
            });
            On(Fb, "DELETE", "v2.2/{app}/groups/{id}", r =>
            {
                var group = FbNeed(r);
                FbNeedAdmin(r, group);
                C("fb.groups").Remove(group);
                return new JsonObject { ["success"] = true };
            });
        }
    }
}
