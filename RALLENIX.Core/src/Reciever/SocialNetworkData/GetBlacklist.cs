/*
 * Wraps three callback-based ClientApi blacklist queries as awaitable tasks that return a page
 * list or a yes/no answer. Each method starts a task that sends the request and blocks on a
 * ManualResetEvent until the success or error callback signals it. Results and errors pass from
 * the callbacks to the waiting task through captured locals. On an error whose message contains
 * "401" while the account has a token, GetPage.RefreshTokens runs and the same method is called
 * again, and that call's result replaces the original one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
    public static class GetBlacklist
    {
        public static async Task<List<PageInfo>> GetList(Account account)
        {
            // The event starts unsignalled, so the task blocks until one of the callbacks calls
            // Set.
            var mre = new ManualResetEvent(false); var factory = new TaskFactory();
            List<PageInfo> list = new List<PageInfo>();
            // error carries a failure out of the callback so the task can rethrow it; retrying
            // tells the wait below that a nested call is in progress.
            Exception error = null; bool retrying = false;
            return await factory.StartNew(() =>
            {
                new ClientApi(account.Token).GetBlacklist(result =>
                        {
                            list = result;
                            mre.Set(); //this is needed to tell the waiting thread to stop waiting
                        },
                        async err =>
                        {
                            // Only a 401 with a non-empty token is retried; any other error, or a
                            // 401 with no token, is stored and rethrown to the caller.
                            if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                            {
                                retrying = true;
                                // The refresh runs before the recursive call, which reads
                                // account.Token again when it builds its own ClientApi.
                                GetPage.RefreshTokens(account);
                                // A failed retry is caught and stored so the waiting task can
                                // rethrow it.
                                try { list = await GetBlacklist.GetList(account); }
                                catch (Exception ex) { error = ex; }
                            }
                            else error = err;
                            mre.Set(); //this is needed to tell the waiting thread to stop waiting
                        });
                // With no signal within 20 seconds and no retry started, the method returns its
                // initial value (an empty list) without an error. Once a retry has started, it
                // waits with no limit, because the nested call has its own 20-second wait.
                if (!mre.WaitOne(20000) && retrying) mre.WaitOne(); //wait for the response
                // Throwing inside the task faults it, so the exception reaches whoever awaits
                // GetList.
                if (error != null) throw error;
                return list;
            });
        }

        /// <summary>
        /// Same request, retry and wait pattern as GetList, with userId passed as the last
        /// ClientApi argument. It returns false if no answer comes in time.
        /// </summary>
        public static async Task<bool> IsBlacklistedByUser(Account account, string userId)
        {
            var mre = new ManualResetEvent(false); var factory = new TaskFactory();
            bool isBlacklisted = false;
            Exception error = null; bool retrying = false;
            return await factory.StartNew(() =>
            {
                new ClientApi(account.Token).IsBlacklistedByUser(result =>
                        {
                            isBlacklisted = result;
                            mre.Set(); //this is needed to tell the waiting thread to stop waiting
                        },
                        async err =>
                        {
                            if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                            {
                                retrying = true;
                                GetPage.RefreshTokens(account);
                                try { isBlacklisted = await GetBlacklist.IsBlacklistedByUser(account, userId); }
                                catch (Exception ex) { error = ex; }
                            }
                            else error = err;
                            mre.Set(); //this is needed to tell the waiting thread to stop waiting
                        }, userId);
                if (!mre.WaitOne(20000) && retrying) mre.WaitOne(); //wait for the response
                if (error != null) throw error;
                return isBlacklisted;
            });
        }

        /// <summary>
        /// Mirrors IsBlacklistedByUser but calls IsUserInBlacklist. A timeout with no retry
        /// likewise yields false rather than an error.
        /// </summary>
        public static async Task<bool> IsUserInBlacklist(Account account, string userId)
        {
            var mre = new ManualResetEvent(false); var factory = new TaskFactory();
            bool isUserInBlacklist = false;
            Exception error = null; bool retrying = false;
            return await factory.StartNew(() =>
            {
                new ClientApi(account.Token).IsUserInBlacklist(result =>
                        {
                            isUserInBlacklist = result;
                            mre.Set(); //this is needed to tell the waiting thread to stop waiting
                        },
                        async err =>
                        {
                            if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                            {
                                retrying = true;
                                GetPage.RefreshTokens(account);
                                try { isUserInBlacklist = await GetBlacklist.IsUserInBlacklist(account, userId); }
                                catch (Exception ex) { error = ex; }
                            }
                            else error = err;
                            mre.Set(); //this is needed to tell the waiting thread to stop waiting
                        }, userId);
                if (!mre.WaitOne(20000) && retrying) mre.WaitOne(); //wait for the response
                if (error != null) throw error;
                return isUserInBlacklist;
            });
        }
    }
}
