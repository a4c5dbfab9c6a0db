/*
 * Wraps callback-based ClientApi and per-network repository calls as blocking or Task-returning
 * methods that fetch tokens, pages, account checks and coin data. Each method starts a request,
 * stores the callback's value in a captured local, and signals a ManualResetEvent from both the
 * success and error callbacks. It then waits on that event, mostly for up to 20 seconds, and
 * returns the stored value or its initial default. Many ClientApi wrappers react to an error whose
 * message contains "401" by calling RefreshTokens, which updates the Account's Token and
 * TokenSecret in place, and then repeat themselves. GetUserPage and GetUserListPage choose a
 * fetcher by the account's NetworkType string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.Core.Mappers;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Mongo;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.DTO.Model.Facebook;
using RALLENIX.DTO.Model.Twitter;

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
    public static class GetPage
    {
        /// <summary>
        /// Sent as the login name in place of the caller's email when loginViaGoogle is true; the
        /// password argument is passed unchanged.
        /// </summary>
        private const string GoogleDefaultUserName = "google";

        /// <summary>
        /// Parameterless signature shared by both refresh-notification events, so subscribers learn
        /// only which outcome occurred.
        /// </summary>
        public delegate void RefreshTokenDelegate();

        /// <summary>
        /// Occurs when try to refresh access token.
        /// </summary>
        public static event RefreshTokenDelegate OnInvalidRefreshToken;

        /// <summary>
        /// Occurs when try to refresh access token.
        /// </summary>
        public static event RefreshTokenDelegate OnSuccessRefreshToken;

        /// <summary>
        /// Runs Login on a new task and blocks that task until either callback fires; the result is
        /// the token from the success callback, or null if the error callback ran.
        /// </summary>
        public static async Task<Token> GetToken(string email, string password, bool loginViaGoogle = false)
        {
            if (loginViaGoogle)
                email = GoogleDefaultUserName;

            TaskFactory factory = new TaskFactory();
            ManualResetEvent mre = new ManualResetEvent(false);
            Token token = null;
            return await factory.StartNew(() =>
            {
                new ClientApi().Login(
                    success =>
                    {
                        token = success;
                        mre.Set();
                    },
                    error =>
                    {
                        mre.Set();
                    }, email, password);
                // Waits with no timeout, unlike most methods here, so the task completes only when
                // Login invokes one of its callbacks.
                mre.WaitOne();

                return token;
            });
        }

        /// <summary>
        /// Returns whether the refresh gave the account a new token.
        /// </summary>
        public static bool RefreshTokens(Account account)
        {
            // Success is judged by comparing the access token before and after, not by which
            // callback ran. If the server returns the same access_token, or the wait times out
            // first, the result is false.
            string oldToken = account.Token;
            Token token;
            ManualResetEvent mre = new ManualResetEvent(false);
            new ClientApi().RefreshToken(success =>
            {
                // A null success value raises neither event and leaves the account unchanged, so
                // the comparison below yields false.
                if (success != null)
                {
                    if (OnSuccessRefreshToken != null)
                        OnSuccessRefreshToken();

                    token = success;
                    account.Token = token.access_token;
                    // The refresh token is kept in TokenSecret; the next RefreshTokens call sends
                    // this stored value.
                    account.TokenSecret = token.refresh_token;
                }
                mre.Set();
            }, error =>
            {
                if (OnInvalidRefreshToken != null)
                    OnInvalidRefreshToken();
                mre.Set();
            }, account.TokenSecret);
            // After 20 seconds the comparison runs even if no callback has fired yet; a late
            // callback can still update the account afterwards.
            mre.WaitOne(20000);
            return account.Token != oldToken;
        }

        /// <summary>
        /// Returns the id from the success callback, or null on error; this wrapper has no 401
        /// refresh and waits without a timeout.
        /// </summary>
        public static async Task<string> GetPageId(string token)
        {
            TaskFactory factory = new TaskFactory();
            ManualResetEvent mre = new ManualResetEvent(false);
            string pageId = null;
            return await factory.StartNew(() =>
            {
                new ClientApi(token).GetMyPageId(success =>
                {
                    pageId = success;
                    mre.Set();
                },
                error =>
                {
                    mre.Set();
                });
                mre.WaitOne();

                return pageId;
            });
        }

        public static async Task<GeneralPage> GetGeneralPage(Account rallenixAccount, string pageId, List<string> parts)
        {
            TaskFactory factory = new TaskFactory();
            ManualResetEvent mre = new ManualResetEvent(false);
            // Starts as an empty page, so a timeout or a non-401 error returns an empty
            // GeneralPage rather than null.
            GeneralPage outPage = new GeneralPage();
            return await factory.StartNew(() =>
            {
                new ClientApi(rallenixAccount.Token).GetGeneralPage(success =>
                {
                    // A null success keeps the empty page, which then receives the same
                    // NetworkType label.
                    outPage = success ?? outPage;
                    outPage.NetworkType = "RALLENIX";
                    if (outPage.Profile != null)
                    {
                        // Pages fetched through this method always report that a friend request
                        // and a private message are allowed.
                        outPage.Profile.IsCanSendFriendRequest = true;
                        outPage.Profile.IsCanWritePrivateMessage = true;
                    }
                    mre.Set();
                }, async err =>
                {
                    // An expired token is recognised only by "401" appearing in the error message;
                    // with an empty token there is nothing to refresh, so the empty page is
                    // returned.
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(rallenixAccount.Token))
                    {
                        // Repeats the request only when RefreshTokens reports that the token
                        // changed, so an unchanged token does not lead to another attempt.
                        if (RefreshTokens(rallenixAccount))
                            outPage = await GetGeneralPage(rallenixAccount, pageId, parts);
                    }
                    mre.Set();
                }, pageId, parts);
                mre.WaitOne(20000);

                return outPage;
            });
        }

        /// <summary>
        /// Blocks the calling thread directly. Unlike GetGeneralPage, a null success replaces the
        /// page with null, and no NetworkType or permission flags are set.
        /// </summary>
        public static GeneralPage GetGeneralPageSync(Account rallenixAccount, string pageId, List<string> parts)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            GeneralPage outPage = new GeneralPage();
            new ClientApi(rallenixAccount.Token).GetGeneralPage(success =>
            {
                outPage = success;
                mre.Set();
            }, err =>
            {
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(rallenixAccount.Token))
                {
                    if (RefreshTokens(rallenixAccount))
                        outPage = GetGeneralPageSync(rallenixAccount, pageId, parts);
                }
                mre.Set();
            }, pageId, parts);
            mre.WaitOne(20000);

            return outPage;
        }

        /// <summary>
        /// Existence is inferred from a non-null success value. A non-401 error or a timeout yields
        /// false, the same result as a missing account.
        /// </summary>
        public static async Task<bool> CheckIfAccountExists(Account account, string sourceNetworkId)
        {
            TaskFactory factory = new TaskFactory();
            ManualResetEvent mre = new ManualResetEvent(false);
            bool accountExists = false;
            return await factory.StartNew(() =>
            {
                new ClientApi(account.Token).GetAccountBySourceNetworkId(success =>
                {
                    accountExists = success != null;
                    mre.Set();
                }, async err =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        if (RefreshTokens(account))
                            accountExists = await CheckIfAccountExists(account, sourceNetworkId);
                    }
                    mre.Set();
                }, sourceNetworkId);
                mre.WaitOne(20000);

                return accountExists;
            });
        }

        /// <summary>
        /// Get profile depending from NetworkType.
        /// </summary>
        /// <param name="account">Account of user who try get profile.</param>
        /// <param name="id">Id of user whose profile try get.</param>
        /// <returns>The general profile for the current NetworkType.</returns>
        public static async Task<GeneralPage> GetUserPage(Account account, string id)
        {
            // An unrecognised NetworkType matches no case, so the empty GeneralPage created here
            // is returned.
            GeneralPage result = new GeneralPage();
            return await new TaskFactory().StartNew<GeneralPage>(() =>
            {
                switch (account.NetworkType)
                {
                    case "VKontakte":
                        result = GetVkUserPage(account, id);
                        break;
                    case "Facebook":
                        result = GetFacebookUserPage(account, id);
                        break;
                    case "Twitter":
                        result = GetTwitterUserPage(account, id);
                        break;
                    case "RALLENIX":
                        // RALLENIX pages go through the blocking GetGeneralPageSync on the task's
                        // thread, requesting the listed part names as they stand.
                        result = GetGeneralPageSync(account, id, new List<string>
                        {
                            "FirstName",
                            "LastName",
                            "AvatarUrl",
                            "Account",
                            "Cover",
                            "Setting",
                            "Profile",
                            ""
                        });
                        break;
                }
                return result;
            });
        }

        /// <summary>
        /// Get profile depending from NetworkType.
        /// </summary>
        /// <param name="account">Account of user who try get profile.</param>
        /// <param name="id">Id of user whose profile try get.</param>
        /// <returns>The general profile for the current NetworkType.</returns>
        public static async Task<List<GeneralPage>> GetUserListPage(List<Account> account, string id = null)
        {
            // Produces one page per account of a known network type. Other types hit continue and
            // are skipped, so the list can be shorter than the input. The accounts are processed
            // one after another, and each fetch may wait up to 20 seconds.
            List<GeneralPage> result = new List<GeneralPage>();
            return await new TaskFactory().StartNew<List<GeneralPage>>(() =>
            {
                foreach (var a in account)
                {
                    switch (a.NetworkType)
                    {
                        case "VKontakte":
                            // With no id given, each account fetches its own profile. For example,
                            // a null id with a VKontakte account and an account of another type
                            // gives a one-item list with the VKontakte account's own page.
                            result.Add(GetVkUserPage(a, id ?? a.SourceNetworkId));
                            break;
                        case "Facebook":
                            result.Add(GetFacebookUserPage(a, id ?? a.SourceNetworkId));
                            break;
                        case "Twitter":
                            result.Add(GetTwitterUserPage(a, id ?? a.SourceNetworkId));
                            break;
                        case "RALLENIX":
                            // This part list differs from the one GetUserPage sends for RALLENIX
                            // accounts.
                            List<string> parts = new List<string> {
                            "FirstName",
                            "LastName",
                            "PhoneNumber",
                            "Password",
                            "Email",
                            "AvatarUrl",
                            "PageType",
                            "PageInfoId",
                            "Status",
                            "Friend",
                            "Profile"};
                            // Result blocks this task's thread until the async fetch finishes; the
                            // page gets the RALLENIX label and permission flags set in
                            // GetGeneralPage.
                            result.Add(GetGeneralPage(a, id ?? a.SourceNetworkId, parts).Result);
                            break;
                        default:
                            continue;
                    }
                }

                return result;
            });
        }

        public static GeneralPage GetVkUserPage(Account account, string id)
        {
            // Stays empty, with no AccountId or NetworkType, when the request fails, times out or
            // returns an empty response list.
            GeneralPage vkPage = new GeneralPage();
            ManualResetEvent mre = new ManualResetEvent(false);
            // The VK repository is built from the account's own network id together with its
            // token, while id selects whose profile is read.
            new VKRepository(account.SourceNetworkId, account.Token).GetProfile(vkProfile =>
            {
                if (vkProfile != null && vkProfile.response.FirstOrDefault() != null)
                {
                    // Only the first response entry is mapped; the boolean tells the mapper
                    // whether the requested id is the account's own.
                    vkPage = VKontakteMapper.MapToGeneralPage(vkProfile.response.First(), id == account.SourceNetworkId);
                    vkPage.AccountId = account._id;
                    vkPage.NetworkType = "VKontakte";
                }
                mre.Set();
            }, err => mre.Set(), id);
            mre.WaitOne(20000);

            return vkPage;
        }

        public static GeneralPage GetFacebookUserPage(Account account, string id)
        {
            // Same wait-and-map pattern as the VK fetcher, but the repository needs only the
            // token.
            GeneralPage fbPage = new GeneralPage();
            ManualResetEvent mre = new ManualResetEvent(false);
            new FacebookRepository(account.Token).GetProfile(fbProfile =>
            {
                if (fbProfile != null)
                {
                    fbPage = FacebookMapper.MapToGeneralPage(fbProfile, id == account.SourceNetworkId);
                    fbPage.AccountId = account._id;
                    fbPage.NetworkType = "Facebook";
                }
                mre.Set();
            }, err => mre.Set(), id);
            mre.WaitOne(20000);

            return fbPage;
        }

        public static GeneralPage GetTwitterUserPage(Account account, string id)
        {
            GeneralPage twPage = new GeneralPage();
            ManualResetEvent mre = new ManualResetEvent(false);
            // Twitter needs both Token and TokenSecret, the same pair that RefreshTokens
            // overwrites for RALLENIX accounts.
            new TwitterRepository(account.Token, account.TokenSecret).GetProfile(twProfile =>
            {
                if (twProfile != null)
                {
                    twPage = TwitterMapper.MapToGeneralPage(twProfile, id == account.SourceNetworkId);
                    twPage.AccountId = account._id;
                    twPage.NetworkType = "Twitter";
                }
                mre.Set();
            }, err => mre.Set(), id);
            mre.WaitOne(20000);

            return twPage;
        }

        /// <summary>
        /// Like GetGeneralPageSync, but a null success keeps the empty page instead of returning
        /// null; it retries after a 401 only if the refresh changed the token.
        /// </summary>
        public static GeneralPage GetRALLENIXUserPage(Account account, string id, List<string> parts)
        {
            GeneralPage rallenixPage = new GeneralPage();
            ManualResetEvent mre = new ManualResetEvent(false);
            new ClientApi(account.Token).GetGeneralPage(result =>
            {
                rallenixPage = result ?? rallenixPage;
                mre.Set();
            }, err =>
            {
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                {
                    if (RefreshTokens(account))
                        rallenixPage = GetRALLENIXUserPage(account, id, parts);
                }
                mre.Set();
            }, id, parts);
            mre.WaitOne(20000);

            return rallenixPage;
        }

        /// <summary>
        /// Gets the coins count for current logged in user
        /// </summary>
        public static async Task<int> GetCoinsCount(Account account)
        {
            // Stays 0 on a non-401 error or a timeout, so a failed request cannot be told apart
            // from a zero balance.
            int result = 0;
            TaskFactory factory = new TaskFactory();
            ManualResetEvent mre = new ManualResetEvent(false);
            return await factory.StartNew(() =>
            {
                new ClientApi(account.Token).GetCoinsCount(r =>
                {
                    result = r;
                    mre.Set();
                }, async err =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        // The result of RefreshTokens is not checked here, so the request is
                        // repeated whether or not the token changed.
                        RefreshTokens(account);
                        result = await GetCoinsCount(account);
                    }
                    mre.Set();
                });
                mre.WaitOne(20000);

                return result;
            });
        }

        /// <summary>
        /// (Logged in user only)
        /// Gets the coins count for given user
        /// <para>
        /// Logged in user must be admin, or parent of given one
        ///</para>
        /// </summary>
        /// <param name="pageId">Page id of the given user.</param>
        public static async Task<int> GetForeignCoinsCount(Account account, string pageId)
        {
            // Mirrors GetCoinsCount but asks for the coins of the page given by pageId; failure
            // likewise reads as 0.
            int result = 0;
            TaskFactory factory = new TaskFactory();
            ManualResetEvent mre = new ManualResetEvent(false);
            return await factory.StartNew(() =>
            {
                new ClientApi(account.Token).GetForeignCoinsCount(r =>
                {
                    result = r;
                    mre.Set();
                }, async err =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        RefreshTokens(account);
                        result = await GetForeignCoinsCount(account, pageId);
                    }
                    mre.Set();
                }, pageId);
                mre.WaitOne(20000);

                return result;
            });
        }

        /// <summary>
        /// Buy a color set (avatar rings, wall, profile)
        /// </summary>
        public static bool BuyAvatarSet(Account account, string groupId)
        {
            // The server's boolean answer is returned as is; a non-401 error or a timeout gives
            // false.
            bool result = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            new ClientApi(account.Token).BuyAvatarSet(r =>
            {
                result = r;
                mre.Set();
            }, err =>
            {
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                {
                    // The purchase is repeated after a refresh regardless of whether the token
                    // changed.
                    RefreshTokens(account);
                    result = BuyAvatarSet(account, groupId);
                }
                mre.Set();
            }, groupId);
            mre.WaitOne(20000);

            return result;
        }

        /// <summary>
        /// Changes the coins count by adding a given count
        /// Can add negative number for removing coins
        /// </summary>
        public static bool ChangeCoins(Account account, int coinsToAdd)
        {
            // Sends coinsToAdd through VerifyMarketCoins; any success callback gives true, and the
            // value it carries is ignored.
            bool result = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            new ClientApi(account.Token).VerifyMarketCoins(r =>
            {
                result = true;
                mre.Set();
            }, err =>
            {
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                {
                    RefreshTokens(account);
                    // As in the other coin methods, the request is repeated after a refresh
                    // without checking RefreshTokens' result.
                    result = ChangeCoins(account, coinsToAdd);
                }
                mre.Set();
            }, coinsToAdd);
            mre.WaitOne(20000);

            return result;
        }
    }
}
