// Stand-in for the RALLENIX API and its OAuth server (see SocialServer.cs): the route table, written from the
// callers in RALLENIX.Core/src/Client/ClientApi.cs. Paths are relative to ClientApi.ServerUrl ("/api/").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace SocialServer
{
    public partial class Server
    {
        void AddRxRoutes()
        {
            // A. sign-in, registration, password recovery
            On(OAuth, "POST", "OAuth/Token", TokenEndpoint);
            Api("GET", "me", r => Need(r));
            Api("GET", "auth", r =>
            {
                if (r["url"] != null)
                    return r["url"];
                var page = FindUser(r["email"] ?? r["mail"], r["phoneNumber"]);
                bool ok = page != null && (r["password"] == null || passwords[S(page, "_id")] == r["password"]);
                return ok ? S(page, "_id") : null;
            });
            Api("POST", "registration/email", r => Register(S(r.Body, "Email"), S(r.Body, "Password"), S(r.Body, "Username"), null));
            Api("POST", "registration", r => Register(S(r.Body, "Email"), S(r.Body, "Password"), S(r.Body, "FirstName"), S(r.Body, "LastName")));
            Api("POST", "registration/google", r => r["existingUserId"] ?? Register("google-" + r.Body, Guid.NewGuid().ToString(), "Google", "User"));
            Api("POST", "registration/{id}/folder", r => Find("pages", r["id"])["_id"].DeepClone());
            Api("POST", "registration/afterRegistration", r =>
            {
                var page = Find("pages", S(r.Body, "PageId"));
                page["Gender"] = S(r.Body, "Gender");
                page["AvatarUrl"] = Get(r.Body, "PhotoBytes") != null ? Store(Bytes(Get(r.Body, "PhotoBytes")), S(r.Body, "PhotoName")) : S(r.Body, "Gravatar");
                ((JsonObject)page["Profile"])["BirthDay"] = S(r.Body, "Birthday");
                return true;
            });
            Api("GET", "registration/registrationStatus", r => Find("pages", Need(r))["RegistrationState"].DeepClone());
            Api("POST", "registration/endRegistration", r => { var p = Find("pages", Need(r)); p["IsRegistrationPassed"] = true; p["RegistrationState"] = 4; return true; });
            Api("POST", "registration/status/age", r =>
            {
                var page = Find("pages", Need(r));
                var birthday = DateTime.Parse(S(new JsonObject { ["d"] = r.Body?.DeepClone() }, "d"));
                ((JsonObject)page["Profile"])["BirthDay"] = birthday.ToString("o");
                page["RegistrationState"] = birthday.AddYears(13) > DateTime.UtcNow ? 2 : 1;   // under 13: a parent must verify
                return page["RegistrationState"].DeepClone();
            });
            Api("POST", "registration/licence/accept", SetMine("LicenceAccepted", "none", false));
            Api("POST", "registration/verify", r => { Codes[(string)r.Body] = NewId(); return true; });
            Api("POST", "registration/confirmationCode/send", r => { Codes[S(Find("pages", Need(r)), "Email")] = NewId(); return true; });
            Api("POST", "registration/email/confirm", r => Codes.TryGetValue(S(Find("pages", Need(r)), "Email"), out var code) && code == (string)r.Body ? true : throw new Fail(400, "wrong code"));
            Api("POST", "password/forgot", r => { if (FindUser(r["email"], null) == null) throw new Fail(404, "unknown e-mail"); Codes[r["email"]] = NewId(); return true; });
            Api("POST", "password/refresh/check", r => Codes.TryGetValue(r["email"] ?? "", out var code) && code == r["code"] ? true : throw new Fail(400, "wrong code"));
            Api("POST", "password/refresh", r =>
            {
                if (!Codes.TryGetValue(r["email"] ?? "", out var code) || code != r["code"])
                    throw new Fail(400, "wrong code");
                passwords[S(FindUser(r["email"], null), "_id")] = r["newPassword"];
                Codes.Remove(r["email"]);
                return true;
            });

            // B. linked accounts, devices, settings
            Api("GET", "accounts", r => r["sourceNetworkId"] == null ? Arr(Mine(r, "accounts"))
                : Mine(r, "accounts").FirstOrDefault(a => S(a, "SourceNetworkId") == r["sourceNetworkId"])?.DeepClone());
            Api("POST", "accounts", r => { Need(r); return Create("accounts", IdOf)(r); });
            Api("DELETE", "accounts/{id}", Remove("accounts"));
            Api("DELETE", "profile", r => { C("pages").Remove(Find("pages", Need(r))); return true; });
            Api("GET", "device", r => Arr(Mine(r, "devices")));
            Api("POST", "device", r => { Need(r); return Create("devices", IdOf)(r); });
            Api("DELETE", "device", r => { C("devices").RemoveAll(d => S(d, "OwnerId") == Need(r) && S(d, "registrationId") == r["registrationId"]); return true; });
            Api("PUT", "setting", SetMine("Setting", null, false));
            Api("PUT", "setting/notification", r => { Find("pages", Need(r))["NotificationDevice"] = r["deviceId"]; return true; });

            // C, D. profile read and edit
            Api("GET", "profile/{id}", r =>
            {
                var page = (JsonObject)Find("pages", r["id"]).DeepClone();
                page["IsMyPage"] = r["id"] == r.Me;
                return page;
            });
            Api("PUT", "profile", r =>
            {
                var page = Find("pages", Need(r));
                foreach (var pair in (r.Body as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                {
                    string key = S(pair, "Key") == "About" ? "AboutMyself" : S(pair, "Key");   // EditRallenixOtherData's name for it
                    bool top = new[] { "FirstName", "LastName", "Gender", "Email", "PhoneNumber", "Status", "FullName", "Username" }.Contains(key, StringComparer.OrdinalIgnoreCase);
                    Set(top ? page : (JsonObject)page["Profile"], key, Get(pair, "Value")?.DeepClone());
                }
                page["FullName"] = (S(page, "FirstName") + " " + S(page, "LastName")).Trim();
                return true;
            });
            foreach (var (path, query, field, inProfile) in new[] { ("name", "name", "FirstName", false), ("surname", "surname", "LastName", false),
                ("gender", "gender", "Gender", false), ("phone", "phone", "PhoneNumber", false), ("email", "email", "Email", false),
                ("status", "about", "Status", false), ("website", "website", "Website", true), ("skype", "skype", "Skype", true),
                ("about", "about", "AboutMyself", true), ("religion", "religion", "Religion", true), ("politics", "politics", "Politics", true) })
                Api("PUT", "profile/" + path, SetMine(field, query, inProfile));
            foreach (var (path, field) in new[] { ("addresses", "Address"), ("highSchools", "HighSchool"), ("schools", "School"), ("jobs", "Job") })
                Api("PUT", "profile/" + path, SetMine(field, null, true));

            // E. coins, stickers, ad policy
            Api("GET", "profile/coins", r => Find("pages", Need(r))["Coins"].DeepClone());
            Api("GET", "profile/coins/{id}", r => Find("pages", r["id"])["Coins"].DeepClone());
            Api("POST", "coins", r => { var p = Find("pages", Need(r)); p["Coins"] = (int)p["Coins"] + int.Parse(r["count"] ?? "0"); return true; });
            Api("GET", "stickers", r => Find("pages", Need(r))["BoughtStickers"].DeepClone());
            Api("POST", "stickers/{id}/buy", r =>
            {
                var page = Find("pages", Need(r));
                int cost = (int?)Get(Find("communities", r["id"]), "Cost") ?? 0;
                if ((int)page["Coins"] < cost || ((JsonArray)page["BoughtStickers"]).Any(s => (string)s == r["id"]))
                    return false;
                page["Coins"] = (int)page["Coins"] - cost;
                ((JsonArray)page["BoughtStickers"]).Add(r["id"]);
                return true;
            });
            Api("DELETE", "stickers/{id}", r => ((JsonArray)Find("pages", Need(r))["BoughtStickers"]).Remove(((JsonArray)Find("pages", Need(r))["BoughtStickers"]).FirstOrDefault(s => (string)s == r["id"])));
            Api("GET", "paidStickers", r => Arr(C("communities").Where(c => ((int?)Get(c, "Cost") ?? 0) > 0)));
            Api("GET", "communities/{id}/coins", r => Get(Find("communities", r["id"]), "Coins")?.DeepClone() ?? 0);
            Api("PUT", "communities/{id}/policy", r => { ProfileOf(r["id"])["MonetaryPolicy"] = new JsonArray(r.Body?.DeepClone()); return true; });
            Api("POST", "communities/{id}/adpolicy", r => { ProfileOf(r["id"])["IsAdsShown"] = r["option"] == "True"; return true; });
            Api("POST", "communities/{id}/advcoins", r => { var c = Find("communities", r["id"]); c["Coins"] = ((int?)Get(c, "Coins") ?? 0) + 10; return true; });

            // F-L. walls, posts, comments, likes, opinions, reposts
            Api("GET", "wall", r =>
            {
                string page = r["pageId"] ?? r["myPageId"] ?? Need(r);
                bool delayed = r["isDelayPosts"] == "True";
                return Paged(r, C("posts").Where(p => S(p, "PageId") == page && S(p, "IsDelayed") == (delayed ? "true" : "false")).Reverse().ToList(), false);
            });
            Api("GET", "wall/{id}", Read("posts"));
            Api("POST", "wall", r =>
            {
                var post = FromContent(r.Body, r.Me);
                post["PageId"] = r["recipientId"] ?? r.Me;
                post["IsDelayed"] = r["date"] != null;
                post["StartTime"] = r["date"];
                post["LikeCount"] = 0;
                post["CommentCount"] = 0;
                if (S(post["Repost"], "PostId") is string original)
                {
                    var source = Find("posts", original);
                    var reposts = Get(source, "UserReposts") as JsonArray ?? new JsonArray();
                    post["_id"] = NewId();
                    reposts.Add(new JsonObject { ["PageId"] = r.Me, ["PostId"] = S(post, "_id") });
                    Set(source, "UserReposts", reposts);
                }
                Add("posts", post, r.Me);
                Notify(S(post, "PageId"), r.Me, 1, S(post, "_id"), S(post, "Text"));
                return post.DeepClone();
            });
            Api("PUT", "wall/{id}", r =>
            {
                var post = Find("posts", r["id"]);
                var content = FromContent(r.Body, r.Me);
                post["Text"] = content["Text"]?.DeepClone();
                if (((JsonArray)content["Attachment"]).Count > 0)
                    post["Attachment"] = content["Attachment"].DeepClone();
                return post.DeepClone();
            });
            Api("DELETE", "wall/{id}", r =>
            {
                var post = Find("posts", r["id"]);
                if (S(post, "OwnerId") != Need(r) && S(post, "PageId") != r.Me)
                    throw new Fail(403, "403 (Forbidden): not your post");
                C("posts").Remove(post);
                return true;
            });
            Api("PUT", "wall/{id}/publish", r => { Find("posts", r["id"])["IsDelayed"] = false; return true; });
            Api("POST", "wall/{id}/externalPosts", r => { Find("posts", r["id"])["ExternalPosts"] = r.Body?.DeepClone(); return true; });
            Api("POST", "wall/{id}/likes", Like("posts", "id", true));
            Api("DELETE", "wall/{id}/likes", Like("posts", "id", false));
            Api("GET", "wall/{id}/opinion/{name}", r =>
            {
                var post = Find("posts", r["id"]);
                var opinions = Get(post, "NewsOpinions") as JsonArray ?? new JsonArray();
                opinions.Add(new JsonObject { ["Name"] = r["name"], ["Mark"] = r["mark"], ["PageInfo"] = PageInfo(Need(r)) });
                Set(post, "NewsOpinions", opinions);
                return true;
            });
            foreach (var parent in new[] { ("wall", "posts"), ("photos", "photos") })
            {
                Api("GET", parent.Item1 + "/{postId}/comments", r => Paged(r, C("comments").Where(c => S(c, "PostId") == r["postId"]).ToList(), false));
                Api("POST", parent.Item1 + "/{postId}/comments", r =>
                {
                    var item = Find(parent.Item2, r["postId"]);
                    var comment = FromContent(r.Body, Need(r));
                    comment["PostId"] = r["postId"];
                    comment["LikeCount"] = 0;
                    comment["Like"] = new JsonArray();
                    Add("comments", comment, r.Me);
                    Set(item, "CommentCount", C("comments").Count(c => S(c, "PostId") == r["postId"]));
                    Notify(S(item, "OwnerId"), r.Me, 0, r["postId"], S(comment, "Text"));
                    return comment.DeepClone();
                });
                Api("DELETE", parent.Item1 + "/{postId}/comments/{id}", Remove("comments"));
                Api("POST", parent.Item1 + "/{postId}/comments/{id}/likes", Like("comments", "id", true));
                Api("DELETE", parent.Item1 + "/{postId}/comments/{id}/likes", Like("comments", "id", false));
            }
            Api("PUT", "wall/{postId}/comments/{id}", Update("comments", "id", True, "text", "Text"));
            Api("GET", "users/{id}/opinion", r => Arr(C("opinions").Where(o => S(o, "PageId") == r["id"])));
            Api("PUT", "users/{id}/opinion/{name}", r =>
            {
                var opinion = C("opinions").FirstOrDefault(o => S(o, "PageId") == r["id"] && S(o, "Text") == r["name"])
                    ?? Add("opinions", new JsonObject { ["PageId"] = r["id"], ["Text"] = r["name"], ["LikeCount"] = 0, ["DisLikeCount"] = 0, ["PageList"] = new JsonArray() }, null);
                string counter = r["isLike"] == "True" ? "LikeCount" : "DisLikeCount";
                opinion[counter] = (int)opinion[counter] + 1;
                ((JsonArray)opinion["PageList"]).Add(new JsonObject { ["PageId"] = Need(r), ["IsLike"] = r["isLike"] == "True" });
                return true;
            });
            Api("GET", "news", r =>
            {
                var pages = FriendsOf(Need(r)).Append(r.Me).ToHashSet();
                return Paged(r, C("posts").Where(p => pages.Contains(S(p, "PageId")) && S(p, "IsDelayed") != "true").Reverse().ToList(), false);
            });
            Api("GET", "bookmarks", r => Paged(r, C("posts").Where(p => Bookmarked(r, p)).ToList(), false));

            // R, S. photos and albums
            Api("GET", "photos", r => Paged(r, C("photos").Where(p => S(p, "PageId") == r["pageId"]).Reverse().Select(ImageInfo).ToList(), true));
            Api("GET", "photos/{id}", r =>
            {
                var photo = (JsonObject)Find("photos", r["id"]).DeepClone();
                photo["CommentList"] = Arr(C("comments").Where(c => S(c, "PostId") == r["id"]));
                return photo;
            });
            Api("POST", "photos/{id}/likes", Like("photos", "id", true));
            Api("DELETE", "photos/{id}/likes", Like("photos", "id", false));
            Api("PUT", "photos/{id}/description", Update("photos", "id", o => "True", "description", "Description"));
            Api("GET", "users/{id}/photos", r => Arr(C("photos").Where(p => S(p, "PageId") == r["id"] && S(p, "IsAvatar") == "true").Reverse().Select(p => p["url"])));
            Api("GET", "albums", r =>
            {
                var albums = C("albums").Where(a => S(a, "PageId") == r["pageId"]).ToList();
                if (r["name"] != null || r["albumId"] != null)
                    return albums.FirstOrDefault(a => S(a, "Name") == r["name"] || S(a, "_id") == r["albumId"])?.DeepClone();
                return Paged(r, albums.Select(a => { a["Count"] = C("photos").Count(p => S(p, "AlbumId") == S(a, "_id")); return a; }).ToList(), true);
            });
            Api("GET", "albums/{id}/photos", r => Paged(r, C("photos").Where(p => S(p, "AlbumId") == r["id"]).Reverse().Select(ImageInfo).ToList(), true));
            Api("POST", "albums", r => { Need(r); return Create("albums", IdOf)(r); });
            Api("DELETE", "albums/{id}", r => { C("photos").RemoveAll(p => S(p, "AlbumId") == r["id"]); return Remove("albums")(r); });
            Api("DELETE", "albums/{albumId}/photos/{id}", Remove("photos"));
            Api("PUT", "albums/{id}/cover", Update("albums", "id", True, "cover", "Cover"));
            Api("POST", "fileupload/newPhotoToAlbum/{pageId}", r => Arr(Upload(r, r["albumId"] ?? AlbumOf(r["pageId"], r["albumName"] ?? "Photos"), false).Select(ImageInfo)));
            Api("POST", "fileupload/newAvatar/{pageId}", r => Arr(Upload(r, AlbumOf(r["pageId"], "Avatars"), true).Select(ImageInfo)));
            Api("PUT", "fileupload/changeProfilePicture/{pageId}", r => { SetAvatar(r["pageId"], r["picture"]); return "True"; });
            Api("PUT", "fileupload/ChangeProfilePicture", r => SetAvatar(r["pageId"], r["picture"] ?? S(Find("photos", r["photoId"]), "url")) != null);
            Api("DELETE", "fileupload/DeleteRALLENIXProfilePicture", r =>
            {
                C("photos").RemoveAll(p => S(p, "PageId") == r["myRALLENIXPageId"] && S(p, "url") == r["src"]);
                var last = C("photos").LastOrDefault(p => S(p, "PageId") == r["myRALLENIXPageId"] && S(p, "IsAvatar") == "true");
                SetAvatar(r["myRALLENIXPageId"], last == null ? null : S(last, "url"));
                return "True";
            });
            Api("POST", "fileupload/newCover/{pageId}", r => SetCover(r["pageId"], S(Upload(r, AlbumOf(r["pageId"], "Covers"), false).First(), "url")));
            Api("POST", "cover", r => SetCover(Need(r), Store(Bytes(r.Body), "cover.jpg")));

            // M. friends and followers
            Api("POST", "friends/request/to/{id}", r =>
            {
                Find("pages", r["id"]);
                if (Relation(Need(r), r["id"]) != null)
                    return false;
                Add("friends", new JsonObject { ["From"] = r.Me, ["To"] = r["id"], ["IsConfirmed"] = false }, null);
                Notify(r["id"], r.Me, 0, null, "friend request");
                return true;
            });
            Api("DELETE", "friends/request/to/{id}", r => C("friends").Remove(Relation(Need(r), r["id"], false)));
            Api("POST", "friends/request/from/{id}/accept", r =>
            {
                var relation = Relation(r["id"], Need(r), false) ?? throw new Fail(404, "no request");
                relation["IsConfirmed"] = true;
                return true;
            });
            Api("DELETE", "friends/{id}", r => C("friends").Remove(Relation(Need(r), r["id"])));
            Api("GET", "friends/state/to/{id}", r =>
            {
                var relation = Relation(Need(r), r["id"]);
                return relation == null ? "None" : (bool)relation["IsConfirmed"] ? "Friend" : S(relation, "From") == r.Me ? "Request" : "Follower";
            });
            Api("GET", "friends", r => Paged(r, FriendList(r["userId"] ?? Need(r), r["friendType"] ?? "Friend"), true));
            Api("GET", "followers/new", r => Paged(r, FriendList(r["userId"] ?? Need(r), "Follower").Where(f => S(f, "IsRead") != "true").ToList(), true));
            Api("GET", "followers/{id}", r => { var rel = Relation(r["id"], Need(r), false) ?? throw new Fail(404, "no request"); rel["IsRead"] = true; return true; });

            // N-P. communities, members, topics, sub-communities, admin roles
            Api("GET", "users/{id}/communities", r => Paged(r, C("members").Where(m => S(m["PageInfo"], "PageId") == r["id"]
                && MembershipOfType(m, r["confirmed"])).Select(m => Find("communities", S(m, "CommunityId"), false)).Where(c => c != null
                && (r["groupType"] == null || r["groupType"] == "All" || S(c, "CommunityType") == r["groupType"])).ToList(), true));
            Api("GET", "communities/{id}", r =>
            {
                var community = (JsonObject)Find("communities", r["id"]).DeepClone();
                var member = Member(r["id"], r.Me);
                community["IsAdministrator"] = member != null && S(member, "Role") != "Member";
                community["IsGroupCreator"] = member != null && S(member, "Role") == "Creator";
                community["CommunityMembers"] = Arr(C("members").Where(m => S(m, "CommunityId") == r["id"]));
                return community;
            });
            Api("GET", "communities/avatars", r => Arr((r["ids"] ?? "").Split(',').Select(id => Find("communities", id, false)?["AvatarUrl"])));
            Api("POST", "communities", r =>
            {
                var community = Add("communities", (JsonObject)(r.Body?.DeepClone() ?? new JsonObject()), null);
                community["Profile"] ??= new JsonObject();
                AddMember(S(community, "_id"), Need(r), "Creator", true);
                return S(community, "_id");
            });
            Api("PUT", "communities/{id}", r =>
            {
                var community = Find("communities", r["id"]);
                foreach (var pair in ((JsonObject)r.Body).Where(p => p.Value != null && p.Key != "_id"))
                    Set(community, pair.Key, pair.Value.DeepClone());
                return "true";
            });
            Api("DELETE", "communities/{id}", r => { C("members").RemoveAll(m => S(m, "CommunityId") == r["id"]); return Remove("communities")(r).ToJsonString(); });
            Api("POST", "communities/{id}/join", r =>
            {
                var community = Find("communities", r["id"]);
                return AddMember(r["id"], r["memberId"] ?? Need(r), "Member", S(community, "CommunitySubType") != "Closed");
            });
            Api("PUT", "communities/{id}/type", r => { Find("communities", r["id"])["CommunitySubType"] = r["type"]; return "true"; });
            Api("GET", "communities/{id}/members", r => Paged(r, C("members").Where(m => S(m, "CommunityId") == r["id"]
                && MemberOfType(m, r["memberType"] is string type && type != "all" ? type : r["confirmed"])
                && (r["name"] == null || (S(m["PageInfo"], "Name") ?? "").Contains(r["name"], StringComparison.OrdinalIgnoreCase))).ToList(), true));
            Api("GET", "communities/{id}/members/{memberId}/role", r => S(Member(r["id"], r["memberId"]) ?? throw new Fail(404, "not a member"), "Role"));
            Api("DELETE", "communities/{id}/members/{memberId}", r => C("members").Remove(Member(r["id"], r["memberId"])).ToString().ToLower());
            Api("PUT", "communities/{id}/members/{memberId}/role", r => SetMember(r, "Role", r["role"]));
            Api("POST", "communities/{id}/members/{memberId}/admin", r => SetMember(r, "Role", "Admin"));
            Api("DELETE", "communities/{id}/members/{memberId}/admin", r => SetMember(r, "Role", "Member"));
            Api("POST", "communities/{id}/members/{memberId}/accept", r => SetMember(r, "IsConfirmed", true));
            Api("POST", "communities/{id}/invite", r => { AddMember(r["id"], r["memberId"], "Member", false); Member(r["id"], r["memberId"])["Invited"] ??= true; return "true"; });
            Api("POST", "communities/{id}/topics", r =>
            {
                var topic = Add("topics", new JsonObject { ["CommunityId"] = r["id"], ["Title"] = r["title"], ["Header"] = r.Body?.DeepClone(),
                    ["TopicStarter"] = PageInfo(Need(r)), ["Discussion"] = new JsonArray() }, r.Me);
                return S(topic, "_id");
            });
            Api("GET", "communities/{id}/topics", r => Paged(r, C("topics").Where(t => S(t, "CommunityId") == r["id"]).ToList(), true));
            Api("PUT", "communities/{id}/topics/{topicId}", r => { var t = Find("topics", r["topicId"]); t["Title"] = r["title"]; t["Header"] = r.Body?.DeepClone(); return "true"; });
            Api("DELETE", "communities/{id}/topics/{topicId}", r => Remove("topics", "topicId", o => "true")(r));
            Api("GET", "communities/{id}/topics/{topicId}", r => Paged(r, ((JsonArray)Find("topics", r["topicId"])["Discussion"]).Cast<JsonObject>().ToList(), true));
            Api("POST", "communities/{id}/topics/{topicId}/messages", r =>
            {
                var message = (JsonObject)(r.Body?.DeepClone() ?? new JsonObject());
                message["_id"] = NewId();
                message["PageInfo"] ??= PageInfo(Need(r));
                ((JsonArray)Find("topics", r["topicId"])["Discussion"]).Add(message);
                return S(message, "_id");
            });
            Api("DELETE", "communities/{id}/topics/{topicId}/messages/{messageId}", r =>
            {
                var discussion = (JsonArray)Find("topics", r["topicId"])["Discussion"];
                return discussion.Remove(discussion.FirstOrDefault(m => S(m, "_id") == r["messageId"])).ToString().ToLower();
            });
            Api("POST", "communities/{id}/subcommunities", r => S(Add("subcommunities", new JsonObject { ["CommunityId"] = r["id"], ["Name"] = r["name"], ["Participants"] = new JsonArray() }, null), "_id"));
            Api("GET", "communities/{id}/subcommunities", r => Arr(C("subcommunities").Where(s => S(s, "CommunityId") == r["id"])));
            Api("PUT", "communities/{id}/subcommunities/{subId}", r => { Find("subcommunities", r["subId"])["Name"] = r["newName"]; return "true"; });
            Api("POST", "communities/{id}/subcommunities/{subId}/members", r =>
            {
                var participants = (JsonArray)Find("subcommunities", r["subId"])["Participants"];
                foreach (var user in (r.Body as JsonArray ?? new JsonArray()))
                    participants.Add(user?.DeepClone());
                return "true";
            });
            Api("DELETE", "communities/{id}/subcommunities/{subId}/members", r => { ((JsonArray)Find("subcommunities", r["subId"])["Participants"]).Clear(); return "true"; });
            Api("GET", "communities/{id}/admin", r => Arr(C("roles").Where(x => S(x, "CommunityId") == r["id"])));
            Api("GET", "communities/{id}/my", r => Find("roles", S(Member(r["id"], Need(r)), "AdminRoleId") ?? "", false)?.DeepClone());
            Api("POST", "communities/{id}/admin", r =>
            {
                Add("roles", new JsonObject { ["CommunityId"] = r["id"], ["Name"] = r["roleName"], ["Capability"] = new JsonObject(), ["CanBeDeleted"] = true }, null);
                return true;
            });
            Api("PUT", "communities/{id}/admin", r =>
            {
                if (r["userId"] != null)
                    return SetMember(new Req { R = { ["id"] = r["id"], ["memberId"] = r["userId"] } }, "AdminRoleId", r["roleId"]) != null;
                var role = Find("roles", r["roleId"]);
                role["Name"] = r["roleName"] ?? S(role, "Name");
                role["Capability"] = r.Body?.DeepClone();
                return true;
            });
            Api("DELETE", "communities/{id}/admin", Remove("roles", "roleId"));

            // Q. dialogs
            Api("GET", "dialogs", r => Paged(r, C("dialogs").Where(d => Participant(d, Need(r))).Reverse().Select(d => DialogInfo(d, r.Me)).ToList(), false));
            Api("GET", "dialogs/id", r =>
            {
                var ids = r["userIds"].Split(',').Append(Need(r)).ToHashSet();
                return C("dialogs").Where(d => ((JsonArray)d["Participants"]).Select(p => S(p, "PageId")).ToHashSet().SetEquals(ids)).Select(d => S(d, "_id")).FirstOrDefault();
            });
            Api("GET", "dialogs/unread", r => C("dialogs").Count(d => Participant(d, Need(r)) && Messages(d).Any(m => Unread(m, r.Me))).ToString());
            Api("GET", "dialogs/{id}", r =>
            {
                var dialog = Dialog(r);
                return new JsonObject { ["_id"] = r["id"], ["Patricipants"] = dialog["Participants"].DeepClone(),
                    ["DialogMessageList"] = Paged(r, Messages(dialog).OfType<JsonObject>().Reverse().ToList(), false) };
            });
            Api("POST", "dialogs", r =>
            {
                var ids = (r["participantsIds"] ?? r["userId"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Append(Need(r)).Distinct();
                var dialog = Add("dialogs", new JsonObject { ["DialogName"] = r["dialogName"], ["Participants"] = new JsonArray(ids.Select(i => (JsonNode)PageInfo(i)).ToArray()),
                    ["Messages"] = new JsonArray() }, null);
                if (r.Body != null || r["postId"] != null)
                    SendMessage(dialog, r);
                return S(dialog, "_id");
            });
            Api("POST", "dialogs/{id}/name", r => { Dialog(r)["DialogName"] = r["dialogName"]; return "true"; });
            Api("POST", "dialogs/{id}/users/{ids}", r =>
            {
                var participants = (JsonArray)Dialog(r)["Participants"];
                foreach (var id in r["ids"].Split(','))
                    participants.Add(PageInfo(id));
                return "true";
            });
            Api("DELETE", "dialogs/{id}/users/{userId}", r =>
            {
                var participants = (JsonArray)Dialog(r)["Participants"];
                return participants.Remove(participants.FirstOrDefault(p => S(p, "PageId") == r["userId"])).ToString().ToLower();
            });
            Api("DELETE", "dialogs/checkMessages/from/{ids}", r => new JsonArray(C("dialogs").Where(d => Participant(d, Need(r)))
                .Select(d => (JsonNode)new JsonObject { ["Key"] = S(d, "_id"), ["Value"] = Messages(d).Any(m => Unread(m, r.Me)) }).ToArray()));
            Api("POST", "dialogs/{id}/messages", r => SendMessage(Dialog(r), r));
            Api("DELETE", "dialogs/{id}/messages/{messageId}", r => Messages(Dialog(r)).Remove(Messages(Dialog(r)).FirstOrDefault(m => S(m, "_id") == r["messageId"])));
            Api("POST", "dialogs/{id}/messages/{messageId}/read", r => { Messages(Dialog(r)).First(m => S(m, "_id") == r["messageId"])["IsRead"] = true; return true; });
            Api("POST", "dialogs/messages/read", r =>
            {
                foreach (var pair in (r.Body as JsonObject ?? new JsonObject()))
                    foreach (var message in Messages(Find("dialogs", pair.Key)).Where(m => Unread(m, Need(r))))
                        message["IsRead"] = true;
                return "true";
            });
            Api("POST", "dialogs/template", r => Add("autoanswers", new JsonObject { ["Substring"] = r["template"], ["Message"] = r["message"] }, Need(r)).DeepClone());
            Api("PUT", "dialogs/template/{id}", Update("autoanswers", "id", Obj, "template", "Substring", "message", "Message"));
            Api("DELETE", "dialogs/template/{id}", Remove("autoanswers"));

            // W. notifications
            Api("GET", "notifications", r => Paged(r, Mine(r, "notifications").Reverse().ToList(), false));
            Api("GET", "notifications/count", r => Mine(r, "notifications").Count(n => S(n, "IsRead") != "true").ToString());
            Api("PUT", "notifications/read", r => { foreach (var n in Mine(r, "notifications")) n["IsRead"] = true; return "true"; });
            Api("PUT", "notifications/{id}/read", r => { Find("notifications", r["id"])["IsRead"] = true; return "true"; });
            Api("DELETE", "notifications/{id}", Remove("notifications", "id", o => "true"));

            // T, U. search and geo
            Api("GET", "search/users", r => Paged(r, C("pages").Where(p => Matches(S(p, "FullName"), r["query"])).ToList(), true));
            Api("GET", "search/groups", r => Paged(r, C("communities").Where(c => S(c, "CommunityType") != "Event" && Matches(S(c, "Name"), r["query"])).ToList(), true));
            Api("GET", "search/events", r => Paged(r, C("communities").Where(c => S(c, "CommunityType") == "Event" && Matches(S(c, "Name"), r["query"])).ToList(), true));
            Api("GET", "search/posts", r => Paged(r, C("posts").Where(p => Matches(S(p, "Text"), r["query"])).Reverse().ToList(), true));
            Api("GET", "search/postsByTag/{tag}", r => Paged(r, C("posts").Where(p => Tagged(p, r["tag"])).Reverse().ToList(), true));
            Api("GET", "search/imagesByTag/{tag}", r => Paged(r, C("photos").Where(p => Tagged(p, r["tag"])).Reverse().ToList(), true));
            Api("GET", "search/bookmarksBySubstring/{text}", r => Paged(r, C("posts").Where(p => Bookmarked(r, p) && Matches(S(p, "Text"), r["text"])).ToList(), false));
            Api("GET", "search/postsByLocation", r => Paged(r, C("posts").Where(p => Near(p, r["latitude"], r["longitude"])).Reverse().ToList(), true));
            Api("POST", "search/possibleFriends/phone", r =>
            {
                var phones = (Get(r.Body, "PhoneList") as JsonArray ?? new JsonArray()).Select(p => (string)p).ToHashSet();
                var emails = (Get(r.Body, "EmailList") as JsonArray ?? new JsonArray()).Select(p => ((string)p).ToLower()).ToHashSet();
                return Paged(r, C("pages").Where(p => phones.Contains(S(p, "PhoneNumber") ?? "") || emails.Contains((S(p, "Email") ?? "").ToLower())).ToList(), true);
            });
            Api("GET", "search/countries", r => Arr(Countries.Select((c, i) => new JsonObject { ["_id"] = (i + 1).ToString(), ["ISO"] = c.Iso, ["Name"] = c.Name })));

            // Y, Z, AA. blacklist, filters, tags and censure words
            Api("GET", "blacklist", r => Arr(Mine(r, "blacklist").Select(b => b["PageInfo"])));
            Api("POST", "blacklist", r =>
            {
                string pageId = S(r.Body, "PageId");
                if (Mine(r, "blacklist").Any(b => S(b["PageInfo"], "PageId") == pageId))
                    throw new Fail(409, "409 (Conflict): already in the blacklist");
                Add("blacklist", new JsonObject { ["PageInfo"] = r.Body.DeepClone() }, Need(r));
                return "true";
            });
            Api("DELETE", "blacklist", r => C("blacklist").RemoveAll(b => S(b, "OwnerId") == Need(r) && S(b["PageInfo"], "PageId") == r["userId"]) > 0);
            Api("GET", "blacklist/{id}", r => Blacklisted(Need(r), r["id"]));
            Api("GET", "{id}/blacklist", r => Blacklisted(r["id"], Need(r)));
            Api("GET", "filters", r => Arr(Mine(r, "filters")));
            Api("GET", "filters/active", r => Mine(r, "filters").FirstOrDefault(f => S(f, "IsEnabled") == "true")?.DeepClone());
            Api("GET", "filters/default", r => Mine(r, "filters").FirstOrDefault(f => S(f, "IsDefault") == "true")?.DeepClone());
            Api("GET", "filters/accounts/active", r =>
            {
                var filter = Mine(r, "filters").FirstOrDefault(f => S(f, "IsEnabled") == "true");
                var enabled = filter == null ? null : ((JsonArray)filter["AccountList"]).Where(a => S(a, "IsEnabled") == "true").Select(a => S(a, "AccountId")).ToHashSet();
                return Arr(Mine(r, "accounts").Where(a => enabled == null || enabled.Contains(S(a, "_id"))));
            });
            Api("POST", "filters", r =>
            {
                var ids = (r["accountIds"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
                var filter = Add("filters", new JsonObject { ["Name"] = r["filterName"], ["IsEnabled"] = false, ["IsDefault"] = !Mine(r, "filters").Any(),
                    ["AccountList"] = new JsonArray(ids.Select(i => (JsonNode)new JsonObject { ["AccountId"] = i, ["IsEnabled"] = true }).ToArray()) }, Need(r));
                return S(filter, "_id");
            });
            Api("PUT", "filters/{id}/enable", r =>
            {
                foreach (var filter in Mine(r, "filters"))
                    filter["IsEnabled"] = S(filter, "_id") == r["id"];
                return true;
            });
            Api("PUT", "filters/{id}/accounts/{accountId}/{state}", r => { FilterAccount(r)["IsEnabled"] = r["state"] == "enable"; return true; });
            Api("POST", "filters/{id}/accounts", r =>
            {
                ((JsonArray)Find("filters", r["id"])["AccountList"]).Add(new JsonObject { ["AccountId"] = r["accountId"], ["IsEnabled"] = true });
                return true;
            });
            Api("DELETE", "filters/{id}/accounts/{accountId}", r => ((JsonArray)Find("filters", r["id"])["AccountList"]).Remove(FilterAccount(r)));
            Api("DELETE", "filters/accounts/{accountId}", r =>
            {
                foreach (var list in Mine(r, "filters").Select(f => (JsonArray)f["AccountList"]))
                    foreach (var entry in list.Where(a => S(a, "AccountId") == r["accountId"]).ToList())
                        list.Remove(entry);
                return true;
            });
            Api("DELETE", "filters/{id}", Remove("filters"));
            foreach (var (path, field) in new[] { ("tags", "Tags"), ("censure", "Censure") })
            {
                Api("POST", path, r =>
                {
                    var page = Find("pages", Need(r));
                    var list = Get(page, field) as JsonArray ?? new JsonArray();
                    Set(page, field, list);
                    if (r["name"] != null)
                        list.Add(new JsonObject { ["_id"] = NewId(), ["Name"] = r["name"], ["Count"] = 0 });
                    else
                        EditItemTags(r.Body, list);
                    return true;
                });
                Api("DELETE", path, r =>
                {
                    var list = Get(Find("pages", Need(r)), field) as JsonArray ?? new JsonArray();
                    return list.Remove(list.FirstOrDefault(t => S(t, "Name") == r["name"]));
                });
            }
        }

        static readonly (string Iso, string Name)[] Countries = { ("UA", "Ukraine"), ("PL", "Poland"), ("DE", "Germany"), ("US", "United States") };

        static bool Matches(string text, string query) => text != null && query != null && text.Contains(query, StringComparison.OrdinalIgnoreCase);

        static bool Tagged(JsonObject item, string tag) => (Get(item, "Tags") as JsonArray)?.Any(t => string.Equals(S(t, "Name"), tag?.TrimStart('#'), StringComparison.OrdinalIgnoreCase)) == true;

        static bool Near(JsonObject post, string latitude, string longitude) =>
            Get(post, "Location") is JsonObject at && double.TryParse(latitude, System.Globalization.CultureInfo.InvariantCulture, out double la)
            && double.TryParse(longitude, System.Globalization.CultureInfo.InvariantCulture, out double lo)
            && Math.Abs((double)at["Latitude"] - la) < 0.1 && Math.Abs((double)at["Longitude"] - lo) < 0.1;

        bool Bookmarked(Req r, JsonObject post) => (Get(Find("pages", Need(r)), "Bookmark") as JsonArray)?.Any(b => S(b, "PostId") == S(post, "_id")) == true;

        /// <summary>TotalTagChange: the item's tags are replaced; each tag it gains is added to the page's tag list.</summary>
        void EditItemTags(JsonNode change, JsonArray pageTags)
        {
            var itemChange = Get(change, "ItemTagsChange");
            var tags = (Get(itemChange, "Tags") as JsonArray ?? new JsonArray()).Select(t => (string)t).ToList();
            var item = Find("posts", S(itemChange, "ItemId") ?? "", false) ?? Find("photos", S(itemChange, "ItemId") ?? "", false);
            if (item != null)
                Set(item, "Tags", new JsonArray(tags.Select(t => (JsonNode)new JsonObject { ["Name"] = t }).ToArray()));
            foreach (var tag in tags.Where(t => !pageTags.Any(p => S(p, "Name") == t)))
                pageTags.Add(new JsonObject { ["_id"] = NewId(), ["Name"] = tag, ["Count"] = 1 });
        }

        JsonObject ProfileOf(string communityId)
        {
            var community = Find("communities", communityId);
            return (JsonObject)(Get(community, "Profile") ?? (community["Profile"] = new JsonObject()));
        }

        /// <summary>memberType: "Requests" = not yet confirmed, "Admins" = confirmed with a role above member, else confirmed.</summary>
        static bool MemberOfType(JsonObject member, string type) => type == null || (type.StartsWith("Request") ? S(member, "IsConfirmed") == "false"
            : S(member, "IsConfirmed") == "true" && (!type.StartsWith("Admin") || S(member, "Role") != "Member"));

        /// <summary>confirmed: "Communities" = confirmed, "Requests" = asked to join, "Invites" = invited; a bool as it says; else any.</summary>
        static bool MembershipOfType(JsonObject member, string confirmed) => confirmed switch
        {
            "Communities" => S(member, "IsConfirmed") == "true",
            "Requests" or "Invites" => S(member, "IsConfirmed") == "false" && (S(member, "Invited") == "true") == (confirmed == "Invites"),
            _ => !bool.TryParse(confirmed, out bool c) || S(member, "IsConfirmed") == c.ToString().ToLower()
        };

        JsonObject Member(string communityId, string pageId) =>
            C("members").FirstOrDefault(m => S(m, "CommunityId") == communityId && S(m["PageInfo"], "PageId") == pageId);

        string AddMember(string communityId, string pageId, string role, bool confirmed)
        {
            Find("communities", communityId);
            if (Member(communityId, pageId) == null)
                Add("members", new JsonObject { ["_id"] = pageId, ["CommunityId"] = communityId, ["PageInfo"] = PageInfo(pageId), ["Role"] = role, ["IsConfirmed"] = confirmed }, null);
            return "true";
        }

        JsonNode SetMember(Req r, string field, JsonNode value)
        {
            (Member(r["id"], r["memberId"]) ?? throw new Fail(404, "not a member"))[field] = value;
            return "True";
        }

        JsonObject Relation(string a, string b, bool eitherWay = true) => C("friends").FirstOrDefault(f =>
            (S(f, "From") == a && S(f, "To") == b) || (eitherWay && S(f, "From") == b && S(f, "To") == a));

        IEnumerable<string> FriendsOf(string pageId) => C("friends").Where(f => (bool)f["IsConfirmed"] && (S(f, "From") == pageId || S(f, "To") == pageId))
            .Select(f => S(f, "From") == pageId ? S(f, "To") : S(f, "From"));

        /// <summary>GeneralFriend items: "Friend" = confirmed, "Follower" = asked this page, "Request" = asked by this page.</summary>
        List<JsonObject> FriendList(string pageId, string type) => C("friends").Where(f => type == "Friend"
                ? (bool)f["IsConfirmed"] && (S(f, "From") == pageId || S(f, "To") == pageId)
                : !(bool)f["IsConfirmed"] && S(f, type == "Follower" ? "To" : "From") == pageId)
            .Select(f =>
            {
                string other = S(f, "From") == pageId ? S(f, "To") : S(f, "From");
                return new JsonObject { ["_id"] = other, ["PageInfo"] = PageInfo(other), ["IsConfirmed"] = f["IsConfirmed"].DeepClone(), ["IsRead"] = S(f, "IsRead") == "true" };
            }).ToList();

        JsonObject ImageInfo(JsonObject photo) => new JsonObject { ["ImageId"] = S(photo, "_id"), ["PreviewUrl"] = S(photo, "url"), ["Title"] = S(photo, "Title"),
            ["CreateDate"] = S(photo, "CreateDate"), ["AccountId"] = S(photo, "AlbumId") };

        string AlbumOf(string pageId, string name) => S(C("albums").FirstOrDefault(a => S(a, "PageId") == pageId && S(a, "Name") == name)
            ?? Add("albums", new JsonObject { ["PageId"] = pageId, ["Name"] = name }, null), "_id");

        /// <summary>PhotosToAlbumContent: each file becomes a photo in the album.</summary>
        List<JsonObject> Upload(Req r, string albumId, bool avatar)
        {
            var photos = new List<JsonObject>();
            var bytes = Get(r.Body, "files") as JsonArray ?? new JsonArray();
            var names = Get(r.Body, "fileNamesList") as JsonArray;
            for (int i = 0; i < bytes.Count; i++)
            {
                string name = names != null && i < names.Count ? (string)names[i] : "photo.jpg", url = Store(Bytes(bytes[i]), name);
                photos.Add(Add("photos", new JsonObject { ["PageId"] = r["pageId"], ["AlbumId"] = albumId, ["Title"] = name, ["url"] = url, ["urlSmall"] = url,
                    ["IsAvatar"] = avatar, ["LikeCount"] = 0 }, r.Me));
                if (avatar)
                    SetAvatar(r["pageId"], url);
            }
            return photos;
        }

        string SetAvatar(string pageId, string url)
        {
            var page = Find("pages", pageId, false) ?? Find("communities", pageId.TrimStart('-'));
            page["AvatarUrl"] = url;
            return url;
        }

        string SetCover(string pageId, string url)
        {
            (Find("pages", pageId, false) ?? Find("communities", pageId.TrimStart('-')))["Cover"] = url;
            return url;
        }

        bool Blacklisted(string owner, string pageId) => C("blacklist").Any(b => S(b, "OwnerId") == owner && S(b["PageInfo"], "PageId") == pageId);

        JsonObject FilterAccount(Req r) => ((JsonArray)Find("filters", r["id"])["AccountList"]).OfType<JsonObject>().FirstOrDefault(a => S(a, "AccountId") == r["accountId"])
            ?? throw new Fail(404, "account not in the filter");

        static bool Participant(JsonObject dialog, string pageId) => ((JsonArray)dialog["Participants"]).Any(p => S(p, "PageId") == pageId);

        static JsonArray Messages(JsonObject dialog) => (JsonArray)dialog["Messages"];

        static bool Unread(JsonNode message, string me) => S(message, "IsRead") != "true" && S(message["PageInfo"], "PageId") != me;

        JsonObject Dialog(Req r)
        {
            var dialog = Find("dialogs", r["id"]);
            return Participant(dialog, Need(r)) ? dialog : throw new Fail(403, "403 (Forbidden): not in this dialog");
        }

        JsonObject DialogInfo(JsonObject dialog, string me) => new JsonObject { ["DialogId"] = S(dialog, "_id"), ["DialogName"] = S(dialog, "DialogName"),
            ["Participants"] = dialog["Participants"].DeepClone(), ["IsMultiDialog"] = ((JsonArray)dialog["Participants"]).Count > 2,
            ["LastMessage"] = Messages(dialog).LastOrDefault()?.DeepClone(), ["UpdateTime"] = S(Messages(dialog).LastOrDefault(), "CreateDate") ?? S(dialog, "CreateDate") };

        /// <summary>A message to a dialog; 403 when a participant has blacklisted the sender.</summary>
        JsonNode SendMessage(JsonObject dialog, Req r)
        {
            string me = Need(r);
            if (((JsonArray)dialog["Participants"]).Any(p => Blacklisted(S(p, "PageId"), me)))
                throw new Fail(403, "403 (Forbidden): blacklisted by user");
            var message = FromContent(r.Body ?? new JsonObject(), me);
            message["Attachments"] = message["Attachment"]?.DeepClone();
            message["_id"] = NewId();
            message["PostId"] = r["postId"];
            message["IsRead"] = false;
            message["CreateDate"] = DateTime.UtcNow.ToString("o");
            Messages(dialog).Add(message);
            return S(message, "_id");
        }
    }
}
