/*
 * Wraps three callback-based ClientApi calls into awaitable tasks: liking a wall message, changing
 * an opinion about a user, and fetching a user's opinions. Each method starts a TaskFactory task
 * that creates a ClientApi from the account token and issues the call. The task then blocks on a
 * ManualResetEvent until a success or error callback signals it, or until 20 seconds pass. If an
 * error message contains "401" and the token is non-empty, the error callback refreshes the
 * account's tokens through GetPage.RefreshTokens, calls the same method again recursively and
 * stores that result. The value captured by the callbacks is what the task returns.
 */
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.Core.Request;
using RALLENIX.Core.Repository;
using RALLENIX.Core.Client;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core.Sender
{
    public static class PostCharacter
    {
        public static async Task<bool> LikeToWallMessage(Account account, string wallMessageId, string characterName, string mark)
        {
            var task = new TaskFactory();
            var mre = new ManualResetEvent(false);
            // Stays false unless the success callback reports true or a retried call returns true,
            // so a timeout or a non-401 error yields false.
            bool sendMessageResult = false;

            return await task.StartNew(() =>
            {
                var cApi = new ClientApi(account.Token);

                RequestCallback<bool> responseCallback = delegate (bool success)
                {
                    sendMessageResult = success;
                    mre.Set();
                };
                ErrorCallback error = async delegate (System.Exception err)
                {
                    // The 401 check relies only on the exception message text; with an empty token
                    // no refresh or retry happens and the result stays false.
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        // The retry is awaited inside the error callback, so mre is set only after
                        // the recursive call has finished.
                        sendMessageResult = await LikeToWallMessage(account, wallMessageId, characterName, mark);
                    }
                    mre.Set();
                };

                cApi.LikeToWallMessage(responseCallback, error, wallMessageId, characterName, mark);
                // Waits at most 20 seconds; if no callback has signalled by then, whatever
                // sendMessageResult holds at that moment is returned.
                mre.WaitOne(20000);
                return sendMessageResult;
            });
        }

        public static async Task<bool> LikeToUserOpinion(Account account, string recipientPageId, string characterName, bool isLike)
        {
            var task = new TaskFactory();
            var mre = new ManualResetEvent(false);
            bool sendMessageResult = false;

            return await task.StartNew(() =>
            {
                var cApi = new ClientApi(account.Token);

                RequestCallback<bool> responseCallback = delegate (bool success)
                {
                    sendMessageResult = success;
                    mre.Set();
                };
                ErrorCallback error = async delegate (System.Exception err)
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        // Same refresh-and-retry rule as LikeToWallMessage: the outer result
                        // becomes whatever the repeated call returns.
                        sendMessageResult = await LikeToUserOpinion(account, recipientPageId, characterName, isLike);
                    }
                    mre.Set();
                };

                cApi.ChangeUserOpinion(responseCallback, error, recipientPageId, characterName, isLike);
                // A request that neither succeeds nor fails within 20 seconds returns false.
                mre.WaitOne(20000);
                return sendMessageResult;
            });
        }

        public static async Task<List<Opinion>> GetUserOpinion(Account account, string userId)
        {
            var task = new TaskFactory();

            return await task.StartNew(() =>
            {
                var mre = new ManualResetEvent(false);
                // Stays null when the request times out or fails with anything other than a
                // retried 401, so callers must handle a null list.
                List<Opinion> Opinions = null;
                var cApi = new ClientApi(account.Token);
                // GetCharacter delivers the user's opinions to the first delegate and errors to
                // the second; either path sets mre.
                cApi.GetCharacter(delegate (List<Opinion> opinions)
                {
                    Opinions = opinions;
                    mre.Set();
                }, async delegate (System.Exception err)
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        Opinions = await GetUserOpinion(account, userId);
                    }
                    mre.Set();
                }, userId);
                mre.WaitOne(20000);
                return Opinions;
            });
        }
    }
}
