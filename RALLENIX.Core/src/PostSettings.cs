/*
 * Pushes account settings and notification device settings to the server through ClientApi, each
 * on a background task that waits up to 20 seconds for a callback. An error whose message contains
 * 401 triggers a token refresh for the account and a fresh call of the same method. Both methods
 * are async void, so callers cannot await them or learn whether the update succeeded.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core
{
    public static class PostSettings
    {
        public static async void UpdateSettings(Account account, Setting newSettings)
        {
            var tf = new TaskFactory();
            var mre = new ManualResetEvent(false);
            await tf.StartNew(() =>
            {
                new ClientApi(account.Token).UpdateSettings(
                    success =>
                    {
                        mre.Set();
                    },
                    err =>
                    {
                        // The retry only runs while the account still has a token. The recursive
                        // call is started but not awaited, and the event is set either way.
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            UpdateSettings(account, newSettings);
                        }
                        mre.Set();
                    },
                    newSettings);
                // Blocks the pool thread until a callback signals or 20 seconds pass.
                mre.WaitOne(20000);
            });
        }

        public static async void UpdateNotificationSettings(RALLENIX.DTO.Mongo.Account account, string deviceId, string registrationId = null)
        {
            var tf = new TaskFactory();
            var mre = new ManualResetEvent(false);
            await tf.StartNew(() =>
            {
                new ClientApi(account.Token).UpdateNotificationSettings(
                    success =>
                    {
                        mre.Set();
                    },
                    err =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            UpdateNotificationSettings(account, deviceId, registrationId);
                        }
                        mre.Set();
                    },
                    deviceId, registrationId);
                mre.WaitOne(20000);
            });
        }

    }
}
