/*
 * Converts Twitter API objects (users, tweets, direct messages, dialogs, media and URL entities)
 * into the application's network-neutral page, post, message, image, friend and attachment models.
 * All methods are stateless statics, and the composite ones delegate downward. MapToGeneralPost
 * and MapToGeneralNotificationInfo pass tweet entities to MapToAttachments, which chooses media
 * from extended entities or entities and then adds URL attachments through the MapToAttachment
 * overloads. MapMessagesToGeneralPage reuses MapToMongoMessages. Error handling differs by method:
 * some return null on an exception, some return a partly filled object, and some let exceptions
 * propagate to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RALLENIX.Core.Helpers;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Model.Twitter;
using RALLENIX.DTO.Mongo;
using Attachment = RALLENIX.DTO.Mongo.Attachment;

namespace RALLENIX.Core.Mappers
{
    public class TwitterMapper
    {
        /// <summary>
        /// Returns null instead of a partial page if any step throws, for example when
        /// profile_image_url is null and Replace fails, so callers must handle a null result.
        /// </summary>
        public static GeneralPage MapToGeneralPage(TwUsers s, bool isMyPage = false)
        {
            var result = new GeneralPage();
            try
            {
                result.Profile = new GeneralProfile();
                result._id = s.id_str;
                result.NetworkType = "Twitter";
                result.PageType = "User";
                result.IsMyPage = isMyPage;
                result.FirstName = s.name;
                result.Profile.Website = s.url;
                result.Profile.AboutMyself = s.description;
                // Replaces every occurrence of "normal" in the avatar URL with "400x400", which
                // points at a larger size variant of the same image.
                result.AvatarUrl = s.profile_image_url.Replace("normal", "400x400");



                // Splits the free-text location on at most two commas: the first part becomes
                // Country, the second City, and the rest StreetName. For example, "Spain, Madrid,
                // Gran Via" gives Country "Spain", City "Madrid" and StreetName "Gran Via", while
                // "Spain" alone sets only Country.
                var address = new Address();
                string location;
                if (!string.IsNullOrEmpty(s.location))
                {
                    location = s.location;
                    if (location.Contains(","))
                    {
                        address.Country = location.Substring(0, location.IndexOf(','));
                        // Removing everything through the comma and trimming leaves the remainder,
                        // so the next IndexOf finds the second comma of the original string.
                        location = location.Remove(0, location.IndexOf(',') + 1);
                        location = location.Trim();
                        if (location.Contains(","))
                        {
                            address.City = location.Substring(0, location.IndexOf(','));
                            location = location.Remove(0, location.IndexOf(',') + 1);
                            location = location.Trim();
                            // With four or more parts, StreetName keeps everything after the
                            // second comma, commas included; for example, "A, B, C, D" gives "C,
                            // D".
                            address.StreetName = location;
                        }
                        else
                        {
                            address.City = location;
                        }
                    }
                    else
                    {
                        address.Country = location;
                    }
                }
                // The address list is created even when it stays empty and holds one entry only
                // when a location was given, so consumers can iterate it without a null check.
                result.Profile.Address = new List<Address>();
                if (!string.IsNullOrEmpty(s.location))
                    result.Profile.Address.Add(address);

                // The handle (screen_name) becomes Username while the display name goes to
                // FirstName; LastName is left unset.
                result.Profile.Username = s.screen_name;

                // Only a following value equal to true gives "Friend"; any other value gives
                // "Foreign".
                result.Profile.FriendState = s.following == true ? "Friend" : "Foreign";
                result.Cover = s.profile_background_image_url != null ? s.profile_banner_url : null;
                // The send-request and private-message flags are set to true for every mapped
                // user, whatever the follow state.
                result.Profile.IsCanSendFriendRequest = true;
                result.Profile.IsCanWritePrivateMessage = true;
                
            }
            catch (Exception ex)
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Copies only the id, creation date and text; sender, read state and attachments keep
        /// their defaults.
        /// </summary>
        public static Message MapToMessage(TwDirectMessage sourceObject)
        {
            var result = new Message
                {
                    _id = sourceObject.id_str,
                    CreateDate = sourceObject.created_at,
                    Text = sourceObject.text
                };
            return result;
        }

        /// <summary>
        /// Map all twitter dialogs to GeneralPage object 
        /// </summary>
        /// <param name="twDialogs">
        /// List of twitter dialogs which will be mapped
        /// </param>
        /// <param name="sourceNetworkId">
        /// The social network id for the current network
        /// </param>
        /// <returns></returns>
        public static GeneralPage MapDialogsToGeneralPage(List<TwDialog> twDialogs, string sourceNetworkId)
        {
            var generalPage = new GeneralPage();
            generalPage.Dialog = new List<GeneralDialogInfo>();

            // Each dialog needs at least one direct message: First() throws on an empty list, and
            // nothing here catches it. The first entry in DirectMessages becomes LastMessage.
            foreach (var twDialog in twDialogs)
            {
                // LastMessage is always marked read, and its page info carries the sender's id and
                // screen name.
                var generalDialog = new GeneralDialogInfo
                {
                    DialogId = twDialog.Opponent.id_str,
                    DialogName = twDialog.Opponent.name,
                    NetworkType = "Twitter",
                    SourceNetworkId = sourceNetworkId,
                    LastMessage = new Message
                        {
                            Text = twDialog.DirectMessages.First().text,
                            CreateDate = twDialog.DirectMessages.First().created_at,
                            IsRead = true,
                            PageInfo = new GeneralPageInfo
                                {
                                    PageId = twDialog.DirectMessages.First().sender_id_str,
                                    Name = twDialog.DirectMessages.First().sender_screen_name
                                }
                        }

                };

                // The opponent's avatar is attached only when the opponent sent the last message;
                // if anyone else sent it, AvatarUrl stays unset.
                if (twDialog.Opponent.id_str == generalDialog.LastMessage.PageInfo.PageId)
                {
                    generalDialog.LastMessage.PageInfo.AvatarUrl =
                        twDialog.Opponent.profile_image_url_https.Replace("normal", "400x400");
                }

                // Participants lists only the opponent, not the account the dialogs belong to.
                generalDialog.Participants = new List<PageInfo>{
                    new PageInfo
                    {
                        PageId = twDialog.Opponent.id_str,
                        AvatarUrl = twDialog.Opponent.profile_image_url_https.Replace("normal", "400x400"),
                        Name = twDialog.Opponent.name
                    }
                };

                generalPage.Dialog.Add(generalDialog);
            }

            return generalPage;
        }

        /// <summary>
        /// Takes the first dialog whose opponent id equals dialogId and returns a page holding that
        /// single full dialog. Returns null when no dialog matches, so callers must check before
        /// reading FullDialogs.
        /// </summary>
        public static GeneralPage MapMessagesToGeneralPage(List<TwDialog> twDialogs, string dialogId)
        {
            var result = new GeneralPage();
            result.FullDialogs = new List<GeneralDialog>();
            var twDialog = twDialogs.FirstOrDefault(dialog => dialog.Opponent.id_str == dialogId);

            if (twDialog != null)
            {
                // The dialog id is the opponent's id, the same value MapDialogsToGeneralPage puts
                // in DialogId, so an id taken from the dialog list can be passed back here.
                var fullDialog = new GeneralDialog { _id = twDialog.Opponent.id_str };

                fullDialog.Patricipants = new List<PageInfo>
                {
                    new PageInfo
                    {
                        PageId = twDialog.Opponent.id_str,
                        AvatarUrl = twDialog.Opponent.profile_image_url_https.Replace("normal", "400x400"),
                        Name = twDialog.Opponent.name
                    }
                };
                fullDialog.DialogMessageList = MapToMongoMessages(twDialog.DirectMessages);
                result.FullDialogs.Add(fullDialog);
            }
            else
            {
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Map list of twitter's messages to out General messages
        /// </summary>
        /// <param name="twMessages">
        /// Source twitter messages
        /// </param>
        public static List<GeneralMessage> MapToMongoMessages(List<TwDirectMessage> twMessages)
        {
            var generalMessages = new List<GeneralMessage>();

            foreach (var twMessage in twMessages)
            {
                // Every message needs a non-null sender, because its avatar and name are read from
                // it. PageId and PageInfo.PageId both hold the sender id, and IsRead is always
                // true.
                generalMessages.Add(new GeneralMessage
                {
                    _id = twMessage.id_str,
                    NetworkType = "Twitter",
                    PageId = twMessage.sender_id_str,
                    Text = twMessage.text,
                    CreateDate = twMessage.created_at,
                    IsRead = true,
                    PageInfo = new PageInfo
                    {
                        PageId = twMessage.sender_id_str,
                        AvatarUrl = twMessage.sender.profile_image_url_https.Replace("normal", "400x400"),
                        Name = twMessage.sender.name 
                    },
                    Attachments = MapToAttachments(twMessage.entities, twMessage.entities)
                });
            }

            // Sorts oldest first whatever the input order; OrderBy is stable, so messages with
            // equal CreateDate keep their input order.
            generalMessages = generalMessages.OrderBy(d => d.CreateDate).ToList();

            return generalMessages;
        }

        /// <summary>
        /// Any exception is swallowed, and the post is returned filled only up to the failure. For
        /// example, null entities stops the mapping at the user-mention step, after text and counts
        /// are already set.
        /// </summary>
        public static GeneralPost MapToGeneralPost(TwTweets twTweet, string accountId = null)
        {
            var usr = new GeneralPost();
            try
            {
                usr._id = twTweet.id.ToString();
                usr.Attachment = MapToAttachments(twTweet.entities, twTweet.extended_entities);
                usr.CreateDate = twTweet.created_at;
                usr.FavoriteCount = twTweet.favorite_count;
                // A null favorited counts as false. The same flag feeds both IsLiked and
                // IsBookmark, and FavoriteCount and LikeCount both take favorite_count.
                usr.IsLiked = twTweet.favorited.HasValue ? twTweet.favorited.Value : false;
                usr.IsRepost = twTweet.retweeted.HasValue ? twTweet.retweeted.Value : false;
                usr.AccountId = accountId;
                usr.IsBookmark = twTweet.favorited.HasValue ? twTweet.favorited.Value : false;
                usr.LikeCount = twTweet.favorite_count;
                usr.NetworkType = "Twitter";
                // For a retweet, the shown author is the user of the original tweet rather than
                // the retweeter; avatars here use the 200x200 variant.
                usr.PageInfo = twTweet.retweeted_status == null
                                   ? new PageInfo
                                   {
                                       AvatarUrl = twTweet.user.profile_image_url.Replace("normal", "200x200"),
                                       Name = twTweet.user.name,
                                       PageId = twTweet.user.id.ToString()
                                   }
                                   : new PageInfo
                                   {
                                       AvatarUrl = twTweet.retweeted_status.user.profile_image_url.Replace("normal", "200x200"),
                                       Name = twTweet.retweeted_status.user.name,
                                       PageId = twTweet.retweeted_status.user.id.ToString()
                                   };
                                     
                                     

                // coordinates[0] goes to Longitude and coordinates[1] to Latitude; the array needs
                // at least two entries, or the mapping stops here and the partial post is
                // returned.
                if (twTweet.geo != null && twTweet.geo.coordinates != null)
                {
                    usr.Location = new Geo();
                    usr.Location.Longitude = twTweet.geo.coordinates[0];
                    usr.Location.Latitude = twTweet.geo.coordinates[1];
                }
                // The place name is stored as Location.Info, and a Geo is created only when
                // coordinates did not already produce one, so a location may have a name without
                // coordinates.
                if (twTweet.place != null)
                {
                    if (usr.Location == null)
                        usr.Location = new Geo();
                    usr.Location.Info = twTweet.place.name;
                }
                usr.RepostCount = twTweet.retweet_count;
                usr.Text = twTweet.text;

                // Each mention keeps its indices, its positions within the tweet text, together
                // with the user's id, screen name and name.
                if (twTweet.entities.user_mentions != null)
                {
                    usr.UserMentions = new List<UserMention>();
                    foreach (var mentionedUser in twTweet.entities.user_mentions)
                    {
                        var user = new UserMention();
                        user.UserId = mentionedUser.id_str;
                        user.Indices = mentionedUser.indices;
                        user.ScreenName = mentionedUser.screen_name;
                        user.Name = mentionedUser.name;
                        usr.UserMentions.Add(user);
                    }
                        
                }
            }
            catch (Exception ex)
            {
            }

            return usr;
        }

        /// <summary>
        /// Builds a notification from a tweet with the caller's notification type, and the tweet
        /// text becomes FeedBackText. As in MapToGeneralPost, exceptions are swallowed and a partly
        /// filled object is returned.
        /// </summary>
        public static GeneralNotificationInfo MapToGeneralNotificationInfo(TwTweets twTweet, NotificationType type)
        {
            var usr = new GeneralNotificationInfo();
            try
            {
                usr._id = twTweet.id.ToString();
                usr.Type = type;
                usr.Attachment = MapToAttachments(twTweet.entities, twTweet.extended_entities);
                usr.CreateDate = twTweet.created_at;
                usr.NetworkType = "Twitter";
                usr.PageInfo = twTweet.retweeted_status == null
                                   ? new PageInfo
                                          {
                                              AvatarUrl = twTweet.user.profile_image_url.Replace("normal", "200x200"),
                                              Name = twTweet.user.name,
                                              PageId = twTweet.user.id.ToString()
                                          }
                                   : new PageInfo
                                          {
                                              AvatarUrl = twTweet.user.profile_image_url.Replace("normal", "200x200"),
                                              Name = twTweet.user.name,
                                              PageId = twTweet.user.id.ToString()
                                          };

                usr.FeedBackText = twTweet.text;
            }
            catch (Exception ex)
            {
            }

            return usr;
        }

        /// <summary>
        /// Media comes from extended entities when present, otherwise from entities, never from
        /// both, so the same photo is not added twice. URL attachments from entities are then
        /// appended after the media. For example, two extended photos, one entities photo and one
        /// URL give three attachments: the two photos, then the URL.
        /// </summary>
        public static List<DTO.Mongo.Attachment> MapToAttachments(TwTweetsEntities entities, TwTweetsEntities extendedEntities)
        {
            var attachments = new List<DTO.Mongo.Attachment>();

            if (extendedEntities != null && extendedEntities.media != null)
            {
                extendedEntities.media.ForEach(x => attachments.Add(MapToAttachment(x)));
            }
            else if (entities != null && entities.media != null)
            {
                entities.media.ForEach(x => attachments.Add(MapToAttachment(x)));
            }

            if (entities != null && entities.urls != null)
            {
                entities.urls.ForEach(x=>attachments.Add(MapToAttachment(x)));
            }

            return attachments;
        }

        /// <summary>
        /// Url and Cover both take media_url; a null media yields an empty attachment instead of
        /// throwing.
        /// </summary>
        public static DTO.Mongo.Attachment MapToAttachment(TwMedia media)
        {
            var attachment = new DTO.Mongo.Attachment();

            try
            {
                attachment.Type = media.type;
                attachment.Url = media.media_url;
                attachment.Cover = media.media_url;
            }
            catch (Exception ex)
            {
            }

            return attachment;
        }

        /// <summary>
        /// A URL without an expanded form gives an attachment with every field at its default.
        /// Otherwise the expanded URL is kept with type "url", unless a video host pattern matches;
        /// then Url becomes an embed address and Type a video type.
        /// </summary>
        public static DTO.Mongo.Attachment MapToAttachment(TwUrls url)
        {
            var attachment = new DTO.Mongo.Attachment();
            try
            {
                if (url.expanded_url != null)
                {
                    attachment.Url = url.expanded_url;
                    attachment.Type = "url";
                    var yRegex = new Regex(
                        @"youtu(?:\.be|be\.com)/(?:.*v(?:/|=)|(?:.*/)?)([a-zA-Z0-9-_]+)(?:[\?\&]t=((?:(\d+)h)?(?:(\d+)m)?(?:(\d+)s)?)?)?");
                    var vRegex = new Regex(@"vine\.co\/v\/([a-zA-Z0-9-_]+)");
                    var veRegex = new Regex(@"vimeo\.com/(?:.*#|.*/videos/)?([0-9]+)");
                    var dRegex = new Regex(@"dailymotion\.com(?:\/embed|\/swf)?(?:\/video)\/([0-9a-z]+)");
                    var yhRegex = new Regex(@"screen\.yahoo\.com\/([a-zA-Z0-9-_]+)\/([a-zA-Z0-9-_]+)\.html");
                    var twRegex = new Regex(@"twitch\.tv\/([a-zA-Z0-9-_]+)$");
                    // All six patterns are tested and the branches below run in sequence, so if
                    // several match, the later branch's Url and Type win. The Yahoo branch appends
                    // to whatever Url holds at that point.
                    var ymatch = yRegex.Match(attachment.Url);
                    var vmatch = vRegex.Match(attachment.Url);
                    var vematch = veRegex.Match(attachment.Url);
                    var dmatch = dRegex.Match(attachment.Url);
                    var ymhmatch = yhRegex.Match(attachment.Url);
                    var twmatch = twRegex.Match(attachment.Url);

                    if (ymatch.Success)
                    {
                        // Group 1 is the video id, and groups 3, 4 and 5 are the hours, minutes
                        // and seconds of an optional t parameter. For example, t=1h2m30s gives
                        // 3600 + 120 + 30 = 3750, appended as the start value; without t, no start
                        // is added. A number too large for Int32 throws, and the catch returns the
                        // embed Url with type "url" and no start.
                        attachment.VideoId = ymatch.Groups[1].Value;
                        attachment.Url = "https://www.youtube.com/embed/" + attachment.VideoId +
                                         "?enablejsapi=1&origin=http://localhost:30073";
                        var startInSeconds = 0;
                        if (!string.IsNullOrEmpty(ymatch.Groups[3].Value))
                            startInSeconds += Convert.ToInt32(ymatch.Groups[3].Value)*3600;
                        if (!string.IsNullOrEmpty(ymatch.Groups[4].Value))
                            startInSeconds += Convert.ToInt32(ymatch.Groups[4].Value)*60;
                        if (!string.IsNullOrEmpty(ymatch.Groups[5].Value))
                            startInSeconds += Convert.ToInt32(ymatch.Groups[5].Value);

                        if (startInSeconds > 0)
                            attachment.Url += "&start=" + startInSeconds;

                        attachment.Type = "video_share_youtube";
                    }

                    if (vmatch.Success)
                    {
                        attachment.VideoId = vmatch.Groups[1].Value;
                        attachment.Url = "https://vine.co/v/" + attachment.VideoId + "/embed/simple";
                        attachment.Type = "video_share_highlighted";
                    }

                    if (vematch.Success)
                    {
                        attachment.VideoId = vematch.Groups[1].Value;
                        attachment.Url = "https://player.vimeo.com/video/" + attachment.VideoId;
                        attachment.Type = "video_share_highlighted";
                    }

                    if (dmatch.Success)
                    {
                        attachment.VideoId = dmatch.Groups[1].Value;
                        attachment.Url = "//www.dailymotion.com/embed/video/" + attachment.VideoId;
                        attachment.Type = "video_share_highlighted";
                    }

                    if (ymhmatch.Success)
                    {
                        // For this host, the second captured segment is stored as the video id,
                        // and the original page URL is kept with an embed format query added.
                        attachment.VideoId = ymhmatch.Groups[2].Value;
                        attachment.Url = attachment.Url + "?format=embed";
                        attachment.Type = "video_share_highlighted";
                    }

                    // The channel name must end the URL, because this pattern is anchored at the
                    // end. No VideoId is set for this host.
                    if (twmatch.Success)
                    {
                        attachment.Url = "http://www.twitch.tv/widgets/live_embed_player.swf?channel=" +
                                         twmatch.Groups[1].Value + "&auto_play=false";
                        attachment.Type = "video_share_highlighted";
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return attachment;
        }

        /// <summary>
        /// Flattens the per-tweet image lists into one list, in input order.
        /// </summary>
        public static List<GeneralImageInfo> MapToGeneralImageInfo(List<TwTweets> tweets)
        {
            var userPhotos = new List<GeneralImageInfo>();

            foreach (var tweet in tweets)
            {
                userPhotos.AddRange(MapToGeneralImageInfo(tweet));
            }

            return userPhotos;
        }

        /// <summary>
        /// Each photo uses the tweet id as ImageId, so photos from one tweet share an id. When
        /// extended media is absent, entities must be non-null or this throws, since nothing here
        /// catches.
        /// </summary>
        public static List<GeneralImageInfo> MapToGeneralImageInfo(TwTweets tweet)
        {
            var mongoUserPhotos = new List<GeneralImageInfo>();

            if (tweet.extended_entities != null && tweet.extended_entities.media != null)
            {
                foreach (var photo in tweet.extended_entities.media)
                {
                    mongoUserPhotos.Add(new GeneralImageInfo
                        {
                            PreviewUrl = photo.media_url,
                            ImageId = tweet.id_str,
                            CreateDate = tweet.created_at
                        });
                }
            }
            else if (tweet.entities.media != null)
            {
                foreach (var photo in tweet.entities.media)
                {
                    mongoUserPhotos.Add(new GeneralImageInfo
                        {
                            PreviewUrl = photo.media_url,
                            ImageId = tweet.id_str,
                            CreateDate = tweet.created_at
                        });
                }
            }
            return mongoUserPhotos;
        }

        /// <summary>
        /// Produces one image per media item, with the tweet text as title and an empty like list.
        /// It uses the same extended-over-plain media choice as MapToGeneralImageInfo and has the
        /// same need for non-null entities.
        /// </summary>
        public static List<GeneralImage> MapToGeneralImage(TwTweets tweet)
        {
            var photoTable = new List<GeneralImage>();

            if (tweet.extended_entities != null && tweet.extended_entities.media != null)
            {
                foreach (var photo in tweet.extended_entities.media)
                {
                    var generalPhoto = new GeneralImage();
                    generalPhoto.NetworkType = "Twitter";
                    generalPhoto.CreateDate = tweet.created_at;
                    generalPhoto.Title = tweet.text;
                    generalPhoto.url = photo.media_url;
                    generalPhoto.Like = new List<Like>();
                    photoTable.Add(generalPhoto);
                }
            }
            else if (tweet.entities.media != null)
            {
                foreach (var photo in tweet.entities.media)
                {
                    var generalPhoto = new GeneralImage();
                    generalPhoto.NetworkType = "Twitter";
                    generalPhoto.CreateDate = tweet.created_at;
                    generalPhoto.Title = tweet.text;
                    generalPhoto.url = photo.media_url;
                    generalPhoto.Like = new List<Like>();
                    photoTable.Add(generalPhoto);
                }
            }

            return photoTable;
        }

        /// <summary>
        /// Returns an empty list when users is null or empty. Returns null if mapping any user
        /// throws, for example a friend with a null avatar URL, so one bad entry discards the whole
        /// list.
        /// </summary>
        public static List<GeneralFriend> MapToGeneralFriend(TwUsersList twFriends)
        {
            try
            {
                var friendTable = new List<GeneralFriend>();


                if (twFriends.users != null && twFriends.users.Count != 0)
                {
                    foreach (var twFriend in twFriends.users)
                    {
                        friendTable.Add(MapToGeneralFriend(twFriend));
                    }
                }

                return friendTable;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// IsConfirmed mirrors the following flag, and CanPostOnWall is set to false for every
        /// mapped friend.
        /// </summary>
        public static GeneralFriend MapToGeneralFriend(TwUsers twFriend)
        {
            var friend = new GeneralFriend();

            friend.PageInfo = new PageInfo
                {
                    PageId = twFriend.id_str,
                    AvatarUrl = twFriend.profile_image_url.Replace("normal", "400x400"),
                    Name = twFriend.name,
                    CanPostOnWall = false
                };

            friend.NetworkType = "Twitter";
            friend.IsConfirmed = twFriend.following;
            return friend;
        }
    }
}
