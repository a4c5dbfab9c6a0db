/*
 * Search bundles results by kind, each held either as a LoadHelper page or as a plain list, with
 * protobuf-net member numbers on the result properties. GeneralPageSearchedPage adds a viewer's
 * relation flags to GeneralPage. Its two static mappers turn page lists into such pages: one
 * copies a friend flag from each page's profile, and the other works out the relation from each
 * page's Friend list against the viewer's id.
 */
using System.Collections.Generic;
using ProtoBuf;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.DTO.ViewModels
{
    public class Search
    {
        [ProtoMember(1)]
        public LoadHelper<GeneralPage> Users { get; set; }

        [ProtoMember(2)]
        public LoadHelper<GeneralCommunity> Groups { get; set; }

        [ProtoMember(3)]
        public LoadHelper<GeneralCommunity> Events { get; set; }

        [ProtoMember(4)]
        public List<GeneralPage> Companies { get; set; }

        [ProtoMember(5)]
        public List<Job> Jobs { get; set; }

        [ProtoMember(6)]
        public LoadHelper<GeneralPost> Posts { get; set; }

        [ProtoMember(8)]
        public LoadHelper<GeneralImage> Images { get; set; }

        public string SearchTarget { get; set; }

        public bool IsAdvancedSearch { get; set; }

        public List<string> TypeSearch { get; set; }

        [ProtoMember(7)]
        public List<GeneralPage> Pages { get; set; }
    }

    public class GeneralPageSearchedPage : GeneralPage
    {
        public bool IsFriend { get; set; }
        
        public bool IsSubscriber { get; set; }
        
        public bool IsRequest { get; set; }
        
        public string FriendState { get; set; }

        /// <summary>
        /// Returns one searched page per input, in input order, copying the listed fields and
        /// taking IsFriend from page.Profile.IsFriend, so every page must carry a Profile.
        /// IsSubscriber, IsRequest and FriendState stay false or null.
        /// </summary>
        public static List<GeneralPageSearchedPage> MapPagesToSearchedPages(List<GeneralPage> pages)
        {
            var searchedPages = new List<GeneralPageSearchedPage>();
            foreach (var page in pages)
            {
                var sp = new GeneralPageSearchedPage
                {
                    _id = page._id,
                    AvatarUrl = page.AvatarUrl,
                    NetworkType = page.NetworkType,
                    AccountId = page.AccountId,
                    FirstName = page.FirstName,
                    LastName = page.LastName,
                    Profile = page.Profile,
                    IsFriend = page.Profile.IsFriend,
                    IsMyPage = page.IsMyPage
                };
                searchedPages.Add(sp);
            }
            return searchedPages;
        }

        /// <summary>
        /// Marks the viewer's own page by comparing _id with myRallenixId. For any other page it looks
        /// for the viewer's entry in page.Friend and turns that entry's three-state IsConfirmed
        /// into one of the relation flags.
        /// </summary>
        public static List<GeneralPageSearchedPage> MapRALLENIXPagesToSearchedPages(List<GeneralPage> rallenixPages, string myRallenixId, string accountId)
        {
            var searchedPages = new List<GeneralPageSearchedPage>();
            foreach (var page in rallenixPages)
            {
                var sp = new GeneralPageSearchedPage
                {
                    _id = page._id,
                    AvatarUrl = page.AvatarUrl,
                    NetworkType = page.NetworkType,
                    AccountId = page.AccountId,
                    FirstName = page.FirstName,
                    LastName = page.LastName,
                    Profile = page.Profile,
                };


                if (sp._id == myRallenixId)
                {
                    sp.IsMyPage = true;
                }
                else
                {
                    // The viewer's own page never gets relation flags, and a page whose Friend
                    // list is null keeps all three flags false.
                    sp.IsMyPage = false;
                    if (page.Friend != null)
                    {
                        foreach (var friend in page.Friend)
                        {
                            // Every entry whose _id equals myRallenixId sets a flag, and the loop does
                            // not stop at the first match, so duplicate entries can leave more
                            // than one flag true.
                            if (friend._id == myRallenixId)
                            {
                                // true gives IsFriend, false gives IsRequest and null gives
                                // IsSubscriber. For example, an entry {_id = myRallenixId, IsConfirmed
                                // = null} yields IsSubscriber true, with IsFriend and IsRequest
                                // left false.
                                if (friend.IsConfirmed == true)
                                {
                                    sp.IsFriend = true;
                                }
                                else if (friend.IsConfirmed == false)
                                {
                                    sp.IsRequest = true;
                                }
                                else if (friend.IsConfirmed == null)
                                {
                                    sp.IsSubscriber = true;
                                }

                            }
                        }
                    }
                }

                searchedPages.Add(sp);
            }
            return searchedPages;
        }

    }
}
