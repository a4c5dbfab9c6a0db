/*
 * Turns callback-based friend and subscriber calls on the project's own service, VKontakte and
 * Twitter into awaitable results. Each operation starts a task through TaskFactory, fires the
 * request and blocks that task on a ManualResetEvent until a success or error callback sets it,
 * then returns the value the callback captured. UpdateFriendship chooses a network from
 * account.NetworkType, and each network method then chooses a call from friendState. Only the
 * calls to the own service retry: an error message containing "401" with a non-empty token calls
 * GetPage.RefreshTokens and repeats the same method.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.Twitter;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core.Sender
{
    public class PostFriend
    {
        /// <summary>
        /// Resolves to the flag passed to the success callback, or false on a non-401 error or when
        /// no callback fires within 20 seconds.
        /// </summary>
        public static async Task<bool> SendFriendRequest(Account account, string opponentId)
        {
            // Both callbacks set this event, and the worker task waits on it. If WaitOne(20000)
            // times out, result is still false.
            ManualResetEvent mre = new ManualResetEvent(false);
            bool result = false;
            // StartNew gets a lambda that returns bool, so awaiting it gives a bool. The variable
            // named task holds that bool, not a Task.
            var task = await new TaskFactory().StartNew(() =>
            {
                new ClientApi(account.Token).SendFriendRequest(
                    (bool success) =>
                    {
                        result = success;
                        mre.Set();
                    }
                    , async (Exception err) =>
                    {
                        // This is the only recovery path. Any other error message, or an empty
                        // token, skips the retry and leaves result false.
                        if (err.Message.Contains("401") && !String.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            // The retry builds a new ClientApi from account.Token. Because of the
                            // await, mre.Set below runs only after the retry finishes, so the
                            // outer 20-second wait also covers the retried call.
                            result = await SendFriendRequest(account, opponentId);
                        }
                        mre.Set();
                    }
                    , opponentId);
                mre.WaitOne(20000);
                return result;
            });
            return task;
        }

        /// <summary>
        /// Same callback, wait and 401-retry pattern as SendFriendRequest, applied to
        /// ClientApi.RemoveRequest.
        /// </summary>
        public static async Task<bool> RemoveRequest(Account account, string opponentPageId)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            bool result = false;

            var task = await new TaskFactory().StartNew(() =>
            {
                new ClientApi(account.Token).RemoveRequest(
                    (bool success) =>
                    {
                        result = success;
                        mre.Set();
                    }
                    , async (Exception err) =>
                    {
                        if (err.Message.Contains("401") && !String.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            result = await RemoveRequest(account, opponentPageId);
                        }
                        mre.Set();
                    }
                    , opponentPageId);
                mre.WaitOne(20000);
                return result;
            });
            return task;
        }

        /// <summary>
        /// Same pattern as SendFriendRequest, applied to ClientApi.AcceptFriend.
        /// </summary>
        public static async Task<bool> AcceptFriend(Account account, string opponentPageId)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            bool result = false;

            var task = await new TaskFactory().StartNew(() =>
            {
                new ClientApi(account.Token).AcceptFriend(
                    (bool success) =>
                    {
                        result = success;
                        mre.Set();
                    }
                    , async (Exception err) =>
                    {
                        if (err.Message.Contains("401") && !String.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            result = await AcceptFriend(account, opponentPageId);
                        }
                        mre.Set();
                    }
                    , opponentPageId);
                mre.WaitOne(20000);
                return result;
            });
            return task;
        }

        /// <summary>
        /// Same pattern as SendFriendRequest, applied to ClientApi.RemoveFriend.
        /// </summary>
        public static async Task<bool> RemoveFriend(Account account, string opponentPageId)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            bool result = false;

            var task = await new TaskFactory().StartNew(() =>
            {
                new ClientApi(account.Token).RemoveFriend(
                    (bool success) =>
                    {
                        result = success;
                        mre.Set();
                    }
                    , async (Exception err) =>
                    {
                        if (err.Message.Contains("401") && !String.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            result = await RemoveFriend(account, opponentPageId);
                        }
                        mre.Set();
                    }
                    , opponentPageId);
                mre.WaitOne(20000);
                return result;
            });
            return task;
        }


        /// <summary>
        /// Routes the request by account.NetworkType, which must match one of the exact
        /// case-sensitive strings below. Any other network returns false without sending a request.
        /// </summary>
        public static async Task<bool> UpdateFriendship(Account account, string friendState, string opponentId)
        {
            switch (account.NetworkType)
            {
                case "RALLENIX":
                    return await UpdateFriendshipRALLENIX(opponentId, friendState, account);
                case "VKontakte":
                    return await UpdateFriendshipVK(opponentId, friendState, account);
                case "Twitter":
                    return await UpdateFriendshipTW(opponentId, friendState, account);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Each current state maps to the action that moves away from it. For example, "Foreign"
        /// sends a request and "Follower" accepts one. An unrecognised state returns false and
        /// makes no call.
        /// </summary>
        public static async Task<bool> UpdateFriendshipRALLENIX(string opponentId, string friendState, Account account)
        {
            switch (friendState)
            {
                case "Foreign":
                    return await SendFriendRequest(account, opponentId);
                case "Friend":
                    return await RemoveFriend(account, opponentId);
                case "Follower":
                    return await AcceptFriend(account, opponentId);
                case "Request":
                    return await RemoveRequest(account, opponentId);
                default:
                    return false;
            }
        }

        /// <summary>
        /// The states fall into two pairs. "Follower" and "Foreign" both call AddToFriendList,
        /// while "Request" and "Friend" both call DeleteFromFriendsList. The event and result are
        /// local to the worker lambda, so each call gets its own.
        /// </summary>
        public static async Task<bool> UpdateFriendshipVK(string opponentId, string friendState, Account account)
        {
            var task = await new TaskFactory().StartNew(() =>
            {
                ManualResetEvent mre = new ManualResetEvent(false);
                bool result = false;
                switch (friendState)
                {
                    case "Follower":
                    case "Foreign":
                        new VKRepository(account.TokenSecret, account.Token).AddToFriendList(
                            (VKGenericRoot<int> isFriend) =>
                            {
                                // Only response codes 1, 2 and 4 count as success. Any other code
                                // still sets the event, and the result stays false.
                                if (isFriend.response == 1 || isFriend.response == 2 || isFriend.response == 4)
                                {
                                    result = true;
                                }
                                mre.Set();
                            }
                            , (Exception err) =>
                            {
                                // The error is dropped here, so a failure looks the same to the
                                // caller as an unaccepted response code.
                                mre.Set();
                            }, opponentId);
                        break;
                    case "Request":
                    case "Friend":
                        new VKRepository(account.TokenSecret, account.Token).DeleteFromFriendsList(
                            (VKGenericRoot<VKFriends> isFriend) =>
                            {
                                // The success field is compared as the string "1", not as a
                                // number.
                                if (isFriend.response.success == "1")
                                {
                                    result = true;
                                }
                                mre.Set();
                            }
                            , (Exception err) =>
                            {
                                mre.Set();
                            }, opponentId);
                        break;
                    default:
                        // This returns before WaitOne. No request was sent, so no callback would
                        // ever set the event.
                        return result;
                }
                // Unlike the calls to the own service, this wait has no timeout. The worker thread
                // stays blocked until one of the callbacks runs.
                mre.WaitOne();
                return result;
            });
            return task;
        }

        /// <summary>
        /// Only "Foreign" (follow) and "Friend" (unfollow) are handled. "Follower", "Request" and
        /// any other state return false without a call.
        /// </summary>
        public static async Task<bool> UpdateFriendshipTW(string opponentId, string friendState, Account account)
        {
            var task = await new TaskFactory().StartNew(() =>
            {
                ManualResetEvent mre = new ManualResetEvent(false);
                bool result = false;
                switch (friendState)
                {
                    case "Foreign":
                        new TwitterRepository(account.Token, account.TokenSecret).AddFriend(
                            (TwUsers t) =>
                            {
                                // The returned TwUsers is not inspected. Any call to the success
                                // callback counts as success.
                                result = true;
                                mre.Set();
                            }
                            , (Exception err) =>
                            {
                                mre.Set();
                            }, opponentId);
                        break;
                    case "Friend":
                        new TwitterRepository(account.Token, account.TokenSecret).RemoveFriend(
                            (TwUsers t) =>
                            {
                                result = true;
                                mre.Set();
                            }
                            , (Exception err) =>
                            {
                                mre.Set();
                            }, opponentId);
                        break;
                    default:
                        return result;
                }
                // This wait has no timeout and blocks until either callback sets the event.
                mre.WaitOne();
                return result;
            });
            return task;
        }

        /// <summary>
        /// Returns a string, not a bool. On the own service it passes through whatever string the
        /// success callback supplies, and an error leaves string.Empty. On VKontakte it returns
        /// "true" or "false". On any other network it returns "false".
        /// </summary>
        public static async Task<string> LeaveInSubscribers(Account account, string opponentPageId)
        {
            // One event and one result are shared by both network branches. That is safe only
            // because a single call runs exactly one branch.
            ManualResetEvent mre = new ManualResetEvent(false);
            string result = string.Empty;
            switch (account.NetworkType)
            {
                case "RALLENIX":
                    var task = await new TaskFactory().StartNew(() =>
                    {
                        new ClientApi(account.Token).LeaveInSubscribers(
                            (string success) =>
                            {
                                result = success;
                                mre.Set();
                            }, (Exception errorCallback) =>
                            {
                                // The error is ignored, so the method returns string.Empty rather
                                // than "false" here.
                                mre.Set();
                            }, opponentPageId);
                        mre.WaitOne(20000);
                        return result;
                    });
                    return task;
                case "VKontakte":
                    return await new TaskFactory().StartNew(() =>
                    {
                    // Leaving a subscriber list on VKontakte uses the same DeleteFromFriendsList
                    // call that UpdateFriendshipVK uses for "Request" and "Friend".
                    new VKRepository(account.TokenSecret, account.Token).DeleteFromFriendsList(
                        (VKGenericRoot<VKFriends> isFriend) =>
                        {
                            // If success is anything other than "1", the callback still sets the
                            // event, and result stays string.Empty rather than becoming "false".
                            if (isFriend.response.success == "1")
                            {
                                result = "true";
                            }
                            mre.Set();
                        }
                        , (Exception err) =>
                        {
                            result = "false";
                            mre.Set();
                        }, opponentPageId);
                    // The 20-second limit applies here too. A timeout returns the current result,
                    // which is string.Empty if no callback has run.
                    mre.WaitOne(20000);
                    return result;
                    });
                default:
                    // Unsupported networks get the literal "false", which matches the VKontakte
                    // error value.
                    return "false";
            }
        }
    }
}
