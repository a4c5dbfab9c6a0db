/*
 * Marks notifications as read for each linked account, choosing the route by the account's
 * NetworkType. RALLENIX accounts go through ClientApi on a background task with a 401 token
 * refresh and retry, while VKontakte accounts go through VKRepository and block the calling
 * thread. Both wait at most 20 seconds for a callback before returning.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.DTO.Interfaces;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.DTO.Mongo;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.Core.Repository;

namespace RALLENIX.Core.Sender
{
    public class PostNotification
    {
        public static async Task<bool> ReadNotifications(List<Account> accounts)
        {
            // Accounts are processed one after another and individual results are ignored.
            // Facebook and unrecognised types are skipped, and the method returns true once the
            // loop ends.
            foreach (var account in accounts)
            {
                switch (account.NetworkType)
                {
                    case "RALLENIX":
                        await ReadNotificationsRALLENIX(account);
                        break;
                    case "VKontakte":
                        await ReadNotificationsVK(account);
                        break;
                    case "Facebook":
                        break;
                }
            }
            return true;
        }
        public static async Task<bool> ReadNotificationsRALLENIX(Account account)
        {
            var mre = new ManualResetEvent(false);
            var tf = new TaskFactory();
            var success = false;
            var read = await tf.StartNew(() =>
            {
                new ClientApi(account.Token).ReadAllNotifications(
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
                        success = await ReadNotificationsRALLENIX(account);
                    }
                    mre.Set();
                });
                if (mre.WaitOne(20000)) mre.Dispose();
                return success;
            });

            return read;
        }
        public static async Task<bool> ReadNotificationsVK(Account vkAccount)
        {
            // Contains no await, so the whole method runs synchronously on the caller's thread and
            // hands back an already completed task.
            var mre = new ManualResetEvent(false);
            Object lockObject = new Object();
            // The result stays -1 when the error callback fires, reading the response throws, or
            // nothing arrives in time, so any of these yields false.
            int result = -1;
            new VKRepository(vkAccount.SourceNetworkId, vkAccount.Token).NotificationsMarkAsViewed(
                Result =>
                {
                    try
                    {
                        lock(lockObject)
                        {
                            result = Result.response;
                            mre.Set();
                        }
                    }
                    catch (Exception)
                    {
                        mre.Set();
                    }
                },
                errorCallback =>
                {
                    mre.Set();
                });
            if (mre.WaitOne(20000)) mre.Dispose();
            return result == 0 || result == 1;
        }
    }
}
