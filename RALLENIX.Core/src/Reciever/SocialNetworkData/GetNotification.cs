/*
 * Gathers notifications for several accounts from several networks into one combined result of
 * items plus paging cursors. It also reads an unread-notification count and marks a notification
 * as read. GetNotifications runs on a background task, picks each account's load infos and sends
 * them to a loader chosen by the account's network type string. Each loader turns a callback-based
 * client or repository call into a blocking call by waiting on a ManualResetEvent that a callback
 * sets. The loaders return LoadInfo entries holding the next cursor, with "0" used where no next
 * position is known. On an error whose message contains "401", the RALLENIX calls refresh the
 * account tokens and call themselves again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.Core.Helpers;
using RALLENIX.Core.Mappers;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Model.Twitter;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
    public static class GetNotification
    {
        /// <summary>
        /// Accounts are processed one after another, and results are appended in account order.
        /// Accounts whose network type matches no case are skipped. VKontakte, Facebook and
        /// RALLENIX use only the first matching LoadInfo, while Twitter receives all of them, one
        /// per request kind.
        /// </summary>
        public static async Task<LoadHelper<GeneralNotificationInfo>> GetNotifications(List<Account> accounts, List<LoadInfo> loadInfoList, string count = "12")
        {
            var fullResult = new LoadHelper<GeneralNotificationInfo> {data = new List<GeneralNotificationInfo>(), infos = new List<LoadInfo>()};
            // The loaders block for up to 20 s each, so the loop runs on a separate task rather
            // than on the caller's thread.
            var notset = await Task.Factory.StartNew(() =>
            {
                foreach (var account in accounts)
                {
                    var list = loadInfoList.Where(i => i.AccountId == account._id).ToList();
                    // Accounts with no load info are skipped, so no request is made for them.
                    if (list != null && list.Any())
                    {
                        switch (account.NetworkType)
                        {
                            case "VKontakte":
                                var vkNot = GetVkNotifications(account, list.FirstOrDefault(), count);
                                fullResult.data.AddRange(vkNot.data);
                                fullResult.infos.AddRange(vkNot.infos);
                                break;
                            case "Facebook":
                                var fbNot = GetFbNotifications(account, list.FirstOrDefault(), count);
                                fullResult.data.AddRange(fbNot.data);
                                fullResult.infos.AddRange(fbNot.infos);
                                break;
                            case "Twitter":
                                var twNot = GetTwitterNotifications(account, list, count);
                                fullResult.data.AddRange(twNot.data);
                                fullResult.infos.AddRange(twNot.infos);
                                break;
                            case "RALLENIX":
                                var rallenixNot = GetRallenixNotifications(account, list.FirstOrDefault(), count);
                                fullResult.data.AddRange(rallenixNot.data);
                                fullResult.infos.AddRange(rallenixNot.infos);
                                break;
                        }
                    }
                }
                return fullResult;
            });
            return notset;
        }

        /// <summary>
        /// A request is sent only when loadInfo and its cursor are both non-null. Otherwise the
        /// result keeps its empty lists and no LoadInfo is returned.
        /// </summary>
        private static LoadHelper<GeneralNotificationInfo> GetRallenixNotifications(Account account, LoadInfo loadInfo, string count)
        {
            var RallenixNot = new LoadHelper<GeneralNotificationInfo>();
            RallenixNot.data = new List<GeneralNotificationInfo>();
            RallenixNot.infos = new List<LoadInfo>();
            var mre = new ManualResetEvent(false);
            var retry = false;
            if (loadInfo != null && loadInfo.Cursor != null)
            {
                new ClientApi(account.Token).GetNotifications(t =>
                {
                    if (t != null)
                    {
                        // A full page means more may follow. For example, with count "12" and 12
                        // items, the next cursor is the first item's CreateDate to the
                        // millisecond. Any other size gives "0". int.Parse throws if count is not
                        // numeric.
                        if (t.Count == int.Parse(count))
                        {
                            RallenixNot.infos.Add(new LoadInfo
                            {
                                AccountId = account._id,
                                Cursor = t.First().CreateDate.ToString("yyyy-MM-dd HH:mm:ss,fff")
                            });
                        }
                        else
                        {
                            RallenixNot.infos.Add(new LoadInfo
                            {
                                AccountId = account._id,
                                Cursor = "0"
                            });
                        }
                        // Each item is tagged with its network and owning account, so the merged
                        // list can be told apart by account later.
                        t.ForEach(x =>
                        {
                            x.NetworkType = "RALLENIX";
                            x.AccountId = account._id;
                        });
                        RallenixNot.data.AddRange(t);
                        mre.Set();
                    }
                    mre.Set();
                }, err =>
                {
                    // The retry is only flagged here and is acted on after the wait below. This
                    // keeps the token refresh and the repeated fetch on the calling thread.
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        retry = true;
                    }
                    mre.Set();
                },
                    count,
                    loadInfo.Cursor);
            }
            // If neither callback fires within 20 s, whatever has been collected so far is
            // returned, which may be the empty result.
            mre.WaitOne(20000);
            if (retry)
            {
                // The repeated fetch runs only when the refresh reports success. Its result fully
                // replaces this one.
                if (GetPage.RefreshTokens(account))
                    RallenixNot = GetRallenixNotifications(account, loadInfo, count);
            }
            return RallenixNot;
        }

        /// <summary>
        /// Returns "0" unless the server gives a string that is non-null, not empty and not "null".
        /// </summary>
        public static async Task<string> GetNewNotificationsCount(Account account)
        {
            var count = "0";
            var mre = new ManualResetEvent(false);
            var notset = await Task.Factory.StartNew(() =>
            {
                new ClientApi(account.Token).GetNotificationsCount(t =>
                {
                    if (t != null && t!="null" && t!="")
                    {                       
                        // Quotes and backslashes are stripped, so a raw response such as "\"5\""
                        // becomes 5.
                        t = t.Replace("\"", "");
                        t = t.Replace("\\", "");
                        count = t;
                        mre.Set();
                    }
                    mre.Set();
                }, async err =>
                {
                    // On a 401 error, the tokens are refreshed and a fresh call's count is awaited
                    // and stored before the event is set.
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                       GetPage.RefreshTokens(account);
                       count = await GetNewNotificationsCount(account);
                    }
                    mre.Set();
                });
                // There is no timeout here, so this blocks until one of the callbacks sets the
                // event.
                mre.WaitOne();
                return count;
            });
            return notset;
        }

        #region [Platforms]
        /// <summary>
        /// helper must be non-null, because its cursor is read as the request start. The same
        /// helper object has its cursor overwritten and is returned in infos.
        /// </summary>
        public static LoadHelper<GeneralNotificationInfo> GetVkNotifications(Account account, LoadInfo helper, string count)
        {
            var vkNot = new LoadHelper<GeneralNotificationInfo>();
            vkNot.data = new List<GeneralNotificationInfo>();
            vkNot.infos = new List<LoadInfo>();
            var mre = new ManualResetEvent(false);

            new VKRepository(account.SourceNetworkId, account.Token).GetNotifications(vkProfile =>
            {
                if (vkProfile != null)
                {
                    // Each item is mapped together with the whole response object, and every
                    // VKontakte notification is marked as read.
                    foreach (var item in vkProfile.response.items)
                    {
                        var itemModel = VKontakteMapper.MapNotificationToGeneralNotificationInfo(vkProfile.response, item);
                        itemModel.AccountId = account._id;
                        itemModel.NetworkType = "VKontakte";
                        itemModel.IsRead = true;
                        vkNot.data.Add(itemModel);
                    }
                }
                // next_from becomes the next cursor, with "0" used when it is absent or when no
                // response arrived.
                helper.Cursor = vkProfile != null ? (vkProfile.response.next_from ?? "0") : "0";
                vkNot.infos.Add(helper);
                mre.Set();
            }, err =>
            {
                // On error, nothing is added to data or infos, so the caller gets no cursor back
                // for this account.
                mre.Set();
            },
                helper.Cursor,
                count);
            mre.WaitOne(20000);
            return vkNot;
        }

        public static LoadHelper<GeneralNotificationInfo> GetFbNotifications(Account account, LoadInfo helper, string count)
        {
            var fbNot = new LoadHelper<GeneralNotificationInfo>();
            fbNot.data = new List<GeneralNotificationInfo>();
            fbNot.infos = new List<LoadInfo>();
            var mre = new ManualResetEvent(false);
            return fbNot;
        }

        /// <summary>
        /// Helpers are handled in order by RequestAttribute. Each Twitter request gets its own
        /// event and waits up to 20 s. Unknown attributes are ignored.
        /// </summary>
        public static LoadHelper<GeneralNotificationInfo> GetTwitterNotifications(Account account, List<LoadInfo> helpers, string count)
        {
            var twNot = new LoadHelper<GeneralNotificationInfo>();
            twNot.data = new List<GeneralNotificationInfo>();
            twNot.infos = new List<LoadInfo>();
            foreach (var helper in helpers)
            {
                switch (helper.RequestAttribute)
                {
                    case "Mentions":
                        var mre = new ManualResetEvent(false);
                        mre.Reset();
                        // A cursor of "0" is sent as null, so no position is passed with the
                        // request.
                        new TwitterRepository(account.Token, account.TokenSecret).GetMentions(listTweets =>
                        {
                            if (listTweets != null)
                            {
                                var notMentions = listTweets.Select(x => x.MapToGeneralNotificationInfo(NotificationType.MentionsMe)).ToList();
                                // A full page sets the cursor to the last tweet's id. For example,
                                // with count 12 and 12 tweets, the cursor is the 12th id; with 7
                                // tweets it is "0".
                                helper.Cursor = listTweets.Count < Convert.ToInt32(count) ? "0" : (listTweets.Last()).id.ToString();

                                // The dropped item is the one whose id became the cursor, so it is
                                // expected again at the start of the next page.
                                if (notMentions.Count > Convert.ToInt32(count) - 1)
                                {
                                    // delete last duplicate
                                    notMentions.Remove(notMentions.Last());
                                }
                                // Mentions are marked as read, while retweets below keep whatever
                                // IsRead the mapper set.
                                notMentions.ForEach(a => { a.AccountId = account._id; a.IsRead = true; });
                                twNot.data.AddRange(notMentions);
                                // The helper is added only when tweets arrived. On error or a null
                                // list, this request kind returns no cursor.
                                twNot.infos.Add(helper);
                            }
                            mre.Set();
                        }, err =>
                        {

                            mre.Set();
                        }, count,
                            helper.Cursor == "0" ? null : helper.Cursor,
                            null);
                        mre.WaitOne(20000);
                        break;
                    // retweets
                    case "Retweets":
                        var mre1 = new ManualResetEvent(false);
                        mre1.Reset();
                        new TwitterRepository(account.Token, account.TokenSecret).GetRetweetsOfMe(listTweets =>
                        {
                            if (listTweets != null)
                            {
                                // Retweets of the account's tweets are mapped with their own
                                // notification type, with the same paging rules as mentions.
                                var notRetweets = listTweets.Select(x => x.MapToGeneralNotificationInfo(NotificationType.RetweetsOfMe)).ToList();
                                helper.Cursor = listTweets.Count < Convert.ToInt32(count) ? "0" : (listTweets.Last()).id.ToString();

                                if (notRetweets.Count > Convert.ToInt32(count) - 1)
                                {
                                    // delete last duplicate
                                    notRetweets.Remove(notRetweets.Last());
                                }
                                notRetweets.ForEach(a => { a.AccountId = account._id; });
                                twNot.data.AddRange(notRetweets);
                                twNot.infos.Add(helper);
                            }
                            mre1.Set();
                        }, err =>
                        {
                            mre1.Set();
                        }, count,
                            helper.Cursor == "0" ? null : helper.Cursor,
                            null);
                        mre1.WaitOne(20000);
                        break;
                    // incoming
                    case "Incoming":
                        var mre2 = new ManualResetEvent(false);
                        mre2.Reset();
                        new TwitterRepository(account.Token, account.TokenSecret).GetIncomingFriends(listTweets =>
                        {
                            mre2.Set();
                        }, err =>
                        {
                            mre2.Set();
                        });
                        mre2.WaitOne(20000);
                        break;
                }
            }
            return twNot;
        }
        #endregion

        #region [Set]

        /// <summary>
        /// Returns true as soon as the request is issued, without waiting for either callback. The
        /// success callback does nothing.
        /// </summary>
        public static bool SetRallenixNotificationIsRead(Account account, string notificationId)
        {
            new ClientApi(account.Token).SetRallenixNotificationIsRead(t =>
            {
            }, err =>
            {
                // On a 401 error, the tokens are refreshed and the same mark-as-read request is
                // sent again.
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                {
                    GetPage.RefreshTokens(account);
                    SetRallenixNotificationIsRead(account, notificationId);
                }
            }, notificationId);

            return true;
        }
        #endregion
    }
}
