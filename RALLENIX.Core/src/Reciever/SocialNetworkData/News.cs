/*
 * Collects news-feed posts for linked social-network accounts and merges them into one LoadHelper
 * that holds the posts plus per-account paging cursors. The public GetNews overloads and
 * GetNewsParallel each look up an account's LoadInfo. The single-account GetNews then dispatches
 * on NetworkType to one private fetcher per network and stamps account data onto every returned
 * post. Each fetcher wraps a callback-based repository call in a TaskFactory task, which blocks on
 * a ManualResetEvent until a callback signals or a timeout elapses. The cursors come back in
 * infos, and callers page by passing those infos back in.
 */
using RALLENIX.Core.Client;
using RALLENIX.Core.Helpers;
using RALLENIX.Core.Mappers;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.Facebook;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Mongo;
using RALLENIX.DTO.Model.Twitter;
using RALLENIX.DTO.Model.VKontakte;

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
    /// <summary>
    /// Holds only static methods and keeps no state of its own, so the only data shared between
    /// calls is the LoadInfo objects that callers pass in.
    /// </summary>
    public class News
    {
        /// <summary>
        /// Loads one page for one account, and the result is always non-null. An account with no
        /// matching LoadInfo, or with a null cursor, produces empty lists and no fetch.
        /// </summary>
        public static async Task<LoadHelper<GeneralPost>> GetNews(Account account, List<LoadInfo> info, string count = "12", string pageId = null)
        {
            var temp = new LoadHelper<GeneralPost>();
            temp.data = new List<GeneralPost>();
            temp.infos = new List<LoadInfo>();

            LoadHelper<GeneralPost> result = null;

            // Matches on AccountId. If several entries match, only the first is used.
            var tempInfo = info.FirstOrDefault(i => i.AccountId == account._id);

            // A null cursor means no fetch. A "0" cursor is still fetched, because "0" is the
            // value isInitInfo writes for a fresh start.
            if (tempInfo != null && tempInfo.Cursor != null)
                switch (account.NetworkType)
                {
                    case "VKontakte":
                        // For the VK, Facebook and Twitter fetchers, a non-null pageId selects
                        // that page's wall instead of the account's own feed. The RALLENIX fetcher
                        // takes no pageId.
                        result = await GetNewsVK(account, tempInfo, count, pageId);
                        break;
                    case "Facebook":
                        result = await GetNewsFb(account, tempInfo, count, pageId);
                        break;
                    case "Twitter":
                        result = await GetNewsTw(account, tempInfo, count, pageId);
                        break;
                    case "RALLENIX":
                        result = await GetNewsRALLENIX(account, tempInfo, count);
                        break;
                }

            // A fetcher that timed out or failed before any callback set posts.data leaves data
            // null, so it is skipped here and adds neither posts nor cursor.
            if (result != null && result.data != null)
            {
                if (result.data.Count != 0)
                {
                    result.data.ForEach(x =>
                    {
                        // Every post is tagged with the requesting account so that later
                        // operations can find the account that loaded it.
                        x.AccountId = account._id;

                        // IsLiked is computed here only for network types other than Twitter and
                        // VKontakte. It is true when any like's page id equals the account's own
                        // SourceNetworkId; otherwise the mapped value is kept.
                        if (x.NetworkType != "Twitter" && x.NetworkType != "VKontakte")
                        {
                            x.IsLiked = x.Like != null && x.Like.Any(l => l.PageInfo.PageId == account.SourceNetworkId);
                        }

                        // VKontakte posts keep the PageId their mapping produced, and every other
                        // network gets the account's SourceNetworkId.
                        if (account.NetworkType != "VKontakte")
                            x.PageId = account.SourceNetworkId;
                        x.PostType = "News";
                        // Each post carries its own comment paging state, keyed by the post _id,
                        // and starts at cursor "0".
                        x.CommentsLoadInfo = new KeyValuePair<string, LoadInfo>(x._id, new LoadInfo
                        {
                            AccountId = account._id,
                            Cursor = "0"
                        });
                    });

                    // The count must parse as an integer. A short page ends paging for the
                    // remaining networks: with count "12" and only 9 posts returned, this
                    // account's cursor becomes "0". VKontakte and Twitter are excluded here
                    // because their fetchers set the cursor themselves.
                    if (result.data.Count < Convert.ToInt32(count) && account.NetworkType != "VKontakte" && account.NetworkType != "Twitter")
                    {
                        result.infos.FirstOrDefault(x => x.AccountId == account._id).Cursor = "0";
                    }

                    if (temp.data == null)
                    {
                        temp.data = new List<GeneralPost>();
                    }

                    temp.data.AddRange(result.data);
                    temp.infos.AddRange(result.infos);
                }
                else
                {
                    // Of the empty results, only RALLENIX ones are merged, so their cursor entry
                    // (possibly "0") still reaches the caller. An empty page from any other
                    // network drops its cursor.
                    if (result.infos != null && account.NetworkType == "RALLENIX")
                    {
                        if (temp.data == null)
                        {
                            temp.data = new List<GeneralPost>();
                        }
                        temp.data.AddRange(result.data);
                        temp.infos.AddRange(result.infos);
                    }
                }
            }

            // The merged temp is returned instead of result, so callers always get non-null data
            // and infos lists.
            return temp;
        }

        /// <summary>
        /// Same merge as the sequential overload below, but all accounts are fetched concurrently
        /// and their results combined once every task has finished.
        /// </summary>
        public static async Task<LoadHelper<GeneralPost>> GetNewsParallel(List<Account> accounts, List<LoadInfo> info,
            string count = "12", string pageId = null, bool isInitInfo = false)
        {
            var temp = new LoadHelper<GeneralPost>();
            temp.data = new List<GeneralPost>();
            temp.infos = new List<LoadInfo>();

            // Replaces the caller's info with a fresh list of "0" cursors, one for each account,
            // so every account passes the null-cursor check in GetNews.
            if (isInitInfo)
            {
                info = new List<LoadInfo>();
                accounts.ForEach(x =>
                {
                    var tempLoadInfo = new LoadInfo();
                    tempLoadInfo.AccountId = x._id;
                    tempLoadInfo.Cursor = "0";
                    info.Add(tempLoadInfo);
                });
            }

            var newsTasks = new List<Task<LoadHelper<GeneralPost>>>(accounts.Count);

            // Select runs inside AddRange, so each GetNews call starts at this point. The tasks
            // all share the same info list and read it only by lookup.
            newsTasks.AddRange(accounts.Select(account => GetNews(account, info, count, pageId)));

            // WhenAll returns results in task order, so the merged posts stay grouped by account
            // in the order of the accounts list.
            LoadHelper<GeneralPost>[] availableFeeds = await Task.WhenAll(newsTasks);

            foreach (LoadHelper<GeneralPost> feed in availableFeeds)
            {
                temp.data.AddRange(feed.data);
                temp.infos.AddRange(feed.infos);
            }

            return temp;
        }

        /// <summary>
        /// Fetches accounts one at a time and awaits each before starting the next, so the total
        /// time is the sum of the individual waits.
        /// </summary>
        public static async Task<LoadHelper<GeneralPost>> GetNews(List<Account> accounts, List<LoadInfo> info,
            string count = "12", string pageId = null, bool isInitInfo = false)
        {
            var temp = new LoadHelper<GeneralPost>();
            temp.data = new List<GeneralPost>();
            temp.infos = new List<LoadInfo>();

            if (isInitInfo)
            {
                info = new List<LoadInfo>();
                accounts.ForEach(x =>
                {
                    var tempLoadInfo = new LoadInfo();
                    tempLoadInfo.AccountId = x._id;
                    tempLoadInfo.Cursor = "0";
                    info.Add(tempLoadInfo);
                });
            }

            foreach (Account account in accounts)
            {
                LoadHelper<GeneralPost> tempFeed = await GetNews(account, info, count, pageId);
                temp.data.AddRange(tempFeed.data);
                temp.infos.AddRange(tempFeed.infos);
            }

            return temp;
        }

        /// <summary>
        /// Runs the VKontakte wall or news-feed call on a task and returns after a callback fires
        /// or 12 seconds pass. The next cursor is written into the info passed in.
        /// </summary>
        private static async Task<LoadHelper<GeneralPost>> GetNewsVK(Account account, LoadInfo info, string count, string pageId)
        {
            var taskFactory = new TaskFactory();

            // Set by both the success and error callbacks. WaitOne below blocks the task thread
            // until one of them runs.
            var mre = new System.Threading.ManualResetEvent(false);

            var posts = new LoadHelper<GeneralPost>();
            posts.infos = new List<LoadInfo>();

            return
                await
                    taskFactory
                        .StartNew(() =>
                        {
                            if (pageId != null)
                            {
                                new VKRepository(pageId, account.Token).GetWall(t =>
                                {
                                    posts.data = new List<GeneralPost>();
                                    // An empty response leaves data as an empty list and the
                                    // cursor unchanged.
                                    if (t.response.items != null && t.response.items.Count != 0)
                                    {
                                        posts.data = VKontakteMapper.MapToGeneralPost(t.response);
                                        // A missing next_from becomes "0", the value that starts
                                        // from the beginning.
                                        info.Cursor = t.response.next_from ?? "0";
                                    }
                                    mre.Set();
                                }, (err) =>
                                {
                                    // On error, posts.data stays null unless the success callback
                                    // already ran, so GetNews ignores this account's page.
                                    mre.Set();
                                }, info.Cursor, count, pageId); 
                            }
                            else
                            {
                                new VKRepository(pageId, account.Token).GetNewsFeed(t =>
                                {
                                    posts.data = new List<GeneralPost>();
                                    if (t.response.items != null && t.response.items.Count != 0)
                                    {
                                        posts.data = VKontakteMapper.MapToGeneralPost(t.response);
                                        info.Cursor = t.response.next_from ?? "0";
                                    }
                                    mre.Set();
                                }, (err) =>
                                {
                                    mre.Set();
                                }, info.Cursor, count);
                            }
                            // The wait ends after 12 seconds even if no callback has fired. The
                            // info is returned with whatever cursor it holds at that moment.
                            mre.WaitOne(12000);

                            posts.infos.Add(info);
                            return posts;
                        });
        }

        /// <summary>
        /// Runs the Facebook wall or news call on a task and waits up to 20 seconds. Shared-post
        /// links are resolved into Repost details before the page is published.
        /// </summary>
        private static async Task<LoadHelper<GeneralPost>> GetNewsFb(Account account, LoadInfo info, string count, string pageId)
        {
            var taskFactory = new TaskFactory();

            var mre = new System.Threading.ManualResetEvent(false);

            LoadHelper<GeneralPost> posts = new LoadHelper<GeneralPost>();
            posts.infos = new List<LoadInfo>();
            // The lock and the timedOut flag stop a late news callback from writing posts.data or
            // the cursor once the wait below has given up and the result has been returned.
            var sync = new object();
            var timedOut = false;

            return
               await
                   taskFactory
                       .StartNew(() =>
                       {
                           if (pageId != null)
                           {
                               new FacebookRepository(account.Token).GetWall((t) =>
                               {
                                   posts.data = new List<GeneralPost>();
                                   foreach (var item in t.data)
                                   {
                                       posts.data.Add(FacebookMapper.MapToGeneralPost(item));
                                   }

                                   // Drops status posts that have no text.
                                   posts.data = posts.data.Where(x => !(x.Type == "status" && x.Text == null)).ToList();

                                   // The next cursor is the paging "next" value, or "0" when the
                                   // response has no paging.
                                   info.Cursor = t.paging == null ? ("0") : (t.paging.next);
                                   
                                   mre.Set();
                               }, (err) =>
                               {
                                   info.Cursor = "0";
                                   mre.Set();
                               }, count, pageId, info.Cursor);
                           }
                           else
                           {
                               new FacebookRepository(account.Token).GetNews((t) =>
                               {
                                   // Posts are built in a local list and published into posts.data
                                   // only under the lock, so a timed-out call never exposes
                                   // half-built data.
                                   var newsData = new List<GeneralPost>();
                                   foreach (var item in t.data)
                                   {
                                       newsData.Add(FacebookMapper.MapToGeneralPost(item));
                                   }
                                   // The index i lines up t.data with newsData, because both were
                                   // filled in the same order.
                                   for (int i = 0; i < t.data.Count; i++)
                                   {
                                       FbPost post = t.data[i];

                                       if (post.link != null)
                                       {

                                           if (post.link.Contains("https://www.facebook.com/permalink.php?story"))
                                           {
                                               // Turns the link's ids into a post id. For example,
                                               // "…fbid=111&id=222" gives "111&id=222", then
                                               // "111_222", and the swap produces "222_111".
                                               var postIdByLink = post.link.Substring(post.link.LastIndexOf("fbid=") + 5);

                                               postIdByLink = postIdByLink.Replace("&id=", "_");
                                               var arr = postIdByLink.Split('_');
                                               postIdByLink = arr[1] + "_" + arr[0];

                                               // Each shared post is looked up one at a time inside
                                               // the outer callback and may block for up to 20
                                               // seconds. With several such posts, the outer
                                               // 20-second wait can expire first.
                                               var innerMre = new System.Threading.ManualResetEvent(false);
                                               innerMre.Reset();
                                               var targetPost = newsData[i];
                                               new FacebookRepository(account.Token).GetWallMessageById((resultFb) =>
                                               {
                                                   GeneralPost resultPost = FacebookMapper.MapToGeneralPost(resultFb);

                                                   if (targetPost.Repost == null)
                                                   {
                                                       targetPost.Repost = new Repost();
                                                   }

                                                   // Overwrites any existing Repost with the text,
                                                   // date, attachment and page of the looked-up post.
                                                   targetPost.Repost = new Repost()
                                                   {
                                                       Text = resultPost.Text,
                                                       CreateDate = resultPost.CreateDate,
                                                       Attachment = resultPost.Attachment,
                                                       PageInfo = resultPost.PageInfo
                                                   };

                                                   innerMre.Set();
                                               }, (err) =>
                                               {
                                                   innerMre.Set();
                                               }, postIdByLink);
                                               innerMre.WaitOne(20000);
                                           }
                                       }
                                   }

                                   lock (sync)
                                   {
                                       if (!timedOut)
                                       {
                                           posts.data = newsData.Where(x => !(x.Type == "status" && x.Text == null)).ToList();

                                           info.Cursor = t.paging == null ? ("0") : (t.paging.next);
                                       }
                                   }

                                   mre.Set();
                               }, (err) =>
                               {
                                   lock (sync)
                                   {
                                       if (!timedOut)
                                       {
                                           info.Cursor = "0";
                                       }
                                   }
                                   mre.Set();
                               }, count, info.Cursor, null); 
                           }
                           // If neither callback has signalled within 20 seconds, timedOut is set
                           // under the lock, so a later callback leaves posts and info untouched.
                           if (!mre.WaitOne(20000))
                           {
                               lock (sync)
                               {
                                   timedOut = true;
                               }
                           }

                           posts.infos.Add(info);
                           return posts;
                       });
        }

        /// <summary>
        /// Runs the Twitter wall or timeline call on a task and waits up to 20 seconds. The id of
        /// the last tweet becomes the next cursor.
        /// </summary>
        private static async Task<LoadHelper<GeneralPost>> GetNewsTw(Account account, LoadInfo info, string count, string pageId)
        {
            var taskFactory = new TaskFactory();

            var mre = new System.Threading.ManualResetEvent(false);

            LoadHelper<GeneralPost> posts = new LoadHelper<GeneralPost>();
            posts.infos = new List<LoadInfo>();
            // Asks for 7 more tweets than requested, so "12" becomes "19".
            count = (Convert.ToInt32(count) + 7).ToString();

            return
                   await
                       taskFactory
                           .StartNew(() =>
                           {
                               if (pageId != null)
                               {
                                   new TwitterRepository(account.Token, account.TokenSecret).GetWall((t) =>
                                   {
                                       posts.data = new List<GeneralPost>();


                                       // With more than one tweet, the last one supplies the
                                       // cursor and is removed from this page, leaving it for the
                                       // request that starts from that id.
                                       if (t != null && t.Count > 1)
                                       {
                                           foreach (TwTweets item in t)
                                           {
                                               posts.data.Add(TwitterMapper.MapToGeneralPost(item));
                                           }

                                           info.Cursor = t.Last().id.ToString();

                                           posts.data.Remove(posts.data.Last());
                                       }
                                       else
                                       {
                                           // With zero or one tweet, paging resets to "0" and the
                                           // single tweet, if any, is kept.
                                           info.Cursor = "0";
                                           if (t != null)
                                               foreach (TwTweets item in t)
                                               {
                                                   posts.data.Add(TwitterMapper.MapToGeneralPost(item));
                                               }
                                       }

                                       mre.Set();
                                   }, (err) =>
                                   {
                                       mre.Set();
                                   }, pageId, Int32.Parse(count), info.Cursor == "0" ? null : info.Cursor, true);
                               }
                               else
                               {
                                   // A "0" cursor is sent as null, so the timeline request starts
                                   // from the newest tweets.
                                   new TwitterRepository(account.Token, account.TokenSecret).GetNews((t) =>
                                   {
                                       posts.data = new List<GeneralPost>();
                                       if (t != null && t.Count > 1)
                                       {
                                           foreach (var item in t)
                                           {
                                               posts.data.Add(TwitterMapper.MapToGeneralPost(item));
                                           }

                                           info.Cursor = t.Last().id.ToString();

                                           posts.data.Remove(posts.data.Last());
                                       }
                                       else
                                       {
                                           info.Cursor = "0";
                                           if (t != null)
                                               foreach (var item in t)
                                               {
                                                   posts.data.Add(TwitterMapper.MapToGeneralPost(item));
                                               }
                                       }

                                       mre.Set();
                                   }, (err) =>
                                   {
                                       mre.Set();
                                   }, count, info.Cursor == "0" ? null : info.Cursor);
                               }

                               // On timeout, or when the error callback fires before any data,
                               // posts.data stays null and GetNews skips the page.
                               mre.WaitOne(20000);

                               posts.infos.Add(info);
                               return posts;
                           });
        }

        /// <summary>
        /// Fetches RALLENIX news through ClientApi. Unlike the other fetchers, it builds fresh
        /// LoadInfo entries instead of changing the one passed in. It returns null when there is no
        /// cursor to use.
        /// </summary>
        private static async Task<LoadHelper<GeneralPost>> GetNewsRALLENIX(Account account, LoadInfo info, string count)
        {
            var taskFactory = new TaskFactory();

            var mre = new System.Threading.ManualResetEvent(false);

            LoadHelper<GeneralPost> posts = new LoadHelper<GeneralPost>();
            posts.infos = new List<LoadInfo>();

            // Cursor value reported when a page turns out empty.
            string cursor = "0";

            if (info != null && info.Cursor != null)
            {
                return
                    await
                        taskFactory
                            .StartNew(() =>
                            {
                                new ClientApi(account.Token).GetNews((t) =>
                                {
                                    posts.data = new List<GeneralPost>();

                                    if (t != null && t.Count > 0)
                                    {
                                        var data = t as List<GeneralPost>;

                                        // A post whose text is "CursorPost" and whose _id is "-1"
                                        // marks an empty page. All data is then cleared, and the
                                        // cursor falls back to "0".
                                        var cursorPost =
                                            data
                                                .FirstOrDefault(x => x.Text == "CursorPost");

                                        if (cursorPost != null && cursorPost._id == "-1")
                                        {
                                            data.Clear();
                                        }

                                        posts.data.AddRange(data);
                                        if (data.Count != 0)
                                        {
                                            posts.infos.Add(new LoadInfo()
                                            {
                                                AccountId = account._id,
                                                Cursor = data.Last().CreateDate.ToString("yyyy-MM-dd HH:mm:ss,fff")
                                            });
                                        }
                                        else
                                        {
                                            posts.infos.Add(new LoadInfo()
                                            {
                                                AccountId = account._id,
                                                Cursor = cursor
                                            });
                                        }

                                        mre.Set();
                                    }
                                    // A null or empty response still signals, but it leaves infos
                                    // empty, so GetNews merges nothing for this account.
                                    mre.Set();
                                }, async (err) =>
                                {
                                    // A 401 error, for an account with a non-empty token, triggers
                                    // a token refresh. If the refresh succeeds, the whole fetch is
                                    // retried recursively and its result replaces posts. mre is
                                    // set only after that retry finishes, because it follows the
                                    // await.
                                    if (err.Message.Contains("401"))
                                    {
                                        if (!string.IsNullOrEmpty(account.Token))
                                        {
                                            if (GetPage.RefreshTokens(account))
                                                posts = await GetNewsRALLENIX(account, info, count);
                                        }
                                    }
                                    mre.Set();
                                }, count, info.Cursor);
                                // The wait ends after 20 seconds, including any retry time, and
                                // posts is returned in whatever state it has reached.
                                mre.WaitOne(20000);

                                return posts;
                            });
            }
            return null;
        }
    }
}
