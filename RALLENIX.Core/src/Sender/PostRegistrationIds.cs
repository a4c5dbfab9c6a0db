/*
 * Registers a device with the account's page or removes it, through ClientApi calls run on
 * background tasks whose callbacks signal a ManualResetEvent. On a 401 error each method refreshes
 * the credentials and, only if the refresh succeeded, repeats itself synchronously and takes that
 * retry's result. The Token-based overloads refresh through RefreshToken, which writes the new
 * access and refresh tokens back into the caller's Token object.
 */
using RALLENIX.Core.Client;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Mongo;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RALLENIX.Core.Sender
{
    public class PostRegistrationIds
    {
        /// <summary>
        /// The two AddDeviceToPage methods are told apart by the third argument: an OSType picks
        /// this one, while a string or nothing picks the deviceId overload.
        /// </summary>
        public static async Task<bool> AddDeviceToPage(Token token, string registrationId, OSType osType)
        {
            bool result = false;
            var tf = new TaskFactory();
            var mre = new ManualResetEvent(false);

            var push = await tf.StartNew(() =>
            {
                new ClientApi(token.access_token).AddDeviceToPage(
                    success =>
                    {
                        result = true;
                        mre.Set();
                    },
                    err =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(token.access_token) && RefreshToken(token))
                        {
                            // The retry blocks inside the error callback; the token passed in
                            // already holds the refreshed values.
                            result = AddDeviceToPage(token, registrationId, osType).GetAwaiter().GetResult();
                        }
                        mre.Set();
                    },
                    registrationId, osType);
                // Unlike RemoveDeviceFromPage, this wait has no timeout, so the task finishes only
                // after a callback sets the event.
                mre.WaitOne();
                return result;
            });
            mre.Dispose();
            return push;
        }

        public static async Task<bool> RemoveDeviceFromPage(Account account, string registrationId)
        {
            bool result = false;
            var tf = new TaskFactory();
            var mre = new ManualResetEvent(false);

            var push = await tf.StartNew(() =>
            {
                new ClientApi(account.Token).RemoveDeviceFromPage(
                    success =>
                    {
                        result = true;
                        mre.Set();
                    },
                    err =>
                    {
                        // GetPage.RefreshTokens must report success for the retry to run;
                        // otherwise result stays false.
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token) && GetPage.RefreshTokens(account))
                        {
                            result = RemoveDeviceFromPage(account, registrationId).GetAwaiter().GetResult();
                        }
                        mre.Set();
                    },
                    registrationId);
                mre.WaitOne(20000);
                return result;
            });

            return push;
        }

        /// <summary>
        /// Passes deviceId and an optional registrationId to the server; the result is true only
        /// when the success callback ran.
        /// </summary>
        public static async Task<bool> AddDeviceToPage(Token token, string deviceId, string registrationId = null)
        {
            bool result = false;
            var tf = new TaskFactory();
            var mre = new ManualResetEvent(false);
            var push = await tf.StartNew(() =>
            {
                new ClientApi(token.access_token).AddDeviceToPage(
                    success =>
                    {
                        result = true;
                        mre.Set();
                    },
                    err =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(token.access_token) && RefreshToken(token))
                        {
                            result = AddDeviceToPage(token, deviceId, registrationId).GetAwaiter().GetResult();
                        }
                        mre.Set();
                    },
                    deviceId, registrationId);
                // Also waits without a timeout.
                mre.WaitOne();
                return result;
            });
            return push;
        }

        /// <summary>
        /// Refreshes the token in place; returns whether it gave a new one.
        /// </summary>
        private static bool RefreshToken(Token token)
        {
            // GetPage.RefreshTokens works on an Account, so the access token travels as Token and
            // the refresh token as TokenSecret, and both are copied back afterwards.
            var account = new Account { Token = token.access_token, TokenSecret = token.refresh_token };
            if (!GetPage.RefreshTokens(account))
                return false;
            token.access_token = account.Token;
            token.refresh_token = account.TokenSecret;
            return true;
        }
    }
}
