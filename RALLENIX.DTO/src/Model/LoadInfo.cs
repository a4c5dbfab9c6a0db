/*
 * Pagination state for one account: the cursor to resume from and a request attribute string.
 */
#region


#endregion

namespace RALLENIX.DTO.Model
{
    /// <summary>
    ///     For pagination
    /// </summary>
    public class LoadInfo
    {
        public string Cursor { get; set; }
        public string AccountId { get; set; }
        public string RequestAttribute { get; set; }
    }
}
