/*
 * Loads friend, follower and friend-request lists, relation states and counts for a user's linked
 * accounts on RALLENIX, VKontakte, Twitter and Facebook, branching on each Account's NetworkType
 * string. Each network call goes through a repository or ClientApi method that reports through a
 * success callback and an error callback. Each method here turns that into a return value by
 * blocking on a ManualResetEvent for up to 20 seconds, usually inside a TaskFactory.StartNew task,
 * and then returning whatever the callbacks wrote into captured locals. The list loaders share a
 * paging contract through LoadInfo: the caller supplies one LoadInfo per account, its Cursor is
 * read as the request position and overwritten in place with the next position, and that same
 * object is echoed back in the result's infos. GetConnectionsAsync picks one of the aggregators,
 * which merge per-account LoadHelper pages into one list with a summed totalCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.Core.Mappers;
using RALLENIX.Core.Repository;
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
    /// The class holds no state. Each call builds its own repository or ClientApi from the
    /// Account's Token and TokenSecret, so calls share nothing except the Account and LoadInfo
    /// objects the caller passes in.
    /// </summary>
    public static class GetFriend
    {
        /// <summary>
        /// Returns a relation string for opponentId as seen from the account, choosing the checker
        /// by NetworkType. Facebook and any unlisted type yield null. The value set differs by
        /// network: RALLENIX passes through the server's value, VKontakte yields Foreign, Request,
        /// Follower or Friend, and Twitter yields only Friend or Foreign.
        /// </summary>
        public static async Task<string> IsFriend(Account account, string myPageId, string opponentId)
        {
            switch (account.NetworkType)
            {
                case "RALLENIX":
                    return await IsRALLENIXFriend(account, opponentId);
                case "VKontakte":
                    return await IsVKFriend(account, opponentId);
                case "Twitter":
                    return await IsTwFriend(account, opponentId);
            }
            return null;
        }

        public static async Task<string> IsRALLENIXFriend(Account account, string opponentId)
        {
            // The event is set by whichever callback fires. WaitOne below caps the wait at 20
            // seconds and its result is not checked, so on a timeout the method returns state as
            // it stands, which is null if nothing arrived.
            var mre = new ManualResetEvent(false);
            var tf = new TaskFactory();
            string state = null;
            return await tf.StartNew(() =>
            {
                new ClientApi(account.Token).CheckFriendState(
                    result =>
                    {
                        state = result;
                        mre.Set();
                    },

                    async err =>
                    {
                        // A 401 in the error message, with a token present, triggers a token
                        // refresh and a full recursive retry. The event is set only after the
                        // awaited retry completes, so the retry's answer is returned only if it
                        // lands within this call's 20-second wait; otherwise null is returned.
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            state = await IsRALLENIXFriend(account, opponentId);
                        }
                        mre.Set();
                    }, opponentId);
                // The wait runs on the StartNew task, so awaiting callers are not blocked, but one
                // pool thread is held for up to 20 seconds.
                mre.WaitOne(20000);
                return state;
            });
        }

        public static async Task<string> IsVKFriend(Account account, string opponentId)
        {
            var tf = new TaskFactory();
            var mre = new ManualResetEvent(false);
            string relation = null;
            return await tf.StartNew(() =>
            {
                // The VK repository takes TokenSecret first and Token second, the reverse of the
                // Twitter repository's order below.
                new VKRepository(account.TokenSecret, account.Token).CheckAreFriends(
                    isFriend =>
                    {
                        // Only the first element of the response is read. VK friend_status values
                        // 0 to 3 map to the four relation names, and any other value leaves
                        // relation null. For example, status 2 yields "Follower".
                        switch (isFriend.response.First().friend_status)
                        {
                            case 0:
                                relation = "Foreign";
                                break;
                            case 1:
                                relation = "Request";
                                break;
                            case 2:
                                relation = "Follower";
                                break;
                            case 3:
                                relation = "Friend";
                                break;
                        }
                        mre.Set();
                    },
                    err =>
                    {
                        // Errors only release the wait, so a failed call and a timeout both return
                        // null.
                        mre.Set();
                    }, opponentId);
                mre.WaitOne(20000);
                return relation;
            });
        }

        public static async Task<string> IsTwFriend(Account account, string opponentId)
        {
            var tf = new TaskFactory();
            var mre = new ManualResetEvent(false);
            string relation = null;
            return await tf.StartNew(() =>
            {
                new TwitterRepository(account.Token, account.TokenSecret).GetRelation(
                    isFriend =>
                    {

                        // The result is Friend only when the first relation's connections list
                        // contains "following". Every other combination, including an account that
                        // only follows back, counts as Foreign.
                        if (isFriend.First().connections.Contains("following"))
                        {
                            relation = "Friend";
                        }
                        else
                        {
                            relation = "Foreign";
                        }
                        mre.Set();
                    },
                    err =>
                    {
                        mre.Set();
                    }, opponentId);
                mre.WaitOne(20000);
                return relation;
            });
        }
        /// <summary>
        /// Inside one background task, loads one page of friends for each account that has a
        /// matching LoadInfo (AccountId equal to _id) and concatenates the pages. Only VKontakte,
        /// Facebook and RALLENIX accounts are loaded here; other network types and accounts without
        /// a LoadInfo add nothing. data stays null when no account contributes, while infos is
        /// always a list. order is passed only to VKontakte.
        /// </summary>
        public static async Task<LoadHelper<GeneralFriend>> GetFriendsAsync(List<Account> accounts, List<LoadInfo> info, string count, string pageId = null, string order = "")
        {
            return await new TaskFactory().StartNew(() =>
            {
                var temp = new LoadHelper<GeneralFriend>();
                temp.infos = new List<LoadInfo>();
                for (int i = 0; i < accounts.Count; i++)
                {
                    var socialDataHelper = new LoadHelper<GeneralFriend>();
                    // Accounts with no LoadInfo are skipped entirely, so the caller decides which
                    // accounts are paged by what it puts in info.
                    LoadInfo tempInfo = info.FirstOrDefault(inf => inf.AccountId == accounts[i]._id);
                    if (tempInfo != null)
                    {
                        switch (accounts[i].NetworkType)
                        {
                            case "VKontakte":
                                // GetFriendsFromVK throws HttpRequestException when no data came
                                // back. Nothing here catches it, so it faults the whole task and
                                // discards pages already gathered from earlier accounts.
                                socialDataHelper = GetFriendsFromVK(accounts[i], tempInfo, count, pageId, order);
                                if (socialDataHelper != null && socialDataHelper.data != null)
                                {
                                    if (temp.data == null)
                                    {
                                        temp.data = new List<GeneralFriend>();
                                    }
                                    temp.data.AddRange(socialDataHelper.data);
                                    temp.infos.AddRange(socialDataHelper.infos);
                                    // totalCount is the sum of each network's reported total, not
                                    // the length of data. For example, a VK total of 120 plus a
                                    // RALLENIX total of 30 gives 150, even if data holds only 20
                                    // items.
                                    temp.totalCount += socialDataHelper.totalCount;
                                }
                                break;
                            case "Facebook":
                                socialDataHelper = GetFriendsFromFb(accounts[i], tempInfo, count, pageId);
                                if (socialDataHelper != null && socialDataHelper.data != null)
                                {
                                    if (temp.data == null)
                                    {
                                        temp.data = new List<GeneralFriend>();
                                    }
                                    temp.data.AddRange(socialDataHelper.data);
                                    temp.infos.AddRange(socialDataHelper.infos);
                                    temp.totalCount += socialDataHelper.totalCount;
                                }
                                break;
                            case "RALLENIX":
                                // The RALLENIX loader parses count for its cursor arithmetic, so
                                // an empty count becomes "10" here. VKontakte and Facebook receive
                                // count unchanged.
                                var count2 = "10";
                                if (count != "")
                                {
                                    count2 = count;
                                }

                                socialDataHelper = GetFriendsFromRALLENIX(accounts[i], tempInfo, count2, pageId);
                                if (socialDataHelper != null && socialDataHelper.data != null)
                                {
                                    if (temp.data == null)
                                    {
                                        temp.data = new List<GeneralFriend>();
                                    }
                                    temp.data.AddRange(socialDataHelper.data);
                                    temp.infos.AddRange(socialDataHelper.infos);
                                    temp.totalCount += socialDataHelper.totalCount;
                                }
                                break;
                        }
                    }
                }
                return temp;
            });

        }
        /// <summary>
        /// Runs synchronously and blocks the calling thread for up to 20 seconds. It requests count
        /// friends from offset info.Cursor, maps them with VKontakteMapper, stamps each with the
        /// account id, records the reported total and advances info.Cursor.
        /// </summary>
        public static LoadHelper<GeneralFriend> GetFriendsFromVK(Account account, LoadInfo info, string count, string pageId, string order)
        {
            var vkFriendsList = new LoadHelper<GeneralFriend>();
            vkFriendsList.infos = new List<LoadInfo>();
            var mre = new ManualResetEvent(false);
            var vkRepo = new VKRepository(account.TokenSecret, account.Token);
            vkRepo.GetFriends(
                   VkontakteFriends =>
                   {
                       // data is created only in the success callback, so whether it is null after
                       // the wait is how the method tells success from an error or a timeout.
                       vkFriendsList.data = new List<GeneralFriend>();
                       var contacts = VKontakteMapper.MapToGeneralFriend(VkontakteFriends.response.items, true, null);
                       foreach (GeneralFriend vkUser in contacts)
                       {
                           vkUser.AccountId = account._id;
                       }
                       vkFriendsList.totalCount = VkontakteFriends.response.count;
                       vkFriendsList.data.AddRange(contacts);
                       if (count != String.Empty)
                       {
                           // Offset paging: the new cursor is cursor plus count, or "0" once the
                           // reported total is reached. For example, with total 25, cursor "10"
                           // and count "10", 25 <= 20 is false, so the cursor becomes "20". On the
                           // next page 25 <= 30 is true, so it becomes "0". Both Cursor and count
                           // must parse as integers, or int.Parse throws inside the callback.
                           info.Cursor = VkontakteFriends.response.count <= int.Parse(info.Cursor) + int.Parse(count) ? "0" : (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                       }
                       else
                       {
                           // An empty count gives no page size to advance by, so the cursor is
                           // reset to "0".
                           info.Cursor = "0";
                       }
                       vkFriendsList.infos.Add(info);

                       mre.Set();
                   },
                   err =>
                   {
                       mre.Set();
                   }, count, info.Cursor, order, pageId);
            mre.WaitOne(20000);
            // Thrown on an error or when the 20-second wait expires before success; the message
            // carries only the network name.
            if (vkFriendsList.data == null)
                throw new HttpRequestException("VKontakte");
            return vkFriendsList;
        }

        /// <summary>
        /// Loads one Facebook page synchronously. Unlike the VK loader it does not throw: on an
        /// error or a timeout, data stays null and the aggregator skips this account.
        /// </summary>
        public static LoadHelper<GeneralFriend> GetFriendsFromFb(Account account, LoadInfo info, string count, string pageId)
        {
            var mre = new ManualResetEvent(false);
            var fbFriendsList = new LoadHelper<GeneralFriend>();
            fbFriendsList.infos = new List<LoadInfo>();
            // With no explicit page, the account's own SourceNetworkId is queried.
            pageId = pageId ?? account.SourceNetworkId;
            var fbRepo = new FacebookRepository(account.Token);
            fbRepo.GetFriends(
                    fbFriends =>
                    {
                        fbFriendsList.data = new List<GeneralFriend>();
                        // If the response or its summary is missing, data is left as an empty
                        // list, while info is neither advanced nor added to infos. The caller's
                        // cursor therefore stays where it was.
                        if (fbFriends != null && fbFriends.summary != null)
                        {
                            var contacts = FacebookMapper.MapToGeneralFriend(fbFriends);
                            foreach (GeneralFriend tmp in contacts)
                            {
                                tmp.AccountId = account._id;
                                // Facebook entries are marked confirmed here; the other loaders in
                                // this class do not set IsConfirmed.
                                tmp.IsConfirmed = true;
                            }
                            fbFriendsList.data.AddRange(contacts);
                            // Cursor-token paging: a short page (fewer contacts than count) marks
                            // the end with "0", and a full page stores paging.next as the next
                            // cursor. For example, with count "25", 25 contacts store paging.next
                            // and 12 contacts store "0".
                            info.Cursor = contacts.Count < int.Parse(count) ? "0" : fbFriends.paging.next;
                            fbFriendsList.infos.Add(info);
                            fbFriendsList.totalCount = fbFriends.summary.total_count;
                        }
                        mre.Set();
                    },
                    err =>
                    {
                        mre.Set();
                    }, count, pageId, info.Cursor);
            mre.WaitOne(20000);
            return fbFriendsList;
        }

        /// <summary>
        /// Loads one Twitter page synchronously with count parsed to an int. The numeric
        /// next_cursor is stored as a string, and the method also writes account._id into
        /// info.AccountId. On an error or a timeout, data stays null and infos stays empty;
        /// totalCount is never set.
        /// </summary>
        public static LoadHelper<GeneralFriend> GetFriendsFromTw(Account account, LoadInfo info, string count, string pageId)
        {
            var mre = new ManualResetEvent(false);
            var twFriendsList = new LoadHelper<GeneralFriend>();
            twFriendsList.infos = new List<LoadInfo>();
            var twitterRepo = new TwitterRepository(account.Token, account.TokenSecret);
            twitterRepo.GetFriends(
                    twFriends =>
                    {
                        twFriendsList.data = new List<GeneralFriend>();
                        var contacts = TwitterMapper.MapToGeneralFriend(twFriends);
                        foreach (GeneralFriend tmp in contacts)
                        {
                            tmp.AccountId = account._id;
                        }
                        twFriendsList.data.AddRange(contacts);
                        // The cursor is whatever Twitter returned, not an offset, so it can only
                        // be passed back unchanged on the next request.
                        info.Cursor = twFriends.next_cursor.ToString();
                        info.AccountId = account._id;
                        twFriendsList.infos.Add(info);
                        mre.Set();
                    },
                    err =>
                    {
                        mre.Set();
                    }, pageId, ((info.Cursor == "0") ? null : info.Cursor), int.Parse(count), false);
            mre.WaitOne(20000);
            return twFriendsList;
        }

        /// <summary>
        /// Reads friends_count from the profile synchronously. It returns 0 on an error or if the
        /// profile does not arrive within 20 seconds.
        /// </summary>
        public static int GetFriendsCountFromTw(Account account, string pageId)
        {
            var mre = new ManualResetEvent(false);
            int result = 0;
            var twitterRepo = new TwitterRepository(account.Token, account.TokenSecret);
            twitterRepo.GetProfile(
                profile =>
                {
                    result = profile.friends_count;
                    mre.Set();
                },
                err =>
                {
                    mre.Set();
                }, pageId);
            mre.WaitOne(20000);
            return result;
        }
        /// <summary>
        /// Performs the same profile lookup on a background task but reads followers_count; it also
        /// returns 0 on an error or a timeout.
        /// </summary>
        public static async Task<int> GetFollowersCountFromTw(Account account, string pageId)
        {
            var mre = new ManualResetEvent(false);
            int result = 0;
            return await new TaskFactory().StartNew(() =>
            {
                var twitterRepo = new TwitterRepository(account.Token, account.TokenSecret);
                twitterRepo.GetProfile(
                    profile =>
                    {
                        result = profile.followers_count;
                        mre.Set();
                    },
                    err =>
                    {
                        mre.Set();
                    }, pageId);
                mre.WaitOne(20000);
                return result;
            });
        }

        /// <summary>
        /// Loads one page of RALLENIX friends synchronously through ClientApi.GetFriends with
        /// relation type "Friend", with pageId falling back to SourceNetworkId. Each entry gets the
        /// account id and NetworkType "RALLENIX". The cursor advances by count with the same offset
        /// rule as the VK loader, measured against the server's total.
        /// </summary>
        public static LoadHelper<GeneralFriend> GetFriendsFromRALLENIX(Account account, LoadInfo info, string count, string pageId)
        {
            var mre = new ManualResetEvent(false);
            var rallenixFriendsList = new LoadHelper<GeneralFriend>();
            rallenixFriendsList.infos = new List<LoadInfo>();
            new ClientApi(account.Token).GetFriends(
                    foundFriends =>
                    {
                        // data becomes an empty list even when foundFriends is null, so a null
                        // reply still counts as a successful empty page for the aggregator.
                        rallenixFriendsList.data = new List<GeneralFriend>();
                        if (foundFriends != null)
                        {
                            foreach (GeneralFriend tmp in foundFriends.data)
                            {
                                tmp.AccountId = account._id;
                                tmp.NetworkType = "RALLENIX";
                            }

                            rallenixFriendsList.data.AddRange(foundFriends.data);
                            info.Cursor = foundFriends.total <= int.Parse(info.Cursor) + int.Parse(count) ? "0" : (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                            rallenixFriendsList.infos.Add(info);
                            rallenixFriendsList.totalCount = foundFriends.total;
                            mre.Set();
                        }
                        else
                        {
                            mre.Set();
                        }
                    },
                    err =>
                    {
                        // On a 401 with a token, the callback refreshes tokens and retries
                        // synchronously, blocking for up to the retry's own 20 seconds. The
                        // retry's list replaces the captured one, so it is returned only if it
                        // finishes before this call's wait ends.
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            rallenixFriendsList = GetFriendsFromRALLENIX(account, info, count, pageId);
                        }
                        mre.Set();
                    }, pageId ?? account.SourceNetworkId, count, info.Cursor, "Friend");
            mre.WaitOne(20000);
            return rallenixFriendsList;
        }

        /// <summary>
        /// Followers aggregator for VKontakte, Twitter and RALLENIX accounts, awaited one account
        /// at a time without an extra wrapping task. It follows the same merge rules as
        /// GetFriendsAsync: data stays null if nothing is added, infos is always a list, and
        /// totalCount sums what each loader reports.
        /// </summary>
        public static async Task<LoadHelper<GeneralFriend>> GetFollowersAsync(List<Account> accounts, List<LoadInfo> info, string count, string pageId = null)
        {
            var temp = new LoadHelper<GeneralFriend>();
            temp.infos = new List<LoadInfo>();
            foreach (var account in accounts)
            {
                var socialDataHelper = new LoadHelper<GeneralFriend>();
                var tempInfo = info.FirstOrDefault(i => i.AccountId == account._id);
                if (tempInfo != null)
                {
                    switch (account.NetworkType)
                    {
                        case "VKontakte":
                            socialDataHelper = await GetFollowersFromVK(account, tempInfo, count, pageId);
                            if (socialDataHelper != null && socialDataHelper.data != null)
                            {
                                if (temp.data == null)
                                {
                                    temp.data = new List<GeneralFriend>();
                                }
                                temp.data.AddRange(socialDataHelper.data);
                                temp.infos.AddRange(socialDataHelper.infos);
                                temp.totalCount += socialDataHelper.totalCount;
                            }
                            break;
                        case "Twitter":
                            // An AggregateException from the Twitter load makes the loop move on
                            // to the next account, leaving this account out of the result.
                            try
                            {
                                socialDataHelper = await GetFollowersFromTw(account, tempInfo, count, pageId);
                                if (socialDataHelper != null && socialDataHelper.data != null)
                                {
                                    if (temp.data == null)
                                    {
                                        temp.data = new List<GeneralFriend>();   
                                    }
                                    temp.data.AddRange(socialDataHelper.data);
                                    temp.infos.AddRange(socialDataHelper.infos);
                                    temp.totalCount += socialDataHelper.totalCount;
                                }
                            }
                            catch (AggregateException)
                            {
                                continue;
                            }
                            break;
                        case "RALLENIX":
                            socialDataHelper = await GetFollowersFromRALLENIX(account, tempInfo, count, pageId);
                            if (socialDataHelper != null && socialDataHelper.data != null)
                            {
                                if (temp.data == null)
                                {
                                    temp.data = new List<GeneralFriend>();
                                }
                                temp.data.AddRange(socialDataHelper.data);
                                temp.infos.AddRange(socialDataHelper.infos);
                                temp.totalCount += socialDataHelper.totalCount;
                            }
                            break;

                    }
                }
            }
            return temp;
        }

        /// <summary>
        /// Runs on a background task. The VKRepository here is built from SourceNetworkId and
        /// Token, whereas the friend loaders pass TokenSecret and Token. The mapper receives the
        /// areFriends data, and only contacts whose IsRead is true are kept, so a page can hold
        /// fewer items than count. totalCount is never set, so VK followers add 0 to the aggregate
        /// total.
        /// </summary>
        private static async Task<LoadHelper<GeneralFriend>> GetFollowersFromVK(Account account, LoadInfo info, string count, string pageId)
        {
            var tf = new TaskFactory();
            var vkFriendsList = new LoadHelper<GeneralFriend>();
            vkFriendsList.infos = new List<LoadInfo>();
            var mre = new ManualResetEvent(false);
            return await tf.StartNew(() =>
            {
                var vkRepo = new VKRepository(account.SourceNetworkId, account.Token);
                    vkRepo.GetFollowers(
                           VkontakteFriends =>
                           {
                               vkFriendsList.data = new List<GeneralFriend>();
                               var contacts = VKontakteMapper.MapToGeneralFriend(VkontakteFriends.response.followers, false, VkontakteFriends.response.areFriends);

                               contacts = contacts.Where(x => x.IsRead != null && x.IsRead.Value).ToList();

                               foreach (GeneralFriend tmp in contacts)
                               {
                                   tmp.AccountId = account._id.ToString();
                               }
                               vkFriendsList.data.AddRange(contacts);
                               // The cursor still advances by the full count against
                               // response.count, regardless of how many contacts the IsRead filter
                               // dropped. For example, with cursor "0", count "20" and a reported
                               // count of 50, the cursor becomes "20".
                               info.Cursor = VkontakteFriends.response.count <= int.Parse(info.Cursor) + int.Parse(count) ? "0" : (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                               vkFriendsList.infos.Add(info);
                               mre.Set();
                           },
                           err =>
                           {
                               mre.Set();
                           }, count, info.Cursor, pageId);
                       mre.WaitOne(20000);
                    return vkFriendsList;
            });
        }

        /// <summary>
        /// Loads a Twitter followers page on a background task, paged as in GetFriendsFromTw with
        /// "0" sent as null. No totalCount is set, so Twitter followers add 0 to the aggregate
        /// total.
        /// </summary>
        public static async Task<LoadHelper<GeneralFriend>> GetFollowersFromTw(Account account, LoadInfo info, string count, string pageId)
        {
            var mre = new ManualResetEvent(false);
            var twFriendsList = new LoadHelper<GeneralFriend>();
            twFriendsList.infos = new List<LoadInfo>();
            return await new TaskFactory().StartNew(() =>
            {
                var twitterRepo = new TwitterRepository(account.Token, account.TokenSecret);
                twitterRepo.GetFollowers(
                    twFriends =>
                    {
                        twFriendsList.data = new List<GeneralFriend>();
                        var contacts = TwitterMapper.MapToGeneralFriend(twFriends);
                        foreach (GeneralFriend tmp in contacts)
                        {
                            tmp.AccountId = account._id;
                        }
                        twFriendsList.data.AddRange(contacts);
                        info.Cursor = twFriends.next_cursor.ToString();
                        twFriendsList.infos.Add(info);
                        mre.Set();
                    },
                    err =>
                    {
                        mre.Set();
                    }, pageId, info.Cursor == "0" ? null : info.Cursor, int.Parse(count), false);
                mre.WaitOne(20000);
                // Throwing here faults the returned task when no page arrived, whether because of
                // an error or a timeout.
                if (twFriendsList.data == null)
                    throw new HttpRequestException("Twitter");
                return twFriendsList;
            });
        }

        /// <summary>
        /// Uses the same ClientApi.GetFriends call as the RALLENIX friends loader, but with
        /// relation type "Follower" and on a background task. On a 401 it refreshes tokens, awaits
        /// a recursive retry and only then sets the event, so the retry's list is returned if it
        /// completes within this call's 20-second wait.
        /// </summary>
        private static async Task<LoadHelper<GeneralFriend>> GetFollowersFromRALLENIX(Account account, LoadInfo info, string count, string pageId)
        {
            var mre = new ManualResetEvent(false);
            var rallenixFollowersList = new LoadHelper<GeneralFriend>();
            rallenixFollowersList.infos = new List<LoadInfo>();
            return await new TaskFactory().StartNew(() =>
            {
                new ClientApi(account.Token).GetFriends(
                    foundFriends =>
                    {
                        rallenixFollowersList.data = new List<GeneralFriend>();
                        if (foundFriends != null)
                        {
                            foreach (GeneralFriend tmp in foundFriends.data)
                            {
                                tmp.AccountId = account._id.ToString();
                                tmp.NetworkType = "RALLENIX";
                            }

                            rallenixFollowersList.data.AddRange(foundFriends.data);
                            info.Cursor = foundFriends.total <= int.Parse(info.Cursor) + int.Parse(count) ? "0" : (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                            rallenixFollowersList.infos.Add(info);
                            rallenixFollowersList.totalCount = foundFriends.total;
                            mre.Set();
                        }
                        else
                        {
                            mre.Set();
                        }
                    },
                    async err =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            rallenixFollowersList = await GetFollowersFromRALLENIX(account, info, count, pageId);
                        }
                        mre.Set();
                    }, pageId ?? account.SourceNetworkId, count, info.Cursor, "Follower");
                mre.WaitOne(20000);
                return rallenixFollowersList;
            });
        }

        /// <summary>
        /// Routes a paging request by friendsType: "Friends", "Followers" or "Requests". An unknown
        /// friendsType returns a LoadHelper whose data and infos are both null. Requests does not
        /// receive sourceNetworkId.
        /// </summary>
        public static async Task<LoadHelper<GeneralFriend>> GetConnectionsAsync(List<LoadInfo> infos, List<Account> accounts, string count, string friendsType, string sourceNetworkId)
        {
            if (sourceNetworkId == "null")
            {
                sourceNetworkId = null;
            }
            LoadHelper<GeneralFriend> connections = new LoadHelper<GeneralFriend>();
            switch (friendsType)
            {
                case "Friends":
                    connections = await GetFriendsAsync(accounts, infos, count, sourceNetworkId);
                    break;
                case "Followers":
                    connections = await GetFollowersAsync(accounts, infos, count, sourceNetworkId);
                    break;
                case "Requests":
                    connections = await GetRequestsAsync(accounts, infos, count);
                    break;
            }
            return connections;
        }

        /// <summary>
        /// Loads friend requests for RALLENIX accounts only. data and infos start as empty lists,
        /// and GetRequestsFromRALLENIX always returns a LoadHelper with both lists created, so the
        /// AddRange calls never receive null.
        /// </summary>
        public static async Task<LoadHelper<GeneralFriend>> GetRequestsAsync(List<Account> accounts, List<LoadInfo> info, string count, string pageId = null)
        {
            var temp = new LoadHelper<GeneralFriend>()
            {
                data = new List<GeneralFriend>(),
                infos = new List<LoadInfo>()
            };
            foreach (var account in accounts)
            {
                var socialDataHelper = new LoadHelper<GeneralFriend>();
                var tempInfo = info.FirstOrDefault(i => i.AccountId == account._id);
                if (tempInfo != null)
                {
                    switch (account.NetworkType)
                    {
                        case "RALLENIX":
                            socialDataHelper = await GetRequestsFromRALLENIX(account, tempInfo, count, pageId);
                            temp.data.AddRange(socialDataHelper.data);
                            temp.infos.AddRange(socialDataHelper.infos);
                            temp.totalCount += socialDataHelper.totalCount;
                            break;
                    }
                }
            }
            return temp;
        }
        /// <summary>
        /// Follows the same pattern as the RALLENIX followers loader but with relation type
        /// "Request". The lists are created up front, so an error or a timeout returns an empty
        /// page with no infos rather than null data, and info.Cursor is left unchanged.
        /// </summary>
        public static async Task<LoadHelper<GeneralFriend>> GetRequestsFromRALLENIX(Account account, LoadInfo info, string count, string pageId)
        {
            var mre = new ManualResetEvent(false);
            var rallenixFollowersList = new LoadHelper<GeneralFriend>()
            {
                data = new List<GeneralFriend>(),
                infos = new List<LoadInfo>()
            };
            return await new TaskFactory().StartNew(() =>
            {
                new ClientApi(account.Token).GetFriends(
                    foundFriends =>
                    {
                        if (foundFriends != null)
                        {
                            foreach (GeneralFriend tmp in foundFriends.data)
                            {
                                tmp.AccountId = account._id;
                                tmp.NetworkType = "RALLENIX";
                            }

                            rallenixFollowersList.data.AddRange(foundFriends.data);
                            info.Cursor = foundFriends.total <= int.Parse(info.Cursor) + int.Parse(count) ? "0" : (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                            rallenixFollowersList.infos.Add(info);
                            rallenixFollowersList.totalCount = foundFriends.total;
                            mre.Set();
                        }
                        else
                        {
                            mre.Set();
                        }
                    },
                    async err =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            rallenixFollowersList = await GetRequestsFromRALLENIX(account, info, count, pageId);
                        }
                        mre.Set();
                    }, pageId ?? account.SourceNetworkId, count, info.Cursor, "Request");
                mre.WaitOne(20000);
                return rallenixFollowersList;
            });
        }

        /// <summary>
        /// Returns one account's friend count, or -1 if nothing arrived. RALLENIX and VKontakte
        /// request a one-item page at offset 0 and read the reported total; Twitter reads
        /// friends_count through GetFriendsCountFromTw. Any other NetworkType never sets the event,
        /// so the call waits the full 20 seconds and returns -1.
        /// </summary>
        public static async Task<int> GetFriendCount(Account account, string pageId)
        {
            var mre = new ManualResetEvent(false);
            int result = -1;
            return await new TaskFactory().StartNew(() =>
            {
                switch (account.NetworkType)
                {
                    case "RALLENIX":
                        new ClientApi(account.Token).GetFriends(
                        friend =>
                        {
                            if (friend != null)
                            {
                                result = friend.total;
                            }
                            mre.Set();
                        },
                        async err =>
                        {
                            if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                            {
                                GetPage.RefreshTokens(account);
                                // On a 401 the refreshed retry's count replaces result. The event
                                // is set only after that await, so the retry's value is used if it
                                // finishes within the 20 seconds.
                                result = await GetFriendCount(account, pageId);
                            }
                            mre.Set();
                        }, pageId, "1", "0", "Friend");
                        break;
                    case "VKontakte":
                        new VKRepository(account.TokenSecret, account.Token).GetFriends(
                           VkontakteFriends =>
                           {
                               result = VkontakteFriends.response.count;
                               mre.Set();
                           },
                           err =>
                           {
                               // VK and Facebook errors report 0, whereas a RALLENIX error without
                               // a 401, or a null RALLENIX reply, leaves -1.
                               result = 0;
                               mre.Set();
                           }, "1", "0", "", pageId);
                        break;
                    case "Twitter":
                        // GetFriendsCountFromTw blocks on its own event, so its value is already
                        // in result before the shared event is set.
                        result = GetFriendsCountFromTw(account, pageId);
                        mre.Set();
                        break;
                    case "Facebook":
                        new FacebookRepository(account.Token).GetFriends(
                            fbFriends =>
                            {
                                if (fbFriends != null)
                                {
                                    // The Facebook count is the number of items in the returned
                                    // data list, not a summary total.
                                    result = fbFriends.data.Count;
                                }
                                mre.Set();
                            },
                            err =>
                            {
                                result = 0;
                                mre.Set();
                            }, pageId, null, "0");
                        break;
                }
                mre.WaitOne(20000);
                return result;
            });
        }

        /// <summary>
        /// Follower-count counterpart of GetFriendCount. RALLENIX reads the total of a one-item
        /// "Follower" page, giving 0 on a null reply. VKontakte reads response.count from the
        /// followers call, Twitter awaits followers_count, and any other network returns 0 at once.
        /// -1 remains only after a RALLENIX error that is not a handled 401, or after a timeout.
        /// </summary>
        public static async Task<int> GetFollowersCount(Account account, string pageId)
        {
            var mre = new ManualResetEvent(false);
            int result = -1;
            // The lambda is async, so StartNew yields a Task<Task<int>>; the double await unwraps
            // the inner task to get the int.
            return await await new TaskFactory().StartNew(async () =>
            {
                switch (account.NetworkType)
                {
                    case "RALLENIX":
                        new ClientApi(account.Token).GetFriends(
                        foundFriends =>
                        {
                            if (foundFriends != null)
                            {
                                result = foundFriends.total;
                                mre.Set();
                            }
                            else
                            {
                                result = 0;
                                mre.Set();
                            }
                        },
                        async err =>
                        {
                            if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                            {
                                GetPage.RefreshTokens(account);
                                // On a 401 the retry's count replaces result before the event is
                                // set, within the same 20-second limit.
                                result = await GetFollowersCount(account, pageId);
                            }
                            mre.Set();
                        }, pageId, "1", "0", "Follower");
                        break;
                    case "VKontakte":
                        new VKRepository(account.SourceNetworkId, account.Token).GetFollowers(
                            vkontakteFriends =>
                            {
                                result = vkontakteFriends.response.count;
                                mre.Set();
                            },
                            err =>
                            {
                                result = 0;
                                mre.Set();
                            }, "3", "0", pageId);
                        break;
                    case "Twitter":
                        result = await GetFollowersCountFromTw(account, pageId);
                        mre.Set();
                        break;
                    default:
                        result = 0;
                        mre.Set();
                        break;
                }
                mre.WaitOne(20000);
                return result;
            });
        }

        /// <summary>
        /// Collects incoming friend requests from VKontakte and RALLENIX accounts, up to 100 per
        /// account, into one list; other networks are skipped. Accounts are handled one after
        /// another, each with its own event and 20-second wait. The list is returned even when
        /// nothing arrived, in which case it is empty.
        /// </summary>
        public static async Task<List<GeneralFriend>> GetIncomingRequests(List<Account> mAccounts)
        {
            var data = new List<GeneralFriend>();
            return await new TaskFactory().StartNew(() =>
            {
                foreach (Account account in mAccounts)
                {
                    // A fresh event per account is needed because a set event stays signalled;
                    // reusing one would let later waits return at once.
                    var mre = new ManualResetEvent(false);
                    switch (account.NetworkType)
                    {
                        case "VKontakte":
                            new VKRepository(account.SourceNetworkId, account.Token).GetIncomingFriendRequest(
                                response =>
                                {
                                    var tmpList = VKontakteMapper.MapToGeneralFriend(response.response.items, false);
                                    foreach (GeneralFriend tmp in tmpList)
                                    {
                                        tmp.AccountId = account._id.ToString();
                                    }
                                    data.AddRange(tmpList);
                                    mre.Set();
                                }, err =>
                                {
                                    mre.Set();
                                }, "100");
                            mre.WaitOne(20000);
                            break;
                        case "RALLENIX":
                            new ClientApi(account.Token).GetNewFollowers(foundFriends =>
                            {
                                if (foundFriends != null)
                                {
                                    foreach (GeneralFriend tmp in foundFriends.data)
                                    {
                                        tmp.AccountId = account._id.ToString();
                                        tmp.NetworkType = "RALLENIX";
                                    }
                                    data.AddRange(foundFriends.data);
                                    mre.Set();
                                }
                                else
                                {
                                    mre.Set();
                                }
                            }, async err =>
                            {
                                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                                {
                                    GetPage.RefreshTokens(account);
                                    // After the token refresh, the retry calls this method with a
                                    // one-account list and appends what it returns to the shared
                                    // list. The event is set only after the retry finishes.
                                    data.AddRange(await GetIncomingRequests(new List<Account> {account}));
                                }
                                mre.Set();
                            }, account.SourceNetworkId, "100", "0");
                            mre.WaitOne(20000);
                            break;
                    }

                }
                return data;
            });

        }

        /// <summary>
        /// Gathers outgoing requests across VKontakte, RALLENIX and Twitter accounts. data starts
        /// null and is created on the first successful append, so the method returns null when no
        /// account contributes. VKontakte uses its outgoing-request call with 100; RALLENIX calls
        /// GetFriends with an empty relation type and count 100 from offset 0; Twitter takes the
        /// first 20 entries of the account's friends list.
        /// </summary>
        public static async Task<List<GeneralFriend>> GetOutcomingRequests(List<Account> mAccounts)
        {
            List<GeneralFriend> data = null;
            return await new TaskFactory().StartNew(() =>
            {
                foreach (Account account in mAccounts)
                {
                    var mre = new ManualResetEvent(false);
                    switch (account.NetworkType)
                    {
                        case "VKontakte":
                            new VKRepository(account.SourceNetworkId, account.Token).GetOutcomingFriendRequest(
                                   response =>
                                   {
                                       var tmpList = VKontakteMapper.MapToGeneralFriend(response.response.items, false);
                                       foreach (GeneralFriend tmp in tmpList)
                                       {
                                           tmp.AccountId = account._id.ToString();
                                       }
                                       if (data == null)
                                       {
                                           data = new List<GeneralFriend>();
                                       }
                                       data.AddRange(tmpList);
                                       mre.Set();
                                   }, err =>
                                   {
                                       mre.Set();
                                   }, "100");
                            mre.WaitOne(20000);
                            break;
                        case "RALLENIX":
                            new ClientApi(account.Token).GetFriends(
                                    foundFriends =>
                                    {
                                        if (foundFriends != null)
                                        {
                                            foreach (GeneralFriend tmp in foundFriends.data)
                                            {
                                                tmp.AccountId = account._id.ToString();
                                                tmp.NetworkType = "RALLENIX";
                                            }
                                            if (data == null)
                                            {
                                                data = new List<GeneralFriend>();
                                            }
                                            data.AddRange(foundFriends.data);
                                            mre.Set();
                                        }
                                        else
                                        {
                                            mre.Set();
                                        }
                                    },
                                    async err =>
                                    {
                                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                                        {
                                            GetPage.RefreshTokens(account);
                                            // data may still be null when the 401 path runs first,
                                            // so the list is created before the one-account
                                            // retry's result is appended.
                                            if (data == null)
                                            {
                                                data = new List<GeneralFriend>();
                                            }
                                            data.AddRange(await GetOutcomingRequests(new List<Account> { account }));
                                        }
                                        mre.Set();
                                    }, account.SourceNetworkId, "100", "0", "");
                            mre.WaitOne(20000);
                            break;
                        case "Twitter":
                            new TwitterRepository(account.Token, account.TokenSecret).GetFriends(twFriends =>
                            {
                                var tmpList = TwitterMapper.MapToGeneralFriend(twFriends);
                                foreach (GeneralFriend tmp in tmpList)
                                {
                                    tmp.AccountId = account._id;
                                }
                                if (data == null)
                                {
                                    data = new List<GeneralFriend>();
                                }
                                data.AddRange(tmpList);
                                mre.Set();
                            }, err =>
                            {
                                mre.Set();
                            }, account.SourceNetworkId, null, 20, false);
                            mre.WaitOne(20000);
                            break;
                    }
                }
                return data;
            });
        }


        /// <summary>
        /// Sums friend counts over all accounts, one account at a time, using each account's
        /// SourceNetworkId as the page. Negative values, such as the -1 for no answer, count as
        /// zero. For example, counts of 120, -1 and 35 total 155.
        /// </summary>
        public static async Task<int> GetFriendCount(List<Account> accounts)
        {
            int total = 0;
            foreach (Account account in accounts)
            {
                int count = await GetFriendCount(account, account.SourceNetworkId);
                total += count > 0 ? count : 0;
            }
            return total;
        }

        /// <summary>
        /// Applies the same summation to follower counts, again clamping -1 to zero and waiting for
        /// each account in turn.
        /// </summary>
        public static async Task<int> GetFollowersCount(List<Account> accounts)
        {
            int total = 0;
            foreach (Account account in accounts)
            {
                int count = await GetFollowersCount(account, account.SourceNetworkId);
                total += count > 0 ? count : 0;
            }
            return total;
        }
    }
}
