/*
 * Models community membership and admin roles. CommunityMember combines the member's PageInfo, a
 * role string, an AdminRoleId string, a nullable confirmation flag, subcommunity ids and a list of
 * performed actions typed as MonetaryPolicy. AdminCommunityRole names a role, bundles its
 * RoleCapability and says whether the role may be deleted.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class CommunityMember : Collection
    {
        public PageInfo PageInfo { get; set; }

        //Role == "member" or "owner" or admin or editor or moderator;
        public string Role { get; set; }

        public string AdminRoleId { get; set; }

        public bool? IsConfirmed { get; set; }

        //member subCommunity list;
        public List<string> Subcommunities;

        //postonwall, comment etc.
        public List<MonetaryPolicy> PerformedActions { get; set; }
    }

    public class AdminCommunityRole : Collection
    {
        public string Name { get; set; }

        public RoleCapability Capability { get; set; }

        public bool CanBeDeleted { get; set; }
    }

    /// <summary>
    /// Eight independent permission flags; each defaults to false, so a new RoleCapability grants
    /// nothing until set.
    /// </summary>
    public class RoleCapability
    {
        public bool CanDeletePost { get; set; }

        public bool CanChangeRole { get; set; }

        public bool CanRenameGroup { get; set; }

        public bool CanChangeInfo { get; set; }

        public bool CanChangeGroupType { get; set; }

        public bool CanAcceptRequests { get; set; }

        public bool CanDeleteMembers { get; set; }

        public bool CanPostByGroup { get; set; }
    }
}
