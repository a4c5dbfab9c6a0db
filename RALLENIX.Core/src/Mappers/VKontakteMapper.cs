/*
 * Turns VKontakte API replies into the General* model: pages, posts, comments, attachments,
 * photos, albums, communities, friends, dialogs, messages and notifications. Each public Map*
 * method takes one reply and builds its result from shared private helpers. FindPageInfo and the
 * MapToPageInfo pair find authors in the profiles and groups lists that come with a reply.
 * MapToAttachments and MapToGeo turn attachments and places into the shared types, the three photo
 * URL helpers pick a copy of a photo, and FromUnixTime converts every date. The only shared state
 * is the read-only epoch. A null list in a reply gives an empty result, and the page, post and
 * notification mappers catch every exception and return what they have filled in so far.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core.Mappers
{
    /// <summary>
    /// Maps the VKontakte API objects to the General* model. Ids become strings; a community that
    /// owns or writes something has a negative id, as in the VKontakte API. Dates are unix times.
    /// </summary>
    public static class VKontakteMapper
    {
        /// <summary>
        /// UTC start point for every converted date, so each result has DateTimeKind.Utc; for
        /// example, 86400 seconds gives one day after this point.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// A missing date read as 0 comes back as the epoch itself, which is why the createComment
        /// overload checks for date 0.
        /// </summary>
        private static DateTime FromUnixTime(long unixTime)
        {
            return UnixEpoch.AddSeconds(unixTime);
        }

        #region Pages

        /// <summary>
        /// isMyPage marks the account's own page. If any step throws, the catch returns the page
        /// with only the fields set before that step.
        /// </summary>
        public static GeneralPage MapToGeneralPage(VKUser s, bool isMyPage = false)
        {
            var page = new GeneralPage();
            try
            {
                page._id = s.id.ToString();
                page.NetworkType = "VKontakte";
                page.PageType = "User";
                page.IsMyPage = isMyPage;
                page.FirstName = s.first_name;
                page.LastName = s.last_name;
                page.FullName = FullName(s);
                page.AvatarUrl = GetAvatar(s);
                page.Status = s.status;
                page.Deactivated = s.deactivated;

                page.Profile = new GeneralProfile();
                page.Profile.Name = FullName(s);
                page.Profile.Username = s.screen_name;
                // A sex of 1 gives female and 2 gives male; 0 or any other value leaves Gender
                // null.
                page.Profile.Gender = s.sex == 1 ? "female" : s.sex == 2 ? "male" : null;
                page.Profile.Website = s.site;
                page.Profile.AboutMyself = s.about;
                // Kept as the text of the online value, not as a bool.
                page.Profile.Online = s.online.ToString();
                DateTime birthDay;
                // Only a full day.month.year value parses, with one or two digits for day and
                // month; a value without a year fails and BirthDay keeps its default.
                if (DateTime.TryParseExact(s.bdate, "d.M.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out birthDay))
                {
                    page.Profile.BirthDay = birthDay;
                }
                // Address is never null: it is empty when neither city nor country is given, and
                // otherwise holds one entry whose missing half is null.
                page.Profile.Address = new List<Address>();
                if (s.city != null || s.country != null)
                {
                    page.Profile.Address.Add(new Address
                    {
                        City = s.city != null ? s.city.title : null,
                        Country = s.country != null ? s.country.title : null
                    });
                }
                // friend_status 3 means the two are friends (see MapToGeneralFriend), so either
                // flag is enough.
                page.Profile.IsFriend = s.is_friend == 1 || s.friend_status == 3;
                page.Profile.FriendState = page.Profile.IsFriend ? "Friend" : "Foreign";
                page.Profile.IsCanPost = s.can_post == 1;
                page.Profile.IsCanSeeAllPosts = s.can_see_all_posts == 1;
                page.Profile.IsCanSeeAudio = s.can_see_audio == 1;
                page.Profile.IsCanWritePrivateMessage = s.can_write_private_message == 1;
                // This reads IsFriend set above, so it must stay after it: a request can be sent
                // only from someone else's page that is not already a friend.
                page.Profile.IsCanSendFriendRequest = !isMyPage && !page.Profile.IsFriend;
            }
            catch (Exception)
            {

            }
            return page;
        }

        /// <summary>
        /// A user keeps its positive id as PageId.
        /// </summary>
        private static PageInfo MapToPageInfo(VKUser s)
        {
            return new PageInfo
            {
                Type = "User",
                PageId = s.id.ToString(),
                Name = FullName(s),
                AvatarUrl = GetAvatar(s),
                CanPostOnWall = s.can_post == 1,
                Online = s.online.ToString()
            };
        }

        /// <summary>
        /// A community as the author or owner of an object: its id is negative, as in from_id.
        /// </summary>
        private static PageInfo MapToPageInfo(VKGroup s)
        {
            // Negating the id makes group 42 become "-42", the same form a community has in
            // from_id or owner_id.
            return new PageInfo
            {
                Type = "Group",
                PageId = (-s.id).ToString(),
                Name = s.name,
                AvatarUrl = GetAvatar(s),
                CanPostOnWall = s.can_post == 1
            };
        }

        /// <summary>
        /// The author with this id from the profiles (positive id) or groups (negative id) that
        /// come with a VKontakte list; only the id when neither holds it.
        /// </summary>
        private static PageInfo FindPageInfo(long id, IEnumerable<VKUser> profiles, IEnumerable<VKGroup> groups)
        {
            // The sign of id picks the list: 15 is looked up among the profiles and -15 as group
            // 15. An id of 0, or a null list, matches neither.
            var user = id > 0 && profiles != null ? profiles.FirstOrDefault(p => p.id == id) : null;
            if (user != null)
                return MapToPageInfo(user);
            var group = id < 0 && groups != null ? groups.FirstOrDefault(g => g.id == -id) : null;
            if (group != null)
                return MapToPageInfo(group);
            // When nothing is found, the result has only the id; Name and AvatarUrl stay null, and
            // callers such as the dialog mapper then get a null name.
            return new PageInfo { PageId = id.ToString() };
        }

        private static string FullName(VKUser s)
        {
            // Trim drops the joining space when one part is empty or null, so a user with only a
            // first name gets that name alone.
            return (s.first_name + " " + s.last_name).Trim();
        }

        private static string GetAvatar(VKUser s)
        {
            // Takes the largest avatar present and gives null when the user has none.
            return s.photo_max ?? s.photo_200 ?? s.photo_100 ?? s.photo_50;
        }

        private static string GetAvatar(VKGroup s)
        {
            return s.photo_200 ?? s.photo_100 ?? s.photo_50;
        }

        #endregion

        #region Posts and comments

        /// <summary>
        /// A null feed or null items gives an empty list; the feed's profiles and groups are passed
        /// on so each post can find its author.
        /// </summary>
        public static List<GeneralPost> MapToGeneralPost(VKNewsFeed<VKWallPost> feed)
        {
            var posts = new List<GeneralPost>();
            if (feed != null && feed.items != null)
            {
                foreach (var item in feed.items)
                {
                    posts.Add(MapToGeneralPost(item, feed.profiles, feed.groups));
                }
            }
            return posts;
        }

        /// <summary>
        /// wall.get items carry id, owner_id and from_id; newsfeed items post_id and source_id.
        /// A repost takes the text (when it has none) and the attachments of the reposted post.
        /// </summary>
        private static GeneralPost MapToGeneralPost(VKWallPost s, List<VKUser> profiles, List<VKGroup> groups)
        {
            var post = new GeneralPost();
            try
            {
                // A wall.get item has owner_id, while a newsfeed item has 0 there and carries
                // source_id. The author falls back to the owner when from_id is 0.
                var ownerId = s.owner_id != 0 ? s.owner_id : s.source_id;
                var authorId = s.from_id != 0 ? s.from_id : ownerId;

                // A newsfeed item carries post_id; a wall.get item has post_id 0 and uses id.
                post._id = (s.post_id != 0 ? s.post_id : s.id).ToString();
                post.PageId = ownerId.ToString();
                post.NetworkType = "VKontakte";
                post.PostType = s.post_type ?? s.type;
                post.CreateDate = FromUnixTime(s.date);
                post.Text = s.text;
                post.PageInfo = FindPageInfo(authorId, profiles, groups);
                // MapToAttachments never returns null, so the repost branch below can AddRange
                // onto this list.
                post.Attachment = MapToAttachments(s.attachments);

                if (s.copy_history != null && s.copy_history.Count > 0)
                {
                    // Only the first entry of copy_history is read; deeper reposts in the chain
                    // are ignored. The post's own attachments stay first and the reposted ones
                    // follow.
                    var original = s.copy_history[0];
                    post.IsRepost = true;
                    if (string.IsNullOrEmpty(post.Text))
                        post.Text = original.text;
                    post.Attachment.AddRange(MapToAttachments(original.attachments));
                }

                // Like stays empty; only the count and the account's own like are mapped.
                post.Like = new List<Like>();
                post.LikeCount = s.likes != null ? s.likes.count : 0;
                post.IsLiked = s.likes != null && s.likes.user_likes == 1;
                post.CommentCount = s.comments != null ? s.comments.count : 0;
                post.CanBeCommented = s.comments != null && s.comments.can_post == 1;
                post.RepostCount = s.reposts != null ? s.reposts.count : 0;
                post.Location = MapToGeo(s.geo);
            }
            catch (Exception)
            {

            }
            return post;
        }

        /// <summary>
        /// A comment of wall.getComments (read as a post); a community writes with a negative
        /// from_id and is taken from group when the ids agree.
        /// </summary>
        public static GeneralComment MapToGeneralComment(VKWallPost s, VKUser profile, VKGroup group)
        {
            // A given profile wins. Without one, profiles is passed as null, so a positive from_id
            // yields only its id, and a negative from_id finds the group only when it is the one
            // passed in.
            var comment = NewComment(s.id, s.date, s.text, s.likes, s.attachments);
            comment.PageInfo = profile != null
                ? MapToPageInfo(profile)
                : FindPageInfo(s.from_id, null, group != null ? new List<VKGroup> { group } : null);
            return comment;
        }

        public static GeneralComment MapToGeneralComment(VKComment s, VKUser profile)
        {
            var comment = NewComment(s.id, s.date, s.text, s.likes, s.attachments);
            // Without a profile, the author is known only by from_id.
            comment.PageInfo = profile != null ? MapToPageInfo(profile) : new PageInfo { PageId = s.from_id.ToString() };
            return comment;
        }

        /// <summary>
        /// The reply of wall.createComment (comment_id alone): the comment just written by the
        /// page in myPageInfo, dated now.
        /// </summary>
        public static GeneralComment MapToGeneralComment(VKComment s, PageInfo myPageInfo)
        {
            // comment_id is preferred because the createComment reply has it alone. A reply with
            // no date would map to the epoch, so it is replaced by the current UTC time.
            var comment = NewComment(s.comment_id != 0 ? s.comment_id : s.id, s.date, s.text, s.likes, s.attachments);
            if (s.date == 0)
                comment.CreateDate = DateTime.UtcNow;
            comment.PageInfo = myPageInfo;
            return comment;
        }

        /// <summary>
        /// Shared by the three comment overloads; it leaves PageInfo for each of them to set.
        /// </summary>
        private static GeneralComment NewComment(long id, long date, string text, VKLikes likes, List<VKAttachment> attachments)
        {
            return new GeneralComment
            {
                _id = id.ToString(),
                NetworkType = "VKontakte",
                CreateDate = FromUnixTime(date),
                Text = text,
                Like = new List<Like>(),
                LikeCount = likes != null ? likes.count : 0,
                IsLiked = likes != null && likes.user_likes == 1,
                Attachment = MapToAttachments(attachments)
            };
        }

        /// <summary>
        /// A null list gives an empty list, and kinds that MapToAttachment does not know are
        /// dropped, so the result can be shorter than the input.
        /// </summary>
        private static List<Attachment> MapToAttachments(List<VKAttachment> attachments)
        {
            var result = new List<Attachment>();
            if (attachments != null)
            {
                foreach (var a in attachments)
                {
                    var attachment = MapToAttachment(a);
                    if (attachment != null)
                        result.Add(attachment);
                }
            }
            return result;
        }

        /// <summary>
        /// Photos, links and videos; other kinds are left out.
        /// </summary>
        private static Attachment MapToAttachment(VKAttachment s)
        {
            // Checked in the order photo, link, video; an attachment that holds more than one of
            // these maps as the first found.
            var photo = s.photo ?? s.posted_photo;
            if (photo != null)
            {
                // Url is the largest copy and Cover the preview copy of the same photo.
                return new Attachment { Type = "photo", Url = GetPhotoUrl(photo), Cover = GetPreviewUrl(photo), Title = photo.text };
            }
            if (s.link != null)
            {
                // The link's own image_src is preferred as the cover, then a preview of the link's
                // photo, else null.
                return new Attachment
                {
                    Type = "link",
                    Url = s.link.url,
                    Title = s.link.title,
                    Cover = s.link.image_src ?? (s.link.photo != null ? GetPreviewUrl(s.link.photo) : null)
                };
            }
            if (s.video != null)
            {
                // The id joins owner and video id, so owner -5 and video 7 give "-5_7". When there
                // is no player, the URL is built from this id.
                var videoId = s.video.owner_id + "_" + s.video.id;
                return new Attachment
                {
                    Type = "video",
                    VideoId = videoId,
                    Url = s.video.player ?? "https://vk.com/video" + videoId,
                    Title = s.video.title,
                    Cover = s.video.photo_320 ?? s.video.photo_130
                };
            }
            return null;
        }

        /// <summary>
        /// coordinates is "latitude longitude"; the place gives the name.
        /// </summary>
        private static Geo MapToGeo(VKGeo s)
        {
            // No geo gives no Location at all, not an empty one.
            if (s == null)
                return null;
            var geo = new Geo { Info = s.place != null ? s.place.title : null };
            // A value of "1.5 2.25" gives latitude 1.5 and longitude 2.25. Invariant culture
            // requires a point as the decimal mark. Any other shape leaves both coordinates at
            // their default but keeps the place name.
            var parts = (s.coordinates ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            double latitude, longitude;
            if (parts.Length == 2
                && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out longitude))
            {
                geo.Latitude = latitude;
                geo.Longitude = longitude;
            }
            return geo;
        }

        #endregion

        #region Photos and albums

        /// <summary>
        /// The largest copy: from sizes, else the largest photo_* field.
        /// </summary>
        private static string GetPhotoUrl(VKPhoto s)
        {
            // Sizes are ranked by area, so 800x600 (480000) beats 604x604 (364816); on a tie the
            // first in list order wins. The size's url is used, else its src.
            if (s.sizes != null && s.sizes.Count > 0)
            {
                var size = s.sizes.OrderByDescending(x => x.width * x.height).First();
                return size.url ?? size.src;
            }
            // Used only when there is no sizes list; this gives null when no field is set.
            return s.photo_2560 ?? s.photo_1280 ?? s.photo_807 ?? s.photo_604 ?? s.photo_130 ?? s.photo_75;
        }

        /// <summary>
        /// The copy of about 604 pixels (size x) for previews.
        /// </summary>
        private static string GetPreviewUrl(VKPhoto s)
        {
            // The size of type x comes first, then the mid-size fields. The chain ends in
            // GetPhotoUrl, so a photo with only large copies still gets a URL.
            var size = s.sizes != null ? s.sizes.FirstOrDefault(x => x.type == "x") : null;
            if (size != null)
                return size.url ?? size.src;
            return s.photo_604 ?? s.photo_807 ?? s.photo_130 ?? s.photo_75 ?? GetPhotoUrl(s);
        }

        private static string GetSmallUrl(VKPhoto s)
        {
            // Looks for the size of type m, then the small fields. It falls back through
            // GetPreviewUrl to the largest copy, so it returns any URL the photo has.
            var size = s.sizes != null ? s.sizes.FirstOrDefault(x => x.type == "m") : null;
            if (size != null)
                return size.url ?? size.src;
            return s.photo_130 ?? s.photo_75 ?? GetPreviewUrl(s);
        }

        /// <summary>
        /// A null photo gives null. PageId is the owner id, which is negative for a community's
        /// photo.
        /// </summary>
        public static GeneralImage MapToGeneralImage(VKPhoto s)
        {
            if (s == null)
                return null;
            return new GeneralImage
            {
                _id = s.id.ToString(),
                NetworkType = "VKontakte",
                PageId = s.owner_id.ToString(),
                AlbumId = s.album_id.ToString(),
                Title = s.text,
                url = GetPhotoUrl(s),
                urlSmall = GetSmallUrl(s),
                CreateDate = FromUnixTime(s.date),
                Like = new List<Like>(),
                LikeCount = s.likes != null ? s.likes.count : 0,
                IsLiked = s.likes != null && s.likes.user_likes == 1,
                CommentCount = s.comments != null ? s.comments.count : 0
            };
        }

        public static List<GeneralImage> MapToImages(VKList<VKPhoto> photos)
        {
            // A null list gives an empty list; a null item inside it maps to a null entry.
            return photos != null && photos.items != null ? photos.items.Select(MapToGeneralImage).ToList() : new List<GeneralImage>();
        }

        public static List<GeneralImageInfo> MapToGeneralImageInfo(List<VKPhoto> photos)
        {
            var result = new List<GeneralImageInfo>();
            if (photos != null)
            {
                foreach (var photo in photos)
                {
                    result.Add(new GeneralImageInfo
                    {
                        ImageId = photo.id.ToString(),
                        PreviewUrl = GetPreviewUrl(photo),
                        Title = photo.text,
                        CreateDate = FromUnixTime(photo.date)
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Extension form of the album mapping. Description becomes an empty string, not null. The
        /// cover is thumb_src, else a preview of the thumb photo, else an empty string.
        /// </summary>
        public static List<GeneralImageAlbum> MapToGeneralAlbum(this VKList<VKAlbum> albums)
        {
            var result = new List<GeneralImageAlbum>();
            if (albums != null && albums.items != null)
            {
                foreach (var album in albums.items)
                {
                    result.Add(new GeneralImageAlbum
                    {
                        _id = album.id,
                        NetworkType = "VKontakte",
                        Name = album.title,
                        Description = album.description ?? string.Empty,
                        Count = album.size,
                        Cover = album.thumb_src ?? (album.thumb != null ? GetPreviewUrl(album.thumb) : string.Empty),
                        Privacy = album.privacyview != null ? album.privacyview.category : null
                    });
                }
            }
            return result;
        }

        #endregion

        #region Communities and friends

        public static List<GeneralCommunity> MapToGeneralCommunityList(VKList<VKGroup> groups)
        {
            var result = new List<GeneralCommunity>();
            if (groups != null && groups.items != null)
            {
                foreach (var group in groups.items)
                {
                    // MapToPageInfo gives a group a negative id; the community list overwrites it
                    // with the positive one.
                    var page = MapToPageInfo(group);
                    page.PageId = group.id.ToString();
                    // Role is Administrator only when is_admin is 1, and IsConfirmed follows
                    // is_member.
                    result.Add(new GeneralCommunity
                    {
                        PageInfo = page,
                        NetworkType = "VKontakte",
                        CommunityType = GetCommunityType(group),
                        Role = group.is_admin == 1 ? "Administrator" : "Member",
                        IsConfirmed = group.is_member == 1
                    });
                }
            }
            return result;
        }

        public static GeneralCommunityPage MapToGeneralCommunityPage(VKGroup s)
        {
            // A null group gives null.
            if (s == null)
                return null;
            return new GeneralCommunityPage
            {
                _id = s.id.ToString(),
                NetworkType = "VKontakte",
                CommunityType = GetCommunityType(s),
                Name = s.name,
                AvatarUrl = GetAvatar(s),
                IsAdministrator = s.is_admin == 1,
                IsGroupCreator = s.admin_level == 3,
                IsGroupMember = s.is_member == 1,
                CommunityMembers = new List<CommunityMember>(),
                Profile = new CommunityProfile
                {
                    BIO = s.description,
                    Website = s.site,
                    City = s.city != null ? s.city.title : null,
                    Country = s.country != null ? s.country.title : null,
                    IsOpenGroup = s.is_closed == 0,
                    IsPrivate = s.is_closed == 2,
                    CanPost = s.can_post == 1
                }
            };
        }

        private static string GetCommunityType(VKGroup s)
        {
            // event and page are named as such; any other type, including null, becomes Group.
            return s.type == "event" ? "Event" : s.type == "page" ? "Page" : "Group";
        }

        /// <summary>
        /// role is set for the managers of a community only.
        /// </summary>
        public static List<GeneralCommunityMember> MapToGeneralCommunityMembers(List<VKUser> users)
        {
            // A user without role gets Member.
            var result = new List<GeneralCommunityMember>();
            if (users != null)
            {
                foreach (var user in users)
                {
                    result.Add(new GeneralCommunityMember
                    {
                        NetworkType = "VKontakte",
                        PageInfo = MapToPageInfo(user),
                        Role = user.role ?? "Member"
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// With statuses (friends.areFriends of followers), a follower is confirmed when the two are
        /// friends (friend_status 3) and read when its request has been seen.
        /// </summary>
        public static List<GeneralFriend> MapToGeneralFriend(List<VKUser> users, bool isFriend, List<VKStatus> statuses = null)
        {
            // Without statuses, IsConfirmed is just isFriend and IsRead keeps its default.
            var result = new List<GeneralFriend>();
            if (users != null)
            {
                foreach (var user in users)
                {
                    var friend = new GeneralFriend
                    {
                        NetworkType = "VKontakte",
                        PageInfo = MapToPageInfo(user),
                        IsConfirmed = isFriend
                    };
                    if (statuses != null)
                    {
                        // Statuses are matched by user_id. A follower with no status stays
                        // unconfirmed unless isFriend, and stays unread.
                        var status = statuses.FirstOrDefault(x => x.user_id == user.id);
                        // For example, isFriend false with friend_status 3 gives a confirmed
                        // friend.
                        friend.IsConfirmed = isFriend || (status != null && status.friend_status == 3);
                        // read_state is compared as the text "1" here, unlike the number in
                        // messages.
                        friend.IsRead = status != null && status.read_state == "1";
                    }
                    result.Add(friend);
                }
            }
            return result;
        }

        #endregion

        #region Dialogs and messages

        /// <summary>
        /// One GeneralDialogInfo a dialog: a group chat is named by its title and id (chat_id), a
        /// talk with one user by that user.
        /// </summary>
        public static GeneralPage MapDialogsToGeneralPage(VKDialogs dialogs, string sourceNetworkId)
        {
            // The Dialog list is always created, so a null reply gives a page with an empty list.
            var page = new GeneralPage();
            page.Dialog = new List<GeneralDialogInfo>();
            if (dialogs == null || dialogs.items == null)
                return page;

            // Items without a message are skipped.
            foreach (var item in dialogs.items.Where(i => i.message != null))
            {
                var m = item.message;
                var isChat = m.chat_id != 0;
                // Looked up among profiles only, since groups is null. If the user is missing,
                // opponent has only its id and a one-to-one dialog gets a null name.
                var opponent = FindPageInfo(m.user_id, dialogs.profiles, null);
                var dialog = new GeneralDialogInfo
                {
                    DialogId = (isChat ? m.chat_id : m.user_id).ToString(),
                    DialogName = isChat ? m.title : opponent.Name,
                    NetworkType = "VKontakte",
                    SourceNetworkId = sourceNetworkId,
                    UpdateTime = FromUnixTime(m.date),
                    IsMultiDialog = isChat,
                    HasUnread = item.unread > 0,
                    LastMessage = MapToGeneralMessage(m, dialogs.profiles, sourceNetworkId)
                };
                // In a chat, each id in chat_active becomes a participant. In a one-to-one talk,
                // or a chat without chat_active, the opponent is the only participant.
                dialog.Participants = isChat && m.chat_active != null
                    ? m.chat_active.Select(id => FindPageInfo(id, dialogs.profiles, null)).ToList()
                    : new List<PageInfo> { opponent };
                page.Dialog.Add(dialog);
            }
            return page;
        }

        /// <summary>
        /// One GeneralDialog with the messages in time order; a message whose author is not in
        /// the profiles keeps PageInfo null, so the caller loads that page.
        /// </summary>
        public static GeneralPage MapMessagesToGeneralPage(VKHistoryDialog history, string sourceNetworkId)
        {
            // history must not be null: its lists are read without a check.
            var page = new GeneralPage();
            var dialog = new GeneralDialog { NetworkType = "VKontakte" };
            // The two profile lists are joined so that both kinds of author can be found.
            var profiles = new List<VKUser>();
            if (history.profiles != null)
                profiles.AddRange(history.profiles);
            if (history.profilesacc != null)
                profiles.AddRange(history.profilesacc);

            // The account's own page is left out by comparing id text with sourceNetworkId.
            // GroupBy drops a user that appears in both lists, keeping the first copy.
            dialog.Patricipants = profiles.Where(p => p.id.ToString() != sourceNetworkId)
                .GroupBy(p => p.id).Select(g => MapToPageInfo(g.First())).ToList();
            // Sorted oldest first whatever order the API gives; messages with equal dates keep
            // their API order.
            dialog.DialogMessageList = (history.messages ?? new List<VKMessage>())
                .Select(m => MapToGeneralMessage(m, profiles, sourceNetworkId))
                .OrderBy(m => m.CreateDate).ToList();
            // The dialog id comes from the first message in API order, before the sort: its
            // chat_id, else its user_id.
            var first = history.messages != null ? history.messages.FirstOrDefault() : null;
            if (first != null)
                dialog._id = (first.chat_id != 0 ? first.chat_id : first.user_id).ToString();

            page.FullDialogs = new List<GeneralDialog> { dialog };
            return page;
        }

        /// <summary>
        /// The author is from_id, else the user (out = 0) or the account itself (out = 1).
        /// </summary>
        private static GeneralMessage MapToGeneralMessage(VKMessage s, List<VKUser> profiles, string sourceNetworkId)
        {
            // The author is from_id when set. Otherwise, an outgoing message (out 1) belongs to
            // the account and an incoming one to user_id; for example, out 1 with from_id 0 gives
            // sourceNetworkId.
            var authorId = s.from_id != 0 ? s.from_id.ToString() : s.@out == 1 ? sourceNetworkId : s.user_id.ToString();
            // Matched by id text; when no profile matches, PageInfo stays null.
            var author = profiles != null ? profiles.FirstOrDefault(p => p.id.ToString() == authorId) : null;
            var message = new GeneralMessage
            {
                _id = s.id.ToString(),
                NetworkType = "VKontakte",
                PageId = authorId,
                PageInfo = author != null ? MapToPageInfo(author) : null,
                Text = s.body,
                CreateDate = FromUnixTime(s.date),
                IsRead = s.read_state == 1,
                IsMyMessage = s.@out == 1,
                Attachments = MapToAttachments(s.attachments),
                Location = MapToGeo(s.geo)
            };
            // Only service messages have an action. The user it names is looked up by action_mid
            // and is null when not in the profiles.
            if (s.action != null)
            {
                var user = profiles != null ? profiles.FirstOrDefault(p => p.id == s.action_mid) : null;
                message.Action = new MessageAction
                {
                    Action = s.action,
                    ActionTitle = s.action_text,
                    ActionMid = s.action_mid.ToString(),
                    User = user != null ? MapToPageInfo(user) : null
                };
            }
            return message;
        }

        #endregion

        #region Notifications

        /// <summary>
        /// One item of notifications.get. type names what happened (comment_post, reply_comment,
        /// like_photo, copy_post, mention ...). feedback is a comment, or a list of the authors of
        /// likes and copies; parent is the post, photo or comment it concerns, a comment holding
        /// its own post or photo.
        /// </summary>
        public static GeneralNotificationInfo MapNotificationToGeneralNotificationInfo(VKNotification notification, VKItem item)
        {
            // If any step throws, the catch returns the notification with only the fields set so
            // far.
            var info = new GeneralNotificationInfo();
            try
            {
                var type = item.type ?? "";
                info.NetworkType = "VKontakte";
                info.CreateDate = FromUnixTime(item.date);
                // A type starting with mention gives MentionsMe and one starting with copy gives
                // RetweetsOfMe; every other type, likes included, is Comment. A null type counts
                // as empty.
                info.Type = type.StartsWith("mention") ? NotificationType.MentionsMe
                    : type.StartsWith("copy") ? NotificationType.RetweetsOfMe
                    : NotificationType.Comment;
                info.Attachment = new List<Attachment>();

                var feedback = item.feedback;
                if (feedback != null)
                {
                    // A comment carries from_id. For likes and copies the first author in the list
                    // stands for all of them; with neither, PageInfo stays null.
                    long? authorId = feedback.from_id;
                    if (authorId == null && feedback.items != null && feedback.items.Count > 0)
                        authorId = feedback.items[0].from_id;
                    if (authorId != null)
                        info.PageInfo = FindPageInfo(authorId.Value, notification.profiles, notification.groups);
                    // _id and FeedBackPostId are set together and only when feedback has an id.
                    if (feedback.id != null)
                        info._id = info.FeedBackPostId = feedback.id.ToString();
                    info.FeedBackText = feedback.text;
                    // Replaces the empty list set above; MapToAttachments gives an empty list for
                    // null.
                    info.Attachment = MapToAttachments(feedback.attachments);
                }

                var parent = item.parent;
                if (parent != null)
                {
                    // A parent that holds a post, photo or video is a comment, so its id and text
                    // fill the comment fields. For a comment on a video only these are set.
                    if (parent.post != null || parent.photo != null || parent.video != null)
                    {
                        info.ParentCommentId = parent.id.ToString();
                        info.ParentCommentText = parent.text;
                        if (parent.post != null)
                            MapParentPost(info, parent.post.id, parent.post.to_id != 0 ? parent.post.to_id : parent.post.owner_id, parent.post.text);
                        if (parent.photo != null)
                            MapParentPhoto(info, parent.photo);
                    }
                    else if (type.Contains("photo"))
                    {
                        MapParentPhoto(info, new VKPhoto
                        {
                            id = parent.id,
                            owner_id = parent.owner_id,
                            album_id = parent.album_id ?? 0,
                            photo_130 = parent.photo_130,
                            photo_604 = parent.photo_604
                        });
                    }
                    else if (!type.Contains("video") && !type.Contains("topic"))
                    {
                        // Any other parent is read as a post, except under video and topic types,
                        // which get no parent fields.
                        MapParentPost(info, parent.id, parent.to_id ?? parent.owner_id, parent.text);
                    }
                }
            }
            catch (Exception)
            {

            }
            return info;
        }

        /// <summary>
        /// Also sets PageId to the post's owner.
        /// </summary>
        private static void MapParentPost(GeneralNotificationInfo info, long postId, long ownerId, string text)
        {
            info.ParentPostId = postId.ToString();
            info.ParentPostText = text;
            info.PageId = ownerId.ToString();
        }

        /// <summary>
        /// Also sets PageId. When a comment has both a post and a photo, this runs last, so the
        /// photo's owner wins.
        /// </summary>
        private static void MapParentPhoto(GeneralNotificationInfo info, VKPhoto photo)
        {
            info.ParentPhotoId = photo.id.ToString();
            // The preview copy serves as the notification's picture.
            info.ParentPhotoUrl = GetPreviewUrl(photo);
            info.AlbumId = photo.album_id.ToString();
            info.PageId = photo.owner_id.ToString();
        }

        #endregion
    }
}
