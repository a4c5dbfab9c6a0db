using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
    public static class GetCountries
    {
        public static async Task<List<GeneralCountry>> GetCountriesList(Account account)
        {
            var mre = new ManualResetEvent(false);
            var retrying = false;
            var cList = new List<GeneralCountry>();
            return await new TaskFactory().StartNew(() =>
                {
                    new ClientApi(account.Token).GetCountryList(cL =>
                    {
                        if (cL != null)
                        {
                            cList = cL;
                        }
                        mre.Set(); //this is needed to tell the waiting thread to stop waiting
                    },
                        async err =>
                        {
                            if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                            {
                                retrying = true;
                                GetPage.RefreshTokens(account);
                                cList = await GetCountriesList(account);
                            }
                            mre.Set(); //this is needed to tell the waiting thread to stop waiting
                        });
                    mre.WaitOne(7000); //wait for the response
                    if (retrying) mre.WaitOne(); //the retry has its own timeout
                    return cList;
                });
        }
    }
}
