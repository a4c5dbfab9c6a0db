/*
 * Loads conversation lists and message histories for RALLENIX, Twitter, VKontakte and Facebook
 * accounts and wraps them in LoadHelper<GeneralPage> results that pair page data with paging info.
 * The public async methods run their work on a TaskFactory task and choose a private per-network
 * helper from the account.NetworkType string. Each helper starts a callback-based client or
 * repository request, blocks on a ManualResetEvent until the success or error callback sets it,
 * and returns whatever the callback filled in. Paging state lives in the caller's LoadInfo.Cursor,
 * which helpers overwrite in place: "0" marks the end, otherwise it holds an offset or a next-page
 * value. On a 401 error the RALLENIX paths call GetPage.RefreshTokens and repeat the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.Facebook;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Model.Twitter;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.DTO.Mongo;
using RALLENIX.Core.Helpers;
using RALLENIX.Core.Client;
using RALLENIX.Core.Mappers;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Interfaces;

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
    /// <summary>
    /// Static entry points with no fields; each call builds its own ClientApi or repository from
    /// the Account's tokens, so calls share no state beyond the LoadInfo objects passed in.
    /// </summary>
    public static class GetDialogNew
    {
        /// <summary>
        /// For each account with a matching LoadInfo, fetches one page of dialogs and appends that
        /// page's first GeneralPage and first LoadInfo, so data[i] and infos[i] belong to the same
        /// account. Accounts with no LoadInfo, an unrecognised NetworkType or no usable result add
        /// nothing. If no helper returned a data list, the result's data stays null; if some did
        /// but none was usable, data is an empty list.
        /// </summary>
        public static async Task<LoadHelper<GeneralPage>> GetDialogs(List<Account> accounts, List<LoadInfo> infoList, string count = "12")
        {
            // The blocking waits inside the helpers run on this separate task, so the awaiting
            // caller is not held while each network responds.
            var retVal = await new TaskFactory().StartNew(() =>
            {

                var loadingHelper = new LoadHelper<GeneralPage>();
                loadingHelper.infos = new List<LoadInfo>();

                foreach (var account in accounts)
                {
                    // Skipping accounts without a LoadInfo is what keeps the First calls in the
                    // switch from throwing; if several LoadInfos share an AccountId, only the
                    // first is used.
                    if (infoList.FirstOrDefault(i => i.AccountId == account._id) == null) continue;

                    
                    LoadHelper<GeneralPage> page = null;

                    // The match is an exact, case-sensitive string compare; any other value leaves
                    // page null and the account contributes nothing.
                    switch (account.NetworkType)
                    {
                        case "RALLENIX":
                            
                            page = GetRallenixDialogs(account, infoList.First(info => info.AccountId == account._id), count);
                            break;

                        case "Twitter":
                            page = GetTwitterDialogs(account, infoList.First(info => info.AccountId == account._id), count);
                            break;

                        case "VKontakte":
                            page = GetVkontakteDialogs(account, infoList.First(info => info.AccountId == account._id), count);
                            break;

                        case "Facebook":
                            page = GetFacebookDialogs(account, infoList.First(info => info.AccountId == account._id), count);
                            break;
                    }

                    // The combined list is created as soon as any helper returns a non-null data
                    // list, even an empty one, which is how an empty list differs from null in the
                    // result.
                    if (page != null && page.data != null && loadingHelper.data == null)
                    {
                        loadingHelper.data = new List<GeneralPage>();
                    }

                    if (page != null && page.data != null && page.data.FirstOrDefault() != null && page.infos.FirstOrDefault() != null)
                    {
                        if (loadingHelper.data == null)
                        {
                            loadingHelper.data = new List<GeneralPage>();
                        }
                    }
                    
                    // Both a first page and a first info are required before adding, so data and
                    // infos always grow together and stay paired by index.
                    if (page != null && page.data != null && page.data.FirstOrDefault() != null && page.infos.FirstOrDefault() != null)
                    {
                        loadingHelper.infos.Add(page.infos.First());
                        loadingHelper.data.Add(page.data.First());
                    }
                }
                return loadingHelper;
            });
            return retVal;
        }

        #region RALLENIX

      

        /// <summary>
        /// Requests count dialogs starting at offset info.Cursor, marks each with network type,
        /// owner id and an unread flag, then advances the cursor. Unlike the other helpers it waits
        /// for a callback with no time limit.
        /// </summary>
        private static LoadHelper<GeneralPage> GetRallenixDialogs(Account account, LoadInfo info, string count)
        {
            var mre = new ManualResetEvent(false);
            var obj = new object();
            var rallenixPagesWithDialogs = new LoadHelper<GeneralPage>();
            rallenixPagesWithDialogs.infos = new List<LoadInfo>();
            new ClientApi(account.Token).GetDialogs(dialogs =>
            {
                try
                {
                    lock (obj)
                    {
                        if (dialogs != null)
                        {
                            // Data is assigned only for a non-null response, so a null response
                            // leaves data null and GetDialogs skips this account.
                            rallenixPagesWithDialogs.data = new List<GeneralPage>();
                            var page = new GeneralPage
                            {
                                Dialog = dialogs
                            };

                            if (page.Dialog != null && page.Dialog.Count != 0)
                            {
                                page.Dialog.ForEach(d =>
                                {
                                    d.NetworkType = "RALLENIX";
                                    d.SourceNetworkId = account.SourceNetworkId;
                                    // A dialog counts as unread only when its last message is
                                    // unread and was sent by a page other than the account itself;
                                    // the account's own unread messages do not set the flag.
                                    d.HasUnread = d.LastMessage != null &&
                                                  !d.LastMessage.IsRead && d.LastMessage.PageInfo.PageId != account.SourceNetworkId;
                                });
                                // An empty dialog list adds no page, but the cursor is still
                                // updated and the info still added below.
                                rallenixPagesWithDialogs.data.Add(page);
                            }

                            // Example with count "12": cursor "24" and 12 dialogs returned gives
                            // "36"; 5 returned gives "0", marking the end. info.Cursor and count
                            // must both parse as integers.
                            if (page.Dialog != null && page.Dialog.Count() < int.Parse(count))
                            {
                                info.Cursor = "0";
                            }
                            else
                            {
                                info.Cursor = (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                            }
                            rallenixPagesWithDialogs.infos.Add(info);

                        }
                        // Setting the event releases the WaitOne in the enclosing method; the
                        // catch below sets it too.
                        mre.Set();
                        return;
                    }
                }catch (Exception ex)
                {
                    // An exception while mapping leaves whatever was built so far, and the method
                    // returns that partially filled helper.
                    mre.Set();
                    return;
                }
            },
            err =>
            {
                // On a 401 with a non-empty token, tokens are refreshed and the whole request is
                // repeated synchronously inside this callback; the retry's result replaces the
                // outer one before the outer wait is released.
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                {
                    GetPage.RefreshTokens(account);
                    rallenixPagesWithDialogs = GetRallenixDialogs(account, info, count);
                }
                mre.Set();
                return;
            }, count,info.Cursor);
            // No timeout here, unlike the other helpers which give up after 20 seconds.
            mre.WaitOne();
            return rallenixPagesWithDialogs;
        }

        #endregion

        #region Facebook
        
        /// <summary>
        /// Fetches the account's Facebook dialogs in one request (count is not passed on), maps
        /// them into a single GeneralPage and sets the cursor to "0", so no further dialog pages
        /// are requested. On error or timeout the helper returns with null data and no infos.
        /// </summary>
        private static LoadHelper<GeneralPage> GetFacebookDialogs(Account account, LoadInfo info, string count)
        {
            var mre = new ManualResetEvent(false);
            object obj = new object();
            var fbPagesWithDialogs = new LoadHelper<GeneralPage>();
            fbPagesWithDialogs.infos = new List<LoadInfo>();
            new FacebookRepository(account.Token).GetDialogsWeb(fbDials =>
            {
                try
                {
                    lock (obj)
                    {
                        if (fbDials != null)
                        {
                            fbPagesWithDialogs.data = new List<GeneralPage>();
                            fbPagesWithDialogs.data.Add(FacebookMapper.MapDialogsToGeneralPage(fbDials));

                            info.Cursor = "0";
                            fbPagesWithDialogs.infos.Add(info);

                        }
                        
                        mre.Set();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    mre.Set();
                    return;
                }
                
            },
            errorCallback =>
            {
                mre.Set();
                return;
            });
            // The boolean from WaitOne is ignored; after 20 seconds the helper is returned as it
            // stands, with null data if no callback has run.
            mre.WaitOne(20000);
            return fbPagesWithDialogs;
        }

        #endregion

        #region Twitter
        
        /// <summary>
        /// Fetches direct messages with a limit argument of 200, ignoring count and the incoming
        /// cursor, and maps them into dialogs for the account's SourceNetworkId; the cursor is
        /// always reset to "0".
        /// </summary>
        private static LoadHelper<GeneralPage> GetTwitterDialogs(Account account, LoadInfo info, string count)
        {
            var mre = new ManualResetEvent(false);
            var obj = new object();
            var twPagesWithDialogs = new LoadHelper<GeneralPage>();
            twPagesWithDialogs.infos = new List<LoadInfo>();
            new TwitterRepository(account.Token, account.TokenSecret).GetAllDirectMessages(twDials =>
            {
                try
                {
                    lock (obj)
                    {
                        // An empty list is handled like a null one: data stays null and no info is
                        // added, so GetDialogs skips the account.
                        if (twDials != null && twDials.Count != 0)
                        {
                            twPagesWithDialogs.data = new List<GeneralPage>();
                            twPagesWithDialogs.data.Add(TwitterMapper.MapDialogsToGeneralPage(twDials, account.SourceNetworkId));

                            info.Cursor = "0";
                            twPagesWithDialogs.infos.Add(info);

                        }
                        
                        mre.Set();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    mre.Set();
                    return;
                }
            },
            errorCallback =>
            {
                mre.Set();
                return;
            }, 200);
            mre.WaitOne(20000);
            return twPagesWithDialogs;
        }

        #endregion

        #region Vkontakte
        
        /// <summary>
        /// Requests count dialogs at offset info.Cursor for the account's own id, maps the response
        /// and advances the cursor against the total reported by VKontakte.
        /// </summary>
        private static LoadHelper<GeneralPage> GetVkontakteDialogs(Account account, LoadInfo info, string count)
        {
            var mre = new ManualResetEvent(false);
            var obj = new object();
            var vkPagesWithDialogs = new LoadHelper<GeneralPage>();
            vkPagesWithDialogs.infos = new List<LoadInfo>();
            new VKRepository(account.SourceNetworkId, account.Token).GetDialogsWithLoad(vkDials =>
            {
                try
                {
                    lock (obj)
                    {
                        if (vkDials != null)
                        {
                            vkPagesWithDialogs.data = new List<GeneralPage>();
                            vkPagesWithDialogs.data.Add(VKontakteMapper.MapDialogsToGeneralPage(vkDials.response, account.SourceNetworkId));

                            // Example with count "12" and response.count 30: cursor "24" gives 30
                            // <= 36, so "0"; cursor "12" gives 30 > 24, so the cursor becomes
                            // "24".
                            if ((vkDials.response.count) <= int.Parse(info.Cursor) + int.Parse(count))
                            {
                                info.Cursor = "0";
                            }
                            else
                            {
                                info.Cursor = (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                            }
                            vkPagesWithDialogs.infos.Add(info);

                        }
                        mre.Set();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    mre.Set();
                    return;
                }
            },
            err =>
            {
                mre.Set();
                return; 
            }, account.SourceNetworkId, count, info.Cursor);
            mre.WaitOne(20000);
            return vkPagesWithDialogs;
        }

        #endregion


        /// <summary>
        /// Asks ClientApi for the id of the dialog between the account's SourceNetworkId and
        /// opponentId. Returns null when the service returns no id, on other errors, or after 20
        /// seconds.
        /// </summary>
        public static async Task<string> GetRallenixDialogId(Account account, string opponentId)
        {
            var retVal = await new TaskFactory().StartNew(() =>
            {
                string result = null;
                // The error callback only sets retry; the repeat happens after the wait, outside
                // the callback, unlike the RALLENIX list helpers.
                bool retry = false;
                var mreUserSearch = new ManualResetEvent(false);
                object obj = new object();
                new ClientApi(account.Token).GetDialogId(dialogId =>
                {
                    lock (obj)
                    {
                        if (dialogId != null)
                        {
                            result = dialogId;
                            mreUserSearch.Set();
                            return;
                        }
                        else mreUserSearch.Set();
                    }

                },
                 err =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        retry = true;
                    }
                    mreUserSearch.Set();
                }, account.SourceNetworkId, opponentId);
                mreUserSearch.WaitOne(20000);
                // A 401 leads to another full attempt through .Result with the refreshed tokens;
                // it is skipped if an id already arrived.
                if (retry && result == null)
                    result = GetRallenixDialogId(account, opponentId).Result;
                return result;
            });
            return retVal;
        }

        /// <summary>
        /// Loads one page of messages for dialogId from the account's network and returns at most
        /// one page and one info. Afterwards each message in the first full dialog gets IsMyMessage
        /// set when its sender's PageInfo.PageId equals the account's SourceNetworkId. isChat
        /// affects only VKontakte.
        /// </summary>
        public static async Task<LoadHelper<GeneralPage>> GetMessages(Account account, LoadInfo info, string dialogId, string count, bool isChat = false)
        {
            var retVal = await new TaskFactory().StartNew(() =>
            {
                var mergedDialogs = new LoadHelper<GeneralPage>();
                mergedDialogs.infos = new List<LoadInfo>();
                LoadHelper<GeneralPage> loadedDialogs = null;
                switch (account.NetworkType)
                {
                    case "RALLENIX":
                        loadedDialogs = GetRallenixMessages(account, info, dialogId, count);
                       
                        break;

                    case "Twitter":
                        loadedDialogs = GetTwitterMessages(account, info, dialogId, count);

                        break;

                    case "VKontakte":
                        loadedDialogs = GetVkontakteMessages(account, info, dialogId, count, isChat);

                        break;

                    case "Facebook":
                        // A cursor of "0" routes to the first-page request; any other value is
                        // passed on as the next-page value produced by an earlier Facebook call.
                        if (info.Cursor == "0")
                        {
                            loadedDialogs = GetFacebookMessages(account, info, dialogId, count);
                        }
                        else
                        {
                            loadedDialogs = GetExtraFacebookMessages(account, info, dialogId, count);
                        }
                        break;

                }

                if (loadedDialogs != null && loadedDialogs.data != null && mergedDialogs.data == null)
                {
                    mergedDialogs.data = new List<GeneralPage>();
                }

                // As in GetDialogs, both a page and an info must be present before either is
                // copied, keeping the two lists paired.
                if (loadedDialogs != null && loadedDialogs.data != null && loadedDialogs.data.FirstOrDefault() != null && loadedDialogs.infos.FirstOrDefault() != null)
                {
                    mergedDialogs.infos.Add(loadedDialogs.infos.First());

                    mergedDialogs.data.Add(loadedDialogs.data.First());
                }


                // Only FullDialogs[0] is marked; pages with no full dialogs are left untouched.
                if (mergedDialogs.data != null && mergedDialogs.data.Count > 0 && mergedDialogs.data[0].FullDialogs.Any())
                {
                    mergedDialogs.data[0].FullDialogs[0].DialogMessageList.ForEach(m => m.IsMyMessage = m.PageInfo.PageId == account.SourceNetworkId);
                }

                return mergedDialogs;
            });
            return retVal;
        }


        #region RALLENIX

        /// <summary>
        /// Requests count messages of dialogId starting at offset info.Cursor and applies the same
        /// short-page paging rule as the dialog list.
        /// </summary>
        private static LoadHelper<GeneralPage> GetRallenixMessages(Account account, LoadInfo info, string dialogId, string count)
        {
            var mre = new ManualResetEvent(false);
            var obj = new object();
            // infos is seeded with the incoming info, so a null response still returns an entry
            // for GetMessages to pair with the empty page built in the callback.
            var rallenixPagesWithDialogs = new LoadHelper<GeneralPage>() { infos = new List<LoadInfo>() { info } };
            new ClientApi(account.Token).GetMessages(messages =>
            {
                try
                {
                    lock (obj)
                    {
                        // Once the callback runs, data always holds one page; for a null response
                        // that page has an empty FullDialogs list rather than a null result.
                        rallenixPagesWithDialogs.data = new List<GeneralPage>();
                        var page = new GeneralPage
                        {
                            FullDialogs = new List<GeneralDialog>()
                        };
                        if (messages != null)
                        {
                            var message = messages;

                            message.DialogMessageList.ForEach(d =>
                            {
                                d.NetworkType = "RALLENIX";
                                // Every message is stamped with this network name and the
                                // account's SourceNetworkId as its PageId.
                                d.PageId = account.SourceNetworkId;
                            });

                            page.FullDialogs.Add(message);

                            // Example with count "20": cursor "0" and 20 messages gives "20"; 7
                            // messages gives "0".
                            if (message.DialogMessageList.Count() < int.Parse(count))
                            {
                                info.Cursor = "0";
                            }
                            else
                            {
                                info.Cursor = (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                            }
                            // Clearing first keeps exactly one entry, since the seeded entry is
                            // the same info object just updated in place.
                            rallenixPagesWithDialogs.infos.Clear();
                            rallenixPagesWithDialogs.infos.Add(info);
                        }
                        rallenixPagesWithDialogs.data.Add(page);
                        mre.Set();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    mre.Set();
                    return;
                }
            },
            err =>
            {
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                {
                    GetPage.RefreshTokens(account);
                    // Same 401 handling as GetRallenixDialogs: refresh tokens, rerun synchronously
                    // inside the callback and return the rerun's helper.
                    rallenixPagesWithDialogs = GetRallenixMessages(account, info, dialogId, count);
                }
                mre.Set();
                return;
            }, dialogId, count, info.Cursor);
            mre.WaitOne(20000);
            return rallenixPagesWithDialogs;
        }

        #endregion

        #region Twitter

        /// <summary>
        /// Fetches up to 200 direct messages and lets TwitterMapper.MapMessagesToGeneralPage map
        /// them for dialogId; count and the incoming cursor are ignored and the cursor is reset to
        /// "0". An empty response gives an empty data list with no info, so GetMessages adds
        /// nothing.
        /// </summary>
        private static LoadHelper<GeneralPage> GetTwitterMessages(Account account, LoadInfo info, string dialogId, string count)
        {
            var mre = new ManualResetEvent(false);
            var obj = new object();
            var twPagesWithDialogs = new LoadHelper<GeneralPage>();
            twPagesWithDialogs.infos = new List<LoadInfo>();
            new TwitterRepository(account.Token, account.TokenSecret).GetAllDirectMessages(twDials =>
            {
                try
                {
                    lock (obj)
                    {
                        twPagesWithDialogs.data = new List<GeneralPage>();
                        if (twDials != null && twDials.Count != 0)
                        {
                            twPagesWithDialogs.data.Add(TwitterMapper.MapMessagesToGeneralPage(twDials, dialogId));

                            info.Cursor = "0";
                            twPagesWithDialogs.infos.Add(info);

                        }
                        mre.Set();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    mre.Set();
                    return;
                }
            },
            errorCallback =>
            {
                mre.Set();
                return;
            }, 200);
            mre.WaitOne(20000);
            return twPagesWithDialogs;
        }

        #endregion

        #region Facebook

        /// <summary>
        /// Loads the first page of Facebook messages for dialogId; paging continues through
        /// GetExtraFacebookMessages with the next value stored in the cursor.
        /// </summary>
        private static LoadHelper<GeneralPage> GetFacebookMessages(Account fbAccount, LoadInfo info, string dialogId, string count)
        {

            var mre = new ManualResetEvent(false);
            var fbPagesWithDialogs = new LoadHelper<GeneralPage>();
            fbPagesWithDialogs.infos = new List<LoadInfo>();
            new FacebookRepository(fbAccount.Token).GetMessagesInDialogsLoad(fbDials =>
            {
                // Data is set only when the response has comments; otherwise data stays null and
                // no info is returned.
                if (fbDials != null && fbDials.comments != null)
                {
                    fbPagesWithDialogs.data = new List<GeneralPage>();

                    fbPagesWithDialogs.data.Add(FacebookMapper.MapMessagesToGeneralPage(fbDials, fbAccount.SourceNetworkId));

                    // Example with count "25": 25 comments and a paging block give a cursor equal
                    // to paging.next; 10 comments, or no paging block, give "0".
                    info.Cursor = fbDials.comments.paging == null ? "0" : fbDials.comments.data.Count == Convert.ToInt32(count) ? fbDials.comments.paging.next : "0";
                    fbPagesWithDialogs.infos.Add(info);

                }
                mre.Set();
                return;
            },
            errorCallback =>
            {
                mre.Set();
                return;
            }, dialogId, count, info.Cursor);
            mre.WaitOne(20000);
            return fbPagesWithDialogs;
        }

        /// <summary>
        /// Loads a further page using info.Cursor as the next-page value; count is only compared
        /// with the number of messages returned.
        /// </summary>
        public static LoadHelper<GeneralPage> GetExtraFacebookMessages(Account fbAccount, LoadInfo info, string dialogId, string count)
        {
            var mre = new ManualResetEvent(false);
            var fbPagesWithDialogs = new LoadHelper<GeneralPage>();
            fbPagesWithDialogs.infos = new List<LoadInfo>();
            new FacebookRepository(fbAccount.Token).GetExtraMessagesInFacebookDialog(fbDials =>
            {
                // When the response is null or empty, the cursor becomes "0" and the info is still
                // added, but data stays null, so GetMessages returns neither.
                if (fbDials != null && fbDials.data.Count != 0)
                {
                    fbPagesWithDialogs.data = new List<GeneralPage>();

                    fbPagesWithDialogs.data.Add(FacebookMapper.MapExtraMessagesToGeneralPage(fbDials.data));

                    // Same rule as the first page: a full page of count messages with paging keeps
                    // paging.next as the cursor, otherwise "0".
                    info.Cursor = fbDials.paging == null ? "0" : fbDials.data.Count == Convert.ToInt32(count) ? fbDials.paging.next : "0";
                    fbPagesWithDialogs.infos.Add(info);

                }
                else
                {
                    info.Cursor = "0";
                    fbPagesWithDialogs.infos.Add(info);
                }
                mre.Set();
                return;

            },
            errorCallback =>
            {
                mre.Set();
                return;
            }, info.Cursor);
            mre.WaitOne(20000);
            return fbPagesWithDialogs;
        }
        #endregion

        #region Vkontakte

        /// <summary>
        /// Loads message history for a VKontakte conversation, applies offset paging and fills in
        /// missing sender and action-user details by looking up pages through
        /// GetPage.GetUserListPage.
        /// </summary>
        private static LoadHelper<GeneralPage> GetVkontakteMessages(Account account, LoadInfo info, string dialogId, string count, bool isChat = false)
        {
            var mre = new ManualResetEvent(false);
            var obj = new object();
            var vkPagesWithDialogs = new LoadHelper<GeneralPage>();
            vkPagesWithDialogs.infos = new List<LoadInfo>();
            // The callback is async; mre is set only after the lookup loop finishes, so the
            // 20-second wait covers those lookups as well.
            new VKRepository(account.SourceNetworkId, account.Token).GetCurrentDialogWithLoad(async vkHistoryDials =>
            {
                try
                {
                   
                    vkPagesWithDialogs.data = new List<GeneralPage>();
                    if (vkHistoryDials != null)
                    {
                        vkPagesWithDialogs.data.Add(VKontakteMapper.MapMessagesToGeneralPage(vkHistoryDials.response, account.SourceNetworkId));

                        if ((vkHistoryDials.response.count) <= int.Parse(info.Cursor) + int.Parse(count))
                        {
                            info.Cursor = "0";
                        }
                        else
                        {
                            info.Cursor = (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                        }
                        vkPagesWithDialogs.infos.Add(info);
                    }

                    // When vkHistoryDials is null, data is empty, so this indexing throws and the
                    // catch below turns the result into null data with no infos.
                    foreach (var message in vkPagesWithDialogs.data[0].FullDialogs[0].DialogMessageList)
                    {
                        if (message.PageInfo == null)
                        {
                            // Each message without PageInfo triggers its own lookup by sender
                            // PageId, and only the first returned page is used.
                            var page = await GetPage.GetUserListPage(new List<Account> { account }, message.PageId);
                            GeneralPage p = page.First();
                            message.PageInfo = new PageInfo
                                                   {
                                                       AvatarUrl = p.AvatarUrl,
                                                       PageId = p._id,
                                                       Name = p.Profile.Name
                                                   };
                        }

                        // Action users are resolved only when the action has no User yet and its
                        // ActionMid is not "0".
                        if (message.Action != null && message.Action.User == null && message.Action.ActionMid != "0")
                        {
                            var page = await GetPage.GetUserListPage(new List<Account> { account }, message.Action.ActionMid);
                            GeneralPage p = page.First();
                            message.Action.User = new PageInfo() { PageId = p._id, AvatarUrl = p.AvatarUrl, Name = p.Profile.Name };
                        }
                    }
                    mre.Set();
                    return;
                }
                catch (Exception ex)
                {
                    // Any failure, including a lookup, discards the whole page; info.Cursor may
                    // already have been advanced in place by this point.
                    vkPagesWithDialogs.data = null;
                    vkPagesWithDialogs.infos.Clear();
                    mre.Set();
                    return;
                }
            },
            err =>
            {
                mre.Set();
                return;
            }, isChat ? null : dialogId, account.SourceNetworkId, isChat ? dialogId : null, count, info.Cursor);
            mre.WaitOne(20000);
            return vkPagesWithDialogs;
        }
            #endregion
    }
    
}
