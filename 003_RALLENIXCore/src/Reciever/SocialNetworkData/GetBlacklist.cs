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
            var mre = new ManualResetEvent(false); var factory = new TaskFactory();
            List<PageInfo> list = new List<PageInfo>();
            return await factory.StartNew(() =>
            {
                new ClientApi(account.Token).GetBlacklist(result =>
                        {
                            list = result;
                            mre.Set(); //this is needed to tell the waiting thread to stop waiting
                        },
                        async err =>
                        {
                            if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                            {
                                GetPage.RefreshTokens(account);
                                list = await GetBlacklist.GetList(account);
                            }
                            mre.Set(); //this is needed to tell the waiting thread to stop waiting
                        });
                mre.WaitOne(20000); //wait for the response
                return list;
            });
        }

        public static async Task<bool> IsBlacklistedByUser(Account account, string userId)
        {
            var mre = new ManualResetEvent(false); var factory = new TaskFactory();
            bool isBlacklisted = false;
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
                                GetPage.RefreshTokens(account);
                                isBlacklisted = await GetBlacklist.IsBlacklistedByUser(account, userId);
                            }
                            mre.Set(); //this is needed to tell the waiting thread to stop waiting
                        }, userId);
                mre.WaitOne(20000); //wait for the response
                return isBlacklisted;
            });
        }

        public static async Task<bool> IsUserInBlacklist(Account account, string userId)
        {
            var mre = new ManualResetEvent(false); var factory = new TaskFactory();
            bool isUserInBlacklist = false;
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
                                GetPage.RefreshTokens(account);
                                isUserInBlacklist = await GetBlacklist.IsUserInBlacklist(account, userId);
                            }
                            mre.Set(); //this is needed to tell the waiting thread to stop waiting
                        }, userId);
                mre.WaitOne(20000); //wait for the response
                return isUserInBlacklist;
            });
        }
    }
}
