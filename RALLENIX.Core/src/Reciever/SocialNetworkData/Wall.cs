/*
 * Gathers wall posts and single posts for linked social accounts (Facebook, Twitter, VKontakte and
 * RALLENIX) and merges them into the shared GeneralPost model. Each network method starts a
 * repository or client request that answers through success and error callbacks, then blocks on a
 * ManualResetEvent with a 10 or 20 second limit. This blocking runs inside TaskFactory.StartNew,
 * so the caller can await it. Paging state travels in LoadInfo objects: a null Cursor means
 * nothing more to load, and the meaning of a non-null Cursor differs by network. GetWall and
 * GetPostsByLocation are the entry points that fan out to the per-network methods and combine
 * their results.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;

using RALLENIX.Core.Helpers;
using RALLENIX.Core.Mappers;
using RALLENIX.Core.Repository;

using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model.Facebook;
using RALLENIX.DTO.Model.Twitter;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Mongo;
using RALLENIX.DTO.Model;

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
    /// <summary>
    /// Static helpers only; no state is kept between calls, apart from LoadInfo objects the caller
    /// passes in, whose Cursor values are changed in place.
    /// </summary>
    public class Wall
    {
        /// <summary>
        /// Returns one page of the combined wall for every account that has a matching LoadInfo in
        /// infos. The result's infos list holds the next cursors reported by the network methods,
        /// ready to be passed back in for the following page. The result's data list stays null
        /// when no account returned any posts.
        /// </summary>
        public static async Task<LoadHelper<GeneralPost>> GetWall(List<Account> accounts, List<LoadInfo> infos, string count, string pageId, bool isInitInfo = false, bool isDeferredPostLoad = false, bool isPostsByCommunity = false)
        {
            // A first load ignores the incoming infos and starts every account at cursor "0", so
            // each network begins from its first page.
            if (isInitInfo)
            {
                infos = new List<LoadInfo>();
                accounts.ForEach(x => { infos.Add(new LoadInfo { AccountId = x._id, Cursor = "0" }); });
            }
            // Without load info there is no paging state, so the caller receives null instead of
            // an empty helper.
            if (infos == null)
            {
                return null;
            }
            // infos is created up front so the AddRange calls further down always have a list to
            // add to; data is created only when the first posts arrive.
            var postsLoadHelper = new LoadHelper<GeneralPost>
            {
                infos = new List<LoadInfo>(),
            };
            foreach (var account in accounts)
            {
                // Accounts without a LoadInfo entry are skipped. This is how the caller leaves out
                // networks that have run out of pages.
                if (infos.Any(x => x.AccountId == account._id))
                {
                    var wallResult = new LoadHelper<GeneralPost>();
                    switch (account.NetworkType)
                    {
                        // When isDeferredPostLoad or isPostsByCommunity is set, Facebook and
                        // Twitter are not called. wallResult then stays an empty helper with null
                        // data, and the continue below skips it.
                        case "Facebook":
                            // Отключаем получение постов из непрочитанного, так как ф-ия GetWallFb возвращает 1/2 кол-ва необходимых постов
                            if (!isDeferredPostLoad && !isPostsByCommunity)
                                wallResult = await GetWallFb(account, infos.FirstOrDefault(x => x.AccountId == account._id), count, pageId);
                            break;
                        case "Twitter":
                            if (!isDeferredPostLoad && !isPostsByCommunity)
                                wallResult = await GetWallTw(account, infos.FirstOrDefault(x => x.AccountId == account._id), count, pageId);
                            break;
                        case "VKontakte":
                            wallResult = await GetWallVk(account, infos.FirstOrDefault(x => x.AccountId == account._id), count, pageId, isDeferredPostLoad, isPostsByCommunity);
                            break;
                        case "RALLENIX":
                            wallResult = await GetWallRallenix(account, infos.FirstOrDefault(x => x.AccountId == account._id), count, pageId, isDeferredPostLoad, isPostsByCommunity);
                            break;
                    }
                    // A VKontakte error, such as the blacklist case that GetWallVk flags, is
                    // passed on only when it is the sole account. With several accounts the other
                    // networks' posts are still returned and the error is dropped.
                    if (accounts.Count == 1 && account.NetworkType == "VKontakte" && wallResult != null && wallResult.error)
                        postsLoadHelper.error = true;

                    // A timeout, an error callback or an empty page all end up here. Such accounts
                    // add neither posts nor a next cursor.
                    if (wallResult == null || wallResult.data == null || wallResult.data.Count == 0)
                        continue;

                    // Stamps each post with the owning account and wall defaults before merging,
                    // so posts from different networks carry the same fields.
                    wallResult.data.ForEach(x =>
                    {
                        x.AccountId = account._id;
                        // Like state and repost count are worked out here only for Facebook and
                        // RALLENIX posts. For the other two networks the mapper's own values are
                        // kept.
                        if (x.NetworkType != "Twitter" && x.NetworkType != "VKontakte")
                        {
                            // A post counts as liked when one of its likes comes from the
                            // account's own network id.
                            x.IsLiked = x.Like != null && x.Like.Any(l => l.PageInfo.PageId == account.SourceNetworkId);
                            x.RepostCount = x.UserReposts != null ? x.UserReposts.Count : 0;
                        }
                        // PageId set by the mapper is kept; only missing values fall back to the
                        // account's own network id.
                        x.PageId = x.PageId ?? account.SourceNetworkId;
                        x.PostType = "Wall";
                        // Each post gets its own comment-paging state, keyed by post id, that
                        // starts at cursor "0" for this account.
                        x.CommentsLoadInfo = new KeyValuePair<string, LoadInfo>(x._id, new LoadInfo { AccountId = account._id, Cursor = "0" });
                    });

                    // Created lazily, so data remains null when every account came back empty.
                    if (postsLoadHelper.data == null)
                        postsLoadHelper.data = new List<GeneralPost>();

                    postsLoadHelper.data.AddRange(wallResult.data);
                    postsLoadHelper.infos.AddRange(wallResult.infos);
                }
            }
            return postsLoadHelper;
        }
        /// <param name="IsLoadCommunityPosts">флаг для определения того что посты будут загружаться из группы</param>
        public static async Task<LoadHelper<GeneralPost>> GetWallRallenix(Account account, LoadInfo info, string count, string pageId = null, bool isDeferredPostLoad = false, bool IsLoadCommunityPosts = false)
        {
            // Loads a page of RALLENIX wall posts through ClientApi, where the cursor is a numeric
            // offset. A null cursor means the end was already reached, and null is returned
            // without a request. On a 401 error the tokens are refreshed through
            // GetPage.RefreshTokens and the whole call is repeated once with the same arguments.
            var taskFactory = new TaskFactory();
            var postsLoadHelper = new LoadHelper<GeneralPost>();
            // Written by the success or retry callback and read after the wait. It is still null
            // after a timeout or a failed request.
            List<GeneralPost> posts = null;
            if (info.Cursor != null)
                return await taskFactory.StartNew(() =>
                  {
                      // The client answers through callbacks, so this pool thread blocks until one
                      // of them signals or 20 seconds pass.
                      var mre = new ManualResetEvent(false);
                      new Client.ClientApi(account.Token).GetWall(new RequestCallback<List<GeneralPost>>(cPosts =>
                      {
                          posts = cPosts;
                          // Posts loaded for the deferred queue are marked with the type
                          // "DefferedPost" so they can be told apart from ordinary wall posts.
                          if (isDeferredPostLoad)
                          {
                              foreach (var post in posts)
                              {
                                  post.Type = "DefferedPost";
                              }
                          }
                          mre.Set();
                      }),
                      async err =>
                      {
                          // A retry happens only when the message contains "401", a token exists
                          // and the refresh succeeds. Any other error leaves posts null, and the
                          // method returns a helper with null data and null infos.
                          if(err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token) && GetPage.RefreshTokens(account))
                          {
                              //обновляем токен для страницы при повторном запросе
                              var result = await GetWallRallenix(account, info, count, pageId, isDeferredPostLoad, IsLoadCommunityPosts);
                              posts = result != null ? result.data : null;
                          }                           
                          // Because this error handler is async, the event is set only after the
                          // awaited retry has finished, so the outer wait sees the retried posts
                          // if the retry finishes within the 20 seconds.
                          mre.Set();
                      }, pageId, account.SourceNetworkId, count, info.Cursor, isDeferredPostLoad, IsLoadCommunityPosts);
                      mre.WaitOne(20000);
                      postsLoadHelper.data = posts;
                      // The next cursor is the old offset plus the number of posts received. For
                      // example, cursor "20" with 10 posts gives "30".
                      postsLoadHelper.infos = posts != null ? new List<LoadInfo>
                                                              {
                                                                  new LoadInfo
                                                                  {
                                                                      AccountId = account._id,
                                                                      Cursor = (Convert.ToInt32(info.Cursor) + Convert.ToInt32(posts.Count)).ToString()
                                                                  }
                                                              } : null;
                      return postsLoadHelper;
                  });
            // Reached only when info.Cursor is null.
            return null;
        }

        /// <summary>
        /// Loads a page of Facebook wall posts through FacebookRepository. The next cursor is the
        /// paging.next value from the response, or null when the response has no paging, which ends
        /// loading for this account. The caller's LoadInfo object is changed in place and then
        /// added to the result's infos.
        /// </summary>
        public static async Task<LoadHelper<GeneralPost>> GetWallFb(Account account, LoadInfo info, string count, string pageId = null)
        {
            var taskFactory = new TaskFactory();
            var mre = new ManualResetEvent(false);
            var postsLoadHelper = new LoadHelper<GeneralPost>();
            postsLoadHelper.infos = new List<LoadInfo>();
            if (info.Cursor != null)
                return await taskFactory.StartNew(() =>
                {

                    // The success callback maps the posts and then, one by one, looks up the
                    // shared stories behind permalink links. Because mre is set only after that
                    // loop, the outer 20 second wait also covers every repost lookup.
                    new Repository.FacebookRepository(account.Token).GetWall(new RequestCallback<FbEdge<FbPost>>(facebookProfile =>
                    {
                        if (postsLoadHelper.data == null)
                            postsLoadHelper.data = new List<GeneralPost>();

                        if (facebookProfile != null)
                        {
                            postsLoadHelper.data = facebookProfile.data.Select(x => FacebookMapper.MapToGeneralPost(x)).ToList();
                            // The same LoadInfo instance the caller passed in gets the new cursor,
                            // so GetWall's infos list sees the change too.
                            info.Cursor = facebookProfile.paging == null ? null : facebookProfile.paging.next;
                            postsLoadHelper.infos.Add(info);
                        }

                        // Shared stories appear as permalink.php links. Their target post is
                        // fetched and copied into the Repost of the mapped post at the same index.
                        for (int i = 0; facebookProfile != null && i < facebookProfile.data.Count; i++)
                        {
                            FbPost wallpost = facebookProfile.data[i];
                            if (wallpost.link != null)
                            {
                                if (wallpost.link.Contains("https://www.facebook.com/permalink.php?story"))
                                {
                                    // Takes everything after the last "fbid=", turns "&id=" into
                                    // "_" and swaps the two parts. For example, "fbid=111&id=222"
                                    // becomes "111_222" and then "222_111", the form passed to
                                    // GetWallMessageById.
                                    string resultadoPostId = wallpost.link.Substring(wallpost.link.LastIndexOf("fbid=") + 5);

                                    resultadoPostId = resultadoPostId.Replace("&id=", "_");

                                    string[] auxArreglo = resultadoPostId.Split('_'); ;

                                    resultadoPostId = auxArreglo[1] + "_" + auxArreglo[0];

                                    ManualResetEvent innerMre = new ManualResetEvent(false);
                                    innerMre.Reset();
                                    // i is copied so that the callback updates the post this
                                    // iteration was handling.
                                    int postIndex = i;

                                    // Each lookup blocks this thread for up to 20 seconds. A
                                    // failed or slow lookup leaves that post without a Repost, and
                                    // the loop goes on.
                                    new Repository.FacebookRepository(account.Token).GetWallMessageById(new RequestCallback<FbPost>(resultFb =>
                                    {
                                        var genPost = FacebookMapper.MapToGeneralPost(resultFb);
                                        if (postsLoadHelper.data[postIndex].Repost == null)
                                            postsLoadHelper.data[postIndex].Repost = new Repost();

                                        postsLoadHelper.data[postIndex].Repost = new Repost
                                        {
                                            Text = genPost.Text,
                                            CreateDate = genPost.CreateDate,
                                            Attachment = genPost.Attachment,
                                            PageInfo = genPost.PageInfo
                                        };

                                        innerMre.Set();
                                    }), err => { innerMre.Set(); }, resultadoPostId);
                                    innerMre.WaitOne(20000);
                                }
                            }
                        }
                        mre.Set();
                    }),
                    err =>
                    {
                        // On error the helper is returned with null data and an empty infos list,
                        // which GetWall skips.
                        mre.Set();
                    }, count, pageId, info.Cursor);
                    mre.WaitOne(20000);
                    return postsLoadHelper;// посты
                });
            return null;
        }
        /// <summary>
        /// Loads a page of tweets through TwitterRepository. The cursor is the id of the last tweet
        /// received, and "0" means the first page. One tweet more than asked for is requested so
        /// the method can tell whether another page exists.
        /// </summary>
        public static async Task<LoadHelper<GeneralPost>> GetWallTw(Account account, LoadInfo info, string count, string pageId = null)
        {
            var taskFactory = new TaskFactory();
            var mre = new ManualResetEvent(false);
            var postsLoadHelper = new LoadHelper<GeneralPost>();
            postsLoadHelper.infos = new List<LoadInfo>();
            // Получаем на 1 больше выбранного кол-ва, чтобы определить возможность дальнейшей догрузки
            count = (Convert.ToInt32(count) + 1).ToString();
            // By this point count has already been raised by one, so "10" became "11". Every
            // comparison below uses that raised value.
            if (info.Cursor != null)
                return await taskFactory.StartNew(() =>
                {
                    // Without an explicit page the account's own timeline is read.
                    pageId = pageId ?? account.SourceNetworkId;
                    new Repository.TwitterRepository(account.Token, account.TokenSecret).GetWall(resultTWalls =>
                    {
                        if (postsLoadHelper.data == null)
                            postsLoadHelper.data = new List<GeneralPost>();

                        if (resultTWalls != null)
                        {
                            postsLoadHelper.data = resultTWalls.Select(x => TwitterMapper.MapToGeneralPost(x, null)).ToList();
                            // The cursor takes the id of the last tweet received, before the extra
                            // tweet is trimmed. When 11 tweets came back, that is the id of the
                            // tweet that was trimmed.
                            info.Cursor = resultTWalls.Count == 0 ? null : resultTWalls.Last().id.ToString();
                            // With count "11", a reply of 11 tweets is cut down to the 10 that
                            // were asked for.
                            if (postsLoadHelper.data.Count > Convert.ToInt32(count) - 1)
                                postsLoadHelper.data.Remove(postsLoadHelper.data.Last());
                            postsLoadHelper.infos.Add(info);
                        }
                        mre.Set();
                    },
                    errorCallback =>
                    {
                        mre.Set();
                    }, pageId, Int32.Parse(count), info.Cursor == "0" ? null : info.Cursor, false);
                    mre.WaitOne(20000);
                    // Если кол-во постов твиттера меньше запрошенного, то скорее всего запрошены последние возможные посты и перезаписываем курсор
                    if(postsLoadHelper.data != null)
                    if (postsLoadHelper.data.Count + 1 < Convert.ToInt32(count) || postsLoadHelper.data.Count == 1)
                    {
                        if(postsLoadHelper.infos.Count > 0)
                            postsLoadHelper.infos.First().Cursor = null;
                    }
                    
                    return postsLoadHelper;
                });
            return null;
        }

        /// <summary>
        /// Loads a page of VKontakte wall posts through VKRepository, with the cursor used as a
        /// numeric offset. isDefPosts and isPostsByCommunity are passed on to the repository. A
        /// blacklist error is reported through the helper's error flag so GetWall can pass it on.
        /// </summary>
        public static async Task<LoadHelper<GeneralPost>> GetWallVk(Account account, LoadInfo info, string count, string pageId = null, bool isDefPosts = false, bool isPostsByCommunity = false)
        {
            var taskFactory = new TaskFactory();
            var mre = new ManualResetEvent(false);
            var postsLoadHelper = new LoadHelper<GeneralPost>();
            postsLoadHelper.infos = new List<LoadInfo>();
            if (info.Cursor != null)
                return await taskFactory.StartNew(() =>
                    {
                        new VKRepository(account.TokenSecret, account.Token).GetWall(vkProfile =>
                        {
                            if (postsLoadHelper.data == null)
                                postsLoadHelper.data = new List<GeneralPost>();

                            if (vkProfile != null)
                            {
                                // Mapped posts are tagged with the account id here as well, before
                                // GetWall does the same.
                                postsLoadHelper.data = VKontakteMapper.MapToGeneralPost(vkProfile.response);
                                postsLoadHelper.data.ForEach(x => { x.AccountId = account._id; });
                                // When the offset plus the page size reaches the reported total,
                                // the cursor returns to "0" rather than null. For example, total
                                // 45, cursor 40, count 10 gives "0", while total 100, cursor 20,
                                // count 10 gives "30".
                                info.Cursor = vkProfile.response.count <= Int32.Parse(info.Cursor) + Int32.Parse(count) ? "0" : (int.Parse(info.Cursor) + Int32.Parse(count)).ToString();


                                postsLoadHelper.infos.Add(info);
                                

                                // Deferred posts get the same "DefferedPost" type mark as in
                                // GetWallRallenix.
                                if (isDefPosts){
                                    foreach(var post in postsLoadHelper.data)
                                    {
                                        post.Type = "DefferedPost";
                                    }
                                }                             
                            }
                            mre.Set();
                        },
                        err =>
                        {
                            // Only the blacklist message sets the error flag. Other errors just
                            // end the wait and leave data null.
                            if(err.Message.Contains("Access denied: you are in users blacklist"))
                            {
                                postsLoadHelper.error = true;
                            }
                            mre.Set();
                        }, info.Cursor, count, pageId, isDefPosts, isPostsByCommunity);
                        mre.WaitOne(20000);
                        return postsLoadHelper;
                    });
            return null;
        }

        /// <summary>
        /// Loads one RALLENIX post synchronously and blocks the calling thread for up to 20
        /// seconds. On an error or a timeout the empty GeneralPost created first is returned rather
        /// than null. A 401 error refreshes the tokens and calls this method again.
        /// </summary>
        public static GeneralPost GetWallMessageById(Account account, string wallmessageId)
        {
            var post = new GeneralPost();
            var locker = new Object();
            var mre = new ManualResetEvent(false);
            new Client.ClientApi(account.Token).GetWallMessageById(new RequestCallback<GeneralPost>(cPost =>
            {
                // The callback and the error path both write post, and the lock keeps the
                // callback's assignment and like check together.
                lock (locker)
                {
                    if (cPost != null)
                    {
                        post = cPost;
                        // IsLiked is set when a like comes from this account's own network id.
                        // Otherwise the value from the client is kept.
                        if (post.Like != null && post.Like.Any(x => x.PageInfo.PageId == account.SourceNetworkId))
                        {
                            post.IsLiked = true;
                        }
                    }
                    mre.Set();
                }
            }), err =>
            {
                if(err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token) && GetPage.RefreshTokens(account))
                {
                    //обновляем токен для страницы при повторном запросе
                    post = GetWallMessageById(account, wallmessageId);
                }
                
                mre.Set();
            }, wallmessageId);
            mre.WaitOne(20000);

            return post;
        }

        /// <summary>
        /// Fetches several VKontakte posts in one request. postId and userId are parallel lists,
        /// where index i of each names the same post. Returns null on an error or a 10 second
        /// timeout.
        /// </summary>
        public static async Task<List<GeneralPost>> GetWallMessagesByIds(Account account, List<string> postId, List<string> userId)
        {
            var mre = new ManualResetEvent(false);
            var locker = new Object();
            var taskFactory = new TaskFactory();
            List<GeneralPost> resultPosts = null;
            return await taskFactory.StartNew(() =>
            {
                new VKRepository(account.SourceNetworkId, account.Token).GetManyPostsByIds(result =>
                {
                    // Every mapped post is tagged with the requesting account so later actions use
                    // that account.
                    resultPosts = VKontakteMapper.MapToGeneralPost(result.response);
                    foreach (var post in resultPosts)
                    {
                        post.AccountId = account._id;
                    }
                    mre.Set();
                }, err =>
                {
                    mre.Set();
                }, postId, userId);
                mre.WaitOne(10000);
                return resultPosts;
            });
        }

        /// <summary>
        /// Loads a single post for any supported network. Every branch returns a GeneralPost
        /// object, empty when the lookup fails or times out. The Twitter, VKontakte and RALLENIX
        /// branches block a pool thread, and the wait is 20 seconds for Facebook and Twitter and 10
        /// for VKontakte.
        /// </summary>
        public static async Task<GeneralPost> GetWallMessageById(Account account, string wallMessageId, string pageId = null)
        {
            var resultPost = new GeneralPost();
            var mre = new ManualResetEvent(false);
            var taskFactory = new TaskFactory();
            var locker = new Object();

            switch (account.NetworkType)
            {
                case "Facebook":
                    return await taskFactory.StartNew(() =>
                    {
                        // A successful reply is mapped and tagged with the account. An error
                        // leaves the empty post created at the start.
                        new Repository.FacebookRepository(account.Token).GetWallMessageById(new RequestCallback<FbPost>(resultFbPost =>
                        {
                            resultPost = FacebookMapper.MapToGeneralPost(resultFbPost);
                            resultPost.AccountId = account._id;

                            var wallpost = resultFbPost;
                            if (wallpost.link != null && wallpost.link.Contains("https://www.facebook.com/permalink.php?story"))
                            {
                                string resultadoPostId = wallpost.link.Substring(wallpost.link.LastIndexOf("fbid=") + 5);
                                resultadoPostId = resultadoPostId.Replace("&id=", "_");

                                string[] auxArreglo = resultadoPostId.Split('_'); ;

                                wallMessageId = auxArreglo[1] + "_" + auxArreglo[0];

                                ManualResetEvent innerMre = new ManualResetEvent(false);
                                innerMre.Reset();
                            }
                            mre.Set();
                        }),
                        err =>
                        {
                            mre.Set();
                        }, wallMessageId);

                        mre.WaitOne(20000);
                        return resultPost;
                    });
                case "Twitter":
                    return await taskFactory.StartNew(() =>
                    {
                        // A null id skips the request and returns the empty post at once.
                        if (wallMessageId != null)
                        {
                            new Repository.TwitterRepository(account.Token, account.TokenSecret).GetWallMessageById(resultTwTweet =>
                            {
                                resultPost = TwitterMapper.MapToGeneralPost(resultTwTweet, account._id);
                                mre.Set();
                            }, err =>
                            {
                                mre.Set();
                            }, wallMessageId);
                        }
                        else
                        {
                            mre.Set();
                        }
                        mre.WaitOne(20000);
                        return resultPost;
                    });
                case "VKontakte":
                    return await taskFactory.StartNew(() =>
                    {
                        // The reply may hold several posts; only the first is used.
                        new VKRepository(account.SourceNetworkId, account.Token).GetPostsById(new RequestCallback<VKGenericRoot<VKNewsFeed<VKWallPost>>>(result =>
                        {
                            var posts = VKontakteMapper.MapToGeneralPost(result.response);
                            if (posts.Any())
                            {
                                resultPost = posts.First();
                            }
                            // Runs whether or not a post was found, so even the empty fallback
                            // carries the account id.
                            resultPost.AccountId = account._id;

                            mre.Set();
                        }), err =>
                        {
                            mre.Set();
                        }, wallMessageId, pageId);

                        mre.WaitOne(10000);
                        return resultPost;
                    });
                case "LinkedIn":
                    var taskFactoryLinkedin = new TaskFactory();
                    // LinkedIn is not fetched; the empty post comes back without an account id.
                    return resultPost;
                case "RALLENIX":
                    return await taskFactory.StartNew(() =>
                    {
                        // Reuses the synchronous RALLENIX lookup, including its 401 retry, on a
                        // pool thread.
                        resultPost = GetWallMessageById(account, wallMessageId);
                        resultPost.AccountId = account._id;

                        return resultPost;
                    });
                default:
                    // Unknown network types get an empty post tagged with the account.
                    resultPost.AccountId = account._id;
                    return resultPost;
            }
            
        }

        /// <summary>
        /// Asks VKontakte for posts near a point and returns only (user_id, post_id) pairs, which
        /// GetWallMessagesByIds then loads in full. The values 10 and the cursor from helper (or
        /// "0") are passed to the repository along with false. An error or a 10 second timeout
        /// returns an empty list.
        /// </summary>
        public static async Task<List<Tuple<long, long>>> GetWallMessageIdByLocation(Account account, double latitude, double longitude, LoadInfo helper = null)
        {
            var posts = new List<GeneralPost>();
            var mre = new ManualResetEvent(false);
            var locker = new Object();
            var taskFactory = new TaskFactory();
            var postsIdsList = new List<Tuple<long, long>>();
            return await taskFactory.StartNew(() =>
            {
                new VKRepository(account.SourceNetworkId, account.Token).GetPostsByLocation(result =>
                {
                    foreach (var item in result.response.items)
                    {
                        postsIdsList.Add(new Tuple<long, long>(item.user_id, item.post_id));
                    }
                    mre.Set();
                }, err =>
                {
                    mre.Set();
                }, latitude, longitude, false, 10, helper == null ? "0" : helper.Cursor);
                mre.WaitOne(10000);
                return postsIdsList;
            });
        }

        /// <summary>
        /// Searches RALLENIX posts near a point with offset and count passed straight to the
        /// client. On a 401 error the tokens are refreshed and the search runs again, and its
        /// result replaces result.data. Otherwise the method returns whatever data the empty
        /// ListRALLENIX held, or the data from the reply.
        /// </summary>
        public static async Task<List<GeneralPost>> GetRALLENIXPostsByLocation(Account account, double latitude, double longitude, string offset, string count)
        {
            var posts = new List<GeneralPost>();
            var mre = new ManualResetEvent(false);
            var taskFactory = new TaskFactory();
            var result = new ListRALLENIX<GeneralPost>();
            return await taskFactory.StartNew(() =>
            {
                new Client.ClientApi(account.Token).SearchPostsByLocation(new RequestCallback<ListRALLENIX<GeneralPost>>(cPosts =>
                {
                    if (cPosts != null)
                    {
                        // A null reply keeps the placeholder list object, so result is never null
                        // when result.data is read below.
                        result = cPosts;
                    }
                    mre.Set();
                }), async err =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token) && GetPage.RefreshTokens(account))
                    {
                        //обновляем токен для страницы при повторном запросе
                        result.data = await GetRALLENIXPostsByLocation(account, latitude, longitude, offset, count);
                    }                    
                    mre.Set();
                }, latitude, longitude, offset, count);
                mre.WaitOne(10000);
                return result.data;
            });
        }

        /// <summary>
        /// Combines posts near a point from the first RALLENIX, VKontakte and Twitter account in
        /// the list, in that order. Each network's cursor is looked up in loadHelper by account id.
        /// When no entry is found, "0" is used for RALLENIX and Twitter, and a null helper for
        /// VKontakte.
        /// </summary>
        public static async Task<List<GeneralPost>> GetPostsByLocation(List<Account> accounts, double latitude, double longitude, List<LoadInfo> loadHelper = null)
        {
            var resultList = new List<GeneralPost>();
            var rallenixAcc = accounts.FirstOrDefault(a => a.NetworkType == "RALLENIX");
            var vkAcc = accounts.FirstOrDefault(a => a.NetworkType == "VKontakte");
            var twAcc = accounts.FirstOrDefault(a => a.NetworkType == "Twitter");
            var fbAcc = accounts.FirstOrDefault(a => a.NetworkType == "Facebook");

            if (rallenixAcc != null)
            {
                var info = loadHelper == null ? null : loadHelper.FirstOrDefault(a => a.AccountId == rallenixAcc._id);
                // RALLENIX results are fetched ten at a time.
                var osnpost = await GetRALLENIXPostsByLocation(rallenixAcc, latitude, longitude, info == null ? "0" : info.Cursor, "10");
                if (osnpost != null)
                {
                    resultList.AddRange(osnpost);
                }
            }
            if (vkAcc != null)
            {
                var info = loadHelper == null ? null : loadHelper.FirstOrDefault(a => a.AccountId == vkAcc._id);
                // VKontakte first returns only id pairs, which are split into two parallel lists
                // in the same order and then loaded in one batch request.
                var ids = await GetWallMessageIdByLocation(vkAcc, latitude, longitude, info);
                var postsIds = new List<string>();
                var usersIds = new List<string>();
                foreach (var id in ids)
                {
                    usersIds.Add(id.Item1.ToString());
                    postsIds.Add(id.Item2.ToString());
                }
                var vkpost = await GetWallMessagesByIds(vkAcc, postsIds, usersIds);
                if (vkpost != null)
                {
                    resultList.AddRange(vkpost);
                }
            }
            if (twAcc != null)
            {
                var info = loadHelper == null ? null : loadHelper.FirstOrDefault(a => a.AccountId == twAcc._id);
                // The search argument is a dictionary with key 4 holding "latitude,longitude,1mi",
                // serialized to JSON. Invariant culture keeps a dot as the decimal separator in
                // any locale.
                var coords = new Dictionary<int, string> { { 4, string.Format("{0},{1},{2}", latitude.ToString(CultureInfo.InvariantCulture), longitude.ToString(CultureInfo.InvariantCulture), "1mi") } };
                var twpost = await Search.GetTweets(twAcc, JsonConvert.SerializeObject(coords), info ?? new LoadInfo { Cursor = "0" }, 10);
                if (twpost != null)
                {
                    resultList.AddRange(twpost.data);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Returns the profile's statuses_count for pageId. It returns -1 when the request fails or
        /// no answer comes within 20 seconds.
        /// </summary>
        public static async Task<int> GetTweetsCount(Account account, string pageId)
        {
            var mre = new ManualResetEvent(false);
            var result = -1;
            var taskFactory = new TaskFactory();
            return await taskFactory.StartNew(() =>
            {
                new Repository.TwitterRepository(account.Token, account.TokenSecret).GetProfile(getProfile =>
                {
                    result = getProfile.statuses_count;
                    mre.Set();
                }, err =>
                {
                    mre.Set();
                }, pageId);
                mre.WaitOne(20000);
                return result;
            });

        }
    }
}
