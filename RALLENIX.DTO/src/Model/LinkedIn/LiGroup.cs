/*
 * Data shapes for a group, the viewer's relation to it, and a membership record linking an
 * LiPerson to an LiGroup. Code-and-name pairs such as category, membership state and digest
 * frequency share the LiCodeName type. Posts appear both on the group and on the membership, each
 * as its own LiCollection.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
    public class LiGroup
    {
        public string id { get; set; }
        public string name { get; set; }
        public string shortDescription { get; set; }
        public string description { get; set; }
        public LiGroupRelationToViewer relationToViewer { get; set; }
        public LiCollection<LiPost> posts { get; set; }
        public LiCollection<LiCategoryCount> countsByCategory { get; set; }
        public bool isOpenToNonMembers { get; set; }
        public LiCodeName category { get; set; }
        public string websiteUrl { get; set; }
        public string siteGroupUrl { get; set; }
        public string locale { get; set; }
        public LiLocation location { get; set; }
        public bool allowMemberInvites { get; set; }
        public string smallLogoUrl { get; set; }
        public string largeLogoUrl { get; set; }
        public long numMembers { get; set; }
    }

    public class LiGroupRelationToViewer
    {
        /// <summary>
        /// Each available action is wrapped in an object holding only a code string.
        /// </summary>
        public LiCollection<LiMailboxItemAction> availableActions { get; set; }
        public LiCodeName membershipState { get; set; }
    }

    public class LiMailboxItemAction
    {
        public string code { get; set; }
    }

    public class LiCodeName
    {
        public string code { get; set; }
        public string name { get; set; }
    }

    public class LiCategoryCount
    {
        public LiCodeName category { get; set; }
        /// <summary>
        /// count is a long, so per-category totals are not limited to the int range.
        /// </summary>
        public long count { get; set; }
    }

    public class LiGroupMembership
    {
        public LiPerson person { get; set; }
        public LiGroup group { get; set; }
        public LiCodeName membershipState { get; set; }
        /// <summary>
        /// These boolean settings default to false when never set.
        /// </summary>
        public bool showGroupLogoInProfile { get; set; }
        public bool allowMessagesFromMembers { get; set; }
        public LiCodeName emailDigestFrequency { get; set; }
        public bool emailAnnouncementsFromManagers { get; set; }
        public LiCollection<LiPost> posts { get; set; }
    }
}
