/*
 * Loads communities (groups and events), their members, join requests, invites, roles, counts,
 * topics and sticker data for user accounts. It picks a backend from Account.NetworkType: the
 * ClientApi backend, a VK repository or a Facebook repository. Each fetch passes a success and an
 * error callback, blocks the current thread on a ManualResetEvent for up to 20 seconds, and
 * returns whatever the callbacks stored. Paged loads move the Cursor of the caller's LoadInfo in
 * place and return that same object in LoadHelper.infos, so the next call resumes there.
 * Multi-account loaders visit accounts one at a time inside a Task and merge each page into one
 * LoadHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RALLENIX.Core.Client;
using System.Threading;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Mongo;
using System.Threading.Tasks;
using RALLENIX.DTO;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model.Facebook;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.Core.Helpers;
using RALLENIX.Core.Mappers;
using RALLENIX.DTO.Model.RALLENIX;

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
    public static class GetGroup
    {
        /// <summary>
        /// Compared with the parent id of a Facebook group in CheckGroupAccess; a group counts as
        /// accessible only when its parent id equals this value.
        /// </summary>
        public const string AppId = "YOUR_FACEBOOK_APP_ID";

        /// <summary>
        /// Loads one page of groups for each account that has a matching LoadInfo in infoList;
        /// accounts without one are skipped. Each account's page is fetched synchronously in turn,
        /// so the task can take up to 20 seconds per account. The merged result holds every page's
        /// items, one LoadInfo per merged account and the sum of their totals. Any account whose
        /// fetch yields no usable page sets error on the merged result, but the other accounts are
        /// still merged.
        /// </summary>
        public static async Task<LoadHelper<GeneralCommunity>> GetGroups(List<Account> accounts, List<LoadInfo> infoList, string count, string pageId = null)
        {
            return await Task.Factory.StartNew(() =>
            {
                // The container starts with empty lists and a zero total, so a call with no
                // accounts, or none with a LoadInfo, returns an empty but non-null result.
                var groupsLoadHelper = new LoadHelper<GeneralCommunity>();
                groupsLoadHelper.data = new List<GeneralCommunity>();
                groupsLoadHelper.infos = new List<LoadInfo>();
                groupsLoadHelper.totalCount = 0;

                foreach (var account in accounts)
                {
                    // LoadInfo is matched to the account by AccountId; if infoList holds two
                    // entries for one account, only the first is used and its Cursor is the one
                    // advanced.
                    var info = infoList.FirstOrDefault<LoadInfo>(i => i.AccountId == account._id);
                    if (info != null)
                    {
                        LoadHelper<GeneralCommunity> loadHelper = null;

                        // The arguments passed in each case select groups rather than events from
                        // the same backend calls that GetEvents uses. A network type not listed
                        // here leaves loadHelper null, which the check below reports as an error.
                        switch (account.NetworkType)
                        {
                            #region RALLENIX case
                            
                            case "RALLENIX":
                                loadHelper = GetGroupsFromRALLENIX(account, info, count, pageId, "Group", "Communities");
                                break;
                            #endregion

                            #region VK case
                            
                            case "VKontakte":
                                loadHelper = GetGroupsFromVK(account, info, count, pageId, "groups,publics");
                                break;
                            #endregion
                            #region FB case
                            
                            case "Facebook":
                                loadHelper = GetGroupsFromFb(account, info, count, pageId);
                                break;
                            #endregion
                        }

                        // A page is merged only when it has a data list and at least one LoadInfo.
                        // The VK loader sets data to null on error, and a timed-out fetch leaves
                        // infos empty; both cases fall to the else branch and set error.
                        if ((loadHelper != null) && (loadHelper.data != null) && (loadHelper.infos != null) && loadHelper.infos.Count > 0)
                        {
                            // Each per-network loader adds at most one LoadInfo (the caller's own,
                            // with its Cursor already advanced), so taking the first keeps one
                            // entry per account.
                            groupsLoadHelper.infos.Add(loadHelper.infos.First<LoadInfo>());
                            groupsLoadHelper.data.AddRange(loadHelper.data);
                            groupsLoadHelper.totalCount += loadHelper.totalCount;
                        }
                        else
                            groupsLoadHelper.error = true;
                    }
                }
                return groupsLoadHelper;
            });
        }

        /// <summary>
        /// Fetches one offset-based page of communities from the ClientApi backend. filter and
        /// confirmed are passed straight to GetCommunities; the callers use "Group" or "Event" with
        /// "Communities", or "All" with "Requests" or "Invites". The result keeps empty lists and
        /// no LoadInfo when the response is null, has no data, or does not arrive within 20
        /// seconds.
        /// </summary>
        private static LoadHelper<GeneralCommunity> GetGroupsFromRALLENIX(Account account, LoadInfo info, string count, string pageId, string filter, string confirmed)
        {
            var rallenixCommunities = new LoadHelper<GeneralCommunity>();
            rallenixCommunities.data = new List<GeneralCommunity>();
            rallenixCommunities.infos = new List<LoadInfo>();

            // Created unsignaled; one of the two callbacks sets it, which releases the WaitOne
            // below.
            ManualResetEvent mre = new ManualResetEvent(false);

            var client = new ClientApi(account.Token);
            // Communities are requested for pageId when one is given and otherwise for the
            // account's own SourceNetworkId, starting at the offset in info.Cursor and limited to
            // count items.
            client.GetCommunities(new RequestCallback<ListRALLENIX<GeneralCommunity>>((foundGroups) =>
            {
                if (foundGroups != null)
                {
                    //parse all info from RALLENIX and map to return object (container class)
                    if (foundGroups.data != null)
                    {
                        foreach (var item in foundGroups.data)
                        {
                            // Items from the backend are stamped with the network type and the
                            // owning account, so merged lists from several accounts can be told
                            // apart later.
                            item.NetworkType = "RALLENIX";
                            item.AccountId = account._id;
                            rallenixCommunities.data.Add(item);
                        }

                        //parse cursor value for info object property
                        info.Cursor = foundGroups.total <= (int.Parse(info.Cursor) + int.Parse(count))
                                ? "0"
                                : (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                        //add info object to return result
                        rallenixCommunities.infos.Add(info);
                        // For the cursor set just above, with total 45, cursor "40" and count
                        // "10", 40 + 10 = 50 is at least 45, so the cursor becomes "0" to mark the
                        // end. With total 100 it becomes "50", the next offset. Cursor and count
                        // must parse as integers or int.Parse throws inside the callback.
                        rallenixCommunities.totalCount = foundGroups.total;
                    }

                    // The event is set on both branches so that a null or empty response releases
                    // the waiting thread at once instead of after the full timeout.
                    mre.Set();
                }
                else mre.Set();//if result is null, return empty result to not crush loading of all data

            }), new ErrorCallback((err) =>
            {
                // An unauthorized error is recognised by "401" in the message text. A retry is
                // attempted only when the account has a token to refresh.
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                {
                    GetPage.RefreshTokens(account);
                    // The retry runs synchronously inside the error callback with the refreshed
                    // tokens and replaces the result; it reuses the same info, whose Cursor has
                    // not yet been advanced.
                    rallenixCommunities = GetGroupsFromRALLENIX(account, info, count, pageId, filter, confirmed);
                }
                mre.Set();
            }), pageId ?? account.SourceNetworkId, filter, count, info.Cursor, confirmed);
            // The return value of WaitOne is not checked, so a timeout simply returns the
            // container as it stands at that moment.
            mre.WaitOne(20000);

            return rallenixCommunities;
        }

        /// <summary>
        /// Fetches one page of VK communities of the kind given by filter: "groups,publics" for
        /// groups or "events" for events. An error sets data to null, which the multi-account
        /// loaders treat as a failed page.
        /// </summary>
        private static LoadHelper<GeneralCommunity> GetGroupsFromVK(Account account, LoadInfo info, string count, string pageId,
                                                                           string filter = "")
        {
            var vkGroups = new LoadHelper<GeneralCommunity>();
            vkGroups.data = new List<GeneralCommunity>();
            vkGroups.infos = new List<LoadInfo>();

            ManualResetEvent mre = new ManualResetEvent(false);

            VKRepository vkRep = new VKRepository(account.TokenSecret, account.Token);           
            LoadInfo loadH = new LoadInfo();
            loadH.AccountId = account._id;
            // gate and done let the success callback and the waiting thread agree on when the
            // result is final. Once the wait ends, a late success callback finds done true and
            // leaves the returned object untouched.
            var gate = new object();
            bool done = false;

            // The request is for pageId's communities, starting at info.Cursor, limited to count
            // items, with filter as the type list.
            vkRep.GetGroups(new RequestCallback<VKGenericRoot<VKList<VKGroup>>>((VKGroups) =>
            {
                //parse data from VK and return it as container class
                var vkL = VKGroups.response;

                // Mapping happens outside the lock; only the writes to the shared result and to
                // info are guarded.
                List<GeneralCommunity> items = VKontakteMapper.MapToGeneralCommunityList(vkL);
                lock (gate)
                {
                    // Returning here skips mre.Set, which is harmless because no thread waits any
                    // more once done is true.
                    if (done) return;
                    vkGroups.data.AddRange(items);
                    // This loop runs over the whole data list, but the list holds only this call's
                    // items, so it stamps exactly this page.
                    foreach (var g in vkGroups.data)
                    {
                        g.AccountId = account._id;
                    }
                    // Offset paging as in the ClientApi loader. With count "20", cursor "0" and 35
                    // groups, 0 + 20 < 35 gives "20"; on the next call 20 + 20 = 40 is at least
                    // 35, giving "0".
                    info.Cursor = VKGroups.response.count <= (int.Parse(info.Cursor) + int.Parse(count)) ? "0" : (int.Parse(info.Cursor)+int.Parse(count)).ToString();
                    vkGroups.infos.Add(info);
                    vkGroups.totalCount = vkL.count;
                }

                mre.Set();
            }), new ErrorCallback((err) =>
            {
                // A null data list is the failure signal for GetGroups; an empty list would
                // instead count as a successful empty page.
                vkGroups.data = null;                
                mre.Set();
            }), pageId, count, info.Cursor, filter);
            mre.WaitOne(20000);
            // Set under the lock after the wait, so any success callback that enters the lock
            // afterwards sees it and returns without writing.
            lock (gate) done = true;

            return vkGroups;
        }

        /// <summary>
        /// Fetches one page of Facebook groups for pageId. Unlike the offset loaders, the next
        /// Cursor is the response's paging.next value. A null response, an error or a timeout
        /// returns empty lists and no LoadInfo, so GetGroups marks the result as failed.
        /// </summary>
        private static LoadHelper<GeneralCommunity> GetGroupsFromFb(Account account, LoadInfo info, string count, string pageId = null)
        {
            ManualResetEvent mre = new ManualResetEvent(false);

            var fbGroupsList = new LoadHelper<GeneralCommunity>();
            fbGroupsList.data = new List<GeneralCommunity>();
            fbGroupsList.infos = new List<LoadInfo>();

            var facebookRepository = new FacebookRepository(account.Token);
            facebookRepository.GetGroups(new RequestCallback<FbEdge<FbGroup>>((fbGroups) =>
            {
                if (fbGroups != null)
                {
                    // The mapper receives the whole edge response, not just its data list.
                    List<GeneralCommunity> communityPages = FacebookMapper.MapToGeneralCommunityList(fbGroups);

                    fbGroupsList.data.AddRange(communityPages);
                    // A page shorter than count is taken as the last one and marks the end with
                    // "0". Example: count "25" and 25 items store paging.next; 12 items store "0".
                    info.Cursor = fbGroups.data.Count < int.Parse(count) ? "0" : fbGroups.paging.next;
                    fbGroupsList.infos.Add(info);
                    // Facebook reports a total only when the response carries a summary; without
                    // one the total contributes 0 to the merged count.
                    fbGroupsList.totalCount = fbGroups != null && fbGroups.summary != null ? fbGroups.summary.total_count : 0;
                    fbGroupsList.data.ForEach(g => g.AccountId = account._id);
                }
                mre.Set();
            }), new ErrorCallback((err) =>
            {
                mre.Set();
            }), count.ToString(), pageId, info.Cursor);
            // Blocks at most 20 seconds; the container is returned as filled at that point.
            mre.WaitOne(20000);

            return fbGroupsList;
        }

        /// <summary>
        /// Loads one page of events for each account with a matching LoadInfo, using the same
        /// backend calls as GetGroups with event filters. Unlike GetGroups, an account's page is
        /// merged only when it has at least one item, and failures never set error. An empty final
        /// page therefore adds no LoadInfo for that account.
        /// </summary>
        public static async Task<LoadHelper<GeneralCommunity>> GetEvents(List<Account> accounts, List<LoadInfo> infoList, string count, string pageId = null)
        {
            return await Task.Factory.StartNew(() =>
            {
                var eventsLoadHelper = new LoadHelper<GeneralCommunity>();
                eventsLoadHelper.data = new List<GeneralCommunity>();
                eventsLoadHelper.infos = new List<LoadInfo>();
                eventsLoadHelper.totalCount = 0;

                
                foreach (var account in accounts)
                {
                    var info = infoList.FirstOrDefault<LoadInfo>(i => i.AccountId == account._id);
                    if (info != null)
                    {
                        LoadHelper<GeneralCommunity> loadHelper = null;

                        switch (account.NetworkType)
                        {
                            #region RALLENIX case
                            
                            case "RALLENIX":
                                loadHelper = GetGroupsFromRALLENIX(account, info, count, pageId, "Event", "Communities");
                                break;
                            #endregion

                            #region VK case 
                            
                            case "VKontakte":
                                loadHelper = GetGroupsFromVK(account, info, count, pageId, "events");
                                break;
                            #endregion

                            #region FB case
                            
                            case "Facebook":
                                loadHelper = GetEventsFromFb(account, info, count);
                                break;
                            #endregion
                        }

                        // FirstOrDefault on data is non-null only when the page holds an item, so
                        // empty pages are dropped together with their updated cursor.
                        if ((loadHelper != null) && (loadHelper.data != null) && (loadHelper.data.FirstOrDefault() != null) &&
                            (loadHelper.infos.FirstOrDefault() != null))
                        {
                            eventsLoadHelper.infos.Add(loadHelper.infos.First<LoadInfo>());
                            eventsLoadHelper.data.AddRange(loadHelper.data);
                            eventsLoadHelper.totalCount += loadHelper.totalCount;
                        }
                    }
                }
                return eventsLoadHelper;

            });
        }

        /// <summary>
        /// Fetches the account's Facebook events page by page. The cursor handling matches the
        /// group loader: a page shorter than count ends with "0", otherwise paging.next is kept. A
        /// null response, an error or a timeout returns empty lists.
        /// </summary>
        public static LoadHelper<GeneralCommunity> GetEventsFromFb(Account account, LoadInfo info, string count)
        {
            ManualResetEvent mre = new ManualResetEvent(false);

            var fbEventsList = new LoadHelper<GeneralCommunity>();
            fbEventsList.data = new List<GeneralCommunity>();
            fbEventsList.infos = new List<LoadInfo>();

            var facebookRepository = new FacebookRepository(account.Token);
            facebookRepository.GetEventsMyPage(new RequestCallback<FbEdge<FbEvent>>((fbEvents) =>
            {
                if (fbEvents != null)
                {
                    List<GeneralCommunity> communityPages = FacebookMapper.MapToGeneralCommunityList(fbEvents);

                    fbEventsList.data.AddRange(communityPages);
                    // With count "10", a page of 10 events stores paging.next as the cursor for
                    // the next call; a page of 7 stores "0".
                    info.Cursor = fbEvents.data.Count < int.Parse(count) ? "0" : fbEvents.paging.next;
                    fbEventsList.infos.Add(info);
                    fbEventsList.totalCount = fbEvents != null && fbEvents.summary != null ? fbEvents.summary.total_count : 0;
                    fbEventsList.data.ForEach(g => g.AccountId = account._id);
                }
                mre.Set();
            }), new ErrorCallback((err) =>
            {
                mre.Set();
            }), count.ToString(), info.Cursor ?? "0");
            mre.WaitOne(20000);

            return fbEventsList;
        }

        /// <summary>
        /// Reports whether the account administers the Facebook group groupId and that group's
        /// parent id equals AppId. The request is made for the account's SourceNetworkId. The
        /// result stays false when the group is not in the response, on error, or when no answer
        /// arrives within 20 seconds.
        /// </summary>
        public static bool CheckGroupAccess(Account acc, string groupId)
        {
            bool access = false;

            ManualResetEvent mre = new ManualResetEvent(false);
            FacebookRepository facebookRepository = new FacebookRepository(acc.Token);
            facebookRepository.CheckGroupAccess(new RequestCallback<FbEdge<FbGroup>>((success) =>
            {
                if (success.data != null && success.data.Count > 0)
                {
                    // Only the entry whose id equals groupId is inspected; other groups in the
                    // response are ignored.
                    var groupData = success.data.FirstOrDefault((d) => d.id == groupId);
                    if (groupData != null)
                    {
                        // All three conditions must hold; a group with no parent is never
                        // accessible.
                        access = groupData.administrator && groupData.parent != null && groupData.parent.id == AppId;
                    }
                }
                mre.Set();

            }), new ErrorCallback((error) =>
            {
                mre.Set();
            }), acc.SourceNetworkId);

            mre.WaitOne(20000);

            return access;
        }

        /// <summary>
        /// Loads a single community page by id for the account's network type and stamps it with
        /// the account id. For VK it also sets membership and, only for members, administrator
        /// rights. type matters only for Facebook, where "Event" selects an event lookup. An
        /// unknown network type yields null.
        /// </summary>
        public static async Task<GeneralCommunityPage> GetCommunityById(Account account, string id, string type)
        {
            return await Task.Factory.StartNew(() =>
            {
                GeneralCommunityPage generalCommunity = null;
                switch (account.NetworkType)
                {
                    #region RALLENIX case

                    case "RALLENIX":
                        generalCommunity = GetRALLENIXCommunityById(account, id);

                        break;

                    #endregion

                    #region VK case

                    case "VKontakte":
                        generalCommunity = GetVkCommunityById(account, id);
                        // The VK loader returns null on error, and the membership checks are
                        // skipped in that case.
                        if (generalCommunity == null) break;
                        // The account's own SourceNetworkId is passed as the user to check, so
                        // this asks whether the account itself is a member.
                        generalCommunity.IsGroupMember = IsVKGroupMember(account, id, account.SourceNetworkId);
                        // The administrator check is made only for members, so for non-members
                        // IsAdministrator keeps whatever value the mapper gave it.
                        if (!generalCommunity.IsGroupMember) break;
                        generalCommunity.IsAdministrator = IsGroupAdministratorVK(id, account);
                        break;

                    #endregion

                    #region FB case

                    case "Facebook":
                        generalCommunity = GetFbCommunityById(account, id, type);
                        break;
                    #endregion

                }
                // Pages from every backend get the account id here, including the empty page some
                // loaders return on timeout.
                if (generalCommunity != null) generalCommunity.AccountId = account._id;

                return generalCommunity;
            });
        }


        /// <summary>
        /// Fetches one community page from the ClientApi backend and derives the caller's own role
        /// from its member list. The result is an empty page when the response is null or times
        /// out, and null after a non-401 error. After a 401 with a token present, tokens are
        /// refreshed and the lookup is repeated.
        /// </summary>
        public static GeneralCommunityPage GetRALLENIXCommunityById(Account account, string id)
        {
            // Starting from an empty page rather than null means a timeout returns an object with
            // default flags instead of null.
            GeneralCommunityPage rallenixCommunity = new GeneralCommunityPage();
            ManualResetEvent mre = new ManualResetEvent(false);
            var client = new ClientApi(account.Token);
            client.GetCommunityById(new RequestCallback<GeneralCommunityPage>
                ((result) =>
                {
                    if (result != null)
                    {
                        // map to returned object, set flag that this is rallenix group
                        rallenixCommunity = result;
                        rallenixCommunity.IsAppGroup = true;
                        rallenixCommunity.NetworkType = "RALLENIX";
                        rallenixCommunity.AccountId = account._id;
                        // The account is found among CommunityMembers by matching the member _id
                        // with the account's SourceNetworkId.
                        var myMember = rallenixCommunity.CommunityMembers.FirstOrDefault(m => m._id == account.SourceNetworkId);
                        if (myMember != null)
                        {
                            var myRole = myMember.Role;
                            // Only the exact role "Member" sets IsGroupMember; other role strings
                            // leave it unchanged.
                            if (myRole == "Member")
                            {
                                rallenixCommunity.IsGroupMember = true;
                            }
                            // Administrator rights come from a non-empty AdminRoleId,
                            // independently of Role, so an administrator whose role is not
                            // "Member" gets IsAdministrator without IsGroupMember.
                            if (!string.IsNullOrEmpty(myMember.AdminRoleId))
                            {
                                rallenixCommunity.IsAdministrator = true;
                            }
                        }

                        // An empty Topics list is set in place of null so code that enumerates
                        // topics on the returned page can do so without a null check.
                        if (rallenixCommunity.Topics == null) rallenixCommunity.Topics = new List<Topic>();
                    }
                    mre.Set();
                }), new ErrorCallback((err) =>
                {
                    // The retry result replaces the page; any other error makes the method return
                    // null.
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        rallenixCommunity = GetRALLENIXCommunityById(account, id);
                    }
                    else
                    {
                        rallenixCommunity = null;
                    }
                    mre.Set();
                }), id);
            mre.WaitOne(20000);

            return rallenixCommunity;
        }
        /// <summary>
        /// Fetches one VK community by id and maps the first entry of the response to a community
        /// page. An error gives null, while a timeout gives the initial empty page.
        /// </summary>
        public static GeneralCommunityPage GetVkCommunityById(Account account, string id)
        {
            GeneralCommunityPage vkCommunity = new GeneralCommunityPage();
            ManualResetEvent mre = new ManualResetEvent(false);

            VKRepository vkRep = new VKRepository(account.TokenSecret, account.Token);
            LoadInfo loadHelperVK = new LoadInfo();
            loadHelperVK.AccountId = account._id;


            vkRep.GetGroup(new RequestCallback<VKGenericRoot<List<VKGroup>>>((VKCommumities) =>
            {
                // The response is a list; any entries after the first are ignored, and an empty
                // list passes null to the mapper.
                var groupItem = VKCommumities.response.FirstOrDefault();

                vkCommunity = VKontakteMapper.MapToGeneralCommunityPage(groupItem);
                mre.Set();
            }), new ErrorCallback((err) =>
            {
                vkCommunity = null;
                mre.Set();
            }), id);
            mre.WaitOne(20000);

            return vkCommunity;
        }

        /// <summary>
        /// Routes a Facebook lookup by type: exactly "Event" loads an event, and every other value,
        /// including null, loads a group.
        /// </summary>
        private static GeneralCommunityPage GetFbCommunityById(Account account, string id, string type)
        {
            GeneralCommunityPage fbCommunity = null;
            if (type == "Event")
            {
                fbCommunity = GetFbEventById(account, id);
            }
            else
            {
                fbCommunity = GetFbGroupById(account, id);
            }
            return fbCommunity;
        }
        /// <summary>
        /// Fetches one Facebook group by id and maps it to a community page. An error or a timeout
        /// returns an empty page, not null; the account id is set later by GetCommunityById.
        /// </summary>
        public static GeneralCommunityPage GetFbGroupById(Account account, string id)
        {
            GeneralCommunityPage fbCommunity = new GeneralCommunityPage();
            var task = new TaskFactory();

            ManualResetEvent mre = new ManualResetEvent(false);

            var facebookRepository = new FacebookRepository(account.Token);
            facebookRepository.GetGroup(new RequestCallback<FbGroup>((fbGroup) =>
            {
                fbCommunity = FacebookMapper.MapToGeneralCommunityPage(fbGroup);
                mre.Set();
            }), new ErrorCallback((err) => {
                mre.Set();
            }), id);

            mre.WaitOne(20000);

            return fbCommunity;
        }
        /// <summary>
        /// Fetches one Facebook event by id, maps it to a community page and stamps the account id.
        /// An error or a timeout returns an empty page.
        /// </summary>
        public static GeneralCommunityPage GetFbEventById(Account account, string id)
        {
            GeneralCommunityPage fbCommunity = new GeneralCommunityPage();

            ManualResetEvent mre = new ManualResetEvent(false);

            var facebookRepository = new FacebookRepository(account.Token);
            facebookRepository.GetEvent(new RequestCallback<FbEvent>((fbGroup) =>
            {
                fbCommunity = FacebookMapper.MapToGeneralCommunityPage(fbGroup);
                fbCommunity.AccountId = account._id;
                mre.Set();
            }), new ErrorCallback((err) =>
            {
                mre.Set();
            }), id);

            mre.WaitOne(20000);

            return fbCommunity;
        }


        /// <summary>
        /// Returns one page of a community's members by network type. A null account or info throws
        /// a NullReferenceException via throw null. An unknown network type returns a LoadHelper
        /// whose lists are not initialised.
        /// </summary>
        public static async Task<LoadHelper<GeneralCommunityMember>> GetCommunityMembers(Account account, LoadInfo info, string count,
                                                                                          string communityId, string type = null)
        {
            // If the id contains a dash, its first character is removed, so "-123456" becomes
            // "123456" before it is sent to any backend.
            if (communityId.Contains("-"))
            {
                communityId = communityId.Remove(0, 1);
            }

            if (account != null && info != null)
            {
                switch (account.NetworkType)
                {
                    // The ClientApi backend gets "Members" as its member filter when type is null
                    // or empty; otherwise type is passed unchanged.
                    case "RALLENIX": return await GetRallenixCommunityMembers(account, info, count, communityId, string.IsNullOrEmpty(type)?"Members":type);

                    case "VKontakte": return await GetVkCommunityMembers(account, info, count, communityId, type);

                    case "Facebook": return await GetFbCommunityMembers(account, info, count, communityId, type);

                    default:
                        return new LoadHelper<GeneralCommunityMember>();
                }
            }
            throw null;
        }

        /// <summary>
        /// Fetches one page of a VK community's members. type is passed to the repository
        /// unchanged. The caller's info is added to the result after the wait in every case, so on
        /// error or timeout it comes back with an unchanged Cursor and an empty data list.
        /// </summary>
        public static async Task<LoadHelper<GeneralCommunityMember>> GetVkCommunityMembers(Account account, LoadInfo info, string count,
                                                                                           string communityId, string type = null)
        {
            var task = new TaskFactory();
            LoadHelper<GeneralCommunityMember> vkMembers = new LoadHelper<GeneralCommunityMember>();
            vkMembers.data = new List<GeneralCommunityMember>();
            vkMembers.infos = new List<LoadInfo>();

            // Created before the task starts and captured by both the worker and the callbacks;
            // each call gets its own event.
            ManualResetEvent mre = new ManualResetEvent(false);
            return await task.StartNew(() =>
            {
                var loadInfo = new LoadInfo();
                loadInfo.AccountId = account._id;

                var vkRepository = new VKRepository(account.TokenSecret, account.Token);
                vkRepository.GetMembers(new RequestCallback<VKGenericRoot<VKList<VKUser>>>((VKMembers) =>
                {
                    List<GeneralCommunityMember> items = VKontakteMapper.MapToGeneralCommunityMembers(VKMembers.response.items);
                    foreach (var m in items)
                    {
                        m.AccountId = account._id;
                    }

                    vkMembers.data.AddRange(items);
                    vkMembers.totalCount = VKMembers.response.count;
                    // The end test uses count, but the next offset advances by the number of items
                    // actually returned. Example: total 120, cursor 0, count 50 and 48 items give
                    // cursor "48"; cursor 100 with count 50 reaches 150 ≥ 120 and gives "0".
                    info.Cursor = VKMembers.response.count <= (int.Parse(info.Cursor) + int.Parse(count)) ? "0" : (int.Parse(info.Cursor) + VKMembers.response.items.Count).ToString();
                    mre.Set();
                }), new ErrorCallback((err) => { mre.Set(); }), communityId, info.Cursor, count, type);
                mre.WaitOne(20000);
                // Added after WaitOne, so info is present even when the callback never ran.
                vkMembers.infos.Add(info);

                return vkMembers;
            });
        }

        /// <summary>
        /// Fetches one page of members of a community from the ClientApi backend. confirmed selects
        /// the list, such as "Members", "RequestsFromUsers" or "RequestsToUsers", and "all" is
        /// always sent with it. Each member is copied into a new object that keeps only id, role
        /// and page info, adds the owning account, and sets IsMe for the account's own entry.
        /// </summary>
        private static async Task<LoadHelper<GeneralCommunityMember>> GetRallenixCommunityMembers(Account account, LoadInfo info, string count, string communityId, string confirmed)
        {
            var rallenixMembers = new LoadHelper<GeneralCommunityMember>();
            rallenixMembers.data = new List<GeneralCommunityMember>();
            rallenixMembers.infos = new List<LoadInfo>();

            return await Task.Factory.StartNew(() =>
            {
                ManualResetEvent mre = new ManualResetEvent(false);
                var client = new ClientApi(account.Token);
                // Members are requested for communityId, starting at info.Cursor and limited to
                // count items.
                client.GetCommunityMembers(new RequestCallback<ListRALLENIX<GeneralCommunityMember>>(
                    (membersRALLENIX) =>
                    {
                        try
                        {
                            if (membersRALLENIX != null)
                            {
                                //map to  container class containing array of members
                                var members = membersRALLENIX;

                                //parse each member and add it to result object
                                foreach (GeneralCommunityMember item in members.data)
                                {
                                    // IsMe is true for the entry whose _id equals the account's
                                    // SourceNetworkId, so callers can pick out the account's own
                                    // row.
                                    rallenixMembers.data.Add(new GeneralCommunityMember
                                    {
                                        NetworkType = "RALLENIX",
                                        _id = item._id,
                                        Role = item.Role,
                                        PageInfo = item.PageInfo,
                                        AccountId = account._id,
                                        IsMe = item._id == account.SourceNetworkId
                                    });
                                }
                                // Same offset paging as the community loaders: total 30, cursor
                                // "20", count "10" gives 30 ≤ 30, so "0"; with total 31 the cursor
                                // becomes "30".
                                if (members.total <= (int.Parse(info.Cursor) + int.Parse(count)))
                                    info.Cursor = "0";
                                else info.Cursor = (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                                rallenixMembers.infos.Add(info);
                                rallenixMembers.totalCount = members.total;
                                mre.Set();
                            }
                            else
                            {
                                // A null response is treated as the end of the list: the cursor is
                                // reset to "0" and info is still returned.
                                info.Cursor = "0";
                                rallenixMembers.infos.Add(info);
                                mre.Set();
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception while copying members or parsing the cursor only
                            // releases the wait, so the result may hold part of the page and no
                            // LoadInfo.
                            mre.Set();
                        }
                    }), new ErrorCallback(async (err) =>
                    {
                        // After a 401 with a token present, tokens are refreshed and the method is
                        // awaited again; the event is set only after that retry finishes.
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);

                            rallenixMembers = await GetRallenixCommunityMembers(account, info, count, communityId, confirmed);
                        }

                        mre.Set();
                    }), communityId, info.Cursor, count, "all", confirmed);
                mre.WaitOne(20000);

                return rallenixMembers;
            });
        }

        /// <summary>
        /// Searches a community's members by name on the ClientApi backend, one offset page at a
        /// time. The paging and the null-response handling match GetRallenixCommunityMembers, but
        /// members are copied without the IsMe flag.
        /// </summary>
        public static async Task<LoadHelper<GeneralCommunityMember>> GetRallenixCommunityMembersByName(Account account, LoadInfo info,
                                                                                                      string communityId, string name, string count)
        {
            var rallenixMembers = new LoadHelper<GeneralCommunityMember>();
            rallenixMembers.data = new List<GeneralCommunityMember>();
            rallenixMembers.infos = new List<LoadInfo>();

            return await Task.Factory.StartNew(() =>
            {
                ManualResetEvent mre = new ManualResetEvent(false);
                var client = new ClientApi(account.Token);
                client.GetCommunityMembersByName(new RequestCallback<ListRALLENIX<GeneralCommunityMember>>
                    ((membersRallenix) =>
                    {
                        if (membersRallenix != null)
                        {
                            //map to  container class containing array of members
                            var members = membersRallenix;

                            //parse each member and add it to result object
                            foreach (GeneralCommunityMember item in members.data)
                            {
                                rallenixMembers.data.Add(new GeneralCommunityMember
                                {
                                    NetworkType = "RALLENIX",
                                    _id = item._id,
                                    Role = item.Role,
                                    PageInfo = item.PageInfo,
                                    AccountId = account._id
                                });
                            }
                            if (members.total <= (int.Parse(info.Cursor) + int.Parse(count)))
                                info.Cursor = "0";
                            else info.Cursor = (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                            rallenixMembers.infos.Add(info);
                            rallenixMembers.totalCount = members.total;
                            mre.Set();
                        }
                        else
                        {
                            info.Cursor = "0";
                            rallenixMembers.infos.Add(info);
                            mre.Set();
                        }
                    }), new ErrorCallback(async (err) => {

                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            rallenixMembers = await GetRallenixCommunityMembersByName(account, info, communityId, name, count);
                        }
                        mre.Set();
                    }), communityId, name, info.Cursor, count);
                mre.WaitOne(20000);

                return rallenixMembers;
            });
        }

        /// <summary>
        /// Chooses between Facebook event members (type "Event") and group members (any other
        /// type). It contains no await, so it runs synchronously and returns a completed task.
        /// </summary>
        private static async Task<LoadHelper<GeneralCommunityMember>> GetFbCommunityMembers(Account account, LoadInfo info, string count,
                                                                                             string communityId, string type)
        {
            LoadHelper<GeneralCommunityMember> members = null;
            switch (type)
            {
                case "Event":
                    {
                        members = GetFbEventMembers(account, info, count, communityId);
                        break;
                    }
                default:
                    {
                        members = GetFbGroupMembers(account, info, count, communityId);
                        break;
                    }
            }

            return members;
        }
        /// <summary>
        /// Fetches one page of Facebook group members for communityId. A page shorter than count
        /// ends the list with cursor "0"; otherwise paging.next is kept. A null response, an error
        /// or a timeout returns empty lists and no LoadInfo.
        /// </summary>
        private static LoadHelper<GeneralCommunityMember> GetFbGroupMembers(Account account, LoadInfo info, string count, string communityId)
        {
            ManualResetEvent mre = new ManualResetEvent(false);

            var fbMembersList = new LoadHelper<GeneralCommunityMember>();
            fbMembersList.data = new List<GeneralCommunityMember>();
            fbMembersList.infos = new List<LoadInfo>();

            var facebookRepository = new FacebookRepository(account.Token);
            facebookRepository.GetMembersGroup(new RequestCallback<FbEdge<FbMembers>>((fbGroupMembers) =>
            {
                if (fbGroupMembers != null)
                {
                    List<GeneralCommunityMember> communityPages = FacebookMapper.MapToGeneralCommunityMembers(fbGroupMembers.data);

                    fbMembersList.data.AddRange(communityPages);
                    // The page size is measured on the mapped list, so it relies on the mapper
                    // returning one member for each entry in the response data.
                    info.Cursor = communityPages.Count < int.Parse(count) ? "0" : fbGroupMembers.paging.next;
                    fbMembersList.infos.Add(info);
                    fbMembersList.data.ForEach(m => m.AccountId = account._id);
                    // IsMe compares each member's PageInfo.PageId with the account's
                    // SourceNetworkId, so every mapped member needs a PageInfo.
                    fbMembersList.data.ForEach(m => m.IsMe = m.PageInfo.PageId == account.SourceNetworkId);
                }
                mre.Set();
            }), new ErrorCallback((err) =>
            {
                mre.Set();
            }), communityId, info.Cursor, count);
            mre.WaitOne(20000);

            return fbMembersList;
        }
        /// <summary>
        /// Fetches one page of Facebook event members for eventId, with the same cursor rule as the
        /// group member loader: fewer than count items gives "0", otherwise paging.next. It does
        /// not set IsMe.
        /// </summary>
        public static LoadHelper<GeneralCommunityMember> GetFbEventMembers(Account account, LoadInfo info, string count, string eventId)
        {
            ManualResetEvent mre = new ManualResetEvent(false);

            var fbMembersList = new LoadHelper<GeneralCommunityMember>();
            fbMembersList.data = new List<GeneralCommunityMember>();
            fbMembersList.infos = new List<LoadInfo>();

            var facebookRepository = new FacebookRepository(account.Token);
            facebookRepository.GetEventMembers(new RequestCallback<FbEdge<FbMembers>>((fbEventMembers) =>
            {
                if (fbEventMembers != null)
                {
                    List<GeneralCommunityMember> communityPages = FacebookMapper.MapToGeneralCommunityMembers(fbEventMembers.data);

                    fbMembersList.data.AddRange(communityPages);
                    info.Cursor = communityPages.Count < int.Parse(count) ? "0" : fbEventMembers.paging.next;
                    fbMembersList.infos.Add(info);
                    fbMembersList.data.ForEach(m => m.AccountId = account._id);
                }
                mre.Set();
            }), new ErrorCallback((err) =>
            {
                mre.Set();
            }), eventId, count, info.Cursor);
            mre.WaitOne(20000);

            return fbMembersList;
        }
        /// <summary>
        /// Returns hesitating members of an event. Only Facebook accounts are served; every other
        /// network type returns null.
        /// </summary>
        public static async Task<LoadHelper<GeneralCommunityMember>> GetEventHesitatingMembers(Account account, LoadInfo info, string count, string eventId)
        {
            return await Task.Factory.StartNew(() =>
            {
                LoadHelper<GeneralCommunityMember> membersList = null;

                switch (account.NetworkType)
                {
                    case "Facebook":
                        {
                            membersList = GetFbEventHesitatingMembers(account, info, count, eventId);
                            break;
                        }
                }
                if (membersList != null)
                {
                    // The account id is stamped again here, though the Facebook loader has already
                    // set it on every member.
                    membersList.data.ForEach(m => m.AccountId = account._id);
                }

                return membersList;
            });
        }

        /// <summary>
        /// Fetches one page of Facebook event members in the hesitating state, with the same paging
        /// rule as the other Facebook member loaders: fewer than count items gives cursor "0",
        /// otherwise paging.next.
        /// </summary>
        public static LoadHelper<GeneralCommunityMember> GetFbEventHesitatingMembers(Account account, LoadInfo info, string count, string eventId)
        {
            ManualResetEvent mre = new ManualResetEvent(false);

            var fbMembersList = new LoadHelper<GeneralCommunityMember>();
            fbMembersList.data = new List<GeneralCommunityMember>();
            fbMembersList.infos = new List<LoadInfo>();

            var facebookRepository = new FacebookRepository(account.Token);
            facebookRepository.GetEventHesitatingMembers(new RequestCallback<FbEdge<FbMembers>>((fbEventMembers) =>
            {
                if (fbEventMembers != null)
                {
                    List<GeneralCommunityMember> communityPages = FacebookMapper.MapToGeneralCommunityMembers(fbEventMembers.data);

                    fbMembersList.data.AddRange(communityPages);
                    info.Cursor = communityPages.Count < int.Parse(count) ? "0" : fbEventMembers.paging.next;
                    fbMembersList.infos.Add(info);
                    fbMembersList.data.ForEach(m => m.AccountId = account._id);
                }
                mre.Set();
            }), new ErrorCallback((err) =>
            {
                mre.Set();
            }), eventId, count, info.Cursor);
            mre.WaitOne(20000);

            return fbMembersList;
        }
        /// <summary>
        /// Returns requests sent by users to join a community. The ClientApi backend uses its
        /// member list with "RequestsFromUsers", and VK uses its follower list. Other network types
        /// get an uninitialised LoadHelper, and a null account or info throws a
        /// NullReferenceException.
        /// </summary>
        public static async Task<LoadHelper<GeneralCommunityMember>> GetCommunityRequestsFromUsers(Account account, LoadInfo info, string count, string communityId)
        {
            if (communityId.Contains("-"))
            {
                communityId = communityId.Remove(0, 1);
            }

            if (account != null && info != null)
            {
                switch (account.NetworkType)
                {
                    case "RALLENIX":
                        return await GetRallenixCommunityMembers(account, info, count, communityId, "RequestsFromUsers");

                    case "VKontakte":
                        return await GetVkCommunityFolowers(account, info, count, communityId);

                    default:
                        return new LoadHelper<GeneralCommunityMember>();
                }
            }
            throw null;
        }
        /// <summary>
        /// Fetches one page of a VK community's followers. Paging matches GetVkCommunityMembers:
        /// the end test uses count, the next offset adds the number of items returned, and info is
        /// added after the wait even on error or timeout.
        /// </summary>
        public static async Task<LoadHelper<GeneralCommunityMember>> GetVkCommunityFolowers(Account account, LoadInfo info, string count, string communityId)
        {
            var task = new TaskFactory();
            LoadHelper<GeneralCommunityMember> vkMembers = new LoadHelper<GeneralCommunityMember>();
            vkMembers.data = new List<GeneralCommunityMember>();
            vkMembers.infos = new List<LoadInfo>();

            ManualResetEvent mre = new ManualResetEvent(false);
            return await task.StartNew(() =>
            {
                var loadInfo = new LoadInfo();
                loadInfo.AccountId = account._id;

                var vkRepository = new VKRepository(account.TokenSecret, account.Token);
                vkRepository.GetCommunityFolowers(new RequestCallback<VKGenericRoot<VKList<VKUser>>>((VKMembers) =>
                {
                    List<GeneralCommunityMember> items = VKontakteMapper.MapToGeneralCommunityMembers(VKMembers.response.items);
                    foreach (var m in items)
                    {
                        m.AccountId = account._id;
                    }

                    vkMembers.data.AddRange(items);
                    vkMembers.totalCount = VKMembers.response.count;
                    // Example: total 70, cursor 40, count 30 gives 70 ≤ 70, so "0"; with total 90
                    // and 30 items returned, the cursor becomes "70".
                    info.Cursor = VKMembers.response.count <= (int.Parse(info.Cursor) + int.Parse(count)) ? "0" : (int.Parse(info.Cursor) + VKMembers.response.items.Count).ToString();
                    mre.Set();
                }), new ErrorCallback((err) => { mre.Set(); }), communityId, info.Cursor, count);
                mre.WaitOne(20000);
                vkMembers.infos.Add(info);

                return vkMembers;
            });
        }

        /// <summary>
        /// Loads the communities each account has asked to join. Only ClientApi accounts are
        /// served, through the group loader with "All" and "Requests". Accounts of other types, or
        /// whose page fails, are skipped without setting error.
        /// </summary>
        public static async Task<LoadHelper<GeneralCommunity>> GetUserRequestsToCommunities(List<Account> accounts, List<LoadInfo> infoList, string count, string pageId = null)
        {
            return await Task.Factory.StartNew(() =>
            {
                var groupsLoadHelper = new LoadHelper<GeneralCommunity>();
                groupsLoadHelper.data = new List<GeneralCommunity>();
                groupsLoadHelper.infos = new List<LoadInfo>();
                groupsLoadHelper.totalCount = 0;


                foreach (var account in accounts)
                {
                    var info = infoList.FirstOrDefault<LoadInfo>(i => i.AccountId == account._id);
                    if (info != null)
                    {
                        LoadHelper<GeneralCommunity> loadHelper = null;

                        switch (account.NetworkType)
                        {
                            #region RALLENIX case
                            case "RALLENIX":
                                loadHelper = GetGroupsFromRALLENIX(account, info, count, pageId, "All", "Requests");
                                break;
                            #endregion
                        }

                        if ((loadHelper != null) && (loadHelper.data != null) && (loadHelper.infos != null) && loadHelper.infos.Any())
                        {
                            groupsLoadHelper.infos.Add(loadHelper.infos.First<LoadInfo>());
                            groupsLoadHelper.data.AddRange(loadHelper.data);
                            groupsLoadHelper.totalCount += loadHelper.totalCount;
                        }

                    }
                }
                return groupsLoadHelper;
            });
        }

        /// <summary>
        /// Returns invitations a community has sent to users: the ClientApi backend with
        /// "RequestsToUsers", or the VK invite list. Other network types get an uninitialised
        /// LoadHelper, and a null account or info throws a NullReferenceException.
        /// </summary>
        public static async Task<LoadHelper<GeneralCommunityMember>> GetCommunityRequestsToUsers(Account account, LoadInfo info, string count, string communityId)
        {
            if (communityId.Contains("-"))
            {
                communityId = communityId.Remove(0, 1);
            }

            if (account != null && info != null)
                switch (account.NetworkType)
                {
                    case "RALLENIX":
                        return await GetRallenixCommunityMembers(account, info, count, communityId, "RequestsToUsers");                      

                    case "VKontakte":
                        return await GetVkCommunityRequests(account, info, count, communityId);                       

                    default:
                        return new LoadHelper<GeneralCommunityMember>();
                }
            else throw null;
        }

      
        /// <summary>
        /// Fetches one page of users invited to a VK community. The paging rule and the
        /// unconditional return of info after the wait match the other VK member loaders.
        /// </summary>
        public static async Task<LoadHelper<GeneralCommunityMember>> GetVkCommunityRequests(Account account, LoadInfo info, string count, string communityId)
        {
            var task = new TaskFactory();
            LoadHelper<GeneralCommunityMember> vkMembers = new LoadHelper<GeneralCommunityMember>();
            vkMembers.data = new List<GeneralCommunityMember>();
            vkMembers.infos = new List<LoadInfo>();

            ManualResetEvent mre = new ManualResetEvent(false);
            return await task.StartNew(() =>
            {
                var loadInfo = new LoadInfo();
                loadInfo.AccountId = account._id;

                var vkRepository = new VKRepository(account.TokenSecret, account.Token);
                vkRepository.GetCommunityInvites(new RequestCallback<VKGenericRoot<VKList<VKUser>>>((VKMembers) =>
                {
                    List<GeneralCommunityMember> items = VKontakteMapper.MapToGeneralCommunityMembers(VKMembers.response.items);
                    foreach (var m in items)
                    {
                        m.AccountId = account._id;
                    }

                    vkMembers.data.AddRange(items);
                    vkMembers.totalCount = VKMembers.response.count;
                    info.Cursor = VKMembers.response.count <= (int.Parse(info.Cursor) + int.Parse(count)) ? "0" : (int.Parse(info.Cursor) + VKMembers.response.items.Count).ToString();
                    mre.Set();
                }), new ErrorCallback((err) => { mre.Set(); }), communityId, info.Cursor, count);
                mre.WaitOne(20000);
                vkMembers.infos.Add(info);

                return vkMembers;
            });
        }

        /// <summary>
        /// Loads community invitations received by each account: ClientApi accounts via the group
        /// loader with "All" and "Invites", VK accounts via GetInvitesFromGroupVK. Failed pages are
        /// skipped without setting error.
        /// </summary>
        public static async Task<LoadHelper<GeneralCommunity>> GetUserInvitesFromCommunities(List<Account> accounts, List<LoadInfo> infoList, string count, string pageId = null)
        {
            return await Task.Factory.StartNew(() =>
            {
                var groupsLoadHelper = new LoadHelper<GeneralCommunity>();
                groupsLoadHelper.data = new List<GeneralCommunity>();
                groupsLoadHelper.infos = new List<LoadInfo>();
                groupsLoadHelper.totalCount = 0;


                foreach (var account in accounts)
                {
                    var info = infoList.FirstOrDefault<LoadInfo>(i => i.AccountId == account._id);
                    if (info != null)
                    {
                        LoadHelper<GeneralCommunity> loadHelper = null;

                        switch (account.NetworkType)
                        {
                            #region RALLENIX case
                            case "RALLENIX":
                                loadHelper = GetGroupsFromRALLENIX(account, info, count, pageId, "All", "Invites");
                                break;
                            #endregion

                            #region VK case
                            case "VKontakte":
                                loadHelper = GetInvitesFromGroupVK(account, info, count);
                                break;
                            #endregion
                        }

                        if ((loadHelper != null) && (loadHelper.data != null) && (loadHelper.infos != null) && loadHelper.infos.Any())
                        {
                            groupsLoadHelper.infos.Add(loadHelper.infos.First<LoadInfo>());
                            groupsLoadHelper.data.AddRange(loadHelper.data);
                            groupsLoadHelper.totalCount += loadHelper.totalCount;
                        }

                    }
                }
                return groupsLoadHelper;
            });
        }

        /// <summary>
        /// Loads the VK community invitations the account has received and maps each into a
        /// GeneralCommunity. The request takes no offset or count, while the cursor is advanced
        /// locally from the reported total. On error or timeout, the result has empty lists and no
        /// LoadInfo.
        /// </summary>
        public static LoadHelper<GeneralCommunity> GetInvitesFromGroupVK(Account account, LoadInfo info, string count)
        {
            var task = new TaskFactory();
            ManualResetEvent mre = new ManualResetEvent(false);

            var result = new LoadHelper<GeneralCommunity>();
            result.data = new List<GeneralCommunity>();
            result.infos = new List<LoadInfo>();

            VKRepository vkRep = new VKRepository(account.TokenSecret, account.Token);

            vkRep.GetMyInvitesInGroup(new RequestCallback<VKGenericRoot<VKGroupInvitations>>((Invites) =>
            {
                foreach (var item in Invites.response.items)
                {
                    // Only the name, the 200-pixel photo and the id are carried over; the id is
                    // reused as both the page id and the community _id.
                    var group = new GeneralCommunity
                    {
                        PageInfo = new PageInfo { Name = item.name, AvatarUrl = item.photo_200, PageId = item.id.ToString() },
                        _id = item.id.ToString(),
                        NetworkType = account.NetworkType,
                        AccountId = account._id,
                    };

                    result.data.Add(group);
                }
                // Example: a reported count of 8, cursor "0" and count "20" give 20 ≥ 8, so the
                // cursor becomes "0".
                info.Cursor = Invites.response.count <= (int.Parse(info.Cursor) + int.Parse(count)) ? "0" : (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                result.infos.Add(info);
                result.totalCount = Invites.response.count;
                mre.Set();
            }), new ErrorCallback((err) => { mre.Set(); }));
            mre.WaitOne(20000);
            return result;
        }

        /// <summary>
        /// Returns the account's role in a community. Only ClientApi accounts are queried; VK,
        /// Facebook and any other network type get "Member".
        /// </summary>
        public static async Task<string> GetMemberRole(Account account, string communityId)
        {
            string role = "Member";
            switch (account.NetworkType)
            {               
                case "VKontakte":
                    break;

                case "RALLENIX":
                    role = await GetRALLENIXMembersRole(communityId, account);
                    break;

                case "Facebook":
                    break;
            }
            return role;
        }

        /// <summary>
        /// Asks the ClientApi backend for the role of the account's SourceNetworkId in communityId.
        /// "Member" is kept on timeout or on a non-401 error. After a 401 with a token, tokens are
        /// refreshed and the query is awaited again before the event is set.
        /// </summary>
        public static async Task<string> GetRALLENIXMembersRole(string communityId, Account account)
        {
            return await Task.Factory.StartNew(() =>
            {
                ManualResetEvent mre = new ManualResetEvent(false);
                string role = "Member";

                var client = new ClientApi(account.Token);
                client.GetMembersRole(new RequestCallback<string>(
                    new Action<string>((Role) =>
                    {
                        role = Role;
                        mre.Set();
                    })), new ErrorCallback(async (err) =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);

                            role = await GetRALLENIXMembersRole(communityId, account);
                        }

                        mre.Set();
                    }), communityId, account.SourceNetworkId);
                mre.WaitOne(20000);

                return role;
            });
        }

        /// <summary>
        /// Checks whether the account is among the VK administrators of groupId by comparing ids.
        /// False is returned on error, on an empty administrator list, or when no answer arrives
        /// within 20 seconds.
        /// </summary>
        public static bool IsGroupAdministratorVK(string groupId, Account account)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            bool isAdmini = false;

            VKRepository vkRep = new VKRepository(account.TokenSecret, account.Token);
            vkRep.CheckAdministratorOfGroup(new RequestCallback<VKGenericRoot<GroupAdministrator>>((Administarator) =>
            {
                if (Administarator.response.items.Count > 0)
                {
                    foreach (VKCheckGroupAdministrator item in Administarator.response.items)
                    {
                        // SourceNetworkId is converted with Convert.ToInt64, so it must be numeric
                        // for the comparison; the loop stops at the first match.
                        if (item.id == Convert.ToInt64(account.SourceNetworkId))
                        {
                            isAdmini = true;
                            break;
                        }
                    }
                }
                mre.Set();
            }), new ErrorCallback((err) => { mre.Set(); }), groupId);
            mre.WaitOne(20000);

            return isAdmini;
        }

        /// <summary>
        /// Asks VK which of the given friends belong to groupId; friendIds is passed through as one
        /// string. The response list replaces the initial empty list, and on error or timeout the
        /// empty list is returned.
        /// </summary>
        public static async Task<List<VKIsMember>> CheckFriendsInGroup(Account account, string groupId, string friendIds)
        {
            var task = new TaskFactory();
            ManualResetEvent mre = new ManualResetEvent(false);

            return await task.StartNew(() =>
            {
                List<VKIsMember> FriendsStateInGroup = new List<VKIsMember>();
                VKRepository vkRep = new VKRepository(account.TokenSecret, account.Token);
                vkRep.CheckFriendInGroup(new RequestCallback<VKGenericRoot<List<VKIsMember>>>((isMember) =>
                {
                    FriendsStateInGroup = isMember.response;
                    mre.Set();
                }), new ErrorCallback((err) => { mre.Set(); }), friendIds, groupId);
                mre.WaitOne(20000);
                return FriendsStateInGroup;
            });
        }

        /// <summary>
        /// Checks whether a VK user belongs to groupId: friendId when it is non-empty, otherwise
        /// the account's own SourceNetworkId. The result is false on error or timeout.
        /// </summary>
        public static bool IsVKGroupMember(Account account, string groupId, string friendId = null)
        {
            var task = new TaskFactory();
            ManualResetEvent mre = new ManualResetEvent(false);

            string accountId = null;

            if (!string.IsNullOrEmpty(friendId))
            {
                accountId = friendId;
            }
            else
            {
                accountId = account.SourceNetworkId;
            }


            bool isGroupMember = false;
            VKRepository vkRep = new VKRepository(account.TokenSecret, account.Token);
            vkRep.CheckIsGroupMember(new RequestCallback<VKGenericRoot<string>>((isMember) =>
            {
                // Only the exact response string "1" counts as membership; any other value gives
                // false.
                isGroupMember = isMember.response == "1" ? true : false;
                mre.Set();
            }), new ErrorCallback((err) => { mre.Set(); }), accountId, groupId);
            mre.WaitOne(20000);

            return isGroupMember;
        }

        /// <summary>
        /// Searches communities by text for each account that has a matching LoadInfo, serving
        /// ClientApi and VK accounts only. filter "MIsGroups" searches groups, and any other value
        /// searches events. Pages are merged as in the other multi-account loaders, and failures
        /// are skipped without setting error.
        /// </summary>
        public static async Task<LoadHelper<GeneralCommunity>> GetFilteredGroups(List<Account> accounts, List<LoadInfo> infoList, string count, string filter, string filterText, string pageId = null)
        {
            return await Task.Factory.StartNew(() =>
            {
                var groupsLoadHelper = new LoadHelper<GeneralCommunity>();
                groupsLoadHelper.data = new List<GeneralCommunity>();
                groupsLoadHelper.infos = new List<LoadInfo>();
                groupsLoadHelper.totalCount = 0;
                var responseData = new List<GeneralCommunity>();

                foreach (var account in accounts)
                {
                    var info = infoList.FirstOrDefault<LoadInfo>(i => i.AccountId == account._id);
                    if (info != null)
                    {
                        LoadHelper<GeneralCommunity> loadHelper = null;

                        switch (account.NetworkType)
                        {
                            #region RALLENIX case

                            case "RALLENIX":
                                // The ClientApi backend expects capitalised kinds "Group" or
                                // "Event", with the search text in filterText.
                                loadHelper = GetFilteredCommunitiesFromRALLENIX(account, info, count, pageId, filter == "MIsGroups" ? "Group" : "Event", filterText);
                                break;

                            #endregion

                            #region VK case  
                            
                            case "VKontakte":
                                // VK expects lowercase "group" or "event"; here filterText is
                                // passed as the repository's filter argument.
                                loadHelper = GetFilteredCommunitiesFromVK(account, info, count, filterText, filter == "MIsGroups" ? "group" : "event");
                                break;

                            #endregion
                        }

                        if ((loadHelper != null) && (loadHelper.data != null) && (loadHelper.infos != null) && loadHelper.infos.Any())
                        {
                            groupsLoadHelper.infos.Add(loadHelper.infos.First<LoadInfo>());
                            groupsLoadHelper.data.AddRange(loadHelper.data);
                            groupsLoadHelper.totalCount += loadHelper.totalCount;
                        }
                    }
                }
                return groupsLoadHelper;
            });
        }

        /// <summary>
        /// Runs a VK community search for the text in filter, restricted to type, one offset page
        /// at a time. Cursor handling is as in the group loader. An error sets data to null so the
        /// page is dropped. Unlike GetGroupsFromVK, this method has no done gate.
        /// </summary>
        private static LoadHelper<GeneralCommunity> GetFilteredCommunitiesFromVK(Account account, LoadInfo info, string count, string filter, string type)
        {
            var vkGroups = new LoadHelper<GeneralCommunity>();
            vkGroups.data = new List<GeneralCommunity>();
            vkGroups.infos = new List<LoadInfo>();

            ManualResetEvent mre = new ManualResetEvent(false);

            VKRepository vkRep = new VKRepository(account.TokenSecret, account.Token);
            LoadInfo loadH = new LoadInfo();
            loadH.AccountId = account._id;

            vkRep.GetFilteredGroups(new RequestCallback<VKGenericRoot<VKList<VKGroup>>>((VKGroups) =>
           {
               //parse data from VK and return it as container class
               var vkL = VKGroups.response;

               List<GeneralCommunity> items = VKontakteMapper.MapToGeneralCommunityList(vkL);
               vkGroups.data.AddRange(items);
               foreach (var g in vkGroups.data)
               {
                   g.AccountId = account._id;
               }
               info.Cursor = VKGroups.response.count <= (int.Parse(info.Cursor) + int.Parse(count)) ? "0" : (int.Parse(info.Cursor) + int.Parse(count)).ToString();
               vkGroups.infos.Add(info);
               vkGroups.totalCount = vkL.count;
               mre.Set();
           }), new ErrorCallback((err) =>
           {
               vkGroups.data = null;
               mre.Set();
           }), filter, type, info.Cursor, count);
            mre.WaitOne(20000);

            return vkGroups;
        }

        /// <summary>
        /// Same flow as GetGroupsFromRALLENIX, but the request also carries filterText, and filter
        /// holds "Group" or "Event". A null response, a missing data list or a timeout leaves empty
        /// lists and no LoadInfo. A 401 with a token triggers a refresh and a synchronous retry
        /// with the same arguments.
        /// </summary>
        private static LoadHelper<GeneralCommunity> GetFilteredCommunitiesFromRALLENIX(Account account, LoadInfo info, string count, string pageId, string filter, string filterText)
        {
            var rallenixCommunities = new LoadHelper<GeneralCommunity>();
            rallenixCommunities.data = new List<GeneralCommunity>();
            rallenixCommunities.infos = new List<LoadInfo>();

            ManualResetEvent mre = new ManualResetEvent(false);

            var client = new ClientApi(account.Token);
            client.GetFilteredCommunities(new RequestCallback<ListRALLENIX<GeneralCommunity>>((foundGroups) =>
            {
                if (foundGroups != null)
                {
                    //parse all info from RALLENIX and map to return object (container class)
                    if (foundGroups.data != null)
                    {
                        foreach (var item in foundGroups.data)
                        {
                            item.NetworkType = "RALLENIX";
                            item.AccountId = account._id;
                            rallenixCommunities.data.Add(item);
                        }
                        //parse cursor value for info object property
                        info.Cursor = foundGroups.total <= (int.Parse(info.Cursor) + int.Parse(count))
                                ? "0"
                                : (int.Parse(info.Cursor) + int.Parse(count)).ToString();
                        //add info object to return result
                        rallenixCommunities.infos.Add(info);
                        rallenixCommunities.totalCount = foundGroups.total;
                    }

                    mre.Set();
                }
                else mre.Set();//if result is null, return empty result to not crush loading of all data

            }), new ErrorCallback((err) =>
            {
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                {
                    GetPage.RefreshTokens(account);
                    rallenixCommunities = GetFilteredCommunitiesFromRALLENIX(account, info, count, pageId, filter, filterText);
                }
                mre.Set();
            }), pageId ?? account.SourceNetworkId, filter, filterText, count, info.Cursor);
            mre.WaitOne(20000);

            return rallenixCommunities;
        }

        /// <summary>
        /// Returns how many groups pageId has on the account's network. A ClientApi or VK failure
        /// gives 0, Twitter gives 0 at once, and any other network type keeps the initial -1. Each
        /// backend answers in its own way, as the cases below show.
        /// </summary>
        public static async Task<int> GetGroupCount(Account account, string pageId)
        {
            return await Task.Factory.StartNew(() =>
            {
                ManualResetEvent mre = new ManualResetEvent(false);
                // -1 marks "no answer". It stays on a timeout or when the ClientApi backend
                // returns null, and the multi-account overload treats it as 0.
                int result = -1;
                switch (account.NetworkType)
                {
                    case "RALLENIX":
                        {
                            var client = new ClientApi(account.Token);
                            // Asks for one group from offset "0" and reads the reported total, so
                            // the count does not depend on page size.
                            client.GetCommunities(new RequestCallback<ListRALLENIX<GeneralCommunity>>((foundGroups) =>
                            {
                                if (foundGroups != null)
                                {
                                    var groups = foundGroups;
                                    result = groups.total;
                                    mre.Set();
                                }
                                else mre.Set();
                            }), new ErrorCallback(async (err) =>
                            {
                                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                                {
                                    GetPage.RefreshTokens(account);
                                    result = await GetGroupCount(account, pageId);
                                }

                                mre.Set();
                            }), pageId, "Group", "1", "0", "Communities");
                            break;
                        }
                    case "VKontakte":
                        {
                            var vkRep = new VKRepository(account.TokenSecret, account.Token);
                            vkRep.GetGroups(new RequestCallback<VKGenericRoot<VKList<VKGroup>>>((vkGroups) =>
                            {
                                result = vkGroups.response.count;
                                mre.Set();
                            }), new ErrorCallback((err) =>
                            {
                                result = 0;
                                mre.Set();
                            }), pageId, "1", null, "");
                            break;
                        }
                    case "Facebook":
                        {
                            var facebookRepository = new FacebookRepository(account.Token);
                            facebookRepository.GetGroups(new RequestCallback<FbEdge<FbGroup>>((fbGroups) =>
                            {
                                if (fbGroups != null)
                                {
                                    result = fbGroups.data.Count;
                                }
                                mre.Set();
                            }), new ErrorCallback((err) =>
                            {
                                result = 0;
                                mre.Set();
                            }), int.MaxValue.ToString(), pageId, "0");
                            break;
                        }
                    case "Twitter":
                        {
                            // Twitter returns 0 without starting a request or waiting on the
                            // event.
                            return 0;
                        }
                }
                // Shared by every case: the event is set by whichever callback fires, and the wait
                // ends after 20 seconds otherwise.
                mre.WaitOne(20000);
                return result;
            });
        }


        /// <summary>
        /// Loads topics of a community from the ClientApi backend, starting at loadHelper.Cursor
        /// with up to count items. A response replaces the initial empty list, even with null.
        /// Timeouts and non-401 errors return the empty list, and a 401 with a token refreshes
        /// tokens and awaits the same call again.
        /// </summary>
        public static async Task<ListRALLENIX<Topic>> GetRallenixTopics(Account account, string communityId, LoadInfo loadHelper, int count)
        {
            ListRALLENIX<Topic> returnValue = new ListRALLENIX<Topic>();
            returnValue.data = new List<Topic>();

            return await Task.Factory.StartNew(() =>
            {
                ManualResetEvent mreCommunities = new ManualResetEvent(false);
                var client = new ClientApi(account.Token);
                client.GetTopics(new RequestCallback<ListRALLENIX<Topic>>
                    ((result) =>
                    {
                        returnValue = result;
                        mreCommunities.Set();
                    }), new ErrorCallback(async (err) =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            returnValue = await GetRallenixTopics(account, communityId, loadHelper, count);
                        }

                        mreCommunities.Set();
                    }), communityId, loadHelper.Cursor, count);
                mreCommunities.WaitOne(20000);
                return returnValue;
            });
        }

        /// <summary>
        /// Loads the messages of a topic from the ClientApi backend, starting at loadInfo.Cursor
        /// with up to count items. The result starts as null, so a timeout returns null.
        /// </summary>
        public static async Task<ListRALLENIX<Comment>> GetTopicMessages(Account account, string communityId, string topicId,LoadInfo loadInfo, int count)
        {
            ListRALLENIX<Comment> returnValue = null;
            return await Task.Factory.StartNew(() =>
            {
                ManualResetEvent mreCommunities = new ManualResetEvent(false);
                var client = new ClientApi(account.Token);
                client.GetTopicMessages(new RequestCallback<ListRALLENIX<Comment>>
                    ((result) =>
                    {
                        returnValue = result;
                        mreCommunities.Set();
                    }), new ErrorCallback(async (err) =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            returnValue = await GetTopicMessages(account, communityId, topicId, loadInfo, count);
                        }
                        returnValue = null;
                        mreCommunities.Set();
                    }), communityId, topicId, loadInfo.Cursor, count);
                mreCommunities.WaitOne(20000);
                return returnValue;
            });
        }

        /// <summary>
        /// Adds the group counts of all accounts, queried one after another for each account's own
        /// SourceNetworkId. Negative results, such as the -1 left when no answer arrives, add
        /// nothing. An empty list gives 0.
        /// </summary>
        public static async Task<int> GetGroupCount(List<Account> accounts)
        {
            int total = 0;
            foreach (var acc in accounts)
            {
                var count = await GetGroupCount(acc, acc.SourceNetworkId);
                total += count > 0 ? count : 0;
            }

            return total;
        }

        /// <summary>
        /// Requests avatars for the given ids from the ClientApi backend; the response list
        /// replaces the initial empty list. Timeouts and non-401 errors return the empty list, and
        /// a 401 with a token refreshes tokens and awaits the same request again.
        /// </summary>
        public static async Task<List<string>> GetAvatarsByIds(Account account, List<string> ids)
        {
            List<string> returnValue = new List<string>();
            return await Task.Factory.StartNew(() =>
            {
                ManualResetEvent mreCommunities = new ManualResetEvent(false);
                var client = new ClientApi(account.Token);
                client.GetAvatarsByIs(new RequestCallback<List<string>>
                    ((result) =>
                    {
                        returnValue = result;
                        mreCommunities.Set();
                    }), new ErrorCallback(async (err) =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            returnValue = await GetAvatarsByIds(account, ids);
                        }

                        mreCommunities.Set();
                    }), ids);
                mreCommunities.WaitOne(20000);
                return returnValue;
            });
        }

        /// <summary>
        /// Loads the sticker packs offered for purchase from the ClientApi backend. A response
        /// replaces the initial empty list; errors other than a retried 401, and timeouts, return
        /// it unchanged.
        /// </summary>
        public static async Task<List<CCommunityPage>> GetBuyableStickers(Account account)
        {
            List<CCommunityPage> returnValue = new List<CCommunityPage>();
            return await Task.Factory.StartNew(() =>
            {
                // A null account returns the empty list without creating a client.
                if (account == null) return returnValue;

                ManualResetEvent mreCommunities = new ManualResetEvent(false);
                var client = new ClientApi(account.Token);
                client.GetBuyableStickers(new RequestCallback<List<CCommunityPage>>
                    ((result) =>
                    {
                        returnValue = result;
                        mreCommunities.Set();
                    }), new ErrorCallback(async (err) =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            returnValue = await GetBuyableStickers(account);
                        }

                        mreCommunities.Set();
                    }));
                mreCommunities.WaitOne(20000);

                return returnValue;
            });
        }

        /// <summary>
        /// Loads the paid sticker identifiers for the account from the ClientApi backend. The empty
        /// list is returned on a timeout or a non-401 error. A 401 with a token refreshes tokens
        /// and awaits the same request again.
        /// </summary>
        public static async Task<List<string>> GetPaidStickers(Account account)
        {
            List<string> returnValue = new List<string>();
            return await Task.Factory.StartNew(() =>
            {
                ManualResetEvent mreCommunities = new ManualResetEvent(false);
                var client = new ClientApi(account.Token);
                client.GetPaidStickers(new RequestCallback<List<string>>
                    ((result) =>
                    {
                        returnValue = result;
                        mreCommunities.Set();
                    }), new ErrorCallback(async (err) =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            returnValue = await GetPaidStickers(account);
                        }

                        mreCommunities.Set();
                    }));
                mreCommunities.WaitOne(20000);

                return returnValue;
            });
        }

        /// <summary>
        /// Returns the coin count of community groupId from the ClientApi backend. It stays 0 on a
        /// timeout or a non-401 error. A 401 with a token refreshes tokens and awaits the same
        /// query before the wait is released.
        /// </summary>
        public static async Task<int> GetCommunityCoinsCount(Account account, string groupId)
        {
            var result = 0;
            return await Task.Factory.StartNew(() =>
            {
                var mre = new ManualResetEvent(false);
                
                var client = new ClientApi(account.Token);
                client.GetCommunityCoinsCount(new RequestCallback<int>
                    ((r) =>
                    {
                        result = r;
                        mre.Set();
                    }), new ErrorCallback(async (err) =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            result = await GetCommunityCoinsCount(account, groupId);
                        }

                        mre.Set();
                    }), groupId);
                mre.WaitOne(20000);

                return result;
            });
        }
    }
}
