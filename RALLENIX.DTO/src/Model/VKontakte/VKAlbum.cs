/*
 * VKontakte photo album as read from JSON. It holds the cover photo object along with its id and
 * src, and it nests VKPrivacy and VKSizes.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.VKontakte
{
    /// <summary>
    /// id and owner_id are strings while created and updated are long numbers. The flag fields are
    /// ints that read as 0 when absent.
    /// </summary>
    public class VKAlbum
    {
        #region Serialised Properties

        public string id { get; set; }

        public VKPhoto thumb { get; set; }

        public string thumb_id { get; set; }

        public string owner_id { get; set; }

        public string title { get; set; }

        public string description { get; set; }

        public long created { get; set; }

        public long updated { get; set; }

        public int size { get; set; }

        public int can_upload { get; set; }

        /// <summary>
        /// privacyview and privacycomment have no underscore, so the JSON keys must spell them the
        /// same way, ignoring case.
        /// </summary>
        public VKPrivacy privacyview { get; set; }

        public VKPrivacy privacycomment { get; set; }

        public int upload_by_admins_only { get; set; }

        public int comments_disabled { get; set; }

        public string thumb_src { get; set; }
        public List<VKSizes> sizes { get; set; }

        #endregion
    }
}
