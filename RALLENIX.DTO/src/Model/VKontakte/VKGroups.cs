/*
 * Replies about VKontakte group membership, administrators and invitations. Most are
 * count-plus-items pages.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKCheckGroupAdministrator
    {
        public long id { get; set; }

        public string role { get; set; }
    }

    /// <summary>
    /// count is read independently of items, so it is not checked against items.Count.
    /// </summary>
    public class GroupAdministrator
    {
        public int count { get; set; }

        public List<VKCheckGroupAdministrator> items { get; set; }
    }

    public class GroupInvites
    {
        public int count { get; set; }
        public List<VKGroupInvitedMember> items { get; set; }
    }
    public class VKGroupInvitations
    {
        public int count { get; set; }

        public List<VKInviteGroups> items { get; set; }
    }
    /// <summary>
    /// All three values are strings rather than numbers or booleans, so callers compare text.
    /// </summary>
    public class VKIsMember
    {
        public string member { get; set; }

        public string user_id { get; set; }

        public string invitation { get; set; }
    }
}
