/*
 * Declares three Collection subtypes that each carry a PageInfo: Community adds a type, a role
 * string, a nullable confirmation flag and an inviter, while Like and BookmarkInfo carry nothing
 * else.
 */
namespace RALLENIX.DTO.Mongo
{
    public class Community : Collection
    {
        public PageInfo PageInfo { get; set; }

        public string CommunityType { get; set; }

        //Role == "member" or "owner" в данный момент
        public string Role { get; set; }

        /// <summary>
        /// Nullable, so it has three states: true, false, and null when never set.
        /// </summary>
        public bool? IsConfirmed { get; set; }

        public string InvitedBy { get; set; }
    }

    public class Like : Collection
    {
        public PageInfo PageInfo { get; set; }
    }

    public class BookmarkInfo : Collection
    {
        public PageInfo PageInfo { get; set; }
    }
}
