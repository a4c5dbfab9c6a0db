/*
 * Fetches profile pages for linked social-network accounts and turns each into a GeneralPage.
 * GetProfilesAsync goes through the accounts in order and awaits GetProfileAsync for each one, so
 * the requests run one after another. GetProfileAsync picks a handler from the account's
 * NetworkType string: a per-network helper, or GetPage.GetGeneralPage for RALLENIX. It then stamps
 * the account id and an ownership flag on the result. The VK, Facebook, Twitter and LinkedIn
 * helpers each wrap a callback-based repository call in a task that blocks on a
 * ManualResetEventSlim until a callback fires or 20 seconds pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RALLENIX.DTO.Model.VKontakte;

using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model.Facebook;
using RALLENIX.DTO.Model.LinkedIn;
using RALLENIX.DTO.Model.Twitter;
using RALLENIX.Core.Mappers;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
    public static class GetProfile
    {

        /// <summary>
        /// Results keep the order of accounts, and an account with an unsupported network adds a
        /// null entry instead of being skipped. GetProfileAsync takes partsForRALLENIX before
        /// userId, so the call below passes them in that swapped order.
        /// </summary>
        public static async Task<List<GeneralPage>> GetProfilesAsync(List<Account> accounts, string userId = null, List<string> partsForRALLENIX = null)
        {
            var pagesToReturn = new List<GeneralPage>();
            foreach (var account in accounts)
            {
                pagesToReturn.Add(await GetProfileAsync(account, partsForRALLENIX, userId));
            }
            return pagesToReturn;
        }

        #region One account


        public static async Task<GeneralPage> GetProfileAsync(Account account, List<string> partsForRALLENIX = null, string userId = null)
        {
            // This default field list reaches only the RALLENIX branch; the other network helpers
            // never receive it.
            partsForRALLENIX = partsForRALLENIX ?? new List<string>()
            {
                "FirstName",
                "LastName",
                "AvatarUrl",
                "Status",
                "Settings",
                "Email",
                "Profile",
                "IsBanned"
            };
            
            GeneralPage pageToReturn = new GeneralPage();

            switch (account.NetworkType)
            {
                case "VKontakte":
                    pageToReturn = await GetProfileFromVK(account, userId);
                    break;
                case "Facebook":
                    pageToReturn = await GetProfileFromFb(account, userId);
                    break;
                case "Twitter":
                    pageToReturn = await GetProfileFromTw(account, userId);
                    break;
                case "RALLENIX":
                    // With no userId, the account's own page is requested.
                    var pageId = userId ?? account.SourceNetworkId;
                    pageToReturn = await GetPage.GetGeneralPage(account, pageId, partsForRALLENIX);
                    pageToReturn.NetworkType = "RALLENIX";
                    break;
                case "LinkedIn":
                    pageToReturn = await GetProfileFromLi(account, userId, true);
                    break;
                default:
                    // An unrecognised network type ends up as null, and the check below returns it
                    // before AccountId or IsMyPage would be set.
                    pageToReturn = null;
                    break;
            }
            if (pageToReturn == null)
            {
                return null;
            }
            pageToReturn.AccountId = account._id;
            // This overwrites whatever IsMyPage the mapper set. For example, an account with
            // SourceNetworkId "42" gives true for userId null or "42", and false for "7".
            pageToReturn.IsMyPage = userId == null || account.SourceNetworkId == userId;
            return pageToReturn;

        }


        private static async Task<GeneralPage> GetProfileFromVK(Account account, string userId = null)
        {
            var vkPage = new GeneralPage();
            // Either the success callback or the error callback releases this event, so the wait
            // below ends as soon as the repository answers either way.
            ManualResetEventSlim mre = new ManualResetEventSlim(false);
            return await Task.Factory.StartNew(() =>
            {
                {
                    new VKRepository(account.SourceNetworkId, account.Token).GetProfile(
                        (t) =>
                        {
                            if (t.response != null && t.response.FirstOrDefault() != null)
                            {
                                // Only the first element of the response is mapped, with false as
                                // the mapper's second argument whatever userId is.
                                vkPage = VKontakteMapper.MapToGeneralPage(t.response.First(),false);
                            }
                            mre.Set();
                        },
                        (err) => { mre.Set(); }, userId);
                    // The pool thread blocks for at most 20000 ms. On an error, an empty response
                    // or a timeout, the empty GeneralPage created above is returned rather than
                    // null, so GetProfileAsync still stamps AccountId and IsMyPage on it.
                    mre.Wait(20000);
                    return vkPage;
                }
            });
        }

        private static async Task<GeneralPage> GetProfileFromFb(Account account, string userId = null)
        {

            ManualResetEventSlim mre = new ManualResetEventSlim(false);
            GeneralPage fbPage = new GeneralPage();
            return await Task.Factory.StartNew(() =>
            {
                {
                    new FacebookRepository(account.Token).GetProfile(
                        (FbUser fbProfile) =>
                        {
                            if (fbProfile != null)
                            {
                                // The second argument is true only when no userId was given, that
                                // is, when the account's own profile is read.
                                fbPage = FacebookMapper.MapToGeneralPage(fbProfile, userId == null);
                                fbPage.AccountId = account._id;
                            }
                            mre.Set();
                        },
                        (err) => { mre.Set(); }, userId);
                    // Same 20-second limit as the VK helper; a failure leaves the blank fbPage to
                    // be returned.
                    mre.Wait(20000);
                    return fbPage;
                }
            });
        }

        private static async Task<GeneralPage> GetProfileFromTw(Account account, string userId = null)
        {
            ManualResetEventSlim mre = new ManualResetEventSlim(false);
            GeneralPage twPage = new GeneralPage();
            return await Task.Factory.StartNew(() =>
            {
                {
                    // Twitter calls need both the token and the token secret from the account.
                    new TwitterRepository(account.Token, account.TokenSecret).GetProfile(
                        (TwUsers twProfile) =>
                        {
                            if (twProfile != null)
                            {
                                // As with Facebook, the flag tells the mapper whether this is the
                                // account's own profile.
                                twPage = TwitterMapper.MapToGeneralPage(twProfile,userId == null);
                                twPage.AccountId = account._id;
                            }
                            mre.Set();
                        },
                        (err) => { mre.Set(); }, userId);
                    mre.Wait(20000);
                    return twPage;
                }
            });
        }

        private static async Task<GeneralPage> GetProfileFromLi(Account account, string userId = null ,bool isMyPage = false)
        {
            ManualResetEventSlim mre = new ManualResetEventSlim(false);
            GeneralPage liPage = new GeneralPage();
            return await Task.Factory.StartNew(() =>
            {
                {
                    // LinkedIn uses GetPersonById, with only the account token.
                    new LinkedInRepository(account.Token).GetPersonById(
                        (LiPerson liProfile) =>
                        {
                            if (liProfile != null)
                            {
                                liPage = LinkedInMapper.MapToGeneralPage(liProfile, userId == null);
                                liPage.AccountId = account._id;
                            }
                            mre.Set();
                        },
                        (err) => { mre.Set(); }, userId ?? "~");
                    mre.Wait(20000);
                    return liPage;
                }
            });
        }

        #endregion

    }
}
