/*
 * Schedules wall posts for later publication on the RALLENIX network and on VKontakte.
 * SendDefferedWallMessage converts the requested send time to Unix seconds for VKontakte and to a
 * rearranged date string for RALLENIX. It posts first to the RALLENIX account if there is one,
 * then to each VKontakte account, and finally records the VKontakte post ids on the RALLENIX post
 * through AddExternalPostInfoToDefferedWallMessage. Each network call issues a callback-based
 * request inside a TaskFactory task and blocks on a ManualResetEvent until a callback signals it.
 * The RALLENIX calls retry recursively after a 401 error when GetPage.RefreshTokens succeeds; the
 * VKontakte call turns any error into a null result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.DTO.Mongo;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.Core.Request;

namespace RALLENIX.Core.Sender
{
    public static class PostDelayMessage
    {
        public static async Task<List<GeneralPost>> SendDefferedWallMessage(List<Account> accounts, NewWallMessageInfo info, string recipientId = null, List<byte[]> bytePhotosList = null, List<string> fileNamesList = null, List<MediaItem> mediaItems = null, double? latitude = null, double? longitude = null, string dateToSend = null)
        {
            List<GeneralPost> resultWallMessages = new List<GeneralPost>();
            string text = info.RallenixText;
            // Only the first account with NetworkType RALLENIX is used; without one, no RALLENIX
            // post is made and no external post info is recorded.
            var rallenix = accounts.FirstOrDefault(x => x.NetworkType == "RALLENIX");
            GeneralPost rallenixWallMessage = null;

            string[] b;
            char[] cDateSplit = { '/', ':', ' ', '.', ','};

            // Convert.ToDateTime parses with the current culture, and the value is converted to
            // UTC before seconds are counted.
            DateTime dtDateToSend = Convert.ToDateTime(dateToSend);
            dtDateToSend = dtDateToSend.ToUniversalTime();
            // 621355968000000000 is the tick count of the Unix epoch, and there are 10,000,000
            // ticks per second, so a UTC time 30,000,000 ticks past the epoch gives 3.
            long UnixTime = Convert.ToInt32((dtDateToSend.Ticks - 621355968000000000) / 10000000);

            // Swaps the first two fields and rebuilds the string for RALLENIX: parts A.B.C D:E
            // become B/A/C D:E. The input must split into at least five parts, or indexing b[4]
            // throws IndexOutOfRangeException.
            b = dateToSend.Split(cDateSplit);
            dateToSend = b[1] + "/" + b[0] + "/" + b[2] + " " + b[3] + ":" + b[4];

            if (rallenix != null)
            {
                // Passes null for repost and the rearranged date string, while the coordinates are
                // passed as doubles rather than strings.
                rallenixWallMessage = await SendDefferedWallMessageToRallenix(text, recipientId, rallenix, bytePhotosList, fileNamesList, mediaItems, null, dateToSend, latitude, longitude, info.MyPageInfo);
                if (rallenixWallMessage != null)
                {
                    resultWallMessages.Add(rallenixWallMessage);
                }
            }

            List<ExternalPostInfo> epiList = new List<ExternalPostInfo>();
           
            //VKontakte
            foreach(var account in accounts.Where(x => x.NetworkType != "RALLENIX").ToList())
            {
                // Only VKontakte accounts are handled; any other non-RALLENIX network type is
                // skipped silently.
                switch (account.NetworkType)
                {
                    case "VKontakte":
                        // When VkText is null, the RALLENIX text is posted to VKontakte unchanged.
                        if (info.VkText != null) { text = info.VkText; }
                        // Coordinates are formatted with the invariant culture so the decimal
                        // separator is always a dot; a null coordinate becomes an empty string.
                        GeneralPost vk = await SendDeferredWallMessageToVKontakte(text, recipientId, account.SourceNetworkId, account.Token, UnixTime, bytePhotosList, fileNamesList, Convert.ToString(latitude, CultureInfo.InvariantCulture), Convert.ToString(longitude, CultureInfo.InvariantCulture), mediaItems);
                        if (vk != null)
                        {
                            resultWallMessages.Add(vk);
                            // Each successful VKontakte post is recorded with its account _id and
                            // post id so the RALLENIX post can reference it later.
                            epiList.Add(new ExternalPostInfo
                            {
                                AccountId = account._id,
                                NetworkType = "VKontakte",
                                PostId = vk._id
                            });
                        }
                        break;
                }
            }
            // External info is attached only when the RALLENIX post and at least one VKontakte
            // post both succeeded.
            if (rallenixWallMessage != null && epiList != null && epiList.Count > 0)
            {
                await AddExternalPostInfoToDefferedWallMessage(accounts.FirstOrDefault(x => x.NetworkType == "RALLENIX"), rallenixWallMessage._id, new ExternalPosts { ExternalPostInfo = epiList });
            }

            // Holds the RALLENIX post first if it succeeded, then VKontakte posts in account
            // order; failed posts are left out.
            return resultWallMessages;
        }

        public static async Task<GeneralPost> SendDefferedWallMessageToRallenix(string text, string recipientId, Account account, List<byte[]> bytePhotosList, List<string> fileNamesList, List<MediaItem> mediaItems = null, string repost = null, string date = null, double? latitude = null, double? longitude = null, PageInfo myPageInfo = null)
        {
            try
            {
                var task = new TaskFactory();
                var mre = new ManualResetEvent(false);
                // An empty recipientId targets the account's own wall through its SourceNetworkId.
                recipientId = string.IsNullOrEmpty(recipientId) ? account.SourceNetworkId : recipientId;
                GeneralPost wm = null;

                return await task.StartNew(() =>
               {
                   var cApi = new ClientApi(account.Token);

                   RequestCallback<GeneralPost> responseCallback = delegate (GeneralPost wallMessage)
                   {
                       if (wallMessage != null)
                       {
                           wm = wallMessage;
                           // The returned post is tagged with the account's SourceNetworkId as its
                           // AccountId.
                           wm.AccountId = account.SourceNetworkId;
                       }
                       mre.Set();
                   };
                   ErrorCallback error = async delegate (System.Exception err)
                   {
                       // A retry happens only when RefreshTokens reports success, so a failed
                       // refresh leaves wm null.
                       if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token) && GetPage.RefreshTokens(account))
                       {
                           wm = await SendDefferedWallMessageToRallenix(text, recipientId, account, bytePhotosList, fileNamesList, mediaItems, repost, date, latitude, longitude, myPageInfo);
                       }
                       mre.Set();
                   };

                   cApi.SendRallenixMessageToWall(responseCallback, error, text, recipientId, bytePhotosList, fileNamesList, mediaItems, repost, date, longitude, latitude, myPageInfo, false);
                   // This wait has no timeout, so the task blocks until one of the callbacks sets
                   // mre.
                   mre.WaitOne();
                   return wm;
               });
            }
            catch
            {
                // Exceptions thrown while the task is created or awaited become a null result
                // instead of propagating to the caller.
                return null;
            }
        }

        /// <summary>
        /// Sends the external post list to be attached to the RALLENIX post identified by
        /// wallMessageId.
        /// </summary>
        public static async Task<bool> AddExternalPostInfoToDefferedWallMessage(Account account, string wallMessageId, ExternalPosts externalPosts)
        {
            var task = new TaskFactory();
            var mre = new ManualResetEvent(false);
            bool result = false;

            return await task.StartNew(() =>
            {
                new ClientApi(account.Token).AddExternalPostInfoToWallMessage(delegate (bool res)
                {
                    result = res;
                    mre.Set();
                }, async delegate (System.Exception err)
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token) && GetPage.RefreshTokens(account))
                    {
                        result = await AddExternalPostInfoToDefferedWallMessage(account, wallMessageId, externalPosts);
                    }
                    mre.Set();
                }, wallMessageId, externalPosts);
                // Returns false when no callback arrives within 20 seconds or when the error is
                // not a retried 401.
                mre.WaitOne(20000);
                return result;
            });
        }

        // отложенное сообщение в вк
        public static async Task<GeneralPost> SendDeferredWallMessageToVKontakte(string text, string recipientId, string SourceNetworkId, string Token, long TimeToSent, List<byte[]> bytePhotosList = null, List<string> fileNamesList = null, string latitude = "", string longitude = "",
                                                                                             List<MediaItem> mediaItems = null, string byGroup = null)
        {
            var task = new TaskFactory();
            var mre = new ManualResetEvent(false);
            // The post goes to recipientId when one is given and otherwise to the account's own
            // wall.
            string ownerId = SourceNetworkId;
            if (!string.IsNullOrEmpty(recipientId))
            {
                ownerId = recipientId;
            }
            GeneralPost sendMessageResult = null;

            // Copies the supplied lists so that appending media items leaves the caller's lists
            // unchanged. Each media item adds its file name and thumbnail bytes at matching
            // positions, which keeps the two lists index-aligned.
            List<string> tempNameList = new List<string>(fileNamesList ?? new List<string>());
            List<byte[]> tempPhotoList = new List<byte[]>(bytePhotosList ?? new List<byte[]>());
            mediaItems?.ForEach(mediaItem => { tempNameList.Add(mediaItem.fileName); tempPhotoList.Add(mediaItem.thumbnail); });

            return await task.StartNew(() =>
           {
               // Nothing is sent when there is neither a file nor non-empty text; the task then
               // returns null without waiting.
               if (tempNameList.Count != 0 || (text != null && text != ""))
               {
                   const string networkType = "VKontakte";
                   var requestCore = new VKontakteRequest();
                   // TimeToSent is the Unix-seconds value built by the caller, and it sets when
                   // VKontakte publishes the post.
                   new VKRepository(requestCore, SourceNetworkId, Token).DeferredPost(delegate (VKGenericRoot<VKWallPost> response)
                    {
                        // A post_id of zero or more counts as success; the id becomes the
                        // GeneralPost _id in string form.
                        if (response.response.post_id >= 0)
                        {
                            sendMessageResult = null;
                            sendMessageResult = new GeneralPost
                            {
                                NetworkType = networkType,
                                AccountId = SourceNetworkId,
                                _id = response.response.post_id.ToString()
                            };
                        }
                        mre.Set();
                    }, delegate (System.Exception err)
                    {
                        // Every error, including a 401, yields null; this path neither refreshes
                        // tokens nor retries.
                        sendMessageResult = null;
                        mre.Set();
                    }, text, TimeToSent, ownerId, tempPhotoList, tempNameList, latitude, longitude);
                    // After 20 seconds without a callback, the result is still null.
                    mre.WaitOne(20000);
                   return sendMessageResult;
               }
               return sendMessageResult;
           });
            
        }
    }
}
