/*
 * Looks up a user's account identifier for password recovery through ClientApi, turning its
 * callback request into an awaitable string by blocking a background task on a reset event until a
 * callback signals or the wait times out.
 */
using System;
using System.Threading.Tasks;
using RALLENIX.DTO.Interfaces;

using RALLENIX.Core.Client;
using System.Text.RegularExpressions;
using System.Threading;

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
    public static class GetUserRALLENIXAccount
    {
        public async static Task<string> GetRALLENIXUserAccount(string myPhone, string myEmail, string myName)
        {
            var taskFactory = new TaskFactory();
            // Either callback sets this, releasing the WaitOne below.
            ManualResetEvent mreUserSearch = new ManualResetEvent(false);
            var result = String.Empty;
            var requestFailed = false;
            var resultString = await taskFactory.StartNew<string>(() =>
                {
                    var clientApi = new ClientApi(null);
                    clientApi.GetUserRallenixAccountForRecoveryPassword(
                        responce =>
                            {
                                // A null or empty response leaves result empty.
                                if (!String.IsNullOrEmpty(responce))
                                {
                                    result = responce;
                                }
                                mreUserSearch.Set();
                            }, error =>
                                {
                                    requestFailed = true;
                                    mreUserSearch.Set();
                                },myPhone,myEmail,myName);
                    // Waits at most 20000 ms; on timeout nothing is set, so an empty string is
                    // returned without throwing.
                    mreUserSearch.WaitOne(20000);
                    if (requestFailed)
                    {
                        throw new InvalidOperationException("The account lookup request failed.");
                    }
                    // Keeps the first run of digits and lowercase a–f; "x=3fa9z" gives "3fa9".
                    Regex rg = new Regex(@"[\dabcdef]+");
                    result = rg.Match(result).Value;
                    
                    return result;
                });
            return resultString;
        }
        public async static void ChangePassword(string RallenixId, string NewPassword)
        {
            var taskFactory = new TaskFactory();
            ClientApi clAPI = new ClientApi(null);
            taskFactory.StartNew(() =>
            {
            });
        }
    }
}
