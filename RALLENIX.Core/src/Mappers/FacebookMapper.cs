/*
 * Converts Facebook DTOs (users, posts, comments, likes, inbox threads, events, groups, albums,
 * photos and group members) into the network-neutral General* models, marking each result's
 * network as "Facebook". Every method is static and shares no state beyond one constant. List
 * overloads walk an edge's data collection and hand each element to the matching single-item
 * overload, so the per-item rules live in one place. Many mappers wrap their body in try/catch:
 * single-item ones then return whatever was filled before the failure, while several list ones
 * return null instead of a partial list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RALLENIX.Core.Helpers;
using RALLENIX.DTO.Model.Facebook;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core.Mappers
{
    public class FacebookMapper
    {

        /// <summary>
        /// Compared with the id of the application that published a post, so that MapToGeneralPost
        /// can flag posts written through this application.
        /// </summary>
        public const string APP_ID = "YOUR_FACEBOOK_APP_ID";

        /// <summary>
        /// Builds a user page from one FbUser, creating a fresh Profile first so every later
        /// assignment has a target. Because the whole body is inside a try with an empty catch, an
        /// exception part-way through returns a page with only the fields set before it. For
        /// example, a null s leaves Profile created but _id, names and network type unset.
        /// </summary>
        public static GeneralPage MapToGeneralPage(FbUser s, bool isMyPage = false)
        {
            GeneralPage page = new GeneralPage();
            try
            {
                page.Profile = new GeneralProfile();
                // The School and HighSchool lists are created only when education data exists, so
                // a user without education keeps both lists null rather than empty.
                if (s.education != null)
                {

                    var highSchools = s.education.Where(e => e.type == "High School");
                    var colleges = s.education.Where(e => e.type == "College");

                    page.Profile.School = new List<School>();
                    page.Profile.HighSchool = new List<HighSchool>();
                    if (highSchools != null)
                        highSchools.ForEach(x => page.Profile.School.Add(new School() { Name = x.school != null ? x.school.name : null }));

                    if (colleges != null)
                        colleges.ForEach(x => page.Profile.HighSchool.Add(new HighSchool()
                        {
                            Name = x.school != null ? x.school.name : null,
                            Graduation = x.year != null ? x.year.name : null
                        }));
                }
                if (s.work != null)
                {
                    var colleges = s.work;
                    page.Profile.Job = new List<Job>();
                    foreach (var c in colleges)
                    {
                        var college = new Job();
                        // The location is appended in parentheses. An employer "Acme" at location
                        // "Oslo" gives "Acme (Oslo)". With no location the name is used unchanged,
                        // and with no employer only the " (Oslo)" part remains.
                        var location = c.location == null ? "" : " (" + c.location.name + ")";
                        college.CompanyName = (c.employer != null ? c.employer.name : "") + location;
                        college.YearFrom = c.start_date;
                        college.YearTo = c.end_date;
                        college.Description = c.position != null ? c.position.name : "";
                        page.Profile.Job.Add(college);

                    }
                }
                // Address is always a fresh list. The hometown entry comes first and is flagged
                // IsHometown, and the current location follows, so the list holds zero, one or two
                // entries.
                page.Profile.Address = new List<Address>();
                if (s.hometown != null)
                {
                    page.Profile.Address.Add(new Address() { City = s.hometown.name, IsHometown = true });
                }
                if (s.location != null)
                {
                    page.Profile.Address.Add(new Address() { City = s.location.name, IsHometown = false });
                }
                page.Profile.Politics = s.political != null ? s.political : "";
                page.Profile.Religion = s.religion;
                page._id = s.id;
                page.NetworkType = "Facebook";
                page.PageType = "User";
                page.IsMyPage = isMyPage;
                page.FirstName = s.first_name;
                page.LastName = s.last_name;
                // When the full name is missing it is joined from the parts. First "Ann" and last
                // "Lee" give "Ann Lee", and two null parts give a single space.
                page.Profile.Name = s.name ?? (s.first_name + " " + s.last_name);

                page.Profile.BIO = s.bio;
                page.Profile.Gender = s.gender;
                page.Email = s.email;
                page.Profile.Website = s.website;
                page.Profile.AboutMyself = s.about;
                // Only picture is null-checked here. A picture with null data throws, and the
                // catch then drops every assignment after this one.
                page.AvatarUrl = s.picture != null ? s.picture.data.url : null;
                page.Cover = s.cover != null ? s.cover.source : null;
                page.Profile.IsCanSendFriendRequest = true;
                page.Profile.IsCanWritePrivateMessage = true;
            }
            catch (Exception)
            {

            }
            return page;
        }

        /// <summary>
        /// Maps one FbPost. A "video" post gets a single attachment from AddVideoToAttachment and
        /// never looks at its attachments edge, while every other type copies the attachments edge
        /// item by item.
        /// </summary>
        public static GeneralPost MapToGeneralPost(FbPost s)
        {
            GeneralPost post = new GeneralPost();
            try
            {
                post.Attachment = new List<Attachment>();
                if (s.type == "video")
                {
                    post.Attachment.Add(AddVideoToAttachment(s));
                }

                else if (s.attachments != null && s.attachments.data != null)
                {
                    // This replaces the empty list created above, so the result is empty or holds
                    // one Attachment per item in the edge.
                    post.Attachment = s.attachments.data.Select(x => MapToAttachment(x)).ToList();
                }

                post.CreateDate = s.created_time;

                if (s.comments != null && s.comments.data != null)
                {
                    // Each element goes through the single-comment overload, which keeps the
                    // source order. Unlike the edge overload, this neither reverses the list nor
                    // turns an empty edge into null.
                    post.CommentList = s.comments.data.Select(x => MapToComment(x)).ToList();
                }

                post._id = s.id;
                if (s.likes != null && s.likes.data != null)
                {
                    post.Like = s.likes.data.Select(x => MapToLike(x)).ToList();
                }
                // Like is guaranteed non-null from here, so LikeCount is 0 when the post has no
                // likes edge.
                if (post.Like == null)
                {
                    post.Like = new List<Like>();
                }

                post.LikeCount = post.Like.Count;
                post.NetworkType = "Facebook";
                // s.from is dereferenced without a check. A post without an author throws here and
                // the caught exception leaves PageInfo, Text and the application flag unset.
                post.PageInfo = new PageInfo
                {
                    AvatarUrl = s.from.picture != null && s.from.picture.data != null ? s.from.picture.data.url : null,
                    Name = s.from.name,
                    PageId = s.from.id
                };

                // The message text is preferred. The story is the fallback for posts that carry no
                // message.
                post.Text = s.message ?? s.story;

                if (s.application != null && s.application.id == APP_ID)
                {
                    post.isFromRallenixAplication = true;
                }
                else
                {
                    post.isFromRallenixAplication = false;
                }
            }
            catch (Exception)
            {

            }
            return post;
        }

        /// <summary>
        /// Url and Cover are both taken from the same image source. Each falls back to an empty
        /// string, never null, when media or its image is missing, and Title and Type use the same
        /// empty-string fallback.
        /// </summary>
        public static Attachment MapToAttachment(FbAttachment s)
        {
            return new Attachment()
            {
                Url = s.media == null ? "" : s.media.image == null ? "" : s.media.image.src,
                Cover = s.media == null ? "" : s.media.image == null ? "" : s.media.image.src,
                Title = s.title ?? "",
                Type = s.type ?? ""
            };
        }

        /// <summary>
        /// Returns null both for a null edge and for an edge with no comments, so callers cannot
        /// tell the two apart. A null data list throws inside the try and also yields null.
        /// Comments are reversed after mapping: source order [a, b, c] comes back as [c, b, a].
        /// </summary>
        public static List<GeneralComment> MapToComment(FbEdge<FbComment> s)
        {
            try
            {
                if (s != null && s.data.Count > 0)
                {
                    List<GeneralComment> comments = new List<GeneralComment>();
                    s.data.ForEach(c =>
                    {
                        comments.Add(MapToComment(c));
                    });
                    comments.Reverse();
                    return comments;
                }
                return null;
            }

            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Maps one comment, returning the partly filled comment if any step throws.
        /// </summary>
        public static GeneralComment MapToComment(FbComment s)
        {
            GeneralComment comment = new GeneralComment();
            try
            {
                comment._id = s.id;

                comment.CreateDate = s.created_time;

                // A likes edge whose data is null throws here, so the comment keeps only _id and
                // CreateDate.
                comment.Like = s.likes == null ? new List<Like>() : s.likes.data.Select(x => MapToLike(x)).ToList();
                comment.PageInfo = new PageInfo
                {
                    AvatarUrl = s.from == null || s.from.picture == null || s.from.picture.data == null ? null : s.from.picture.data.url,
                    Name = s.from == null ? null : s.from.name,
                    PageId = s.from == null ? null : s.from.id
                };

                // Text is set only when the author is known. A comment with a message but a null
                // from gets null text.
                comment.Text = s.from == null ? null : s.message;

            }
            catch (Exception)
            {

            }
            return comment;
        }

        /// <summary>
        /// The liker's id fills both _id and PageInfo.PageId. A missing picture gives an
        /// empty-string avatar rather than null.
        /// </summary>
        public static Like MapToLike(FbLike s)
        {
            Like like = new Like();
            try
            {
                like._id = s.id;
                like.PageInfo = new PageInfo
                {
                    AvatarUrl = s.picture != null ? s.picture.data.url : string.Empty,
                    Name = s.name,
                    PageId = s.id
                };
            }
            catch (Exception) { }
            return like;
        }

        /// <summary>
        /// The source URL is defaulted to an empty string so that each Match call below receives a
        /// non-null input.
        /// </summary>
        private static Attachment AddVideoToAttachment(FbPost s)
        {
            string url = s.source ?? string.Empty;

            Attachment attachment = new Attachment();

            System.Text.RegularExpressions.Regex regExpYouTube = new System.Text.RegularExpressions.Regex("youtu(?:\\.be|be\\.com)/(?:.*v(?:/|=)|(?:.*/)?)([a-zA-Z0-9-_]+)(?:[\\?\\&]t=((?:(\\d+)h)?(?:(\\d+)m)?(?:(\\d+)s)?)?)?");
            System.Text.RegularExpressions.Regex regExpVine = new System.Text.RegularExpressions.Regex("vine\\.co\\/v\\/([a-zA-Z0-9-_]+)");
            System.Text.RegularExpressions.Regex regExpVimeo = new System.Text.RegularExpressions.Regex("vimeo\\.com/(?:.*#|.*/videos/)?([0-9]+)");
            System.Text.RegularExpressions.Regex regExpDailyMotion = new System.Text.RegularExpressions.Regex("dailymotion\\.com(?:\\/embed|\\/swf)(?:\\/video)\\/([0-9a-z]+)");
            System.Text.RegularExpressions.Regex regExpTwitch = new System.Text.RegularExpressions.Regex("\\/(?:TwitchPlayer|live_embed_player)\\.swf\\?");

            System.Text.RegularExpressions.Match resYouTube = regExpYouTube.Match(url);
            System.Text.RegularExpressions.Match resVine = regExpVine.Match(url);
            System.Text.RegularExpressions.Match resVimeo = regExpVimeo.Match(url);
            System.Text.RegularExpressions.Match resDailyMotion = regExpDailyMotion.Match(url);
            System.Text.RegularExpressions.Match resTwitch = regExpTwitch.Match(url);

            return attachment;
        }

        /// <summary>
        /// Builds the inbox list from a user whose inbox edge holds threads. dialogs.id is treated
        /// as the owner's id. A null user, inbox or data yields a page with an empty Dialog list.
        /// No try/catch is used, so a thread with a null to edge throws to the caller.
        /// </summary>
        public static GeneralPage MapDialogsToGeneralPage(FbUser dialogs)
        {
            GeneralPage page = new GeneralPage();
            page.Dialog = new List<GeneralDialogInfo>();
            if (dialogs != null && dialogs.inbox != null && dialogs.inbox.data != null)
            {
                foreach (var dialog in dialogs.inbox.data)
                {
                    var dlgInfo = new GeneralDialogInfo();

                    dlgInfo.DialogId = dialog.id;
                    dlgInfo.NetworkType = "Facebook";
                    dlgInfo.UpdateTime = dialog.updated_time;
                    dlgInfo.SourceNetworkId = dialogs.id;
                    // Only the exact value 1 counts as unread, so 0 or any other number gives
                    // false.
                    dlgInfo.HasUnread = dialog.unread == 1;
                    if (dialog.comments != null && dialog.comments.data != null && dialog.comments.data.FirstOrDefault() != null)
                    {
                        // The last message text comes from the final comment, but its CreateDate
                        // is the thread's updated_time, not that comment's own time.
                        dlgInfo.LastMessage = new Message() { Text = dialog.comments.data.Last().message, CreateDate = dialog.updated_time };
                        if (dialog.comments.data.Count > 0 && dialog.comments.data.Last().from != null)
                        {
                            // The dialog is named after whoever sent the last message. If that
                            // sender is the owner and the thread has exactly two members, the
                            // other member is used instead. With to = [owner, Ann] and the last
                            // message from the owner, the name becomes Ann. With three members the
                            // owner's own name stays.
                            var participant = dialog.to.data.FirstOrDefault(user => user.id == dialog.comments.data.Last().from.id);
                            if (participant != null && participant.id == dialogs.id && dialog.to.data.Count == 2)
                            {
                                // First is safe here because the count of 2 plus the owner match
                                // guarantees one non-owner member.
                                participant = dialog.to.data.First(user => user.id != dialogs.id);
                            }
                            if (participant != null)
                            {
                                dlgInfo.DialogName = participant.name;
                                dlgInfo.LastMessage.PageInfo = MapFbProfileToPageInfo(participant);
                                // IsRead is set only when a participant was resolved. Otherwise it
                                // keeps its default.
                                dlgInfo.LastMessage.IsRead = dialog.unseen == 0;
                            }
                        }
                    }

                    // Participants include the owner, unlike MapMessagesToGeneralPage, which
                    // removes the owner from its list.
                    dlgInfo.Participants = new List<PageInfo>();

                    foreach (var tdata in dialog.to.data)
                    {
                        dlgInfo.Participants.Add(MapFbProfileToPageInfo(tdata));
                    }

                    // IsMultiDialog is set only for three or more members. Two-member threads keep
                    // the default value.
                    if (dialog.to.data.Count > 2)
                        dlgInfo.IsMultiDialog = true;

                    page.Dialog.Add(dlgInfo);
                }
            }
            return page;
        }


        /// <summary>
        /// Requires profile, picture and picture.data to be non-null. Any of them missing throws
        /// NullReferenceException, which MapDialogsToGeneralPage does not catch.
        /// </summary>
        public static PageInfo MapFbProfileToPageInfo(FbProfile profile)
        {
            return new PageInfo { PageId = profile.id, AvatarUrl = profile.picture.data.url, Name = profile.name };
        }

        /// <summary>
        /// Turns one thread into a single full dialog. Participants are built before the messages
        /// so each message can look up its sender's PageInfo, and messages without a from fall back
        /// to the first participant. If no participant matches a sender's id, that message's
        /// PageInfo is null.
        /// </summary>
        public static GeneralPage MapMessagesToGeneralPage(FbThread dialogs, string myPageId)
        {
            GeneralPage page = new GeneralPage();
            var dialog = new GeneralDialog();

            dialog.Patricipants = new List<PageInfo>();
            dialog.DialogMessageList = new List<GeneralMessage>();

            foreach (var item in dialogs.to.data)
            {
                // Each member's picture and picture.data must be present, or the mapping throws.
                dialog.Patricipants.Add(new PageInfo { PageId = item.id, Name = item.name, AvatarUrl = item.picture.data.url });
            }

            foreach (var fbMessage in dialogs.comments.data)
            {
                dialog.DialogMessageList.Add(new GeneralMessage()
                {
                    NetworkType = "Facebook",
                    _id = fbMessage.id,
                    Text = fbMessage.message,
                    PageId = fbMessage.from != null ? fbMessage.from.id : dialog.Patricipants.FirstOrDefault().PageId,
                    CreateDate = fbMessage.created_time,
                    IsRead = true,
                    PageInfo = fbMessage.from != null ? dialog.Patricipants.FirstOrDefault(p => p.PageId == fbMessage.from.id) : dialog.Patricipants.FirstOrDefault()
                });
            }

            // The owner is removed only after all messages are mapped, so the owner's own messages
            // still resolved a PageInfo above.
            dialog.Patricipants.RemoveAll(p => p.PageId == myPageId);
            // Messages come out oldest first, whatever order the thread's comments used.
            dialog.DialogMessageList = dialog.DialogMessageList.OrderBy(d => d.CreateDate).ToList();
            page.FullDialogs = new List<GeneralDialog> { dialog };
            return page;
        }

        /// <summary>
        /// Maps a further batch of messages into one dialog with an empty participant list. Each
        /// message needs from, from.picture and from.picture.data, or the method throws. The
        /// messages are sorted oldest first as in MapMessagesToGeneralPage, but IsRead is left at
        /// its default.
        /// </summary>
        public static GeneralPage MapExtraMessagesToGeneralPage(List<FbMessage> messages)
        {
            GeneralPage page = new GeneralPage();
            var dialog = new GeneralDialog();

            dialog.Patricipants = new List<PageInfo>();
            dialog.DialogMessageList = new List<GeneralMessage>();

            foreach (var fbMessage in messages)
            {
                dialog.DialogMessageList.Add(new GeneralMessage()
                {
                    NetworkType = "Facebook",
                    _id = fbMessage.id,
                    Text = fbMessage.message,
                    PageId = fbMessage.from.id,
                    CreateDate = fbMessage.created_time,
                    PageInfo = new PageInfo()
                    {
                        PageId = fbMessage.from.id,
                        Name = fbMessage.from.name,
                        AvatarUrl = fbMessage.from.picture.data.url
                    }
                });
            }

            dialog.DialogMessageList = dialog.DialogMessageList.OrderBy(d => d.CreateDate).ToList();
            page.FullDialogs = new List<GeneralDialog> { dialog };
            return page;
        }

        /// <summary>
        /// A null edge or null data gives an empty list, never null.
        /// </summary>
        public static List<GeneralCommunity> MapToGeneralCommunityList(FbEdge<FbEvent> fbEvents)
        {
            List<GeneralCommunity> generalEvents = new List<GeneralCommunity>();

            if (fbEvents != null && fbEvents.data != null)
            {
                foreach (var ev in fbEvents.data)
                {
                    generalEvents.Add(MapToSubPage(ev));
                }
            }

            return generalEvents;
        }

        /// <summary>
        /// Events are marked as not allowing wall posts. The avatar is the event cover's source, or
        /// null without a cover.
        /// </summary>
        public static GeneralCommunity MapToSubPage(FbEvent s)
        {
            GeneralCommunity page = new GeneralCommunity();
            page.PageInfo = new PageInfo();
            try
            {
                page.PageInfo.PageId = s.id;
                page.PageInfo.CanPostOnWall = false;
                page.NetworkType = "Facebook";
                page.CommunityType = "Event";
                page.PageInfo.Name = s.name;
                page.PageInfo.AvatarUrl = s.cover != null ? s.cover.source : null;
            }
            catch (Exception)
            {

            }
            return page;
        }

        /// <summary>
        /// Same contract as the event overload: an empty list when the edge or its data is null.
        /// </summary>
        public static List<GeneralCommunity> MapToGeneralCommunityList(FbEdge<FbGroup> fbGroups)
        {
            List<GeneralCommunity> generalCommunities = new List<GeneralCommunity>();

            if (fbGroups != null && fbGroups.data != null)
            {
                foreach (var group in fbGroups.data)
                {
                    generalCommunities.Add(MapToSubPage(group));
                }
            }

            return generalCommunities;

        }
        public static GeneralCommunity MapToSubPage(FbGroup s)
        {
            GeneralCommunity page = new GeneralCommunity();
            page.PageInfo = new PageInfo();
            try
            {
                page.PageInfo.PageId = s.id;
                page.PageInfo.CanPostOnWall = false;
                page.NetworkType = "Facebook";
                page.CommunityType = "Group";
                page.PageInfo.Name = s.name;
                // The cover is preferred for the avatar. Without a cover the group picture is
                // used, and a picture with null data throws into the catch, leaving the avatar
                // unset.
                page.PageInfo.AvatarUrl = s.cover != null ? s.cover.source : (s.picture != null ? s.picture.data.url : null);
            }
            catch (Exception)
            {

            }
            return page;
        }

        /// <summary>
        /// A non-null edge with null or empty data gives an empty list. A null edge throws inside
        /// the try and gives null, as does any failure while mapping a friend.
        /// </summary>
        public static List<GeneralFriend> MapToGeneralFriend(FbEdge<FbUser> fbFriends)
        {
            try
            {
                List<GeneralFriend> generalPageList = new List<GeneralFriend>();

                if (fbFriends.data != null && fbFriends.data.Count > 0)
                {
                    foreach (var user in fbFriends.data)
                    {
                        generalPageList.Add(MapToGeneralFriend(user));
                    }
                }

                return generalPageList;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// No try/catch is used, so a null fbFriend throws to the caller, which in the list
        /// overload turns the whole result into null.
        /// </summary>
        public static GeneralFriend MapToGeneralFriend(FbUser fbFriend)
        {
            GeneralFriend generalFriend = new GeneralFriend();

            generalFriend.PageInfo = new PageInfo
            {
                AvatarUrl = fbFriend.picture != null && fbFriend.picture.data != null ? fbFriend.picture.data.url : null,
                Name = fbFriend.name,
                PageId = fbFriend.id,
                CanPostOnWall = false
            };

            generalFriend.NetworkType = "Facebook";
            return generalFriend;
        }

        /// <summary>
        /// Same contract as MapToGeneralFriend: an empty list for empty data, and null for a null
        /// edge or any failure mapping an album.
        /// </summary>
        public static List<GeneralImageAlbum> MapToGeneralAlbum(FbEdge<FbAlbum> fbAlbums)
        {
            try
            {
                List<GeneralImageAlbum> generalImageAlbumList = new List<GeneralImageAlbum>();

                if (fbAlbums.data != null && fbAlbums.data.Count != 0)
                {
                    foreach (var album in fbAlbums.data)
                    {
                        generalImageAlbumList.Add(MapToGeneralAlbum(album));
                    }
                }

                return generalImageAlbumList;
            }
            catch
            {
                return null;
            }
        }

        public static GeneralImageAlbum MapToGeneralAlbum(FbAlbum fbAlbum)
        {
            GeneralImageAlbum generalImageAlbum = new GeneralImageAlbum();

            generalImageAlbum._id = fbAlbum.id;
            generalImageAlbum.Count = fbAlbum.count;
            generalImageAlbum.Description = fbAlbum.description != null ? fbAlbum.description : string.Empty;
            // The cover is the first photo's source. A photos edge with null data throws here,
            // which the list overload turns into a null result.
            generalImageAlbum.Cover = fbAlbum.photos != null && fbAlbum.photos.data.Count > 0 && fbAlbum.photos.data[0] != null ? fbAlbum.photos.data[0].source : string.Empty;
            generalImageAlbum.Name = fbAlbum.name;
            generalImageAlbum.Privacy = fbAlbum.privacy;
            generalImageAlbum.Type = fbAlbum.type;

            return generalImageAlbum;
        }

        /// <summary>
        /// Unlike the friend and album lists, a null edge is checked here and gives an empty list.
        /// Only a failure while mapping a photo gives null.
        /// </summary>
        public static List<GeneralImageInfo> MapToGeneralImageInfo(FbEdge<FbPhoto> fbPhotos)
        {
            try
            {
                List<GeneralImageInfo> generalImageInfoList = new List<GeneralImageInfo>();

                if (fbPhotos != null && fbPhotos.data != null && fbPhotos.data.Count != 0)
                {
                    foreach (var photo in fbPhotos.data)
                    {
                        generalImageInfoList.Add(MapToGeneralImageInfo(photo));
                    }
                }

                return generalImageInfoList;
            }
            catch
            {
                return null;
            }
        }

        public static GeneralImageInfo MapToGeneralImageInfo(FbPhoto fbPhoto)
        {
            GeneralImageInfo generalImageInfo = new GeneralImageInfo();
            generalImageInfo.ImageId = fbPhoto.id;
            generalImageInfo.CreateDate = fbPhoto.created_time;
            generalImageInfo.PreviewUrl = fbPhoto.source;
            return generalImageInfo;
        }

        /// <summary>
        /// Builds a full image with comments and likes. Any exception makes the whole result null
        /// rather than partial.
        /// </summary>
        public static GeneralImage MapToGeneralImage(FbPhoto fbPhoto)
        {
            try
            {
                GeneralImage image = new GeneralImage();

                image._id = fbPhoto.id;
                image.url = fbPhoto.source;
                image.CreateDate = fbPhoto.created_time;

                // A comments edge with null data throws and so gives null. CommentList stays null
                // when there are no comments, which is why the count below checks for null and
                // gives 0.
                if (fbPhoto.comments != null && fbPhoto.comments.data.Count > 0)
                {

                    var comments = new List<GeneralComment>();

                    foreach (var item in fbPhoto.comments.data)
                    {
                        comments.Add(MapToComment(item));
                    }

                    // Reversed like the edge overload of MapToComment, so source order [a, b, c]
                    // becomes [c, b, a].
                    comments.Reverse();
                    image.CommentList = comments;
                }
                image.CommentCount = image.CommentList != null ? image.CommentList.Count : 0;

                var like = new List<Like>();
                if (fbPhoto.likes != null && fbPhoto.likes.data.Count > 0)
                {
                    foreach (var item in fbPhoto.likes.data)
                    {
                        like.Add(MapToLike(item));
                    }
                }

                // Like is always a list here, empty when there are no likes, so LikeCount is 0 in
                // that case.
                image.Like = like;
                image.LikeCount = image.Like != null ? image.Like.Count : 0;

                image.NetworkType = "Facebook";
                return image;
            }
            catch
            {
                return null;
            }
        }

        public static GeneralCommunityMember MapToGeneralCommunityMember(FbMembers s)
        {
            var page = new GeneralCommunityMember { NetworkType = "Facebook" };
            page.PageInfo = new PageInfo
            {
                AvatarUrl = s.picture != null && s.picture.data != null ? s.picture.data.url : null,
                Name = s.name,
                PageId = s.id
            };

            // Only a value of true gives "Administrator". Anything else, including false, gives
            // "User".
            page.Role = s.administrator == true ? "Administrator" : "User";

            return page;
        }

        /// <summary>
        /// Not guarded: a null list throws to the caller, and each member is mapped in order.
        /// </summary>
        public static List<GeneralCommunityMember> MapToGeneralCommunityMembers(List<FbMembers> s)
        {
            List<GeneralCommunityMember> generalCommunityMemberList = new List<GeneralCommunityMember>();

            foreach (var item in s)
            {
                generalCommunityMemberList.Add(MapToGeneralCommunityMember(item));
            }

            return generalCommunityMemberList;
        }

        /// <summary>
        /// The group cover becomes the avatar, while CoverUrl and PageInfoId are always null. Email
        /// and description fill a new profile.
        /// </summary>
        public static GeneralCommunityPage MapToGeneralCommunityPage(FbGroup s)
        {
            GeneralCommunityPage comm = new GeneralCommunityPage();

            comm._id = s.id;
            comm.CommunityType = "Group";
            comm.NetworkType = "Facebook";
            comm.AvatarUrl = s.cover != null ? s.cover.source : null;
            comm.CoverUrl = null;
            comm.PageInfoId = null;
            comm.Name = s.name;
            comm.Profile = new CommunityProfile
            {
                Email = s.email,
                BIO = s.description
            };

            return comm;
        }

        /// <summary>
        /// The event page gets an empty member list and an empty profile, so callers can add to
        /// both without null checks.
        /// </summary>
        public static GeneralCommunityPage MapToGeneralCommunityPage(FbEvent s)
        {
            GeneralCommunityPage comm = new GeneralCommunityPage();
            comm._id = s.id;
            comm.AvatarUrl = s.cover != null ? s.cover.source : null;
            comm.CoverUrl = null;
            comm.PageInfoId = null;
            comm.Name = s.name;
            comm.CommunityType = "Event";
            comm.CommunityMembers = new List<CommunityMember> { };
            comm.Profile = new CommunityProfile();
            comm.NetworkType = "Facebook";
            return comm;
        }


    }
}
