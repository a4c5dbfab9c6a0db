/*
 * Routes community-management requests to VKontakte, Facebook or RALLENIX clients, choosing the
 * client by the network type string on the account or the community. The requests cover creating
 * communities, joining and leaving, inviting and removing members, member rights, join requests,
 * topics, subcommunities, admin roles and monetization settings. Each network call starts a
 * thread-pool task that creates a client and hands it a success callback and an error callback.
 * The task then blocks on a ManualResetEvent for up to 20 seconds and returns whatever the
 * callbacks wrote into a captured variable. ClientApi errors whose message contains "401", while
 * the account still has a token, refresh tokens through SocialNetworkData.GetPage.RefreshTokens
 * and re-run the same method. A timeout or unhandled error yields the method's starting value:
 * false, null, an empty list or a new object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.DTO.Model.Facebook;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Mongo;
using RALLENIX.Core.Helpers;
using RALLENIX.Core.Client;
using RALLENIX.Core.Reciever;
using SocialNetworkData = RALLENIX.Core.Reciever.SocialNetworkData;

namespace RALLENIX.Core.Sender
{
    /// <summary>
    /// Has no per-call state at class level. Each call builds its own client, wait handle and
    /// result variable, so calls share nothing but AppToken.
    /// </summary>
    public static class PostGroupNew
    {
        /// <summary>
        /// Passed as the only constructor argument to every FacebookRepository created in this
        /// class. Facebook requests therefore carry this value and not any token stored on the
        /// Account; only account.SourceNetworkId is taken from the account, and only for group and
        /// event creation.
        /// </summary>
        private static readonly string AppToken = "YOUR_FACEBOOK_APP_ID|YOUR_FACEBOOK_APP_TOKEN";

        #region Create

        /// <summary>
        /// Dispatches on account.NetworkType. VKontakte returns the full ResponseResult built by
        /// CreateVKCommunity, including error codes. Facebook and RALLENIX wrap a plain id string.
        /// Any other type string returns the starting response below unchanged.
        /// </summary>
        public async static Task<ResponseResult> CreateCommunity(Account account, GeneralCommunityPage community)
        {
            // This is the answer for an unrecognised network type: no error flag, no code and a
            // null Result. Callers cannot tell "unsupported network" apart from an empty success
            // by IsError alone.
            var response = new ResponseResult { ErrorCode = null, Result = null, IsError = false };
            switch (account.NetworkType)
            {
                case "VKontakte":
                    // Replaces the whole response object, so IsError and ErrorCode come from the
                    // VK path. On a 20-second timeout that means IsError true with the TimeOut
                    // code.
                    response = await CreateVKCommunity(account, community);
                    break;
                case "Facebook":
                    // Only Result is set here, so IsError stays false and ErrorCode stays null
                    // even when the Facebook path returns a null id after a failure or timeout.
                    // The same holds for the RALLENIX branch below.
                    response.Result = await CreateFbCommunity(account, community);
                    break;
                case "RALLENIX":
                    response.Result = await CreateRALLENIXCommunity(account, community);
                    break;
            }

            // Task.FromResult wraps an already finished value, so this await completes immediately
            // and simply returns response.
            return await Task.FromResult(response);
        }

        /// <summary>
        /// Wraps the callback-based VKRepository.CreateGroup in a task that blocks until a callback
        /// fires or 20 seconds pass. The result starts as an error and is marked successful only
        /// when the group data arrives.
        /// </summary>
        static async Task<ResponseResult> CreateVKCommunity(Account account, GeneralCommunityPage newCommunity)
        {
            var resultCreateCommunity = await new TaskFactory<ResponseResult>().StartNew(() =>
           {
               // Starts out as a timeout error. If neither callback sets the event within the
               // wait, or the success callback gets a null root, the caller receives IsError true
               // with the TimeOut code.
               var communityId = new ResponseResult { Result = null, IsError = true, ErrorCode = TypeOfError.TimeOut.ToString() };
               // Created unsignalled; every exit path of both callbacks calls Set, so the wait
               // below ends early on any callback and runs the full 20 seconds only when no
               // callback arrives.
               var mreCommunities = new ManualResetEvent(false);
               // This repository is built from account._id and the token, whereas the other VK
               // calls in this class pass account.TokenSecret as the first argument.
               var vkRepository = new VKRepository(account._id, account.Token);
               vkRepository.CreateGroup((VKGenericRoot<VKGroup> VKCommunity) =>
               {
                   try
                   {
                       // With a null root the event is still set below, but Result stays null and
                       // IsError stays true with the TimeOut code. A reply without a group
                       // therefore looks like a timeout to the caller.
                       if (VKCommunity.IsNotNull())
                       {
                           // The numeric group id from the response becomes the Result string; for
                           // example an id of 12345 yields Result "12345" with IsError false.
                           communityId.Result = VKCommunity.response.id.ToString();
                           communityId.IsError = false;
                       }
                       mreCommunities.Set();
                   }
                   catch (Exception e)
                   {
                       // Reached if reading response.id throws, for example when response itself
                       // is null. IsError is still true from the starting value, and only the code
                       // changes to the value named Uncknown.
                       communityId.ErrorCode = TypeOfError.Uncknown.ToString();
                       mreCommunities.Set();
                   }
               },
                   (Exception errorCallback) =>
                   {
                       // Error codes are picked by substring match on the exception message. A
                       // message matching neither text keeps the TimeOut code, even though the
                       // call did return.
                       if(errorCallback.Message.Contains("title is invalid"))
                       {
                           communityId.ErrorCode = TypeOfError.TitleNotCorrect.ToString();
                       }

                       // Checked after the title test, so a message containing both texts ends up
                       // with the CaptchaNeeded code.
                       if (errorCallback.Message.Contains("Captcha needed"))
                       {
                           communityId.ErrorCode = TypeOfError.CaptchaNeeded.ToString();
                       }

                       mreCommunities.Set();

                   }, newCommunity);

               // The 20000 ms limit is 20 seconds. The return value of WaitOne is ignored, so a
               // timeout is told apart only by the fields still holding their starting values.
               mreCommunities.WaitOne(20000);

               return communityId;
           });

            return resultCreateCommunity;
        }

        /// <summary>
        /// Returns the new community id from ClientApi.CreateCommunity, or null after a failure or
        /// a timeout. On a 401 it refreshes tokens and calls itself again.
        /// </summary>
        static async Task<string> CreateRALLENIXCommunity(Account account, GeneralCommunityPage newCommunity)
        {
            var resultCreateCommunity = await new TaskFactory<string>().StartNew(() =>
            {
                string communityId = null;
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.CreateCommunity((string id) =>
                {
                    try
                    {
                        communityId = id;
                        mreCommunities.Set();
                    }
                    catch (Exception e)
                    {
                        mreCommunities.Set();
                    }
                },
                async (Exception err) =>
               {
                   // The retry condition needs both a message containing "401" and a non-empty
                   // token on the account. With an empty token the error just signals the event
                   // and the result stays null.
                   if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                   {
                       // Runs before the repeat so the repeated CreateRALLENIXCommunity builds its
                       // ClientApi from account.Token as it stands after this call.
                       SocialNetworkData.GetPage.RefreshTokens(account);
                       // The handler is async, so the client regains control at this await and the
                       // event is set only after the repeated call finishes. The outer 20-second
                       // wait still counts from the first request. If the first error arrives
                       // after 5 seconds and the repeat uses its own full 20 seconds, the outer
                       // wait ends at 20 seconds with communityId still null.
                       communityId = await CreateRALLENIXCommunity(account, newCommunity);
                   }
                   mreCommunities.Set();
               }, newCommunity);

                // Blocks a thread-pool thread for up to 20 seconds. The id is read after the wait
                // whether or not the event was set.
                mreCommunities.WaitOne(20000);

                return communityId;
            });

            return resultCreateCommunity;
        }

        /// <summary>
        /// Chooses between event and group creation by the CommunityType string. Only the exact,
        /// case-sensitive value "Event" goes to CreateFbEvent; anything else, including null, goes
        /// to CreateFbGroup.
        /// </summary>
        static async Task<string> CreateFbCommunity(Account account, GeneralCommunityPage newCommunity)
        {
            string communityId = null;

            if (newCommunity.CommunityType == "Event")
            {
                communityId = await CreateFbEvent(account, newCommunity);
            }
            else
            {
                communityId = await CreateFbGroup(account, newCommunity);
            }
            return communityId;
        }


        /// <summary>
        /// Calls FacebookRepository.CreateGroup with the community data and the account's
        /// SourceNetworkId. The created group's id is returned, or null on error, a null reply or a
        /// 20-second timeout.
        /// </summary>
        static async Task<string> CreateFbGroup(Account account, GeneralCommunityPage newGroup)
        {
            var resultCreateGroup = await new TaskFactory<string>().StartNew(() =>
           {
               string groupId = null;
               var mreGroups = new ManualResetEvent(false);
               // The repository is built from AppToken for each call. The trailing null is passed
               // through to CreateGroup as its last argument.
               new FacebookRepository(AppToken).CreateGroup((FbGroup groupFb) =>
               {
                   try
                   {
                       if (groupFb.IsNotNull())
                       {
                           // Only a non-null reply sets the id. A null reply still signals the
                           // event, so the method returns null at once instead of waiting out the
                           // timeout.
                           groupId = groupFb.id;
                       }
                       mreGroups.Set();
                   }
                   catch (Exception e)
                   {
                       mreGroups.Set();
                   }
               },
                   (Exception errorCallback) =>
                   {
                       mreGroups.Set();
                   }, newGroup, account.SourceNetworkId, null);

               // The 20-second wait ends on any callback; its boolean result is ignored and the id
               // variable alone carries the outcome.
               mreGroups.WaitOne(20000);

               return groupId;
           });

            return resultCreateGroup;
        }

        /// <summary>
        /// Chosen by CreateFbCommunity when CommunityType is "Event". It calls
        /// FacebookRepository.CreateGroup with the same arguments as CreateFbGroup and returns the
        /// reply's id, or null on error or timeout.
        /// </summary>
        static async Task<string> CreateFbEvent(Account account, GeneralCommunityPage newGroup)
        {
            var resultCreateEvent = await new TaskFactory<string>().StartNew(() =>
            {
                string eventId = null;
                var mreEvents = new ManualResetEvent(false);
                new FacebookRepository(AppToken).CreateGroup((FbGroup eventFb) =>
                {
                    try
                    {
                        if (eventFb.IsNotNull())
                        {
                            eventId = eventFb.id;
                        }
                        mreEvents.Set();
                    }
                    catch (Exception e)
                    {
                        mreEvents.Set();
                    }
                },
                    (Exception errorCallback) =>
                    {
                        mreEvents.Set();
                    }, newGroup, account.SourceNetworkId, null);

                mreEvents.WaitOne(20000);

                return eventId;
            });

            return resultCreateEvent;
        }

        #endregion

        #region group member

        /// <summary>
        /// Only the "Facebook" network type is handled. Every other type returns false without any
        /// request.
        /// </summary>
        public async static Task<bool> DeleteGroupMember(Account acc, string groupId, string pageId)
        {
            bool result = false;
            switch (acc.NetworkType)
            {
                case "Facebook":
                    // The account is used only to pick the branch; the Facebook request itself
                    // uses AppToken, groupId and pageId.
                    result = await DeleteFbGroupMember(groupId, pageId);
                    break;
            }



            return await Task.FromResult(result);
        }

        /// <summary>
        /// Public helper that removes pageId from groupId through
        /// FacebookRepository.DeleteMemberGroup. It returns true if the success callback fires
        /// within 20 seconds.
        /// </summary>
        public async static Task<bool> DeleteFbGroupMember(string groupId, string pageId)
        {
            // Declared outside the task and captured by both the callback and the task body. The
            // task returns it after the wait, so a late success after the timeout changes the
            // variable but not the returned value.
            bool result = false;

            var resultDeleteMemberFromGroup = await new TaskFactory<bool>().StartNew(() =>
            {
                var mre = new ManualResetEvent(false);
                new FacebookRepository(AppToken).DeleteMemberGroup((FbResponce groupFb) =>
                {
                    // Any success callback counts as success; the FbResponce contents are not
                    // inspected.
                    result = true;
                    mre.Set();
                },
                    (Exception errorCallback) =>
                    {
                        mre.Set();
                    }, groupId, pageId);

                // Errors and timeouts both leave result false, so the caller cannot tell a
                // rejected request from one that never answered.
                mre.WaitOne(20000);

                return result;
            });

            return resultDeleteMemberFromGroup;
        }

        /// <summary>
        /// Dispatches only "Facebook" accounts to PromoteFbGroupAdmin; other network types return
        /// false with no request.
        /// </summary>
        public async static Task<bool> PromoteGroupAdmin(Account acc, string groupId, string pageId)
        {
            bool result = false;
            switch (acc.NetworkType)
            {
                case "Facebook":
                    result = await PromoteFbGroupAdmin(groupId, pageId);
                    break;
            }

            return await Task.FromResult(result);
        }

        /// <summary>
        /// Calls FacebookRepository.PromoteAdmin for pageId in groupId. It yields true when the
        /// success callback fires within 20 seconds and false on error or timeout.
        /// </summary>
        public async static Task<bool> PromoteFbGroupAdmin(string groupId, string pageId)
        {
            bool result = false;

            var resultPromoteAdmin = await new TaskFactory<bool>().StartNew(() =>
            {
                var mre = new ManualResetEvent(false);
                new FacebookRepository(AppToken).PromoteAdmin((FbResponce groupFb) =>
                {
                    result = true;
                    mre.Set();
                },
                    (Exception errorCallback) =>
                    {
                        mre.Set();
                    }, groupId, pageId);

                mre.WaitOne(20000);

                return result;
            });

            return resultPromoteAdmin;
        }

        /// <summary>
        /// Dispatches only "Facebook" accounts to RevokeFbGroupAdmin; other network types return
        /// false with no request.
        /// </summary>
        public async static Task<bool> RevokeGroupAdmin(Account acc, string groupId, string pageId)
        {
            bool result = false;
            switch (acc.NetworkType)
            {
                case "Facebook":
                    result = await RevokeFbGroupAdmin(groupId, pageId);
                    break;
            }

            return await Task.FromResult(result);
        }

        /// <summary>
        /// Calls FacebookRepository.RemoveAdmin for pageId in groupId. It yields true on any
        /// success callback within 20 seconds and false otherwise.
        /// </summary>
        public async static Task<bool> RevokeFbGroupAdmin(string groupId, string pageId)
        {
            bool result = false;

            var resultPromoteAdmin = await new TaskFactory<bool>().StartNew(() =>
            {
                var mre = new ManualResetEvent(false);
                new FacebookRepository(AppToken).RemoveAdmin((FbResponce groupFb) =>
                {
                    result = true;
                    mre.Set();
                },
                    (Exception errorCallback) =>
                    {
                        mre.Set();
                    }, groupId, pageId);

                mre.WaitOne(20000);

                return result;
            });

            return resultPromoteAdmin;
        }

        #endregion

        #region Update

        public async static Task<bool?> UpdateCommunityAvatar(Account account, GeneralCommunityPage community, string url)
        {
            bool? response = null;

            switch (community.NetworkType)
            {
                case "RALLENIX":
                    break;
                case "VKontakte":
                    break;
                case "Facebook":
                    break;
            }

            return await Task.FromResult(response);
        }

        /// <summary>
        /// Dispatches on the community's NetworkType, not the account's. A null result means no
        /// update ran or its outcome is unknown: the Facebook case, unlisted types, errors and
        /// timeouts.
        /// </summary>
        public async static Task<bool?> UpdateCommunityProfile(Account account, GeneralCommunityPage community)
        {
            bool? communityProfile = null;

            switch (community.NetworkType)
            {
                case "RALLENIX":
                    communityProfile = await UpdateCommunityRallenix(account, community);
                    break;
                case "VKontakte":
                    communityProfile = await UpdateCommunityProfileVK(account, community);
                    break;
                case "Facebook":
                    break;
            }

            return await Task.FromResult(communityProfile);
        }

        /// <summary>
        /// Calls VKRepository.UpdateGroupProfile and maps its string reply to a nullable bool. The
        /// reply "1" becomes true, any other reply false, and an error or timeout null.
        /// </summary>
        public async static Task<bool?> UpdateCommunityProfileVK(Account account, GeneralCommunityPage community)
        {
            var resultUpdateCommunity = await new TaskFactory().StartNew(() =>
            {
                bool? isGroupMember = null;
                // The repository is built from account.TokenSecret and account.Token, the same
                // pair used by the other VK member calls below.
                var repository = new VKRepository(account.TokenSecret, account.Token);
                var mre = new ManualResetEvent(false);
                repository.UpdateGroupProfile((VKGenericRoot<string> Group) =>
                {
                    // Exact string comparison, so "1" maps to true and "0" or "ok" map to false. A
                    // null root would throw here before Set runs, leaving the wait to run its full
                    // 20 seconds.
                    isGroupMember = Group.response == "1";
                    mre.Set();
                },
                    (Exception err) =>
                    {
                        mre.Set();
                    }, community);
                mre.WaitOne(20000);
                return isGroupMember;
            });

            return resultUpdateCommunity;
        }

        /// <summary>
        /// Calls ClientApi.UpdateCommuniyRallenix with the community object. It returns true on
        /// success, null on a non-401 error or a timeout, and on a 401 the result of a repeated
        /// call after a token refresh.
        /// </summary>
        public async static Task<bool?> UpdateCommunityRallenix(Account account, GeneralCommunityPage updateGroup)
        {
            bool? resultUpdateCommunity = null;
            // The lock object and the event are created outside the task, so the success callback
            // and the task body share exactly one instance of each per call.
            object obj = new object();
            ManualResetEvent mre = new ManualResetEvent(false);
            var resultUpdateCommunityNe = await new TaskFactory<bool?>().StartNew(() =>
            {
                var conn = new ClientApi(account.Token);
                conn.UpdateCommuniyRallenix((string result) =>
                {
                    // The success path writes the result and signals under this lock. The 401 path
                    // writes the same variable without taking it.
                    lock (obj)
                    {
                        resultUpdateCommunity = true;
                        mre.Set();
                    }
                },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        // The repeated call returns bool?, so a nested timeout or error propagates
                        // as null rather than false.
                        resultUpdateCommunity = await UpdateCommunityRallenix(account, updateGroup);
                    }
                    mre.Set();
                }, updateGroup);

                mre.WaitOne(20000);
                return resultUpdateCommunity;
            });

            return resultUpdateCommunityNe;
        }

        #endregion

        #region Leave

        /// <summary>
        /// Sends communityId and the privacy type string to ClientApi.UpdateCommunityPrivacy. It
        /// returns true if the success callback fires within 20 seconds, re-running itself after a
        /// token refresh on a 401.
        /// </summary>
        public async static Task<bool> UpdateCommunityPrivacy(Account account, string communityId, string type)
        {
            bool resultUpdateCommunityPrivacy = false;
            object obj = new object();
            ManualResetEvent mre = new ManualResetEvent(false);
            var resultLeaveCommunityTask = await new TaskFactory<bool>().StartNew(() =>
            {
                var conn = new ClientApi(account.Token);
                conn.UpdateCommunityPrivacy((string result) =>
                {
                    lock (obj)
                    {
                        // The string passed to the success callback is not examined; reaching this
                        // callback alone means success.
                        resultUpdateCommunityPrivacy = true;
                        mre.Set();
                    }
                },
               async (Exception err) =>
               {
                   if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                   {
                       SocialNetworkData.GetPage.RefreshTokens(account);
                       resultUpdateCommunityPrivacy = await UpdateCommunityPrivacy(account, communityId, type);
                   }
                   mre.Set();
               }, communityId, type);

                mre.WaitOne(20000);

                return resultUpdateCommunityPrivacy;
            });

            return resultLeaveCommunityTask;
        }

        /// <summary>
        /// Only VKontakte and RALLENIX accounts are handled. Facebook and any other type fall
        /// through and return false without a request.
        /// </summary>
        public async static Task<bool> LeaveCommunity(Account account, string communityId)
        {
            bool response = false;
            switch (account.NetworkType)
            {
                case "VKontakte":
                    return await LeaveVKCommunity(account, communityId);
                case "RALLENIX":
                    return await LeaveRALLENIXCommunity(account, communityId);
            }

            return response;
        }

        /// <summary>
        /// Leaving is done through ClientApi.DeleteMember with the account's own SourceNetworkId as
        /// the member, so the calling account removes itself from communityId.
        /// </summary>
        static async Task<bool> LeaveRALLENIXCommunity(Account account, string communityId)
        {
            bool resultLeaveCommunity = false;
            object obj = new object();
            ManualResetEvent mre = new ManualResetEvent(false);
            var resultLeaveCommunityTask = await new TaskFactory<bool>().StartNew(() =>
            {
                var conn = new ClientApi(account.Token);
                conn.DeleteMember((string result) =>
                {
                    lock (obj)
                    {
                        // Any string reply counts as success here, unlike DeleteRALLENIXCommunity,
                        // which compares the reply text.
                        resultLeaveCommunity = true;
                        mre.Set();
                    }
                },
               async (Exception err) =>
               {
                   if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                   {
                       SocialNetworkData.GetPage.RefreshTokens(account);
                       resultLeaveCommunity = await LeaveRALLENIXCommunity(account, communityId);
                   }
                   mre.Set();
               }, account.SourceNetworkId, communityId);

                mre.WaitOne(20000);

                return resultLeaveCommunity;
            });

            return resultLeaveCommunityTask;
        }

        /// <summary>
        /// Calls VKRepository.LeaveCommunity and treats an integer response of 1 as success. Any
        /// other number, an error or a timeout yields false.
        /// </summary>
        public async static Task<bool> LeaveVKCommunity(Account account, string communityId)
        {
            var resultLeaveCommunity = await new TaskFactory().StartNew(() =>
            {
                var isSuccess = false;
                var repository = new VKRepository(account.TokenSecret, account.Token);
                var mre = new ManualResetEvent(false);
                repository.LeaveCommunity((VKGenericRoot<int> isMember) =>
                {
                    // Here the reply is typed as int, so the test is numeric: 1 gives true, and 0
                    // or any other value gives false.
                    isSuccess = isMember.response == 1;
                    mre.Set();
                },
                    (Exception err) =>
                    {
                        isSuccess = false;
                        mre.Set();
                    }, communityId);
                mre.WaitOne(20000);
                return isSuccess;
            });

            return resultLeaveCommunity;
        }

        #endregion

        #region Join

        /// <summary>
        /// Only VKontakte and RALLENIX accounts are handled; other network types return false
        /// without a request.
        /// </summary>
        public async static Task<bool> JoinCommunity(Account account, string communityId)
        {
            bool response = false;
            switch (account.NetworkType)
            {
                case "VKontakte":
                    return await JoinVKCommunity(account, communityId);
                case "RALLENIX":
                    return await JoinRALLENIXCommunity(account, communityId);
            }

            return response;
        }

        /// <summary>
        /// Joins as the calling account by passing account.SourceNetworkId and communityId to
        /// ClientApi.JoinCommunity. Any success callback counts as true; a 401 triggers a refresh
        /// and a repeat.
        /// </summary>
        static async Task<bool> JoinRALLENIXCommunity(Account account, string communityId)
        {
            bool resultJoinCommunity = false;
            object obj = new object();
            ManualResetEvent mre = new ManualResetEvent(false);
            var resultJoinCommunityTask = await new TaskFactory<bool>().StartNew(() =>
            {
                var conn = new ClientApi(account.Token);
                conn.JoinCommunity((string result) =>
                {
                    lock (obj)
                    {
                        resultJoinCommunity = true;
                        mre.Set();
                    }
                },
               async (Exception err) =>
               {
                   if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                   {
                       SocialNetworkData.GetPage.RefreshTokens(account);
                       resultJoinCommunity = await JoinRALLENIXCommunity(account, communityId);
                   }
                   mre.Set();
               }, account.SourceNetworkId, communityId);

                mre.WaitOne(20000);

                return resultJoinCommunity;
            });

            return resultJoinCommunityTask;
        }

        /// <summary>
        /// Calls VKRepository.JoinCommunity and maps an integer response of 1 to true and anything
        /// else to false. The error callback and a timeout both leave false.
        /// </summary>
        public async static Task<bool> JoinVKCommunity(Account account, string communityId)
        {
            var resultLeaveCommunity = await new TaskFactory().StartNew(() =>
            {
                var isSuccess = false;
                var repository = new VKRepository(account.TokenSecret, account.Token);
                var mre = new ManualResetEvent(false);
                repository.JoinCommunity((VKGenericRoot<int> isMember) =>
                {
                    isSuccess = isMember.response == 1;
                    mre.Set();
                },
                    (Exception err) =>
                    {
                        isSuccess = false;
                        mre.Set();
                    }, communityId, 0);
                mre.WaitOne(20000);
                return isSuccess;
            });

            return resultLeaveCommunity;
        }

        #endregion

        #region Add Or Delete Member

        /// <summary>
        /// Dispatches an invitation of userId to communityId for VKontakte and RALLENIX accounts
        /// only; other types return false.
        /// </summary>
        public async static Task<bool> InviteMembers(Account account, string communityId, string userId)
        {
            bool response = false;
            switch (account.NetworkType)
            {
                case "VKontakte":
                    return await InviteVKMembers(account, communityId, userId);
                case "RALLENIX":
                    return await InviteRALLENIXMembers(account, communityId, userId);
            }

            return response;
        }

        /// <summary>
        /// Calls VKRepository.SendGroupInvite and treats the string response "1" as success. Errors
        /// leave the starting false, and so does a timeout.
        /// </summary>
        public async static Task<bool> InviteVKMembers(Account account, string communityId, string memberId)
        {
            var resultSendInvite = await new TaskFactory().StartNew(() =>
            {
                var isSuccess = false;
                var repository = new VKRepository(account.TokenSecret, account.Token);
                var mre = new ManualResetEvent(false);
                repository.SendGroupInvite((VKGenericRoot<string> isMember) =>
                {
                    isSuccess = isMember.response == "1";
                    mre.Set();
                },
                    (Exception err) =>
                    {
                        mre.Set();
                    }, communityId, memberId);
                mre.WaitOne(20000);
                return isSuccess;
            });

            return resultSendInvite;
        }

        /// <summary>
        /// Passes communityId and memberId to ClientApi.InviteCommunityMember. Any success callback
        /// yields true; a 401 with a token refreshes tokens and repeats the invite.
        /// </summary>
        public async static Task<bool> InviteRALLENIXMembers(Account account, string communityId, string memberId)
        {
            bool resultInviteMember = false;
            object obj = new object();
            ManualResetEvent mre = new ManualResetEvent(false);
            var resultJoinCommunityTask = await new TaskFactory<bool>().StartNew(() =>
            {
                var conn = new ClientApi(account.Token);
                conn.InviteCommunityMember((string result) =>
                {
                    lock (obj)
                    {
                        resultInviteMember = true;
                        mre.Set();
                    }
                },
               async (Exception err) =>
               {
                   if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                   {
                       SocialNetworkData.GetPage.RefreshTokens(account);
                       resultInviteMember = await InviteRALLENIXMembers(account, communityId, memberId);
                   }
                   mre.Set();
               }, communityId, memberId);

                mre.WaitOne(20000);

                return resultInviteMember;
            });

            return resultJoinCommunityTask;
        }

        /// <summary>
        /// The public parameter order is communityId then memberId. The RALLENIX helper takes
        /// memberId first, so its call below swaps the order to match that signature.
        /// </summary>
        public async static Task<bool> DeleteCommunityMember(Account account, string communityId, string memberId)
        {
            bool response = false;
            switch (account.NetworkType)
            {
                case "VKontakte":
                    return await DeleteVKCommunityMember(account, communityId, memberId);
                case "RALLENIX":
                    return await DeleteRALLENIXCommunityMember(account, memberId, communityId);
            }

            return response;
        }

        /// <summary>
        /// Removes memberId from communityId through ClientApi.DeleteMember. The same client method
        /// serves leaving, deleting a request and rejecting a request; only the member id passed
        /// differs.
        /// </summary>
        static async Task<bool> DeleteRALLENIXCommunityMember(Account account, string memberId, string communityId)
        {
            bool resultJoinCommunity = false;
            object obj = new object();
            ManualResetEvent mre = new ManualResetEvent(false);
            var resultJoinCommunityTask = await new TaskFactory<bool>().StartNew(() =>
            {
                var conn = new ClientApi(account.Token);
                // Any success callback sets true; the reply text is not checked.
                conn.DeleteMember((string result) =>
                {
                    lock (obj)
                    {
                        resultJoinCommunity = true;
                        mre.Set();
                    }
                },
               async (Exception err) =>
               {
                   if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                   {
                       SocialNetworkData.GetPage.RefreshTokens(account);
                       resultJoinCommunity = await DeleteRALLENIXCommunityMember(account, memberId, communityId);
                   }
                   mre.Set();
               }, memberId, communityId);

                mre.WaitOne(20000);

                return resultJoinCommunity;
            });

            return resultJoinCommunityTask;
        }

        /// <summary>
        /// Calls VKRepository.DeleteCommunityMember with communityId then memberId. The string
        /// response "1" means success, and any other response, an error or a timeout yields false.
        /// </summary>
        static async Task<bool> DeleteVKCommunityMember(Account account, string communityId, string memberId)
        {
            var resultDeleteMember = await new TaskFactory().StartNew(() =>
            {
                var isSuccess = false;
                var repository = new VKRepository(account.TokenSecret, account.Token);
                var mre = new ManualResetEvent(false);
                repository.DeleteCommunityMember((VKGenericRoot<string> isMember) =>
                {
                    isSuccess = isMember.response == "1";
                    mre.Set();
                },
                    (Exception err) =>
                    {
                        mre.Set();
                    }, communityId, memberId);
                mre.WaitOne(20000);
                return isSuccess;
            });

            return resultDeleteMember;
        }

        /// <summary>
        /// Calls ClientApi.SetCommunityMemberAsAdmin with memberId first and communityId second,
        /// matching this method's parameter order. It yields true on any success callback within 20
        /// seconds.
        /// </summary>
        public async static Task<bool> SetCommunityMemberAsAdminRALLENIX(Account account, string memberId, string communityId)
        {
            bool result = false;
            object obj = new object();
            ManualResetEvent mre = new ManualResetEvent(false);
            var resultJoinCommunityTask = await new TaskFactory<bool>().StartNew(() =>
            {
                var conn = new ClientApi(account.Token);
                conn.SetCommunityMemberAsAdmin((string res) =>
                {
                    lock (obj)
                    {
                        result = true;
                        mre.Set();
                    }
                },
               async (Exception err) =>
               {
                   if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                   {
                       SocialNetworkData.GetPage.RefreshTokens(account);
                       result = await SetCommunityMemberAsAdminRALLENIX(account, memberId, communityId);
                   }
                   mre.Set();
               }, memberId, communityId);

                mre.WaitOne(20000);

                return result;
            });

            return resultJoinCommunityTask;
        }

        /// <summary>
        /// The parameters arrive as communityId then memberId, but the client call below receives
        /// memberId first, as in the admin variant above. The recursive repeat keeps this method's
        /// own order.
        /// </summary>
        public async static Task<bool> SetCommunityMemberAsMemberRALLENIX(Account account, string communityId, string memberId)
        {
            bool result = false;
            object obj = new object();
            ManualResetEvent mre = new ManualResetEvent(false);
            var resultJoinCommunityTask = await new TaskFactory<bool>().StartNew(() =>
            {
                var conn = new ClientApi(account.Token);
                conn.SetCommunityMemberAsMember((string res) =>
                {
                    lock (obj)
                    {
                        result = true;
                        mre.Set();
                    }
                },
               async (Exception err) =>
               {
                   if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                   {
                       SocialNetworkData.GetPage.RefreshTokens(account);
                       result = await SetCommunityMemberAsMemberRALLENIX(account, communityId, memberId);
                   }
                   mre.Set();
               }, memberId, communityId);

                mre.WaitOne(20000);

                return result;
            });

            return resultJoinCommunityTask;
        }

        #endregion

        #region Edit Member Rights

        /// <summary>
        /// Public order is memberId, communityId, rights. The VK helper receives communityId first
        /// and the RALLENIX helper memberId first, matching each helper's signature.
        /// </summary>
        public async static Task<bool> EditCommunityMemberRights(Account account, string memberId, string communityId, string rights)
        {
            bool response = false;
            switch (account.NetworkType)
            {
                case "VKontakte":
                    return await EditMemberRightsVK(account, communityId, memberId, rights);
                case "RALLENIX":
                    return await EditMemberRightsRALLENIX(account, memberId, communityId, rights);
            }

            return response;
        }

        /// <summary>
        /// Calls VKRepository.EditMemberRights with the community, member and new rights strings.
        /// The string response "1" maps to true and anything else, an error or a timeout to false.
        /// </summary>
        static async Task<bool> EditMemberRightsVK(Account account, string communityId, string memberId, string newRights)
        {
            var resultLeaveCommunity = await new TaskFactory().StartNew(() =>
            {
                var isSuccess = false;
                var repository = new VKRepository(account.TokenSecret, account.Token);
                var mre = new ManualResetEvent(false);
                repository.EditMemberRights((VKGenericRoot<string> isMember) =>
                {
                    isSuccess = isMember.response == "1";
                    mre.Set();
                },
                    (Exception err) =>
                    {
                        mre.Set();
                    }, communityId, memberId, newRights);
                mre.WaitOne(20000);
                return isSuccess;
            });

            return resultLeaveCommunity;
        }

        /// <summary>
        /// Unlike most RALLENIX calls here, success depends on the reply text rather than on the
        /// callback firing.
        /// </summary>
        static async Task<bool> EditMemberRightsRALLENIX(Account account, string memberId, string communityId, string newRights)
        {
            bool resultJoinCommunity = false;
            object obj = new object();
            ManualResetEvent mre = new ManualResetEvent(false);
            var resultJoinCommunityTask = await new TaskFactory<bool>().StartNew(() =>
            {
                var conn = new ClientApi(account.Token);
                conn.EditMemberRights((string result) =>
                {
                    lock (obj)
                    {
                        // Case-sensitive match: a reply of "True" gives true, while "true" or
                        // "False" give false even though the call succeeded at the transport
                        // level.
                        resultJoinCommunity = result == "True";
                        mre.Set();
                    }
                },
               async (Exception err) =>
               {
                   if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                   {
                       SocialNetworkData.GetPage.RefreshTokens(account);
                       resultJoinCommunity = await EditMemberRightsRALLENIX(account, memberId, communityId, newRights);
                   }
                   mre.Set();
               }, memberId, communityId, newRights);

                mre.WaitOne(20000);

                return resultJoinCommunity;
            });

            return resultJoinCommunityTask;
        }

        #endregion

        #region Request

        /// <summary>
        /// Only RALLENIX accounts are handled; VKontakte and others return false without a request.
        /// </summary>
        public async static Task<bool> DeleteCommunityRequest(Account account, string communityId, string memberId)
        {
            bool response = false;
            switch (account.NetworkType)
            {
                case "RALLENIX":
                    return await DeleteRALLENIXCommunityRequest(account, memberId, communityId);
            }

            return response;
        }

        /// <summary>
        /// Deletes a pending request by calling ClientApi.DeleteMember for memberId in communityId.
        /// Any success callback yields true.
        /// </summary>
        static async Task<bool> DeleteRALLENIXCommunityRequest(Account account, string memberId, string communityId)
        {
            bool resultDelete = false;
            object obj = new object();
            ManualResetEvent mre = new ManualResetEvent(false);
            var resultJoinCommunityTask = await new TaskFactory<bool>().StartNew(() =>
            {
                var conn = new ClientApi(account.Token);
                conn.DeleteMember((string result) =>
                {
                    lock (obj)
                    {
                        resultDelete = true;
                        mre.Set();
                    }
                },
               async (Exception err) =>
               {
                   if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                   {
                       SocialNetworkData.GetPage.RefreshTokens(account);
                       resultDelete = await DeleteRALLENIXCommunityRequest(account, memberId, communityId);
                   }
                   mre.Set();
               }, memberId, communityId);

                mre.WaitOne(20000);

                return resultDelete;
            });

            return resultJoinCommunityTask;
        }

        /// <summary>
        /// The VKontakte branch calls LeaveVKCommunity with communityId only, acting as the calling
        /// account; memberId is not passed on that path. RALLENIX rejects memberId's request.
        /// </summary>
        public async static Task<bool> RejectCommunityRequest(Account account, string communityId, string memberId)
        {
            bool response = false;
            switch (account.NetworkType)
            {
                case "VKontakte":
                    return await LeaveVKCommunity(account, communityId);
                case "RALLENIX":
                    return await RejectRALLENIXCommunityRequest(account, memberId, communityId);
            }

            return response;
        }

        /// <summary>
        /// Rejection also goes through ClientApi.DeleteMember, so at the client level it is the
        /// same request as DeleteRALLENIXCommunityRequest and DeleteRALLENIXCommunityMember.
        /// </summary>
        static async Task<bool> RejectRALLENIXCommunityRequest(Account account, string memberId, string communityId)
        {
            bool resultReject = false;
            object obj = new object();
            ManualResetEvent mre = new ManualResetEvent(false);
            var resultJoinCommunityTask = await new TaskFactory<bool>().StartNew(() =>
            {
                var conn = new ClientApi(account.Token);
                conn.DeleteMember((string result) =>
                {
                    lock (obj)
                    {
                        resultReject = true;
                        mre.Set();
                    }
                },
               async (Exception err) =>
               {
                   if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                   {
                       SocialNetworkData.GetPage.RefreshTokens(account);
                       resultReject = await RejectRALLENIXCommunityRequest(account, memberId, communityId);
                   }
                   mre.Set();
               }, memberId, communityId);

                mre.WaitOne(20000);

                return resultReject;
            });

            return resultJoinCommunityTask;
        }

        /// <summary>
        /// The VKontakte branch calls JoinVKCommunity for the calling account with communityId
        /// only. The RALLENIX branch accepts memberId's request in communityId.
        /// </summary>
        public async static Task<bool> AcceptCommunityRequest(Account account, string communityId, string memberId)
        {
            bool response = false;
            switch (account.NetworkType)
            {
                case "VKontakte":
                    return await JoinVKCommunity(account, communityId);
                case "RALLENIX":
                    return await AcceptRALLENIXCommunityRequest(account, memberId, communityId);
            }

            return response;
        }

        /// <summary>
        /// Calls ClientApi.AcceptCommunityRequest and counts only the exact reply "True" as
        /// accepted.
        /// </summary>
        static async Task<bool> AcceptRALLENIXCommunityRequest(Account account, string memberId, string communityId)
        {
            bool resultAccept = false;
            object obj = new object();
            ManualResetEvent mre = new ManualResetEvent(false);
            var resultJoinCommunityTask = await new TaskFactory<bool>().StartNew(() =>
            {
                var conn = new ClientApi(account.Token);
                conn.AcceptCommunityRequest((string result) =>
                {
                    lock (obj)
                    {
                        // Exact, case-sensitive comparison: "True" gives true; "true", "False" or
                        // an empty string give false.
                        resultAccept = result == "True";
                        mre.Set();
                    }
                },
               async (Exception err) =>
               {
                   if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                   {
                       SocialNetworkData.GetPage.RefreshTokens(account);
                       resultAccept = await AcceptRALLENIXCommunityRequest(account, memberId, communityId);
                   }
                   mre.Set();
               }, memberId, communityId);

                mre.WaitOne(20000);

                return resultAccept;
            });

            return resultJoinCommunityTask;
        }

        /// <summary>
        /// Calls VKRepository.AcceptRequestToJoinInGroup for memberId in communityId. The string
        /// response "1" means the request was accepted; errors and timeouts give false.
        /// </summary>
        public async static Task<bool> AcceptVKRequest(Account account, string communityId, string memberId)
        {
            var resultLeaveCommunity = await new TaskFactory().StartNew(() =>
            {
                var isSuccess = false;
                var repository = new VKRepository(account.TokenSecret, account.Token);
                var mre = new ManualResetEvent(false);
                repository.AcceptRequestToJoinInGroup((VKGenericRoot<string> isMember) =>
                {
                    isSuccess = isMember.response == "1";
                    mre.Set();
                },
                    (Exception err) =>
                    {
                        isSuccess = false;
                        mre.Set();
                    }, communityId, memberId);
                mre.WaitOne(20000);
                return isSuccess;
            });

            return resultLeaveCommunity;
        }

        /// <summary>
        /// Deletes communityId through ClientApi.DeleteCommunity, passing the account's
        /// SourceNetworkId as the acting id. Success is decided by the reply text, and a 401
        /// refreshes tokens and repeats the delete.
        /// </summary>
        public async static Task<bool> DeleteRALLENIXCommunity(Account account, string communityId)
        {
            bool resultJoinCommunity = false;
            var resultDeleteCommunity = await new TaskFactory<bool>().StartNew(() =>
            {
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.DeleteCommunity((string result) =>
                {
                    try
                    {
                        // Lower-case match, unlike the "True" checks used for member rights and
                        // request acceptance: a reply of "true" gives true and "True" gives false.
                        resultJoinCommunity = result == "true";
                        mreCommunities.Set();
                    }
                    catch (Exception e)
                    {
                        mreCommunities.Set();
                    }
                },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        resultJoinCommunity = await DeleteRALLENIXCommunity(account, communityId);
                    }
                    mreCommunities.Set();
                }, account.SourceNetworkId, communityId);

                mreCommunities.WaitOne(20000);
                return resultJoinCommunity;
            });

            return resultDeleteCommunity;
        }


        #endregion

        #region Topic
        /// <summary>
        /// Creates a topic titled title with the header comment in communityId through
        /// ClientApi.CreateTopic. It returns true if the success callback fires within 20 seconds.
        /// </summary>
        public async static Task<bool> CreateTopic(Account account, string communityId, string title, Comment header)
        {
            bool result = await new TaskFactory<bool>().StartNew(() =>
            {
                bool isSuccess = false;
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.CreateTopic((string res) =>
                    {
                        // The res string is ignored; reaching the success callback is the only
                        // success signal.
                        isSuccess = true;
                        mreCommunities.Set();
                    },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        isSuccess = await CreateTopic(account, communityId, title, header);
                    }
                    mreCommunities.Set();
                },
                communityId, title, header);

                mreCommunities.WaitOne(20000);

                return isSuccess;
            });

            return result;
        }

        /// <summary>
        /// Sends the new title and header for topicId in communityId to ClientApi.UpdateTopic. Any
        /// success callback yields true, and a 401 with a token triggers a refresh and a repeated
        /// update.
        /// </summary>
        public async static Task<bool> UpdateTopic(Account account, string communityId, string topicId, string title, Comment header)
        {
            bool result = await new TaskFactory<bool>().StartNew(() =>
            {
                bool isSuccess = false;
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.UpdateTopic((string res) =>
                    {
                        isSuccess = true;
                        mreCommunities.Set();
                    },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        isSuccess = await UpdateTopic(account, communityId, topicId, title, header);
                    }
                    else
                        isSuccess = false;

                    mreCommunities.Set();
                },
                communityId, topicId, title, header);

                mreCommunities.WaitOne(20000);

                return isSuccess;
            });

            return result;
        }

        /// <summary>
        /// Deletes topicId from communityId through ClientApi.DeleteTopic, following the same
        /// 20-second wait and 401 repeat as the other topic calls.
        /// </summary>
        public async static Task<bool> DeleteTopic(Account account, string communityId, string topicId)
        {
            bool result = await new TaskFactory<bool>().StartNew(() =>
            {
                bool isSuccess = false;
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.DeleteTopic((string res) =>
                    {
                        isSuccess = true;
                        mreCommunities.Set();
                    },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        isSuccess = await DeleteTopic(account, communityId, topicId);
                    }
                    else
                        isSuccess = false;

                    mreCommunities.Set();
                },
                communityId, topicId);

                mreCommunities.WaitOne(20000);

                return isSuccess;
            });

            return result;
        }

        /// <summary>
        /// Posts message to topicId in communityId through ClientApi.AddTopicMessage. It returns
        /// true on any success callback and false on a non-401 error or a timeout.
        /// </summary>
        public async static Task<bool> AddTopicMessage(Account account, string communityId, string topicId, Comment message)
        {
            bool result = await new TaskFactory<bool>().StartNew(() =>
            {
                bool isSuccess = false;
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.AddTopicMessage((string res) =>
                {
                    isSuccess = true;
                    mreCommunities.Set();
                },
                async (Exception err) => 
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        isSuccess = await AddTopicMessage(account, communityId, topicId, message);

                    }
                    else
                        isSuccess = false;

                    mreCommunities.Set();
                },
                communityId, topicId, message);

                mreCommunities.WaitOne(20000);

                return isSuccess;
            });

            return result;
        }

        /// <summary>
        /// Removes messageId from topicId in communityId through ClientApi.DeleteTopicMessage. Any
        /// success callback yields true.
        /// </summary>
        public async static Task<bool> DeleteTopicMessage(Account account, string communityId, string topicId, string messageId)
        {
            bool result = await new TaskFactory<bool>().StartNew(() =>
            {
                bool isSuccess = false;
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.DeleteTopicMessage((string res) =>
                {
                    isSuccess = true;
                    mreCommunities.Set();
                },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        isSuccess = await DeleteTopicMessage(account, communityId, topicId, messageId);
                    }
                    else
                        isSuccess = false;

                    mreCommunities.Set();
                },
                communityId, topicId, messageId);

                mreCommunities.WaitOne(20000);

                return isSuccess;
            });

            return result;
        }
        #endregion

        #region Subcommunity
        /// <summary>
        /// Creates a subcommunity named name under communityId through
        /// ClientApi.CreateSubcommunity. It returns true when the success callback fires within 20
        /// seconds.
        /// </summary>
        public async static Task<bool> CreateSubcommunity(Account account, string communityId, string name)
        {
            bool result = await new TaskFactory<bool>().StartNew(() =>
            {
                bool isSuccess = false;
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.CreateSubcommunity((string res) =>
                {
                    isSuccess = true;
                    mreCommunities.Set();
                },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        isSuccess = await CreateSubcommunity(account, communityId, name);
                    }
                    else
                        isSuccess = false;

                    mreCommunities.Set();
                },
                communityId, name);

                mreCommunities.WaitOne(20000);

                return isSuccess;
            });

            return result;
        }

        /// <summary>
        /// Fetches the subcommunity list of communityId from ClientApi.GetSubcommunities. The list
        /// is returned exactly as the client supplies it.
        /// </summary>
        public async static Task<List<SubCommunity>> GetSubcommunities(Account account, string communityId)
        {
            // Starts as null, so a timeout or a non-401 error returns null rather than an empty
            // list, unlike GetAdminRoles. Callers need a null check before enumerating.
            List<SubCommunity> returnValue = null;
            List<SubCommunity> result = await new TaskFactory<List<SubCommunity>>().StartNew(() =>
            {
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.GetSubcommunities((List<SubCommunity> subcommunities) =>
                {
                    returnValue = subcommunities;
                    mreCommunities.Set();
                },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        // The repeated call may itself return null, and that null becomes this
                        // call's result.
                        returnValue = await GetSubcommunities(account, communityId);
                    }
                    else
                        returnValue = null;

                    mreCommunities.Set();
                },
                communityId);

                mreCommunities.WaitOne(20000);

                return returnValue;
            });

            return result;
        }

        /// <summary>
        /// Renames subcommunityId in communityId to newName through ClientApi.UpdateSubcommunity.
        /// Any success callback yields true.
        /// </summary>
        public async static Task<bool> UpdateSubcommunity(Account account, string communityId, string subcommunityId, string newName)
        {
            bool result = await new TaskFactory<bool>().StartNew(() =>
            {
                bool isSuccess = false;
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.UpdateSubcommunity((string res) =>
                {
                    isSuccess = true;
                    mreCommunities.Set();
                },
                async (Exception err) => 
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        isSuccess = await UpdateSubcommunity(account, communityId, subcommunityId, newName);
                    }
                    else
                        isSuccess = false;

                    mreCommunities.Set();
                },
                communityId, subcommunityId, newName);

                mreCommunities.WaitOne(20000);

                return isSuccess;
            });

            return result;
        }

        /// <summary>
        /// Passes the users list to ClientApi.AddUsersToSubcommunity for subcommunityId in
        /// communityId. Success is reported for the whole list at once; the callback carries no
        /// per-user result here.
        /// </summary>
        public async static Task<bool> AddUsersToSubcommunity(Account account, string communityId, string subcommunityId, List<PageInfo> users)
        {
            bool result = await new TaskFactory<bool>().StartNew(() =>
            {
                bool isSuccess = false;
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.AddUsersToSubcommunity((string res) =>
                {
                    isSuccess = true;
                    mreCommunities.Set();
                },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        isSuccess = await AddUsersToSubcommunity(account, communityId, subcommunityId, users);
                    }
                    else
                        isSuccess = false;

                    mreCommunities.Set();
                },
                communityId, subcommunityId, users);

                mreCommunities.WaitOne(20000);

                return isSuccess;
            });

            return result;
        }

        /// <summary>
        /// Passes the users list to ClientApi.RemoveUsersFromSubcommunity. It yields true on any
        /// success callback and false on a non-401 error or a timeout.
        /// </summary>
        public async static Task<bool> RemoveUsersFromSubcommunity(Account account, string communityId, string subcommunityId, List<PageInfo> users)
        {
            bool result = await new TaskFactory<bool>().StartNew(() =>
            {
                bool isSuccess = false;
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.RemoveUsersFromSubcommunity((string res) =>
                {
                    isSuccess = true;
                    mreCommunities.Set();
                },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        isSuccess = await RemoveUsersFromSubcommunity(account, communityId, subcommunityId, users);
                    }
                    else
                        isSuccess = false;

                    mreCommunities.Set();
                },
                communityId, subcommunityId, users);

                mreCommunities.WaitOne(20000);

                return isSuccess;
            });

            return result;
        }
        #endregion
        #region AdminRoles
        /// <summary>
        /// Creates a role named roleName in communityId through ClientApi.CreateAdminRole. It
        /// returns true once the success callback runs within 20 seconds.
        /// </summary>
        public async static Task<bool> CreateAdminRole(Account account, string communityId, string roleName)
        {
            bool result = await new TaskFactory<bool>().StartNew(() =>
            {
                bool isSuccess = false;
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                // The bool the client passes in is not read; even a callback with false sets
                // isSuccess to true.
                conn.CreateAdminRole((bool res) =>
                {
                    isSuccess = true;
                    mreCommunities.Set();
                },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        isSuccess = await CreateAdminRole(account, communityId, roleName);
                    }

                    mreCommunities.Set();
                },
                communityId, roleName);

                mreCommunities.WaitOne(20000);

                return isSuccess;
            });

            return result;
        }

        /// <summary>
        /// Fetches the admin roles of communityId from ClientApi.GetAdminRoles and returns the list
        /// the client supplies.
        /// </summary>
        public async static Task<List<AdminCommunityRole>> GetAdminRoles(Account account, string communityId)
        {
            // Starts as an empty list, so a timeout or a non-401 error returns no roles rather
            // than null, unlike GetSubcommunities.
            List<AdminCommunityRole> roles = new List<AdminCommunityRole>();
            List<AdminCommunityRole> result = await new TaskFactory<List<AdminCommunityRole>>().StartNew(() =>
            {
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.GetAdminRoles((List<AdminCommunityRole> r) =>
                {
                    roles = r;
                    mreCommunities.Set();
                },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        roles = await GetAdminRoles(account, communityId);
                    }

                    mreCommunities.Set();
                },
                communityId);

                mreCommunities.WaitOne(20000);

                return roles;
            });

            return result;
        }

        /// <summary>
        /// Fetches the calling account's role in communityId from ClientApi.GetMyAdminRole.
        /// </summary>
        public async static Task<AdminCommunityRole> GetMyAdminRole(Account account, string communityId)
        {
            // Starts as a newly constructed role, so a timeout or a non-401 error returns this
            // default object rather than null. Callers cannot detect failure by a null check.
            AdminCommunityRole role = new AdminCommunityRole();
            AdminCommunityRole result = await new TaskFactory<AdminCommunityRole>().StartNew(() =>
            {
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.GetMyAdminRole((AdminCommunityRole r) =>
                {
                    role = r;
                    mreCommunities.Set();
                },
                async (Exception err) => 
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        role = await GetMyAdminRole(account, communityId);
                    }

                    mreCommunities.Set();
                },
                communityId);

                mreCommunities.WaitOne(20000);

                return role;
            });

            return result;
        }


        /// <summary>
        /// Deletes roleId from communityId through ClientApi.DeleteAdminRole. Any success callback
        /// yields true regardless of the bool it carries.
        /// </summary>
        public async static Task<bool> DeleteAdminRole(Account account, string communityId, string roleId)
        {
            bool result = await new TaskFactory<bool>().StartNew(() =>
            {
                bool isSuccess = false;
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.DeleteAdminRole((bool res) =>
                {
                    isSuccess = true;
                    mreCommunities.Set();
                },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        isSuccess = await DeleteAdminRole(account, communityId, roleId);
                    }

                    mreCommunities.Set();
                },
                communityId, roleId);

                mreCommunities.WaitOne(20000);

                return isSuccess;
            });

            return result;
        }

        /// <summary>
        /// Sends roleId, the new roleName and the RoleCapability object to ClientApi.EditAdminRole
        /// for communityId. It returns true on any success callback within 20 seconds.
        /// </summary>
        public async static Task<bool> EditAdminRole(Account account, string communityId, string roleId, string roleName, RoleCapability roleParts)
        {
            bool result = await new TaskFactory<bool>().StartNew(() =>
            {
                bool isSuccess = false;
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.EditAdminRole((bool res) =>
                {
                    isSuccess = true;
                    mreCommunities.Set();
                },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        isSuccess = await EditAdminRole(account, communityId, roleId, roleName, roleParts);
                    }

                    mreCommunities.Set();
                },
                communityId, roleId, roleName, roleParts);

                mreCommunities.WaitOne(20000);

                return isSuccess;
            });

            return result;
        }

        /// <summary>
        /// Assigns newRoleId to userId in communityId through ClientApi.ChangeUserRole. Any success
        /// callback yields true; a 401 with a token refreshes tokens and repeats the change.
        /// </summary>
        public async static Task<bool> ChangeUserRole(Account account, string communityId, string userId, string newRoleId)
        {
            bool result = await new TaskFactory<bool>().StartNew(() =>
            {
                bool isSuccess = false;
                var mreCommunities = new ManualResetEvent(false);
                var conn = new ClientApi(account.Token);
                conn.ChangeUserRole((bool res) =>
                {
                    isSuccess = true;
                    mreCommunities.Set();
                },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        isSuccess = await ChangeUserRole(account, communityId, userId, newRoleId);
                    }

                    mreCommunities.Set();
                },
                communityId, userId, newRoleId);

                mreCommunities.WaitOne(20000);

                return isSuccess;
            });

            return result;
        }
        #endregion
        #region Monetization
        /// <summary>
        /// Sends the MonetaryPolicy for groupId to ClientApi.EditMonetaryPolicy. It returns true on
        /// any success callback, false on a non-401 error or a timeout, and the repeated call's
        /// result after a 401.
        /// </summary>
        public async static Task<bool> EditMonetaryPolicy(Account account, string groupId, MonetaryPolicy monetaryPolicy)
        {
            // The lock object and the event live outside the task so the success callback and the
            // task body use the same pair.
            object obj = new Object();
            bool success = false;
            var mre = new ManualResetEvent(false);
            var res = await new TaskFactory<bool>().StartNew(() =>
            {
                new ClientApi(account.Token).EditMonetaryPolicy((bool result) =>
                {
                    lock (obj)
                    {
                        success = true;
                        mre.Set();
                    }
                },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        success = await EditMonetaryPolicy(account, groupId, monetaryPolicy);
                    }
                    mre.Set();
                }, groupId, monetaryPolicy);

                mre.WaitOne(20000);
                return success;
            });

            return res;
        }
        /// <summary>
        /// Sets the shouldView flag for groupId through ClientApi.SetShouldViewAds. The bool passed
        /// to the success callback is ignored, and any success callback counts as true.
        /// </summary>
        public async static Task<bool> SetShouldViewAds(Account account, string groupId, bool shouldView)
        {
            object obj = new Object();
            bool success = false;
            var mre = new ManualResetEvent(false);
            var res = await new TaskFactory<bool>().StartNew(() =>
            {
                new ClientApi(account.Token).SetShouldViewAds((bool result) =>
                {
                    lock (obj)
                    {
                        success = true;
                        mre.Set();
                    }
                },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        success = await SetShouldViewAds(account, groupId, shouldView);
                    }
                    mre.Set();
                }, groupId, shouldView);

                mre.WaitOne(20000);
                return success;
            });

            return res;
        }
        /// <summary>
        /// Calls ClientApi.ManageAdvCoins with only groupId. It returns true when the success
        /// callback fires within 20 seconds, with the same 401 refresh-and-repeat as the other
        /// monetization calls.
        /// </summary>
        public async static Task<bool> ManageAdvCoins(Account account, string groupId)
        {
            object obj = new Object();
            bool success = false;
            var mre = new ManualResetEvent(false);
            var res = await new TaskFactory<bool>().StartNew(() =>
            {
                new ClientApi(account.Token).ManageAdvCoins((bool result) =>
                {
                    lock (obj)
                    {
                        success = true;
                        mre.Set();
                    }
                },
                async (Exception err) =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        SocialNetworkData.GetPage.RefreshTokens(account);
                        success = await ManageAdvCoins(account, groupId);
                    }
                    mre.Set();
                }, groupId);

                mre.WaitOne(20000);
                return success;
            });

            return res;
        }
        #endregion
    }
}
