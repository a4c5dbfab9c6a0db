/*
 * Sends a new status text through ClientApi and turns its callback result into a Task<bool>,
 * blocking a background thread for up to 20 seconds while it waits.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.Core.Reciever.SocialNetworkData;

namespace RALLENIX.Core
{
    public static class PostStatus
    {
        public static async Task<bool> EditRallenixStatus(RALLENIX.DTO.Mongo.Account account, string statusText)
        {
            var result = false;
            var tf = new TaskFactory();
            var mre = new ManualResetEvent(false);
            Task<bool> retry = null;
            var status = await tf.StartNew(() =>
            {
                new ClientApi(account.Token).UpdateStatus(
                    addStatusResult =>
                    {
                        if (addStatusResult)
                        {
                            result = true;
                        }
                        mre.Set();
                    },
                    err =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            // retry is assigned before the event is set, so after the wait the
                            // task returns the retry's outcome, obtained by blocking on its
                            // Result.
                            retry = EditRallenixStatus(account, statusText);
                        }
                        mre.Set();
                    },
                    statusText);
                mre.WaitOne(20000);
                // Without a retry, the answer is true only if the server reported success; a
                // timeout leaves it false.
                return retry != null ? retry.Result : result;
            });
            return status;
        }
    }
}
