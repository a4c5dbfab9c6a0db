/*
 * Adds a page to, or removes a user from, the account's blacklist through ClientApi and reports
 * success as a Task<bool>. Each call runs the request on a background task that waits up to 20
 * seconds. On a 401 error the tokens are refreshed, the same method is awaited again, and its
 * outcome becomes the answer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core.Sender
{
    public static class PostBlacklist
    {
        public static async Task<bool> AddToBlacklist(Account account, PageInfo pageInfo)
        {
            var mre = new ManualResetEvent(false);
            var tf = new TaskFactory();
            var success = false;
            var added = await tf.StartNew(() =>
            {
                new ClientApi(account.Token).AddToBlacklist(
                result =>
                {
                    success = true;
                    mre.Set();
                },
                async err =>
                {
                    // A 409 conflict is reported as false.
                    if (err.Message.Contains("409"))
                    {
                        success = false;
                    }
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        // Because the error handler is an async lambda, mre.Set below runs only
                        // after the retry finishes, so the outer wait also covers the retry within
                        // its 20 seconds.
                        success = await AddToBlacklist(account, pageInfo);
                    }
                    mre.Set();
                },
                pageInfo);
                // The event is disposed only after it was signalled; on a timeout it is left open
                // so a late callback can still call Set.
                if (mre.WaitOne(20000))
                {
                    mre.Dispose();
                }
                return success;
            });

            return added;
        }

        public static async Task<bool> RemoveFromBlacklist(Account account, string userId)
        {
            var mre = new ManualResetEvent(false);
            var tf = new TaskFactory();
            var success = false;
            var removed = await tf.StartNew(() =>
            {
                new ClientApi(account.Token).RemoveFromBlacklist(
                result =>
                {
                    success = true;
                    mre.Set();
                },
                async err =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        success = await RemoveFromBlacklist(account, userId);
                    }
                    mre.Set();
                },
                userId);
                if (mre.WaitOne(20000))
                {
                    mre.Dispose();
                }
                return success;
            });

            return removed;
        }
    }
}
