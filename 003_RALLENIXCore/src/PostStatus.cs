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
                    async err =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            result = await EditRallenixStatus(account, statusText);
                        }
                        mre.Set();
                    },
                    statusText);
                mre.WaitOne(20000);
                return result;
            });
            return status;
        }
    }
}
