/*
 * Loads one page of bookmarked posts for a list of accounts from VKontakte, Twitter and RALLENIX
 * and merges the results into one LoadHelper. GetBookmarks walks the accounts on a background task
 * and, for each account, picks the LoadInfo whose Cursor says where the page starts. The
 * per-network helpers each start an asynchronous repository or client call and block on a
 * ManualResetEvent for up to 20 seconds. They then return the posts together with that same
 * LoadInfo, whose Cursor has been advanced in place. When a network has no more pages, its Cursor
 * is set to "0".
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
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
    public static class Bookmarks
    {
         /// <summary>
         /// count is a string because it is passed unchanged to the network calls; the VK and
         /// RALLENIX paths parse it as an integer to move the cursor forward.
         /// </summary>
         public static async Task<LoadHelper<GeneralPost>> GetBookmarks(List<Account> accounts,List<LoadInfo> loadInfoList,string count="12")
        {
            TaskFactory factory = new TaskFactory();
            // The whole loop runs synchronously inside one StartNew task, so accounts are fetched
            // one after another and each helper may block this thread for up to 20 seconds.
            return await factory.StartNew(() =>
              {
                  LoadHelper<GeneralPost> returnLoadHelper= new LoadHelper<GeneralPost>{data = new List<GeneralPost>(), infos = new List<LoadInfo>()};
                  foreach (Account account in accounts)
                  {
                      LoadHelper<GeneralPost> posts = new LoadHelper<GeneralPost>();
                      // The LoadInfo object is passed by reference, so a helper's cursor update is
                      // also visible through loadInfoList.
                      LoadInfo info = loadInfoList.FirstOrDefault(i => i.AccountId == account._id);
                      // Accounts with no matching LoadInfo or with a null Cursor are skipped and
                      // add neither posts nor infos.
                      if (info != null && info.Cursor != null)
                      {
                          // Network types other than these three fall through and add nothing.
                          switch (account.NetworkType)
                          {
                              case SocialProvider.VKontakte :
                                  posts = GetBookmarksVK(account, info, count);
                                  returnLoadHelper.data.AddRange(posts.data);
                                  returnLoadHelper.infos.AddRange(posts.infos);
                                  break;
                              case SocialProvider.Twitter:
                                  posts = GetBookmarksTW(account, info, count);
                                  returnLoadHelper.data.AddRange(posts.data);
                                  returnLoadHelper.infos.AddRange(posts.infos);
                                  break;
                              case SocialProvider.RALLENIX:
                                  posts = GetBookmarksRALLENIX(account, info, count);
                                  returnLoadHelper.data.AddRange(posts.data);
                                  returnLoadHelper.infos.AddRange(posts.infos);
                                  break;
                          }
                      }
                  }
                  return returnLoadHelper;
              });
        }

        static LoadHelper<GeneralPost> GetBookmarksVK(Account account, LoadInfo info, string count)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            LoadHelper<GeneralPost> posts = new LoadHelper<GeneralPost>();
            posts.data = new List<GeneralPost>();
            posts.infos = new List<LoadInfo>();
            new VKRepository(account.SourceNetworkId, account.Token).GetFavourites(t =>
            {
                if (t.response.items != null && t.response.items.Count != 0)
                {
                    posts.data = VKontakteMapper.MapToGeneralPost(t.response);
                    posts.data.ForEach(p =>
                    {
                        p.AccountId = account._id;
                    });
                    // Cursor is an item offset. With count "12" and Cursor "24", a reported total
                    // of 30 gives 30 <= 36, so the cursor becomes "0"; a total of 100 gives "36".
                    info.Cursor = (t.response.count <= (int.Parse(info.Cursor) + int.Parse(count))) ? "0" : (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                }
                // The event is set on both paths, so an empty response also releases the wait.
                mre.Set();
            }, err => mre.Set(), info.Cursor, count);
            // If no callback arrives within 20 seconds, info is returned with its cursor unchanged
            // and no posts.
            mre.WaitOne(20000);
            posts.infos.Add(info);
            return posts;
        }

        static LoadHelper<GeneralPost> GetBookmarksTW(Account account, LoadInfo info, string count)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            LoadHelper<GeneralPost> posts = new LoadHelper<GeneralPost>();
            posts.data = new List<GeneralPost>();
            posts.infos = new List<LoadInfo>();
            new TwitterRepository(account.Token, account.TokenSecret).GetFavourites(t =>
            {
                if (t != null && t.Count != 0)
                {
                    t.ForEach(tweet => posts.data.Add(TwitterMapper.MapToGeneralPost(tweet, account._id)));
                    // The last tweet is dropped from this page and its id is kept as the cursor.
                    // The next request, which passes that id, therefore starts from that tweet
                    // instead of skipping it. A single returned tweet means no further page, so
                    // the cursor becomes "0".
                    if (t.Count != 1)
                    {
                        info.Cursor = t.Last().id.ToString();
                        posts.data.Remove(posts.data.Last());
                    }
                    else
                    {
                        info.Cursor = "0";
                    }
                }
                mre.Set();
            }, err => mre.Set(), null, count, info.Cursor == "0" ? null : info.Cursor);
            mre.WaitOne(20000);
            posts.infos.Add(info);
            return posts;
        }

        static LoadHelper<GeneralPost> GetBookmarksRALLENIX(Account account, LoadInfo info, string count)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            bool retry = false;
            LoadHelper<GeneralPost> posts = new LoadHelper<GeneralPost>();
            posts.data = new List<GeneralPost>();
            posts.infos = new List<LoadInfo>();
            new ClientApi(account.Token).GetBookmarks(resultBookmarks =>
            {
                // Exceptions here are swallowed, for example Convert.ToInt32 on a non-numeric
                // count, so that mre.Set below still runs and the wait does not last the full 20
                // seconds.
                try
                {
                    if (resultBookmarks != null)
                    {
                        posts.data = resultBookmarks;
                        if (posts.data != null)
                        {
                            // A full page moves the offset on by count; a short page ends paging.
                            // With count "12" and Cursor "24", 12 items give "36" and 5 items give
                            // "0".
                            info.Cursor = posts.data.Count == Convert.ToInt32(count) ? (Convert.ToInt32(info.Cursor) + Convert.ToInt32(count)).ToString() : "0";
                            posts.data.ForEach(p =>
                            {
                                p.AccountId = account._id;
                                p.IsLiked = true;
                            });
                        }
                    }
                }
                catch (Exception)
                {
                }
                mre.Set();
            }, err =>
            {
                // Only a 401 error with a non-empty token marks a retry; any other error just
                // releases the wait and returns info unchanged.
                if (err.Message.Contains("401") && !String.IsNullOrEmpty(account.Token))
                {
                    retry = true;
                }
                mre.Set();
            }, info.Cursor, count);

            mre.WaitOne(20000);
            if (retry)
            {
                GetPage.RefreshTokens(account);
                // After the tokens are refreshed, the whole request repeats with the same info,
                // and each further 401 repeats it again.
                return GetBookmarksRALLENIX(account, info, count);
            }
            posts.infos.Add(info);
            return posts;
        }


    }
}
