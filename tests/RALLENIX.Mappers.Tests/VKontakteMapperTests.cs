/*
 * Hand-written replies in the VK API's JSON shapes are read into the VK DTO classes with
 * Newtonsoft.Json and passed to VKontakteMapper's static methods. Each test checks the general
 * models that come out: posts, user and community pages, friends, comments, images, albums,
 * dialogs, message history and notifications. Read removes the "response" envelope that every
 * reply carries. Unix builds the UTC times that mapped dates are compared against. The tests share
 * no state, and most assertions compare tuples so that several fields are checked in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RALLENIX.Core.Mappers;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.DTO.Mongo;
using Xunit;

namespace RALLENIX.Mappers.Tests
{
    /// <summary>The VKontakte mapping rules, on replies in the VK API's shapes read through the DTO classes.</summary>
    public class VKontakteMapperTests
    {
        /// <summary>
        /// Deserializes the whole reply as VKGenericRoot&lt;T&gt; and returns only its response
        /// member, so each JSON literal keeps the outer "response" key just as the API sends it.
        /// </summary>
        private static T Read<T>(string json)
        {
            return JsonConvert.DeserializeObject<VKGenericRoot<T>>(json).response;
        }

        /// <summary>
        /// Builds the expected time by adding epoch seconds to midnight of 1 January 1970 with Kind
        /// Utc, so the comparisons only pass if the mapper also turns "date" fields into UTC times.
        /// </summary>
        private static DateTime Unix(long seconds)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);
        }

        [Fact]
        public void WallPostsByGroupAndUserTakeTheirAuthorAttachmentsAndCounters()
        {
            // a wall.get item written by a community, and a newsfeed.get item (post_id, source_id) of a user
            var feed = Read<VKNewsFeed<VKWallPost>>("""
            {"response":{"count":2,"items":[
              {"id":10,"owner_id":-1,"from_id":-1,"date":1400000000,"post_type":"post","text":"group news",
               "comments":{"count":4,"can_post":1},"likes":{"count":7,"user_likes":1},"reposts":{"count":2},
               "geo":{"type":"point","coordinates":"55.75 37.62","place":{"title":"Moscow"}}},
              {"type":"post","source_id":5,"post_id":20,"date":1400000100,"text":"",
               "attachments":[{"type":"photo","photo":{"id":3,"owner_id":5,"text":"cat","sizes":[
                  {"type":"m","url":"http://img/m.jpg","width":130,"height":100},
                  {"type":"x","url":"http://img/x.jpg","width":604,"height":460},
                  {"type":"z","url":"http://img/z.jpg","width":1280,"height":960}]}},
                 {"type":"link","link":{"url":"http://site","title":"Site","image_src":"http://img/l.jpg"}},
                 {"type":"audio","audio":{"id":1,"title":"song"}}],
               "copy_history":[{"id":1,"owner_id":-1,"from_id":-1,"text":"original",
                 "attachments":[{"type":"video","video":{"id":8,"owner_id":-1,"title":"clip","photo_320":"http://img/v.jpg"}}]}],
               "likes":{"count":0,"user_likes":0}}],
             "profiles":[{"id":5,"first_name":"Ivan","last_name":"Petrov","photo_100":"http://img/u5.jpg"}],
             "groups":[{"id":1,"name":"Club","photo_50":"http://img/g50.jpg","photo_200":"http://img/g200.jpg"}]}}
            """);

            // The posts come back in the order of feed.items, so posts[0] is the wall.get item and
            // posts[1] is the newsfeed.get item.
            var posts = VKontakteMapper.MapToGeneralPost(feed);

            var byGroup = posts[0];
            // A negative owner id marks a community, and it is kept as the string "-1" in PageId
            // rather than being made positive.
            Assert.Equal(("10", "-1", "VKontakte", "group news"), (byGroup._id, byGroup.PageId, byGroup.NetworkType, byGroup.Text));
            Assert.Equal(Unix(1400000000), byGroup.CreateDate);
            // The author is found in "groups" even though from_id is -1 and the group's id is 1.
            // The avatar takes photo_200 rather than photo_50 when both are present.
            Assert.Equal(("-1", "Club", "http://img/g200.jpg"), (byGroup.PageInfo.PageId, byGroup.PageInfo.Name, byGroup.PageInfo.AvatarUrl));
            // The flags user_likes 1 and can_post 1 become true for IsLiked and CanBeCommented.
            // The counts are copied straight from their "count" fields.
            Assert.Equal((7, true, 4, true, 2), (byGroup.LikeCount, byGroup.IsLiked, byGroup.CommentCount, byGroup.CanBeCommented, byGroup.RepostCount));
            // The coordinates string "55.75 37.62" is split at the space into latitude and
            // longitude, and the place title becomes Info.
            Assert.Equal((55.75, 37.62, "Moscow"), (byGroup.Location.Latitude, byGroup.Location.Longitude, byGroup.Location.Info));
            Assert.False(byGroup.IsRepost);

            var byUser = posts[1];
            // A newsfeed item has no "id", so _id comes from post_id and PageId from source_id. A
            // user author's name joins first and last name with one space, and the avatar comes
            // from photo_100.
            Assert.Equal(("20", "5", "Ivan Petrov", "http://img/u5.jpg"), (byUser._id, byUser.PageId, byUser.PageInfo.Name, byUser.PageInfo.AvatarUrl));
            Assert.False(byUser.IsLiked);
            // a repost without text takes the original's text and adds its attachments; audio is left out
            Assert.True(byUser.IsRepost);
            Assert.Equal("original", byUser.Text);
            // The post's own photo and link come first, then the reposted video. The audio
            // attachment gives no entry at all.
            Assert.Equal(new[] { "photo", "link", "video" }, byUser.Attachment.Select(a => a.Type));
            var photo = byUser.Attachment[0];
            // Of the sizes m, x and z, Url takes the largest (z, 1280 wide) and Cover takes x (604
            // wide). The photo's "text" becomes Title.
            Assert.Equal(("http://img/z.jpg", "http://img/x.jpg", "cat"), (photo.Url, photo.Cover, photo.Title));
            Assert.Equal(("http://site", "Site", "http://img/l.jpg"), (byUser.Attachment[1].Url, byUser.Attachment[1].Title, byUser.Attachment[1].Cover));
            // VideoId joins owner_id and id with an underscore, so -1 and 8 give "-1_8". Cover
            // comes from photo_320.
            Assert.Equal(("-1_8", "http://img/v.jpg", "clip"), (byUser.Attachment[2].VideoId, byUser.Attachment[2].Cover, byUser.Attachment[2].Title));
        }

        [Fact]
        public void UserPageWithAndWithoutAvatar()
        {
            var users = Read<List<VKUser>>("""
            {"response":[
              {"id":7,"first_name":"Anna","last_name":"Lee","screen_name":"anna","sex":1,"bdate":"3.12.1990",
               "city":{"id":1,"title":"Moscow"},"country":{"id":1,"title":"Russia"},"photo_50":"http://img/a50.jpg",
               "photo_200":"http://img/a200.jpg","online":1,"can_write_private_message":1,"status":"hi"},
              {"id":8,"first_name":"Oleg","last_name":"Ivanov","deactivated":"deleted"}]}
            """);

            // The second argument marks the page as the caller's own and comes back as IsMyPage.
            var anna = VKontakteMapper.MapToGeneralPage(users[0], true);
            Assert.Equal(("7", "VKontakte", "User", true), (anna._id, anna.NetworkType, anna.PageType, anna.IsMyPage));
            Assert.Equal(("Anna", "Lee", "Anna Lee", "anna"), (anna.FirstName, anna.LastName, anna.Profile.Name, anna.Profile.Username));
            // Here too photo_200 wins over photo_50 for AvatarUrl.
            Assert.Equal("http://img/a200.jpg", anna.AvatarUrl);
            // sex 1 maps to "female". online 1 is kept as the string "1", not a bool.
            Assert.Equal(("female", "1", "hi"), (anna.Profile.Gender, anna.Profile.Online, anna.Status));
            // bdate is read as day.month.year, so "3.12.1990" gives day 3 of month 12. The
            // expected DateTime has unspecified Kind.
            Assert.Equal(new DateTime(1990, 12, 3), anna.Profile.BirthDay);
            // The city and country titles both go into the first Address entry.
            Assert.Equal(("Moscow", "Russia"), (anna.Profile.Address[0].City, anna.Profile.Address[0].Country));
            Assert.True(anna.Profile.IsCanWritePrivateMessage);
            // The page flagged as the caller's own gets false here. The other page, whose
            // FriendState is "Foreign", gets true.
            Assert.False(anna.Profile.IsCanSendFriendRequest);

            // Without the second argument, a deactivated account still maps, with its
            // "deactivated" value copied as is.
            var oleg = VKontakteMapper.MapToGeneralPage(users[1]);
            // With no photo fields, AvatarUrl stays null. With no city or country, Address is an
            // empty list, not null.
            Assert.Null(oleg.AvatarUrl);
            Assert.Equal(("Oleg Ivanov", "deleted", "Foreign"), (oleg.Profile.Name, oleg.Deactivated, oleg.Profile.FriendState));
            Assert.Empty(oleg.Profile.Address);
            Assert.True(oleg.Profile.IsCanSendFriendRequest);
        }

        [Fact]
        public void GroupListCommunityPageAndMembers()
        {
            var groups = Read<VKList<VKGroup>>("""
            {"response":{"count":2,"items":[
              {"id":1,"name":"Club","type":"group","is_admin":1,"is_member":1,"photo_100":"http://img/g100.jpg","can_post":1},
              {"id":2,"name":"Party","type":"event","is_closed":2,"admin_level":3,"is_admin":1,"description":"come",
               "city":{"id":1,"title":"Moscow"}}]}}
            """);

            // The community list keeps the order of the reply's items and turns each numeric id
            // into a string.
            var list = VKontakteMapper.MapToGeneralCommunityList(groups);
            Assert.Equal(new[] { "1", "2" }, list.Select(c => c.PageInfo.PageId));
            // photo_100 serves as the avatar when it is the only photo given. can_post 1 sets
            // CanPostOnWall.
            Assert.Equal(("Club", "http://img/g100.jpg", true), (list[0].PageInfo.Name, list[0].PageInfo.AvatarUrl, list[0].PageInfo.CanPostOnWall));
            // type "group" becomes "Group". is_admin 1 gives the role "Administrator", and
            // is_member 1 sets IsConfirmed.
            Assert.Equal(("Group", "Administrator", true, "VKontakte"), (list[0].CommunityType, list[0].Role, list[0].IsConfirmed, list[0].NetworkType));
            // type "event" becomes "Event", capitalized the same way.
            Assert.Equal("Event", list[1].CommunityType);

            // The community page maps a single VKGroup taken straight from the parsed list.
            var page = VKontakteMapper.MapToGeneralCommunityPage(groups.items[1]);
            Assert.Equal(("2", "Party", "Event", "come", "Moscow"), (page._id, page.Name, page.CommunityType, page.Profile.BIO, page.Profile.City));
            // is_closed 2 counts as private and admin_level 3 sets IsGroupCreator. With no
            // is_member field, IsGroupMember is false.
            Assert.Equal((true, true, false, true), (page.IsAdministrator, page.IsGroupCreator, page.IsGroupMember, page.Profile.IsPrivate));

            var members = VKontakteMapper.MapToGeneralCommunityMembers(Read<VKList<VKUser>>("""
            {"response":{"count":2,"items":[{"id":5,"first_name":"Ivan","last_name":"Petrov","role":"administrator"},{"id":6,"first_name":"Olga","last_name":"K"}]}}
            """).items);
            // A member's "role" is passed through exactly as written, lowercase included. A user
            // without a role gets "Member".
            Assert.Equal(new[] { "administrator", "Member" }, members.Select(m => m.Role));
            Assert.Equal("Olga K", members[1].PageInfo.Name);
        }

        [Fact]
        public void FriendsAndFollowersWithTheirStatuses()
        {
            var follower = Read<VKFollower>("""
            {"response":{"count":2,"followers":[{"id":5,"first_name":"Ivan","last_name":"Petrov"},{"id":6,"first_name":"Olga","last_name":"K"}],
             "areFriends":[{"user_id":5,"friend_status":2,"read_state":"1"},{"user_id":6,"friend_status":3,"read_state":"0"}]}}
            """);

            // Each follower is paired with the areFriends entry whose user_id matches.
            // friend_status 2 gives IsConfirmed false and 3 gives true. read_state "1" gives
            // IsRead true and "0" false.
            var followers = VKontakteMapper.MapToGeneralFriend(follower.followers, false, follower.areFriends);
            Assert.Equal((false, true), (followers[0].IsConfirmed.Value, followers[0].IsRead.Value));
            Assert.Equal((true, false), (followers[1].IsConfirmed.Value, followers[1].IsRead.Value));

            // Passed true with no status list, every entry is confirmed and IsRead is left null.
            var friends = VKontakteMapper.MapToGeneralFriend(follower.followers, true);
            Assert.True(friends.All(f => f.IsConfirmed == true && f.IsRead == null && f.NetworkType == "VKontakte"));
            Assert.Equal(("5", "Ivan Petrov"), (friends[0].PageInfo.PageId, friends[0].PageInfo.Name));
        }

        [Fact]
        public void CommentsOfPostsAndPhotos()
        {
            var wallComments = Read<VKNewsFeed<VKWallPost>>("""
            {"response":{"count":2,"items":[
              {"id":31,"from_id":5,"date":1400000200,"text":"nice","likes":{"count":1,"user_likes":1}},
              {"id":32,"from_id":-1,"date":1400000300,"text":"thanks"}],
             "profiles":[{"id":5,"first_name":"Ivan","last_name":"Petrov","photo_50":"http://img/u5.jpg"}],
             "groups":[{"id":1,"name":"Club"}]}}
            """);
            // The test chooses the candidates itself: the profile whose id equals from_id, and the
            // first group. The mapper picks between them, as comments[1] below shows.
            var comments = wallComments.items.Select(c => VKontakteMapper.MapToGeneralComment(c,
                wallComments.profiles.FirstOrDefault(p => p.id == c.from_id), wallComments.groups.FirstOrDefault())).ToList();
            Assert.Equal(("31", "nice", "Ivan Petrov", "http://img/u5.jpg"), (comments[0]._id, comments[0].Text, comments[0].PageInfo.Name, comments[0].PageInfo.AvatarUrl));
            Assert.Equal((Unix(1400000200), 1, true, "VKontakte"), (comments[0].CreateDate, comments[0].LikeCount, comments[0].IsLiked, comments[0].NetworkType));
            // For from_id -1 the author is the group, and its PageId keeps the minus sign.
            Assert.Equal(("-1", "Club"), (comments[1].PageInfo.PageId, comments[1].PageInfo.Name));

            var photoComment = Read<VKNewsFeed<VKComment>>("""
            {"response":{"count":1,"items":[{"id":41,"from_id":9,"date":1400000400,"text":"wow"}],"profiles":[]}}
            """).items[0];
            // Given a null user, PageInfo is still built, carrying only the from_id as PageId.
            var unknownAuthor = VKontakteMapper.MapToGeneralComment(photoComment, (VKUser)null);
            Assert.Equal(("41", "wow", "9"), (unknownAuthor._id, unknownAuthor.Text, unknownAuthor.PageInfo.PageId));

            // wall.createComment answers with the new id only: the author is the caller's page
            var me = new PageInfo { PageId = "7", Name = "Anna Lee" };
            // A wall.createComment reply has only comment_id, which becomes _id. The PageInfo
            // overload takes the given object as the author.
            var created = VKontakteMapper.MapToGeneralComment(Read<VKComment>("""{"response":{"comment_id":55}}"""), me);
            Assert.Equal("55", created._id);
            // The very same PageInfo instance is stored, not a copy, so changing it later changes
            // the comment's author too.
            Assert.Same(me, created.PageInfo);
            // The reply carries no date, so CreateDate is set near the current UTC time. The test
            // allows one minute.
            Assert.True(created.CreateDate > DateTime.UtcNow.AddMinutes(-1));
        }

        [Fact]
        public void PhotosAndAlbums()
        {
            var photos = Read<VKList<VKPhoto>>("""
            {"response":{"count":1,"items":[{"id":3,"album_id":100,"owner_id":-1,"date":1400000000,"text":"cat",
              "photo_75":"http://img/75.jpg","photo_130":"http://img/130.jpg","photo_604":"http://img/604.jpg","photo_1280":"http://img/1280.jpg",
              "likes":{"count":2,"user_likes":1},"comments":{"count":3}}]}}
            """);
            // MapToImages takes the whole VKList, while MapToGeneralImageInfo below takes just its
            // items.
            var image = VKontakteMapper.MapToImages(photos).Single();
            Assert.Equal(("3", "-1", "100", "cat"), (image._id, image.PageId, image.AlbumId, image.Title));
            // url takes photo_1280, the largest size given, and urlSmall takes photo_130.
            Assert.Equal(("http://img/1280.jpg", "http://img/130.jpg"), (image.url, image.urlSmall));
            Assert.Equal((2, true, 3, "VKontakte"), (image.LikeCount, image.IsLiked, image.CommentCount, image.NetworkType));
            var info = VKontakteMapper.MapToGeneralImageInfo(photos.items).Single();
            // The preview uses photo_604, the middle size, rather than either size used above.
            Assert.Equal(("3", "http://img/604.jpg", Unix(1400000000)), (info.ImageId, info.PreviewUrl, info.CreateDate));

            // MapToGeneralAlbum is called here as an extension method on the parsed list.
            var albums = Read<VKList<VKAlbum>>("""
            {"response":{"count":1,"items":[{"id":100,"owner_id":5,"title":"Trips","size":12,"thumb_src":"http://img/t.jpg"}]}}
            """).MapToGeneralAlbum();
            // "size" becomes Count. A reply without a description gives an empty string, not null.
            Assert.Equal(("100", "Trips", 12, "http://img/t.jpg", ""), (albums[0]._id, albums[0].Name, albums[0].Count, albums[0].Cover, albums[0].Description));
        }

        [Fact]
        public void DialogListNamesUserDialogsAndChats()
        {
            var dialogs = Read<VKDialogs>("""
            {"response":{"count":2,"items":[
              {"unread":2,"message":{"id":1,"date":1400000000,"out":0,"user_id":5,"read_state":0,"title":" ... ","body":"hello"}},
              {"message":{"id":2,"date":1400000100,"out":1,"user_id":7,"read_state":1,"title":"Team","body":"ok","chat_id":3,"chat_active":[5,6]}}],
             "profiles":[{"id":5,"first_name":"Ivan","last_name":"Petrov"},{"id":6,"first_name":"Olga","last_name":"K"},{"id":7,"first_name":"Anna","last_name":"Lee"}]}}
            """);

            // The second argument is the account's own id. It is copied to SourceNetworkId and is
            // used as the author of outgoing messages.
            var list = VKontakteMapper.MapDialogsToGeneralPage(dialogs, "7").Dialog;
            var talk = list[0];
            // A dialog with no chat_id is named after user_id's profile, ignoring the " ... "
            // title. unread 2 sets HasUnread.
            Assert.Equal(("5", "Ivan Petrov", false, true, "7"), (talk.DialogId, talk.DialogName, talk.IsMultiDialog, talk.HasUnread, talk.SourceNetworkId));
            // With out 0 the last message's author is user_id. read_state 0 gives IsRead false.
            Assert.Equal(("hello", false, "5"), (talk.LastMessage.Text, talk.LastMessage.IsRead, talk.LastMessage.PageInfo.PageId));
            // A one-to-one dialog lists only the other user as a participant.
            Assert.Equal(new[] { "5" }, talk.Participants.Select(p => p.PageId));

            var chat = list[1];
            // A chat takes its id from chat_id and its name from title. UpdateTime is the last
            // message's date, and a missing "unread" means no unread messages.
            Assert.Equal(("3", "Team", true, false, Unix(1400000100)), (chat.DialogId, chat.DialogName, chat.IsMultiDialog, chat.HasUnread, chat.UpdateTime));
            // With out 1 the author is the account id "7", whose name is found in profiles.
            Assert.Equal("Anna Lee", chat.LastMessage.PageInfo.Name);
            // Chat participants come from chat_active ids in their given order, with the names
            // looked up in profiles.
            Assert.Equal(new[] { "Ivan Petrov", "Olga K" }, chat.Participants.Select(p => p.Name));
        }

        [Fact]
        public void MessageHistoryInTimeOrderWithAuthorsAndActions()
        {
            var history = Read<VKHistoryDialog>("""
            {"response":{"count":3,"messages":[
              {"id":12,"date":1400000200,"out":0,"user_id":5,"from_id":4,"read_state":0,"body":"",
               "chat_id":3,"action":"chat_invite_user","action_mid":6},
              {"id":11,"date":1400000100,"out":1,"user_id":5,"read_state":1,"body":"fine",
               "attachments":[{"type":"photo","photo":{"id":4,"owner_id":7,"photo_130":"http://img/130.jpg"}}]},
              {"id":10,"date":1400000000,"out":0,"user_id":5,"read_state":1,"body":"how are you?"}],
             "profiles":[{"id":5,"first_name":"Ivan","last_name":"Petrov","photo_100":"http://img/u5.jpg"}],
             "profilesacc":[{"id":7,"first_name":"Anna","last_name":"Lee"}]}}
            """);

            // The history becomes one full dialog, whose _id is the chat_id found in its messages.
            var dialog = VKontakteMapper.MapMessagesToGeneralPage(history, "7").FullDialogs.Single();
            Assert.Equal(("3", "VKontakte"), (dialog._id, dialog.NetworkType));
            // Patricipants holds user 5 only, not the chat's other ids.
            Assert.Equal(new[] { "5" }, dialog.Patricipants.Select(p => p.PageId));
            var m = dialog.DialogMessageList;
            // The reply lists the newest message first (12, 11, 10). The mapped list is in
            // ascending time.
            Assert.Equal(new[] { "10", "11", "12" }, m.Select(x => x._id));
            // An incoming message gets user_id as its author, with the avatar from photo_100 in
            // "profiles".
            Assert.Equal(("how are you?", "5", "http://img/u5.jpg", false), (m[0].Text, m[0].PageId, m[0].PageInfo.AvatarUrl, m[0].IsMyMessage));
            // An outgoing message is written by the account, and its name is resolved from
            // "profilesacc", not "profiles".
            Assert.Equal(("7", "Anna Lee", true, true), (m[1].PageId, m[1].PageInfo.Name, m[1].IsMyMessage, m[1].IsRead));
            // A photo attachment with only photo_130 uses it as Url.
            Assert.Equal("http://img/130.jpg", m[1].Attachments.Single().Url);
            // an author or an invited user missing from the profiles is left for the caller to load
            Assert.Equal("4", m[2].PageId);
            // from_id 4 overrides user_id 5 as the author. Since 4 is in no profile list, PageInfo
            // is null.
            Assert.Null(m[2].PageInfo);
            // action_mid is stored as the string "6".
            Assert.Equal(("chat_invite_user", "6"), (m[2].Action.Action, m[2].Action.ActionMid));
            Assert.Null(m[2].Action.User);
            // A message without an "action" field has a null Action, not an empty one.
            Assert.Null(m[1].Action);
        }

        [Fact]
        public void NotificationsTakeAuthorFeedbackAndParent()
        {
            var notification = Read<VKNotification>("""
            {"response":{"count":3,"items":[
              {"type":"comment_post","date":1400000000,
               "parent":{"id":20,"to_id":7,"from_id":7,"date":1390000000,"text":"my post"},
               "feedback":{"id":31,"from_id":5,"date":1400000000,"text":"nice post"}},
              {"type":"like_photo","date":1400000100,
               "parent":{"id":3,"owner_id":7,"album_id":100,"photo_130":"http://img/130.jpg","photo_604":"http://img/604.jpg"},
               "feedback":{"count":1,"items":[{"from_id":-1}]}},
              {"type":"reply_comment","date":1400000200,
               "parent":{"id":31,"owner_id":7,"text":"nice post","post":{"id":20,"owner_id":7,"text":"my post"}},
               "feedback":{"id":32,"from_id":5,"text":"@anna thanks"}},
              {"type":"mention","date":1400000300,"feedback":{"id":40,"from_id":5,"to_id":5,"text":"hi @anna"}}],
             "profiles":[{"id":5,"first_name":"Ivan","last_name":"Petrov","photo_100":"http://img/u5.jpg"}],
             "groups":[{"id":1,"name":"Club"}],"last_viewed":1400000000}}
            """);

            // Each item is mapped together with the whole reply, because authors are found in its
            // shared "profiles" and "groups".
            var items = notification.items.Select(i => VKontakteMapper.MapNotificationToGeneralNotificationInfo(notification, i)).ToList();

            var comment = items[0];
            // comment_post maps to Comment. The author is the feedback's from_id, looked up in
            // profiles.
            Assert.Equal((NotificationType.Comment, Unix(1400000000), "Ivan Petrov", "http://img/u5.jpg"), (comment.Type, comment.CreateDate, comment.PageInfo.Name, comment.PageInfo.AvatarUrl));
            // FeedBackPostId and FeedBackText come from the feedback, the parent fields come from
            // "parent", and PageId comes from the parent's to_id.
            Assert.Equal(("31", "nice post", "20", "my post", "7"), (comment.FeedBackPostId, comment.FeedBackText, comment.ParentPostId, comment.ParentPostText, comment.PageId));

            var like = items[1];
            // For like_photo the feedback is a list, and its first from_id -1 resolves to the
            // group. The parent photo gives the id, the photo_604 url and album_id.
            Assert.Equal(("Club", "3", "http://img/604.jpg", "100"), (like.PageInfo.Name, like.ParentPhotoId, like.ParentPhotoUrl, like.AlbumId));
            // A photo parent leaves the post fields null.
            Assert.Null(like.ParentPostId);

            var reply = items[2];
            // For reply_comment the parent is the comment itself, and the post is read from the
            // parent's nested "post".
            Assert.Equal(("31", "nice post", "20", "my post"), (reply.ParentCommentId, reply.ParentCommentText, reply.ParentPostId, reply.ParentPostText));

            // mention maps to MentionsMe and takes its text from the feedback, as it has no
            // parent.
            Assert.Equal((NotificationType.MentionsMe, "hi @anna"), (items[3].Type, items[3].FeedBackText));
        }
    }
}
