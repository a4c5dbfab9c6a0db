/*
 * Loads photo lists, single full-size photos with their first comments, further pages of photo
 * comments and profile picture strings for an account, choosing the RALLENIX client API or the
 * VKontakte, Facebook or Twitter repository by Account.NetworkType. Each network helper turns a
 * callback-based call into a blocking one: it creates a ManualResetEvent, lets the success or
 * error callback fill a local result and set the event, then waits up to 20 seconds and returns
 * whatever was filled by then. The async entry points run these blocking helpers inside
 * TaskFactory.StartNew so callers can await them. Paging state travels in LoadInfo.Cursor or
 * PhotoCommentsInfo.Cursor, where "0" (or null for Twitter) marks that no further page remains.
 * RALLENIX helpers call themselves again after GetPage.RefreshTokens when an error message
 * contains "401" and the account still has a token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.Core.Mappers;
using RALLENIX.Core.Repository;
using RALLENIX.DTO;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.Facebook;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Model.Twitter;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
    /// <summary>
    /// Holds no fields; every result object and wait handle is local to one call, so concurrent
    /// calls share nothing here.
    /// </summary>
    public static class GetPhoto
    {

        #region Methods

        #region GetPhotoToProfileScrollView

        /// <summary>
        /// Chooses the profile scroll view loader by network; Facebook and any unknown network get
        /// an empty data list with null infos. Twitter ignores the album idea and reads photos from
        /// the wall of pageId.
        /// </summary>
        public static async Task<LoadHelper<GeneralImageInfo>> GetPhotosToProfileScrollView(Account account, string pageId, string count, LoadInfo loadInfo)
        {
            if (account != null && loadInfo != null)
            {
                switch (account.NetworkType)
                {
                    case "RALLENIX":
                        return await GetRallenixPageAllPhotos(account, pageId, loadInfo, count);
                    case "VKontakte":
                        return await GetVkPageAllPhotos(account, pageId, count, loadInfo);
                    case "Twitter":
                        return GetPhotosInAlbumFromTw(account, loadInfo, pageId, count);
                    default:
                        return new LoadHelper<GeneralImageInfo> { data = new List<GeneralImageInfo>() };
                }
            }
            // A null account or loadInfo reaches this line, and throwing a null reference raises a
            // NullReferenceException.
            throw null;
        }

        /// <summary>
        /// Offset-paged RALLENIX photos of a page: info.Cursor is the number of photos already
        /// loaded, count the page size. The passed info object itself is updated and stored in
        /// infos, so the caller's LoadInfo carries the next cursor.
        /// </summary>
        public static async Task<LoadHelper<GeneralImageInfo>> GetRallenixPageAllPhotos(Account account, string pageId, LoadInfo info, string count)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            LoadHelper<GeneralImageInfo> rallenixPhotosList = new LoadHelper<GeneralImageInfo> { data = new List<GeneralImageInfo>(), infos = new List<LoadInfo>() };

            // The event and result are captured by the callbacks, so the task returns the list as
            // it stands when the event is set or the 20-second wait expires.
            return await new TaskFactory().StartNew(() =>
            {
                new ClientApi(account.Token).GetAllPhotos(
                  success =>
                  {
                      if (success != null)
                      {
                          ListRALLENIX<GeneralImageInfo> resultRALLENIX = success;
                          rallenixPhotosList.data.AddRange(resultRALLENIX.data);
                          // Next offset is cursor plus count unless that reaches the server total.
                          // Example: cursor "20", count "10", total 25 gives 25 <= 30, so "0";
                          // with total 40 it gives "30". A non-numeric cursor or count makes
                          // int.Parse throw inside the callback.
                          info.Cursor = resultRALLENIX.total <= int.Parse(info.Cursor) + int.Parse(count) ? "0" : (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                          rallenixPhotosList.infos.Add(info);
                          rallenixPhotosList.totalCount = resultRALLENIX.total;
                      }
                      mre.Set();
                  },
                  async err =>
                  {
                      // On a 401 the tokens are refreshed and the whole load is awaited again with
                      // the same cursor; because this callback is async, the event is set only
                      // after that retry finishes, unless the outer 20-second wait has already
                      // ended.
                      if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                      {
                          GetPage.RefreshTokens(account);
                          rallenixPhotosList = await GetRallenixPageAllPhotos(account, pageId, info, count);
                      }
                      mre.Set();
                  }, pageId, count, info.Cursor);
                // The WaitOne result is not checked, so after a timeout the list is returned empty
                // or as far as the callback got.
                mre.WaitOne(20000);
                return rallenixPhotosList;
            });
        }

        /// <summary>
        /// VKontakte page photos; unlike the RALLENIX path the caller's loadInfo is not changed,
        /// and a new LoadInfo with the account id holds the next cursor. When no response arrives,
        /// data and infos stay null.
        /// </summary>
        public static async Task<LoadHelper<GeneralImageInfo>> GetVkPageAllPhotos(Account account, string pageId, string count, LoadInfo loadInfo)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            LoadHelper<GeneralImageInfo> vkPhotosList = new LoadHelper<GeneralImageInfo>();

            // The task's own return value is discarded; the method returns the same object the
            // callback filled.
            await new TaskFactory().StartNew(() =>
            {
                new VKRepository(account.SourceNetworkId, account.Token).GetPagePhotos(
                  vkPhotos =>
                  {
                      if (vkPhotos.response != null)
                      {
                          vkPhotosList.data = VKontakteMapper.MapToGeneralImageInfo(vkPhotos.response.items);
                          vkPhotosList.infos = new List<LoadInfo>
                            {
                                new LoadInfo()
                            };
                          vkPhotosList.infos[0].AccountId = account._id.ToString();
                          // Same offset rule against the VK total. Example: response.count 50,
                          // cursor "40", count "10" gives 50 <= 50, so "0"; with cursor "30" it
                          // gives "40".
                          vkPhotosList.infos[0].Cursor = vkPhotos.response.count <= int.Parse(loadInfo.Cursor) + int.Parse(count) ? "0" : (int.Parse(loadInfo.Cursor) + int.Parse(count)).ToString();
                      }

                      mre.Set();
                  },
                  err =>
                  {
                      mre.Set();
                  }, pageId, count, loadInfo.Cursor);
                mre.WaitOne(20000);
                return vkPhotosList;
            });
            return vkPhotosList;
        }
        #endregion

        #region GetPhotosInAlbum

        /// <summary>
        /// Runs the album loader for the network on a task. Twitter ignores albumId and count and
        /// always asks for 200 tweets from pageId or the account's own id; RALLENIX falls back to
        /// the account's id when pageId is null; VKontakte gets pageId as is and applies the same
        /// fallback itself. Any other network returns empty data and infos lists.
        /// </summary>
        public static async Task<LoadHelper<GeneralImageInfo>> GetPhotosInAlbum(Account account,
            string albumId, LoadInfo info, string count, string pageId = null)
        {
            return await new TaskFactory().StartNew(() =>
            {
                LoadHelper<GeneralImageInfo> photoList = new LoadHelper<GeneralImageInfo>
                {
                    data = new List<GeneralImageInfo>(),
                    infos = new List<LoadInfo>()
                };
                switch (account.NetworkType)
                {
                    case "VKontakte":
                        photoList = GetPhotosInAlbumFromVk(account, albumId, info, count,pageId);
                        break;
                    case "Facebook":
                        photoList = GetPhotosInAlbumFromFb(account, albumId, info, count);
                        break;
                    case "Twitter":
                        photoList = GetPhotosInAlbumFromTw(account, info, pageId ?? account.SourceNetworkId, "200");
                        break;
                    case "RALLENIX":
                        photoList = GetPhotosImAlbumFromRallenix(account, pageId??account.SourceNetworkId, albumId, info, count);
                        break;
                }
                return photoList;
            });
        }

        /// <summary>
        /// Blocking load of one VK album page; the lists start empty, so a missing response or an
        /// error yields empty lists rather than nulls.
        /// </summary>
        private static LoadHelper<GeneralImageInfo> GetPhotosInAlbumFromVk(Account account, string albumId, LoadInfo info, string count, string pageId)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            LoadHelper<GeneralImageInfo> vkPhotosList = new LoadHelper<GeneralImageInfo> { data = new List<GeneralImageInfo>(), infos = new List<LoadInfo>() };
            // Here the cursor is passed before count, the reverse of the order used for
            // GetPagePhotos, followed by an empty string.
            new VKRepository(account.SourceNetworkId, account.Token).GetAlbumsPhoto(
                vkPhotos =>
                {
                    if (vkPhotos.response != null)
                    {
                        vkPhotosList.data = VKontakteMapper.MapToGeneralImageInfo(vkPhotos.response.items);
                        vkPhotosList.infos = new List<LoadInfo>
                            {
                                new LoadInfo()
                            };
                        vkPhotosList.infos[0].AccountId = account._id.ToString();
                        // Same offset arithmetic as the page photos loader; the caller's info
                        // object is left untouched.
                        vkPhotosList.infos[0].Cursor = vkPhotos.response.count <= int.Parse(info.Cursor) + int.Parse(count) ? "0" : (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                    }

                    mre.Set();
                },
                err =>
                {
                    mre.Set();
                }, pageId??account.SourceNetworkId, albumId, info.Cursor, count, string.Empty);
            mre.WaitOne(20000);
            return vkPhotosList;
        }

        /// <summary>
        /// Blocking RALLENIX album page load using the same offset cursor rule as
        /// GetRallenixPageAllPhotos, and again updating and storing the caller's info instance.
        /// </summary>
        public static LoadHelper<GeneralImageInfo> GetPhotosImAlbumFromRallenix(Account account, string pageId, string albumId, LoadInfo info, string count)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            LoadHelper<GeneralImageInfo> rallenixPhotosList = new LoadHelper<GeneralImageInfo> { data = new List<GeneralImageInfo>(), infos = new List<LoadInfo>() };

            new ClientApi(account.Token).GetPhotosInAlbum(
                success =>
                {
                    if (success != null)
                    {
                        ListRALLENIX<GeneralImageInfo> resultRALLENIX = success;
                        rallenixPhotosList.data.AddRange(resultRALLENIX.data);
                        info.Cursor = resultRALLENIX.total <= int.Parse(info.Cursor) + int.Parse(count) ? "0" : (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                        rallenixPhotosList.infos.Add(info);
                        rallenixPhotosList.totalCount = resultRALLENIX.total;
                    }
                    mre.Set();
                },
                err =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        // The retry runs synchronously inside the error callback, so this callback
                        // blocks for the retry's own wait before setting the event.
                        rallenixPhotosList = GetPhotosImAlbumFromRallenix(account, pageId, albumId, info, count);
                    }
                    mre.Set();
                }, pageId, albumId, count, info.Cursor);
            mre.WaitOne(20000);
            return rallenixPhotosList;
        }

        /// <summary>
        /// Collects wall images from Twitter by fetching batches of tweets until at least 6 images
        /// are gathered or a batch looks like the last one. A null cursor on entry means the end
        /// was already reached: nothing is requested and infos stays empty.
        /// </summary>
        public static LoadHelper<GeneralImageInfo> GetPhotosInAlbumFromTw(Account account, LoadInfo info, string pageId, string count = "200")
        {
            int getCount = 0;
            ManualResetEvent mre = new ManualResetEvent(false);
            LoadHelper<GeneralImageInfo> twPhotosList = new LoadHelper<GeneralImageInfo>();
            twPhotosList.data = new List<GeneralImageInfo>();
            twPhotosList.infos = new List<LoadInfo>();
            if (info.Cursor != null)
            {
                // Each pass asks for count tweets older than the cursor; the first request sends
                // null instead of "0" so it starts from the newest tweets. Tweets without images
                // add nothing, which is why several batches may be needed.
                while (twPhotosList.data.Count < 6)
                {
                    new TwitterRepository(account.Token, account.TokenSecret).GetWall(
                          tweets =>
                          {
                              if (tweets != null && tweets.Count != 0)
                              {
                                  getCount = tweets.Count;
                                  twPhotosList.data.AddRange(TwitterMapper.MapToGeneralImageInfo(tweets));
                              }
                              // The id of the last tweet in the batch becomes the cursor for the
                              // next pass; an empty batch sets it to null.
                              info.Cursor = tweets.Count == 0 ? null : tweets.Last().id.ToString();
                              mre.Set();
                          },
                          error =>
                          {
                              mre.Set();
                          }, pageId, int.Parse(count), info.Cursor == "0" ? null : info.Cursor, false);
                    mre.WaitOne(20000);
                    // A batch of fewer than 199 tweets, or exactly one, is treated as the end and
                    // clears the cursor. The threshold is fixed at 200 whatever count was passed.
                    // Example: 200 tweets with 2 images continues from the last id; 150 tweets
                    // stops with a null cursor. getCount is only updated by non-empty batches, so
                    // an empty first batch leaves 0 and also stops.
                    if (getCount + 1 < 200 || getCount == 1)
                    {
                        info.Cursor = null;
                        break;
                    }
                }
                // The caller's info object is stored with its final cursor, so a null cursor tells
                // the next call there is nothing more.
                twPhotosList.infos.Add(info);
                return twPhotosList;
            }
            return twPhotosList;
        }

        /// <summary>
        /// Loads one page of a Facebook album, where the cursor is the paging value from the
        /// previous reply rather than an offset. An empty or failed reply adds no LoadInfo, so
        /// infos stays empty.
        /// </summary>
        public static LoadHelper<GeneralImageInfo> GetPhotosInAlbumFromFb(Account account, string albumId, LoadInfo info, string count)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            LoadHelper<GeneralImageInfo> fbPhotosList = new LoadHelper<GeneralImageInfo>();
            fbPhotosList.data = new List<GeneralImageInfo>();
            fbPhotosList.infos = new List<LoadInfo>();
            new FacebookRepository(account.Token).GetPhotosInAlbumLoad(
                  fbPhotos =>
                  {
                      if (fbPhotos != null && fbPhotos.data.Count != 0)
                      {
                          List<GeneralImageInfo> rezFb = FacebookMapper.MapToGeneralImageInfo(fbPhotos);
                          // A page with fewer mapped images than count is taken as the last and
                          // gets "0". Example: count "25" with 25 images stores paging.next; with
                          // 12 images stores "0".
                          info.Cursor = rezFb.Count < int.Parse(count) ? "0" : fbPhotos.paging.next;
                          fbPhotosList.data.AddRange(rezFb);
                          fbPhotosList.infos.Add(info);
                      }
                      mre.Set();
                  }, err =>
                  {
                      mre.Set();
                  }, albumId, count, info.Cursor);
            mre.WaitOne(20000);
            return fbPhotosList;
        }
        #endregion

        #region GetFullImage
        /// <summary>
        /// Loads one full image and then sets the account-relative flags. Facebook images are
        /// always marked as the account's own and given its page id; RALLENIX compares the image's
        /// page id with the account's. Twitter and unknown networks return an empty GeneralImage.
        /// </summary>
        public static async Task<GeneralImage> GetFullImage(Account account,
            string photoId, string ownerId = null, string albumId = null)
        {
            return await new TaskFactory().StartNew(() =>
            {
                GeneralImage fullImage = new GeneralImage();
                switch (account.NetworkType)
                {
                    case "Facebook":
                        fullImage = GetFullImageFromFb(account, photoId);
                        fullImage.IsMyImage = true;
                        fullImage.PageId = account.SourceNetworkId;
                        // Liked means some like comes from a page whose id equals the account's
                        // own network id; a null Like list gives false.
                        fullImage.IsLiked = fullImage.Like != null && fullImage.Like.Any(l => l.PageInfo.PageId == account.SourceNetworkId);
                        break;
                    case "RALLENIX":
                        fullImage = GetFullImageFromRallenix(account, photoId);
                        fullImage.IsMyImage = fullImage.PageId == account.SourceNetworkId;
                        fullImage.IsLiked = fullImage.Like != null && fullImage.Like.Any(l => l.PageInfo.PageId == account.SourceNetworkId);
                        // Each comment gets its own liked flag by the same page id rule.
                        foreach (var pair in fullImage.CommentList)
                        {
                            pair.IsLiked = pair.Like.Any(c => c.PageInfo.PageId == account.SourceNetworkId);
                        }
                        break;
                    case "VKontakte":
                        fullImage = GetFullImageFromVk(account, photoId, ownerId, albumId);
                        if (fullImage.IsLiked)
                        {
                            // For a liked VK image the first like is given the account's page id,
                            // so later page id checks see it as the account's like.
                            fullImage.Like.FirstOrDefault().PageInfo = new PageInfo { PageId = account.SourceNetworkId };
                        }
                        break;
                }
                return fullImage;
            });
        }

        /// <summary>
        /// Two sequential VK calls share one event: first the photo itself by owner and photo id,
        /// then its first three comments. The owner falls back to the account's own id.
        /// </summary>
        private static GeneralImage GetFullImageFromVk(Account account, string photoId, string ownerId, string albumId)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            GeneralImage vkImage = new GeneralImage();
            new VKRepository(account.SourceNetworkId, account.Token).GetAlbumsPhotoById(
                vkPhotos =>
                {
                    if (vkPhotos.response != null)
                    {
                        vkImage = VKontakteMapper.MapToGeneralImage(vkPhotos.response.FirstOrDefault());
                    }
                    mre.Set();
                },
                err =>
                {
                    mre.Set();
                }, ownerId ?? account.SourceNetworkId, photoId);
            mre.WaitOne(20000);
            // Reset is required before the second call; without it the second WaitOne would return
            // at once because the event is still set from the first call.
            mre.Reset();
            // Any comment list produced by the photo mapper is replaced by the comments loaded
            // next.
            vkImage.CommentList = new List<GeneralComment>();
            new VKRepository(account.SourceNetworkId, account.Token).GetPhotoComments(
                  t =>
                  {
                      if (t.response != null)
                      {
                          foreach (VKComment itemComment in t.response.items)
                          {
                              // Each comment is paired with the profile whose id matches its
                              // author; FirstOrDefault passes null when none matches.
                              vkImage.CommentList.Add(VKontakteMapper.MapToGeneralComment(itemComment, t.response.profiles.FirstOrDefault(ti => ti.id == itemComment.from_id)));
                          }
                          // The loaded comments are reversed before they are stored.
                          vkImage.CommentList.Reverse();
                          // The cursor is an offset: if exactly 3 comments came back and the total
                          // is not 3, it becomes "3"; otherwise "0". Example: 10 comments gives
                          // "3", 2 comments gives "0".
                          vkImage.CommentInfos = new PhotoCommentsInfo { PhotoId = photoId, Cursor = t.response.items.Count == 3 && t.response.count != 3 ? t.response.items.Count.ToString() : "0" };
                      }
                      mre.Set();
                  },
                  err =>
                  {
                      mre.Set();
                  }, ownerId ?? account.SourceNetworkId, photoId, "3", "");
            mre.WaitOne(20000);
            return vkImage;
        }

        /// <summary>
        /// Blocking RALLENIX full image load that also sets up the comment cursor and stamps the
        /// network type on the result.
        /// </summary>
        public static GeneralImage GetFullImageFromRallenix(Account account, string photoId)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            GeneralImage img = new GeneralImage();

            new ClientApi(account.Token).GetFullImage(
                success =>
                {
                    if (success != null)
                    {
                        img = success;
                        // The cursor is the number of comments already included unless that covers
                        // CommentCount. Example: CommentCount 10 with 3 included gives "3";
                        // CommentCount 3 with 3 included gives "0".
                        img.CommentInfos = new PhotoCommentsInfo { PhotoId = photoId, Cursor = img.CommentCount <= img.CommentList.Count ? "0" : img.CommentList.Count.ToString() };
                        img.NetworkType = "RALLENIX";
                    }
                    mre.Set();
                }, err =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        img = GetFullImageFromRallenix(account, photoId);
                    }
                    mre.Set();
                }, photoId);
            mre.WaitOne(20000);
            return img;
        }

        /// <summary>
        /// Blocking Facebook full image load; the comment cursor is the next paging value of the
        /// embedded comments, or "0" when there is none.
        /// </summary>
        public static GeneralImage GetFullImageFromFb(Account account, string photoId)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            GeneralImage img = new GeneralImage();
            new FacebookRepository(account.Token).GetFullPhoto(
                fbPhoto =>
                {
                    if (fbPhoto != null && fbPhoto.source != null)
                    {
                        img = FacebookMapper.MapToGeneralImage(fbPhoto);
                        img.CommentInfos = new PhotoCommentsInfo { PhotoId = photoId, Cursor = fbPhoto.comments != null && fbPhoto.comments.paging != null ? fbPhoto.comments.paging.next : "0" };
                        // The event is set here only for a reply with a source; any other
                        // successful reply leaves the wait to run until the 20-second timeout.
                        mre.Set();
                    }
                },
                err =>
                {
                    mre.Set();
                }, photoId, "3", "0");
            mre.WaitOne(20000);
            return img;
        }

        /// <summary>
        /// Loads the next page of comments for a photo by network. total is used only by RALLENIX
        /// and ownerId only by VKontakte; any other network returns an empty GeneralImage.
        /// </summary>
        public static async Task<GeneralImage> GetExtraCommentsToPhoto(Account account, PhotoCommentsInfo info, string total, string ownerId = null, string count = "3")
        {
            return await new TaskFactory().StartNew(() =>
            {
                GeneralImage img = new GeneralImage();
                switch (account.NetworkType)
                {
                    case "Facebook":
                        img = GetExtraCommentsToPhotoFb(account, info, count);
                        break;
                    case "VKontakte":
                        img = GetExtraCommentsToPhotoVk(account, info, ownerId, count);
                        break;
                    case "RALLENIX":
                        img = GetExtraCommentsToPhotoRallenix(account, info, total, count);
                        foreach (var pair in img.CommentList)
                        {
                            pair.IsLiked = pair.Like.Any(c => c.PageInfo.PageId == account.SourceNetworkId);
                        }
                        break;
                }
                return img;
            });
        }

        /// <summary>
        /// Blocking VK comment page load using an offset cursor; the result image carries only the
        /// comments and their cursor.
        /// </summary>
        private static GeneralImage GetExtraCommentsToPhotoVk(Account account, PhotoCommentsInfo info, string ownerId, string count)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            GeneralImage vkImage = new GeneralImage();

            vkImage.CommentList = new List<GeneralComment>();
            new VKRepository(account.SourceNetworkId, account.Token).GetPhotoComments(
                t =>
                {
                    if (t.response != null)
                    {
                        foreach (VKComment itemComment in t.response.items)
                        {
                            vkImage.CommentList.Add(VKontakteMapper.MapToGeneralComment(itemComment, t.response.profiles.FirstOrDefault(ti => ti.id == itemComment.from_id)));
                        }
                        vkImage.CommentList.Reverse();
                        // When a full page comes back the cursor advances by its size, and it is
                        // reset to "0" when it reaches the VK total or when the page is short.
                        // Example: cursor "3", count "3", total 9: three comments give "6", the
                        // next full page gives "9", which equals 9 and becomes "0".
                        vkImage.CommentInfos = new PhotoCommentsInfo { PhotoId = info.PhotoId, Cursor = t.response.items.Count == int.Parse(count) ? (t.response.items.Count + int.Parse(info.Cursor)).ToString() : "0" };
                        if (vkImage.CommentInfos.Cursor == t.response.count.ToString())
                        {
                            vkImage.CommentInfos.Cursor = "0";
                        }
                    }
                    mre.Set();
                },
                err =>
                {
                    mre.Set();
                }, ownerId ?? account.SourceNetworkId, info.PhotoId, count, info.Cursor);
            mre.WaitOne(20000);
            return vkImage;
        }

        /// <summary>
        /// Blocking Facebook comment page load; the cursor is the reply's next paging value, or "0"
        /// when paging or next is missing.
        /// </summary>
        public static GeneralImage GetExtraCommentsToPhotoFb(Account acc, PhotoCommentsInfo info, string count = "3")
        {
            GeneralImage img = new GeneralImage();
            ManualResetEvent mre = new ManualResetEvent(false);
            new FacebookRepository(acc.Token).GetCommentsToPhoto(
                  fbComments =>
                  {
                      if (fbComments != null)
                      {
                          img.CommentList = FacebookMapper.MapToComment(fbComments);
                          img.CommentInfos = new PhotoCommentsInfo { PhotoId = info.PhotoId, Cursor = fbComments != null && fbComments.paging != null ? fbComments.paging.next ?? "0" : "0" };
                          img.PageId = acc.SourceNetworkId;
                          img._id = info.PhotoId;
                      }
                      mre.Set();
                  },
                  err =>
                  {
                      mre.Set();
                  }, info.PhotoId, count, info.Cursor);
            mre.WaitOne(20000);
            return img;
        }

        /// <summary>
        /// Loads older RALLENIX comments where info.Cursor counts comments already shown and the
        /// request offset is measured from the other end: total minus cursor minus count. Example:
        /// total 10, cursor "3", count "3" requests 3 comments at offset "4".
        /// </summary>
        public static GeneralImage GetExtraCommentsToPhotoRallenix(Account account, PhotoCommentsInfo info, string total, string count = "3")
        {
            GeneralImage img = new GeneralImage();
            ManualResetEvent mre = new ManualResetEvent(false);
            int totalCount = Convert.ToInt32(total);
            int diff = totalCount - Convert.ToInt32(info.Cursor) - Convert.ToInt32(count);
            var cursorNew = (totalCount - Convert.ToInt32(info.Cursor) - Convert.ToInt32(count)).ToString();
            // When fewer than count comments remain, count is reduced to the remainder and the
            // offset becomes "0". Example: total 10, cursor "9", count "3" gives diff -2, so 1
            // comment from offset "0".
            if (diff < 0)
            {
                count = (Convert.ToInt32(count) + diff).ToString();
                cursorNew = "0";
            }

            new ClientApi(account.Token).GetExtraCommentsToPhoto(
              success =>
              {
                  if (success != null)
                  {
                      img.CommentList = success;
                      // The returned cursor adds the loaded comments to the old cursor and becomes
                      // "0" once the total is reached. Example: 3 loaded after cursor "3" with
                      // total 10 gives "6"; 1 loaded after "9" gives "0".
                      img.CommentInfos = new PhotoCommentsInfo { PhotoId = info.PhotoId, Cursor = img.CommentList.Count + Convert.ToInt32(info.Cursor) < totalCount ? (img.CommentList.Count + Convert.ToInt32(info.Cursor)).ToString() : "0" };
                      img.PageId = account.SourceNetworkId;
                      img._id = info.PhotoId;
                  }
                  mre.Set();
              },
              err =>
              {
                  if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                  {
                      GetPage.RefreshTokens(account);
                      // The retry passes the already reduced count, so the offset and count are
                      // recomputed from it.
                      img = GetExtraCommentsToPhotoRallenix(account, info, total, count);
                  }
                  mre.Set();
              }, info.PhotoId, cursorNew, count);
            mre.WaitOne(20000);
            return img;
        }
        #endregion

        /// <summary>
        /// Returns the page's profile picture strings from the RALLENIX API, or an empty list when
        /// nothing arrives within 20 seconds.
        /// </summary>
        public static async Task<List<string>> GetProfilePictures(Account account, string pageId)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            List<string> pictures = new List<string>();
            return await new TaskFactory().StartNew(() =>
              {
                  new ClientApi(account.Token).GetProfilePictures(
                    success =>
                    {
                        if (success != null)
                        {
                            pictures = success;
                        }
                        mre.Set();
                    },
                    async err =>
                    {
                        // As in GetRallenixPageAllPhotos, a 401 refreshes tokens and awaits a
                        // fresh call before the event is set.
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            pictures = await GetProfilePictures(account, pageId);
                        }

                        mre.Set();
                    }, pageId);
                  mre.WaitOne(20000);
                  return pictures;
              });
        }
        #endregion
    }
}
