// Stand-in (not the real service), VK part two: the api.vk.com methods beyond users, walls and photos (Networks.cs):
// communities (groups.*), private messages and chats (messages.*, and the app-side execute.* procedures, whose answers
// follow VKDialogs, VKHistoryDialog and VKFollower), likes lists, photo albums and photo comments, search
// (users/groups/wall/photos), check-ins, notifications built from what others did to the user's posts, fave.getPosts
// (the posts the user liked) and the places database (countries and cities from the small fixed list in Networks.cs).
// Everything is read from and written to the in-memory store; written from the callers in VKRepository.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace SocialServer
{
    public partial class Server
    {
        /// <summary>The countries of RxRoutes.cs, numbered from 1 as the RALLENIX search numbers them.</summary>
        static IEnumerable<(int Id, string Code, string Title)> VkCountries => Countries.Select((c, i) => (i + 1, c.Iso, c.Name));

        static JsonObject VkCountry(string title) => VkCountries.Where(c => c.Title == title).Select(c => new JsonObject { ["id"] = c.Id, ["title"] = c.Title }).FirstOrDefault();

        static JsonObject VkCity(int index) => new JsonObject { ["id"] = index + 1, ["title"] = Places[index].City, ["region"] = Places[index].Country, ["important"] = 1 };

        static IEnumerable<string> Ids(string list) => (list ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        static JsonArray Nodes<T>(IEnumerable<T> items, Func<T, JsonNode> shape) => new JsonArray(items.Select(shape).ToArray());

        JsonObject VkList<T>(Req r, List<T> all, Func<T, JsonNode> shape)
        {
            int.TryParse(r["offset"], out int offset);
            // When count is missing or not positive, this stub returns every item after the
            // offset. The service instead applies each list method's default page size.
            int count = int.TryParse(r["count"], out int c) && c > 0 ? c : int.MaxValue;
            return new JsonObject { ["count"] = all.Count, ["items"] = Nodes(all.Skip(offset).Take(count), shape) };
        }

        JsonObject VkUsers(Req r, IEnumerable<string> ids) => VkList(r, ids.Distinct().ToList(), id => VkUser(id, r.Me));

        // ---- communities: members, requests (closed groups), invitations and managers are lists of user ids ----

        JsonObject VkGroupOf(Req r) => Find("vk.groups", (r["group_id"] ?? "").TrimStart('-'));

        static JsonArray Field(JsonObject item, string key) => (JsonArray)(item[key] ??= new JsonArray());

        static bool Holds(JsonObject item, string key, string id) => Field(item, key).Any(m => S(m, "id") == id);

        static void Put(JsonObject item, string key, string id, JsonObject extra = null)
        {
            if (!Holds(item, key, id))
                Field(item, key).Add(extra ?? new JsonObject { ["id"] = id });
        }

        static void Drop(JsonObject item, string key, string id) => Field(item, key).Where(m => S(m, "id") == id).ToList().ForEach(m => Field(item, key).Remove(m));

        static string RoleOf(JsonObject group, string id) => Field(group, "managers").Where(m => S(m, "id") == id).Select(m => S(m, "role")).FirstOrDefault();

        JsonObject VkGroup(JsonObject g, string me)
        {
            string avatar = S(g, "photo");
            string role = RoleOf(g, me);
            // This stub only ever reports is_closed as 0 or 1, builds screen_name as "club" plus
            // the id, and gives the same URL for all three photo sizes. The service also reports 2
            // for private communities, uses other prefixes or custom screen names, and serves a
            // separate image for each size.
            return new JsonObject { ["id"] = long.Parse(S(g, "_id")), ["name"] = S(g, "name"), ["screen_name"] = "club" + S(g, "_id"), ["is_closed"] = S(g, "closed") == "true" ? 1 : 0,
                ["type"] = S(g, "type"), ["is_admin"] = role != null ? 1 : 0, ["admin_level"] = role == "administrator" ? 3 : role == "editor" ? 2 : role != null ? 1 : 0,
                ["is_member"] = Holds(g, "members", me) ? 1 : 0, ["photo_50"] = avatar, ["photo_100"] = avatar, ["photo_200"] = avatar, ["description"] = S(g, "description"),
                ["status"] = S(g, "status"), ["site"] = S(g, "site"), ["members_count"] = Field(g, "members").Count, ["can_post"] = Holds(g, "members", me) ? 1 : 0,
                ["city"] = Places.Select((p, i) => (p, i)).Where(x => x.p.City == S(g, "city")).Select(x => VkCity(x.i)).FirstOrDefault(), ["country"] = VkCountry(S(g, "country")) };
        }

        JsonObject VkGroups(Req r, Func<JsonObject, bool> which) => VkList(r, C("vk.groups").Where(which).ToList(), g => VkGroup(g, r.Me));

        // ---- messages: a message goes to a user (user_id) or a chat (chat_id) ----

        bool InDialog(JsonObject m, string me, string peer, string chat) => chat != null ? S(m, "chat_id") == chat
            : S(m, "chat_id") == null && ((S(m, "OwnerId") == me && S(m, "user_id") == peer) || (S(m, "OwnerId") == peer && S(m, "user_id") == me));

        bool Sees(JsonObject m, string me) => S(m, "chat_id") is string chat ? Holds(Find("vk.chats", chat), "users", me) : S(m, "OwnerId") == me || S(m, "user_id") == me;

        JsonObject VkMessage(JsonObject m, string me)
        {
            string from = S(m, "OwnerId"), chatId = S(m, "chat_id");
            var result = new JsonObject { ["id"] = long.Parse(S(m, "_id")), ["user_id"] = long.Parse(chatId != null || from != me ? from : S(m, "user_id")), ["from_id"] = long.Parse(from),
                ["date"] = Unix(S(m, "CreateDate")), ["read_state"] = S(m, "read") == "true" ? 1 : 0, ["out"] = from == me ? 1 : 0, ["body"] = S(m, "body") ?? "",
                ["attachments"] = new JsonArray(Ids(S(m, "attachment")).Select(a => Find("vk.photos", a.Split('_').Last(), false)).Where(p => p != null)
                    .Select(p => (JsonNode)new JsonObject { ["type"] = "photo", ["photo"] = VkPhoto(p) }).ToArray()) };
            if (S(m, "lat") != null)
                result["geo"] = new JsonObject { ["type"] = "point", ["coordinates"] = S(m, "lat") + " " + S(m, "long") };
            if (chatId != null)
            {
                var chat = Find("vk.chats", chatId);
                result["chat_id"] = long.Parse(chatId);
                result["title"] = S(chat, "title");
                result["admin_id"] = long.Parse(S(chat, "OwnerId"));
                result["chat_active"] = Nodes(Field(chat, "users"), u => long.Parse(S(u, "id")));
                result["users_count"] = Field(chat, "users").Count;
            }
            return result;
        }

        IEnumerable<string> Speakers(IEnumerable<JsonObject> messages) => messages.SelectMany(m => S(m, "chat_id") is string chat
            ? Field(Find("vk.chats", chat), "users").Select(u => S(u, "id")) : new[] { S(m, "OwnerId"), S(m, "user_id") });

        JsonObject VkDialogs(Req r)
        {
            string me = Need(r);
            var last = C("vk.messages").Where(m => Sees(m, me)).GroupBy(m => S(m, "chat_id") ?? (S(m, "OwnerId") == me ? S(m, "user_id") : S(m, "OwnerId")))
                .Select(g => g.Last()).Reverse().ToList();
            var dialogs = VkList(r, last, m => new JsonObject { ["message"] = VkMessage(m, me),
                ["unread"] = C("vk.messages").Count(x => InDialog(x, me, S(m, "OwnerId") == me ? S(m, "user_id") : S(m, "OwnerId"), S(m, "chat_id")) && S(x, "OwnerId") != me && S(x, "read") != "true") });
            dialogs["profiles"] = Nodes(Speakers(last).Distinct(), id => VkUser(id, me));
            return dialogs;
        }

        JsonObject VkHistory(Req r)
        {
            string me = Need(r);
            var messages = C("vk.messages").Where(m => InDialog(m, me, r["user_id"], r["chat_id"])).Reverse().ToList();
            var history = VkList(r, messages, m => VkMessage(m, me));
            history["messages"] = history["items"].DeepClone();
            history.Remove("items");
            history["profiles"] = Nodes(Speakers(messages).Append(r["user_id"]).Where(id => id != null && id != me).Distinct(), id => VkUser(id, me));
            history["profilesacc"] = new JsonArray(VkUser(me, me));
            return history;
        }

        // ---- likes, comments on photos, notifications ----

        JsonObject VkLiked(Req r) => (r["type"] ?? r["object_type"]) == "comment" || r["type"] == "photo_comment" ? Find("vk.comments", r["item_id"])
            : (r["type"] ?? r["object_type"]) == "photo" ? Find("vk.photos", r["item_id"]) : Find("vk.posts", r["item_id"]);

        static IEnumerable<string> Likers(JsonObject item) => ((JsonArray)(item["likes"] ??= new JsonArray())).Select(l => (string)l);

        JsonObject VkComment(JsonObject c, string me) => new JsonObject { ["id"] = long.Parse(S(c, "_id")), ["from_id"] = long.Parse(S(c, "OwnerId")), ["date"] = Unix(S(c, "CreateDate")),
            ["text"] = S(c, "text"), ["likes"] = new JsonObject { ["count"] = Likers(c).Count(), ["user_likes"] = Likers(c).Contains(me) ? 1 : 0 } };

        /// <summary>Comments as wall.getComments and photos.getComments answer them: count, items, and their authors' profiles.</summary>
        JsonObject VkComments(Req r, List<JsonObject> comments)
        {
            string me = Need(r);
            if (r["sort"] == "desc")
                comments.Reverse();
            var feed = VkList(r, comments, c => VkComment(c, me));
            feed["profiles"] = Nodes(comments.Select(c => S(c, "OwnerId")).Distinct(), id => VkUser(id, me));
            feed["groups"] = new JsonArray();
            return feed;
        }

        JsonObject VkNotifications(Req r)
        {
            string me = Need(r);
            var items = new List<(long Date, JsonObject Item, string From)>();
            foreach (var post in C("vk.posts").Where(p => S(p, "from_id") == me || S(p, "owner_id") == me))
            {
                var parent = VkPost(post, me);
                foreach (var liker in Likers(post).Where(l => l != me))
                    items.Add((Unix(S(post, "CreateDate")), new JsonObject { ["type"] = "like_post", ["parent"] = parent.DeepClone(),
                        ["feedback"] = new JsonObject { ["count"] = 1, ["items"] = new JsonArray(new JsonObject { ["from_id"] = long.Parse(liker) }) } }, liker));
                foreach (var c in C("vk.comments").Where(c => S(c, "post_id") == S(post, "_id") && S(c, "OwnerId") != me))
                    items.Add((Unix(S(c, "CreateDate")), new JsonObject { ["type"] = "comment_post", ["parent"] = parent.DeepClone(), ["feedback"] = VkComment(c, me) }, S(c, "OwnerId")));
                foreach (var copy in C("vk.posts").Where(p => S(p, "copy_of") == S(post, "_id") && S(p, "from_id") != me))
                    items.Add((Unix(S(copy, "CreateDate")), new JsonObject { ["type"] = "copy_post", ["parent"] = parent.DeepClone(), ["feedback"] = new JsonObject { ["count"] = 1,
                        ["items"] = new JsonArray(new JsonObject { ["id"] = long.Parse(S(copy, "_id")), ["from_id"] = long.Parse(S(copy, "from_id")) }) } }, S(copy, "from_id")));
            }
            foreach (var f in C("friends").Where(f => S(f, "To") == me && !(bool)f["IsConfirmed"]))
                items.Add((Unix(S(f, "CreateDate")), new JsonObject { ["type"] = "follow", ["feedback"] = new JsonObject { ["count"] = 1,
                    ["items"] = new JsonArray(new JsonObject { ["from_id"] = long.Parse(S(f, "From")) }) } }, S(f, "From")));
            var sorted = items.OrderByDescending(i => i.Date).ToList();
            int.TryParse(r["start_from"], out int start);
            int count = int.TryParse(r["count"], out int n) && n > 0 ? n : 30;
            var page = sorted.Skip(start).Take(count).ToList();
            page.ForEach(i => i.Item["date"] = i.Date);
            var viewed = C("vk.viewed").FirstOrDefault(v => S(v, "OwnerId") == me);
            return new JsonObject { ["count"] = sorted.Count, ["items"] = Nodes(page, i => i.Item), ["profiles"] = Nodes(page.Select(i => i.From).Distinct(), id => VkUser(id, me)),
                ["groups"] = new JsonArray(), ["last_viewed"] = viewed == null ? 0 : long.Parse(S(viewed, "at")),
                ["next_from"] = start + page.Count < sorted.Count ? (start + page.Count).ToString() : null };
        }

        // ---- photo albums; the system albums -6 (profile) and -14 (wall) are listed when they hold photos ----

        JsonObject VkAlbum(string owner, string id, string title, string description, string created)
        {
            var photos = C("vk.photos").Where(p => S(p, "owner_id") == owner && S(p, "album_id") == id).ToList();
            var album = new JsonObject { ["id"] = id, ["owner_id"] = owner, ["title"] = title, ["description"] = description ?? "", ["created"] = Unix(created),
                ["updated"] = Unix(photos.Count > 0 ? S(photos.Last(), "CreateDate") : created), ["size"] = photos.Count, ["can_upload"] = 1 };
            if (photos.Count > 0)
            {
                album["thumb_id"] = S(photos.Last(), "_id");
                album["thumb_src"] = S(photos.Last(), "url");
                album["thumb"] = VkPhoto(photos.Last());
            }
            return album;
        }

        static bool Near(string lat, string lon, string latitude, string longitude) =>
            double.TryParse(lat, NumberStyles.Float, CultureInfo.InvariantCulture, out double a) && double.TryParse(lon, NumberStyles.Float, CultureInfo.InvariantCulture, out double b)
            && double.TryParse(latitude, NumberStyles.Float, CultureInfo.InvariantCulture, out double c) && double.TryParse(longitude, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)
            && Math.Abs(a - c) < 0.1 && Math.Abs(b - d) < 0.1;

        void AddVkMethods(Dictionary<string, Func<Req, JsonNode>> vk)
        {
            // communities
            vk["groups.getById"] = r => Nodes(Ids(r["group_ids"] ?? r["group_id"]).Select(id => Find("vk.groups", id.TrimStart('-'))), g => VkGroup(g, Need(r)));
            vk["groups.get"] = r =>
            {
                string user = r["user_id"] ?? Need(r), filter = r["filter"] ?? "";
                return VkGroups(r, g => Holds(g, "members", user) && (!filter.Contains("admin") && !filter.Contains("editor") && !filter.Contains("moder") || RoleOf(g, user) != null)
                    && (!filter.Contains("events") || S(g, "type") == "event") && (!filter.Contains("groups") || S(g, "type") != "event"));
            };
            vk["groups.create"] = r =>
            {
                string me = Need(r);
                var group = Add("vk.groups", new JsonObject { ["name"] = r["title"] ?? throw new Fail(100, "One of the parameters specified was missing or invalid: title"),
                    ["description"] = r["description"], ["type"] = (r["type"] ?? "group").ToLowerInvariant(), ["closed"] = false }, me);
                Put(group, "members", me);
                Put(group, "managers", me, new JsonObject { ["id"] = me, ["role"] = "administrator" });
                return VkGroup(group, me);
            };
            vk["groups.edit"] = r =>
            {
                var group = VkGroupOf(r);
                if (RoleOf(group, Need(r)) == null)
                    throw new Fail(15, "Access denied");
                foreach (var (query, field) in new[] { ("title", "name"), ("description", "description"), ("website", "site"), ("email", "email"), ("phone", "phone") })
                    if (r[query] != null)
                        group[field] = r[query];
                if (r["access"] != null)
                    group["closed"] = r["access"] != "0";
                return 1;
            };
            vk["groups.join"] = r =>
            {
                string me = Need(r);
                var group = VkGroupOf(r);
                bool invited = Holds(group, "invited", me);
                Drop(group, "invited", me);
                Put(group, S(group, "closed") == "true" && !invited ? "requests" : "members", me);
                return 1;
            };
            vk["groups.leave"] = r => { var group = VkGroupOf(r); Drop(group, "members", Need(r)); Drop(group, "managers", r.Me); Drop(group, "requests", r.Me); return 1; };
            vk["groups.isMember"] = r =>
            {
                var group = VkGroupOf(r);
                if (r["user_ids"] == null)
                    return Holds(group, "members", r["user_id"] ?? Need(r)) ? 1 : 0;
                return Nodes(Ids(r["user_ids"]), id => new JsonObject { ["member"] = Holds(group, "members", id) ? "1" : "0", ["user_id"] = id,
                    ["invitation"] = Holds(group, "invited", id) ? "1" : "0", ["request"] = Holds(group, "requests", id) ? 1 : 0 });
            };
            vk["groups.getMembers"] = r =>
            {
                var group = VkGroupOf(r);
                Need(r);
                var ids = r["filter"] == "managers" ? Field(group, "managers") : r["filter"] == "unsure" ? Field(group, "unsure") : Field(group, "members");
                return VkList(r, ids.Select(m => (JsonObject)m).ToList(), m => { var user = VkUser(S(m, "id"), r.Me); if (S(m, "role") != null) user["role"] = S(m, "role"); return user; });
            };
            vk["groups.getInvitedUsers"] = r => VkUsers(r, Field(VkGroupOf(r), "invited").Select(m => S(m, "id")));
            vk["groups.getRequests"] = r => VkUsers(r, Field(VkGroupOf(r), "requests").Select(m => S(m, "id")));
            vk["groups.invite"] = r =>
            {
                var group = VkGroupOf(r);
                Find("pages", r["user_id"]);
                if (!Holds(group, "members", r["user_id"]))
                    Put(group, "invited", r["user_id"], new JsonObject { ["id"] = r["user_id"], ["by"] = Need(r) });
                return 1;
            };
            vk["groups.getInvites"] = r =>
            {
                string me = Need(r);
                return VkList(r, C("vk.groups").Where(g => Holds(g, "invited", me)).ToList(), g =>
                {
                    var group = VkGroup(g, me);
                    group["invited_by"] = long.Parse(Field(g, "invited").Where(m => S(m, "id") == me).Select(m => S(m, "by")).First());
                    return group;
                });
            };
            vk["groups.removeUser"] = r => { var group = VkGroupOf(r); if (RoleOf(group, Need(r)) == null) throw new Fail(15, "Access denied");
                Drop(group, "members", r["user_id"]); Drop(group, "managers", r["user_id"]); return 1; };
            vk["groups.approveRequest"] = r =>
            {
                var group = VkGroupOf(r);
                if (!Holds(group, "requests", r["user_id"]))
                    throw new Fail(100, "One of the parameters specified was missing or invalid: user_id");
                Drop(group, "requests", r["user_id"]);
                Put(group, "members", r["user_id"]);
                return 1;
            };
            vk["groups.editManager"] = r =>
            {
                var group = VkGroupOf(r);
                if (RoleOf(group, Need(r)) != "administrator")
                    throw new Fail(15, "Access denied");
                Drop(group, "managers", r["user_id"]);
                if (r["role"] != null)
                {
                    Put(group, "members", r["user_id"]);
                    Put(group, "managers", r["user_id"], new JsonObject { ["id"] = r["user_id"], ["role"] = r["role"].ToLowerInvariant() });
                }
                return 1;
            };
            vk["groups.search"] = r =>
            {
                Need(r);
                var country = VkCountries.Where(c => c.Id.ToString() == r["country"] || c.Id.ToString() == r["country_id"]).Select(c => c.Title).FirstOrDefault();
                var city = Places.Where((p, i) => (i + 1).ToString() == (r["city"] ?? r["city_id"])).Select(p => p.City).FirstOrDefault();
                return VkGroups(r, g => (Matches(S(g, "name"), r["q"] ?? "") || Matches(S(g, "description"), r["q"] ?? "")) && (r["type"] == null || S(g, "type") == r["type"].ToLowerInvariant())
                    && (country == null || S(g, "country") == country) && (city == null || S(g, "city") == city));
            };

            // messages, chats and the execute.* procedures
            vk["messages.send"] = r =>
            {
                string me = Need(r);
                if (r["chat_id"] is string chat && !Holds(Find("vk.chats", chat), "users", me))
                    throw new Fail(15, "Access denied");
                if (r["user_id"] != null)
                    Find("pages", r["user_id"]);
                else if (r["chat_id"] == null)
                    throw new Fail(100, "One of the parameters specified was missing or invalid: user_id");
                var message = Add("vk.messages", new JsonObject { ["user_id"] = r["user_id"], ["chat_id"] = r["chat_id"], ["body"] = r["message"], ["attachment"] = r["attachment"],
                    ["lat"] = r["lat"], ["long"] = r["long"], ["read"] = false }, me);
                return long.Parse(S(message, "_id"));
            };
            vk["messages.createChat"] = r =>
            {
                string me = Need(r);
                var chat = Add("vk.chats", new JsonObject { ["title"] = r["title"] ?? "" }, me);
                foreach (var id in Ids(r["user_ids"]).Prepend(me))
                    Put(chat, "users", id);
                return long.Parse(S(chat, "_id"));
            };
            vk["messages.markAsRead"] = r =>
            {
                string me = Need(r);
                var ids = Ids(r["message_ids"]).ToHashSet();
                var start = ids.Select(id => Find("vk.messages", id, false)).FirstOrDefault(m => m != null);
                foreach (var m in C("vk.messages").Where(m => S(m, "OwnerId") != me && Sees(m, me) && (ids.Contains(S(m, "_id"))
                    || (start != null && long.Parse(S(m, "_id")) <= long.Parse(S(start, "_id")) && InDialog(m, me, S(start, "OwnerId") == me ? S(start, "user_id") : S(start, "OwnerId"), S(start, "chat_id"))))))
                    m["read"] = true;
                return 1;
            };
            // On the service, execute.* methods run an application's own stored procedures. This
            // stub binds each of these names to a fixed handler instead.
            vk["execute.getDialogs"] = VkDialogs;
            vk["execute.getDialogsWithLoad"] = VkDialogs;
            vk["execute.getHistory"] = VkHistory;
            vk["execute.getHistoryWithLoad"] = VkHistory;
            vk["execute.usersGetFollowers"] = r =>
            {
                string user = r["user_id"] ?? Need(r);
                var followers = C("friends").Where(f => S(f, "To") == user && !(bool)f["IsConfirmed"]).Select(f => S(f, "From")).ToList();
                var list = VkUsers(r, followers);
                return new JsonObject { ["count"] = list["count"].DeepClone(), ["followers"] = list["items"].DeepClone(),
                    ["areFriends"] = Nodes(followers, id => new JsonObject { ["user_id"] = long.Parse(id), ["friend_status"] = S(Relation(r.Me, id), "From") == r.Me ? 1 : 2 }) };
            };
            vk["execute.getOutcomingFriendsRequest"] = r => VkUsers(r, C("friends").Where(f => S(f, "From") == Need(r) && !(bool)f["IsConfirmed"]).Select(f => S(f, "To")));
            vk["execute.getIncomingFriendsRequest"] = r => VkUsers(r, C("friends").Where(f => S(f, "To") == Need(r) && !(bool)f["IsConfirmed"]).Select(f => S(f, "From")));
            vk["friends.getRequests"] = r =>
            {
                string me = Need(r);
                bool outgoing = r["out"] == "1";
                return VkList(r, C("friends").Where(f => S(f, outgoing ? "From" : "To") == me && !(bool)f["IsConfirmed"]).ToList(),
                    f => new JsonObject { ["user_id"] = long.Parse(S(f, outgoing ? "To" : "From")), ["body"] = S(f, "text") ?? "" });
            };

            // likes
            vk["likes.isLiked"] = r =>
            {
                var item = VkLiked(r);
                string user = r["user_id"] ?? Need(r);
                return new JsonObject { ["liked"] = Likers(item).Contains(user) ? 1 : 0, ["copied"] = C("vk.posts").Any(p => S(p, "copy_of") == S(item, "_id") && S(p, "from_id") == user) ? 1 : 0 };
            };
            vk["likes.getList"] = r => { Need(r); return VkList(r, Likers(VkLiked(r)).ToList(), id => long.Parse(id)); };
            vk["execute.getLikes"] = r => VkUsers(r, Likers(VkLiked(r)).Where(id => Need(r) != null));

            // photo albums and photo comments
            vk["photos.getAlbums"] = r =>
            {
                string owner = r["owner_id"] ?? Need(r);
                var albums = C("vk.albums").Where(a => S(a, "owner_id") == owner).Select(a => VkAlbum(owner, S(a, "_id"), S(a, "title"), S(a, "description"), S(a, "CreateDate"))).ToList();
                if (r["need_system"] == "1")
                    foreach (var (id, title) in new[] { ("-6", "Profile photos"), ("-14", "Wall photos") })
                        if (C("vk.photos").FirstOrDefault(p => S(p, "owner_id") == owner && S(p, "album_id") == id) is JsonObject first)
                            albums.Add(VkAlbum(owner, id, title, null, S(first, "CreateDate")));
                var wanted = Ids(r["album_ids"]).ToHashSet();
                return VkList(r, albums.Where(a => wanted.Count == 0 || wanted.Contains(S(a, "id"))).ToList(), a => a);
            };
            vk["photos.createAlbum"] = r =>
            {
                string me = Need(r), owner = r["group_id"] is string g ? "-" + g : me;
                var album = Add("vk.albums", new JsonObject { ["owner_id"] = owner, ["title"] = r["title"] ?? "", ["description"] = r["description"] }, me);
                return VkAlbum(owner, S(album, "_id"), S(album, "title"), S(album, "description"), S(album, "CreateDate"));
            };
            vk["photos.deleteAlbum"] = r =>
            {
                Need(r);
                var album = Find("vk.albums", r["album_id"]);
                C("vk.photos").RemoveAll(p => S(p, "album_id") == S(album, "_id"));
                C("vk.albums").Remove(album);
                return 1;
            };
            vk["photos.getComments"] = r => VkComments(r, C("vk.comments").Where(c => S(c, "photo_id") == r["photo_id"]).ToList());
            vk["photos.createComment"] = r =>
            {
                Find("vk.photos", r["photo_id"]);
                return long.Parse(S(Add("vk.comments", new JsonObject { ["photo_id"] = r["photo_id"], ["text"] = r["message"], ["likes"] = new JsonArray() }, Need(r)), "_id"));
            };
            vk["photos.deleteComment"] = r => { Need(r); C("vk.comments").Remove(Find("vk.comments", r["comment_id"])); return 1; };
            vk["photos.edit"] = r => { Need(r); Find("vk.photos", r["photo_id"])["text"] = r["caption"]; return 1; };
            // Only the text after the first underscore of each owner_video pair is matched against
            // stored ids, so this stub ignores the owner part. The service identifies a video by
            // both the owner and the video id.
            vk["video.get"] = r => { Need(r); var keys = Ids(r["videos"]).Select(v => v.Split('_')[1]).ToHashSet();
                return VkList(r, C("vk.videos").Where(v => keys.Contains(S(v, "_id"))).ToList(), v => v.DeepClone()); };

            // search, check-ins, favourites, notifications
            vk["users.search"] = r =>
            {
                Need(r);
                var country = VkCountries.Where(c => c.Id.ToString() == r["country"]).Select(c => c.Title).FirstOrDefault();
                var city = Places.Where((p, i) => (i + 1).ToString() == r["city"]).Select(p => p.City).FirstOrDefault();
                return VkUsers(r, C("pages").Where(p => Matches(S(p, "FullName"), r["q"] ?? "") && (r["sex"] == null || r["sex"] == "0"
                    || (S(p, "Gender") == "female" ? "1" : S(p, "Gender") == "male" ? "2" : "0") == r["sex"]) && (r["status"] == null || Matches(S(p, "Status"), r["status"]))
                    && (country == null || Matches(S(p, "Location"), country)) && (city == null || Matches(S(p, "Location"), city))).Select(p => S(p, "_id")));
            };
            vk["wall.search"] = r => VkFeed(r, C("vk.posts").Where(p => S(p, "postponed") != "true" && Matches(S(p, "text"), r["query"] ?? r["q"] ?? "")
                && (r["owner_id"] == null || S(p, "owner_id") == r["owner_id"])).Reverse().ToList());
            vk["photos.search"] = r => { Need(r); return VkList(r, C("vk.photos").Where(p => Matches(S(p, "text"), r["q"] ?? "")).Reverse().ToList(), p => VkPhoto(p)); };
            vk["places.getCheckins"] = r =>
            {
                string me = Need(r);
                var friends = FriendsOf(me).Append(me).ToHashSet();
                var posts = C("vk.posts").Where(p => Near(S(p, "lat"), S(p, "long"), r["latitude"], r["longitude"]) && (r["friends_only"] != "1" || friends.Contains(S(p, "from_id"))))
                    .Reverse().ToList();
                return VkList(r, posts, p => new JsonObject { ["id"] = S(p, "_id"), ["user_id"] = long.Parse(S(p, "from_id")), ["post_id"] = long.Parse(S(p, "_id")),
                    ["date"] = Unix(S(p, "CreateDate")), ["latitude"] = double.Parse(S(p, "lat"), CultureInfo.InvariantCulture),
                    ["longitude"] = double.Parse(S(p, "long"), CultureInfo.InvariantCulture), ["text"] = S(p, "text") });
            };
            vk["fave.getPosts"] = r => VkFeed(r, C("vk.posts").Where(p => Likers(p).Contains(Need(r))).Reverse().ToList());
            vk["notifications.get"] = VkNotifications;
            vk["notifications.markAsViewed"] = r =>
            {
                string me = Need(r);
                var viewed = C("vk.viewed").FirstOrDefault(v => S(v, "OwnerId") == me) ?? Add("vk.viewed", new JsonObject(), me);
                viewed["at"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
                return 1;
            };

            // the places database: the fixed list of places in Networks.cs
            vk["database.getCountries"] = r =>
            {
                var codes = Ids(r["code"]).ToHashSet(StringComparer.OrdinalIgnoreCase);
                return VkList(r, VkCountries.Where(c => codes.Count == 0 || codes.Contains(c.Code)).Select(c => VkCountry(c.Title)).ToList(), c => c);
            };
            vk["database.getCities"] = r => VkList(r, Places.Select((p, i) => (p, i)).Where(x => VkCountry(x.p.Country)?["id"]?.ToString() == r["country_id"]
                && (r["q"] == null || Matches(x.p.City, r["q"]))).Select(x => VkCity(x.i)).ToList(), c => c);
            vk["database.getCitiesById"] = r => Nodes(Ids(r["city_ids"]).Select(id => int.TryParse(id, out int n) ? n - 1 : -1).Where(i => i >= 0 && i < Places.Length), VkCity);
        }
    }
}
