/*
 * Gathers image albums for a set of linked accounts across several social networks and merges them
 * into one paged result. GetAlbums runs on a background task and sends each account that has a
 * matching LoadInfo to a loader for its NetworkType. Each loader starts an asynchronous repository
 * or client call, blocks on a ManualResetEvent for up to 20 seconds, and returns whatever its
 * callbacks have filled in. Loaders advance the passed LoadInfo's Cursor in place, so the caller's
 * info objects carry the next page position. RALLENIX calls that fail with a 401 refresh the
 * account's tokens and retry once, guarded by a per-thread flag.
 */
using RALLENIX.Core.Client;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.Facebook;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.DTO.Mongo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RALLENIX.Core.Mappers;
using RALLENIX.Core.Helpers;
using System.Threading;

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
    public static class GetAlbum
    {
        /// <summary>
        /// Set while a RALLENIX call is being retried after a token refresh, so the retry cannot
        /// itself refresh and retry again; each top-level call retries at most once. Being
        /// per-thread works because the retry runs synchronously on the same thread.
        /// </summary>
        [ThreadStatic] private static bool retryingAfterRefresh;
        public async static Task<LoadHelper<GeneralImageAlbum>> GetAlbums(List<Account> accounts, string pageId, List<LoadInfo> infoList, string count)
        {
            // The loop runs on a thread-pool task because every loader blocks its thread while
            // waiting for callbacks.
            return await new TaskFactory().StartNew(() =>
            {
                var source = new LoadHelper<GeneralImageAlbum>();
                source.data = new List<GeneralImageAlbum>();
                source.infos = new List<LoadInfo>();
                source.totalCount = 0;
                foreach (var item in accounts)
                {
                    // An account without a LoadInfo whose AccountId matches is skipped entirely,
                    // so infoList decides which accounts are loaded.
                    var info = infoList.FirstOrDefault(i => i.AccountId == item._id);
                    if (info != null)
                    {
                        LoadHelper<GeneralImageAlbum> res = null;
                        switch (item.NetworkType)
                        {
                            case "RALLENIX":
                                // For RALLENIX a null pageId falls back to the account's own
                                // network id.
                                res = GetAlbumsFromRALLENIX(item, pageId ?? item.SourceNetworkId, info, count);
                                break;
                            case "VKontakte":
                                res = GetAlbumsFromVk(item, info, count, pageId);
                                break;
                            case "Facebook":
                                // A pageId containing a dash loses its first character before use,
                                // e.g. "-123" becomes "123"; Substring(1) drops only the first
                                // character, whichever it is.
                                if (pageId != null && pageId.Contains("-"))
                                {
                                    string p = pageId.Substring(1);
                                    res = GetAlbumsFromFacebook(item, info, count, p);
                                }
                                else res = GetAlbumsFromFacebook(item, info, count, pageId);
                                break;
                            case "Twitter":
                                // Twitter contributes one locally built album, added straight to
                                // data with no info entry and no change to totalCount.
                                source.data.Add(GetAlbumsFromTwitter(item));
                                break;
                        }
                        // A result is merged only if it has data and at least one info, so a
                        // failed call (data null) or a call with no success callback before the
                        // wait ended leaves that account out of infos and totalCount.
                        if (res != null && res.data != null && res.infos != null && res.infos.Count > 0)
                        {
                            // Each loader adds the passed info at most once, so the first entry is
                            // that account's updated info.
                            source.infos.Add(res.infos.FirstOrDefault());
                            source.data.AddRange(res.data);
                            source.totalCount += res.totalCount;
                        }
                    }
                }
                return source;
            });
        }
        /// <summary>
        /// Fetches one page of Facebook albums for pageId. The sync lock and timedOut flag stop a
        /// callback that arrives after the 20-second wait from changing albums, which has already
        /// been returned. On error data becomes null, which GetAlbums treats as no result.
        /// </summary>
        public static LoadHelper<GeneralImageAlbum> GetAlbumsFromFacebook(Account acc, LoadInfo info, string count, string pageId = null)
        {
            var albums = new LoadHelper<GeneralImageAlbum>();
            albums.data = new List<GeneralImageAlbum>();
            albums.infos = new List<LoadInfo>();
            var mre = new ManualResetEvent(false);
            var sync = new object();
            var timedOut = false;
            var facebookRepo = new FacebookRepository(acc.Token);
            facebookRepo.GetAlbums((RALLENIX.DTO.Model.Facebook.FbEdge<FbAlbum> fbAlbums) =>
            {
                lock (sync)
                if (!timedOut && fbAlbums != null)
                {
                    albums.data = fbAlbums.MapToGeneralAlbum();
                    albums.data.ForEach(a =>
                    {
                        a.AccountId = acc._id;
                        a.NetworkType = "Facebook";
                    });
                    // Cursor "0" marks the last page: fewer albums than requested means nothing
                    // follows, e.g. count "25" with 10 returned gives "0"; otherwise the paging
                    // 'after' cursor is stored for the next call. int.Parse throws if count is not
                    // numeric.
                    info.Cursor = (fbAlbums.data.Count < int.Parse(count)) ? "0" : fbAlbums.paging.cursors.after;
                    albums.infos.Add(info);
                    // A missing summary gives a total of 0.
                    albums.totalCount = fbAlbums != null && fbAlbums.summary != null ? fbAlbums.summary.total_count : 0;
                    albums.data.ForEach(g =>
                    {
                        g.AccountId = acc._id;
                    });

                }

                mre.Set();
            }, (Exception err) =>
            {
                lock (sync)
                if (!timedOut) albums.data = null;
                mre.Set();

            }, count, pageId, info.Cursor);
            // WaitOne returns false on timeout; timedOut is set under the same lock the callbacks
            // take, so a late callback sees it and leaves albums alone.
            if (!mre.WaitOne(20000))
                lock (sync) timedOut = true;
            return albums;
        }
        /// <summary>
        /// Fetches one page of VKontakte albums for userId, or the account's own id when userId is
        /// null, using a numeric offset as the cursor.
        /// </summary>
        public static LoadHelper<GeneralImageAlbum> GetAlbumsFromVk(Account acc, LoadInfo info, string count, string userId = null)
        {
            var albums = new LoadHelper<GeneralImageAlbum>();
            var mre = new ManualResetEvent(false);
            albums.data = new List<GeneralImageAlbum>();
            albums.infos = new List<LoadInfo>();
            var vk = new VKRepository(acc.SourceNetworkId, acc.Token);
            vk.GetProfilePhotoAlbums((VKGenericRoot<VKList<VKAlbum>> vkAlbums) =>
            {
                if (vkAlbums.response != null)
                {
                    var sItems = vkAlbums.response.MapToGeneralAlbum();
                    albums.data.AddRange(sItems);
                    albums.data.ForEach(a =>
                    {
                        a.AccountId = acc._id;
                        a.NetworkType = "VKontakte";
                    });
                    // Next offset is current cursor plus count, or "0" once that reaches the
                    // total. E.g. cursor "0", count "20", total 45 gives "20", then "40"; then
                    // 40+20=60 is at least 45, giving "0".
                    info.Cursor = (vkAlbums.response.count <= (int.Parse(info.Cursor) + int.Parse(count))) ? "0" : (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                    albums.infos.Add(info);
                    albums.totalCount = vkAlbums.response.count;
                }
                mre.Set();
            }, (Exception err) =>
            {
                albums.data = null;
                mre.Set();
            }, userId ?? acc.SourceNetworkId, count, info.Cursor);
            // The wait result is not checked; after a timeout the lists are returned as they
            // stand, empty if no callback ran.
            mre.WaitOne(20000);
            return albums;
        }
        /// <summary>
        /// Built locally with no network call; the id joins a fixed prefix with the account's
        /// network id, e.g. network id "42" gives "twAlbum42".
        /// </summary>
        public static GeneralImageAlbum GetAlbumsFromTwitter(Account acc)
        {
            var album = new GeneralImageAlbum();
            album._id = "twAlbum" + acc.SourceNetworkId;
            album.Name = " Twitter Pictures";
            album.AccountId = acc._id;
            album.Description = "Pictures on twitter wall";
            album.NetworkType = "Twitter";
            return album;
        }
        /// <summary>
        /// Fetches a page of albums from the RALLENIX client API with the same offset cursor
        /// arithmetic as the VKontakte loader. An error whose message contains "401", for an
        /// account with a non-empty token, marks the call unauthorized; other errors leave the
        /// empty lists.
        /// </summary>
        public static LoadHelper<GeneralImageAlbum> GetAlbumsFromRALLENIX(Account acc, string pageId, LoadInfo info, string count)
        {
            var mre = new ManualResetEvent(false);
            var albums = new LoadHelper<GeneralImageAlbum>();
            var unauthorized = false;

            albums.data = new List<GeneralImageAlbum>();
            albums.infos = new List<LoadInfo>();
            var userId = pageId ?? acc.SourceNetworkId;

            new ClientApi(acc.Token).GetAlbums((ListRALLENIX<GeneralImageAlbum> rallenixAlbums) =>
            {
                if (rallenixAlbums != null)
                {
                    var items = rallenixAlbums;
                    items.data.ForEach(a =>
                    {
                        a.AccountId = acc._id;
                        a.NetworkType = "RALLENIX";
                    });
                    albums.data.AddRange(items.data);
                    // Cursor is left unchanged on error, so a retry after refresh asks for the
                    // same page.
                    info.Cursor = (items.total <= (int.Parse(info.Cursor) + int.Parse(count))) ? "0" : (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                    albums.infos.Add(info);
                    albums.totalCount = items.total;
                }
                mre.Set();
            }, (Exception err) =>
            {
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(acc.Token))
                {
                    unauthorized = true;
                }
                mre.Set();
            }, userId, count, info.Cursor);
            // Retries only if a callback fired within the wait, it reported 401, and this thread
            // is not already retrying; the finally resets the flag even if the retry throws. The
            // retry's result replaces albums.
            if (mre.WaitOne(20000) && unauthorized && !retryingAfterRefresh)
            {
                GetPage.RefreshTokens(acc);
                retryingAfterRefresh = true;
                try { albums = GetAlbumsFromRALLENIX(acc, pageId, info, count); }
                finally { retryingAfterRefresh = false; }
            }
            return albums;
        }
        /// <summary>
        /// Looks up one RALLENIX album by name with the same refresh-and-retry-once rule; a null
        /// response, a failure or a timeout returns a new, empty album.
        /// </summary>
        public static GeneralImageAlbum GetAlbumByName(Account acc, string pageId, string name)
        {
            var mre = new ManualResetEvent(false);
            var album = new GeneralImageAlbum();
            var unauthorized = false;
            new ClientApi(acc.Token).GetAlbumByName((GeneralImageAlbum rallenixAlbums) =>
            {
                if (rallenixAlbums != null)
                {
                    var items = rallenixAlbums;
                    album = items;
                }
                mre.Set();
            }, (Exception err) =>
            {
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(acc.Token))
                {
                    unauthorized = true;
                }
                mre.Set();
            }, pageId, name);
            if (mre.WaitOne(20000) && unauthorized && !retryingAfterRefresh)
            {
                GetPage.RefreshTokens(acc);
                retryingAfterRefresh = true;
                try { album = GetAlbumByName(acc, pageId, name); }
                finally { retryingAfterRefresh = false; }
            }
            return album;
        }

        /// <summary>
        /// Only VKontakte and RALLENIX are handled; any other network type, or a null result,
        /// yields an empty GeneralImageAlbum rather than null.
        /// </summary>
        public static async Task<GeneralImageAlbum> GetAlbumById(Account account, string pageId, string albumId, List<LoadInfo> loadInfos)
        {
            GeneralImageAlbum res = null;

            switch (account.NetworkType)
            {
                case "VKontakte":
                    res = await GetAlbumByIdVk(account, pageId, albumId, loadInfos);
                    break;

                case "RALLENIX":
                    res = await GetAlbumByIdRALLENIX(account, pageId, albumId);
                    break;
            }

            return res ?? new GeneralImageAlbum();
        }

        /// <summary>
        /// Finds the album by scanning one page of the account's VKontakte albums: the request uses
        /// the account's own id, count "0" and the account's stored cursor or "0"; pageId is not
        /// used. Runs synchronously on the caller's thread, blocking for up to 20 seconds. An album
        /// not on that page yields an empty album.
        /// </summary>
        public static async Task<GeneralImageAlbum> GetAlbumByIdVk(Account account, string pageId, string albumId, List<LoadInfo> loadInfos)
        {
            var mre = new ManualResetEvent(false);
            var album = new GeneralImageAlbum();
            var loadInfo = loadInfos.FirstOrDefault(i => i.AccountId == account._id);
            var vk = new VKRepository(account.SourceNetworkId, account.Token);
            vk.GetProfilePhotoAlbums((VKGenericRoot<VKList<VKAlbum>> vkAlbums) =>
            {
                if (vkAlbums.response != null)
                {
                    // Matches by exact string equality on the album id.
                    var vkAlbum = vkAlbums.response.items.FirstOrDefault(a => a.id == albumId);
                    if (vkAlbum != null)
                    {
                        // The match is wrapped in a one-item list so the list mapper can convert
                        // it.
                        var liistVk = new VKList<VKAlbum> { items = new List<VKAlbum> { vkAlbum } };
                        var sItems = liistVk.MapToGeneralAlbum();
                        album = sItems.FirstOrDefault();
                    }
                }
                mre.Set();
            }, (Exception err) =>
            {
                mre.Set();
            }, account.SourceNetworkId, "0", loadInfo?.Cursor ?? "0");
            mre.WaitOne(20000);
            return album;
        }

        /// <summary>
        /// Fetches one RALLENIX album by id. On a 401 error with a non-empty token, the error
        /// callback refreshes the tokens and calls this method again, and sets the event only after
        /// that call returns, so its album becomes the result.
        /// </summary>
        public static async Task<GeneralImageAlbum> GetAlbumByIdRALLENIX(Account account, string pageId, string albumId)
        {
            var mre = new ManualResetEvent(false);
            var album = new GeneralImageAlbum();
            new ClientApi(account.Token).GetAlbumById((GeneralImageAlbum rallenixAlbums) =>
            {
                if (rallenixAlbums != null)
                {
                    var items = rallenixAlbums;
                    album = items;
                }
                mre.Set();
            }, async (Exception err) =>
            {
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                {
                    GetPage.RefreshTokens(account);
                    album = await GetAlbumByIdRALLENIX(account, pageId,
                        albumId);
                }
                mre.Set();
            }, pageId, albumId);
            mre.WaitOne(20000);
            return album;
        }
    }
}
