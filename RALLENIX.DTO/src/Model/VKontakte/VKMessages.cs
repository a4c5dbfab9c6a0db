/*
 * Reply shapes for VKontakte dialogs, message history, friend changes and followers. Each pairs a
 * count with lists of messages or users. Item wraps one message together with its unread value.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKDialogs
    {
        #region Serialised Properties

        public int count { get; set; }

        public List<Item> items { get; set; }

        public List<VKUser> profiles { get; set; }

        #endregion
    }
    /// <summary>
    /// unread is an int and reads as 0 when the key is absent.
    /// </summary>
    public class Item
    {
        public VKMessage message { get; set; }

        public int unread { get; set; }
    }
    /// <summary>
    /// success and the *_deleted fields are strings while friend_status is an int, so these flags
    /// are checked as text.
    /// </summary>
    public class VKFriends
    {
        public string success { get; set; }
        public int user_id { get; set; }
        public int friend_status { get; set; }
        public string friend_deleted { get; set; }
        public string out_request_deleted { get; set; }
        public string in_request_deleted { get; set; }
        public string suggestion_deleted { get; set; }
    }
    /// <summary>
    /// areFriends is camelCase, and Newtonsoft.Json matches it to that key ignoring case.
    /// </summary>
    public class VKFollower
    {
        public int count { get; set; }
        public List<VKUser> followers { get; set; }
        public List<VKStatus> areFriends { get; set; }
    }
    public class VKStatus
    {
        public int user_id { get; set; }
        public int friend_status { get; set; }
        public string request_message { get; set; }
        public string read_state { get; set; }
    }
    /// <summary>
    /// profiles and profilesacc are separate VKUser lists, each filled only from its own key.
    /// </summary>
    public class VKHistoryDialog
    {
        public int count { get; set; }

        public List<VKMessage> messages { get; set; }

        public List<VKUser> profiles { get; set; }

        public List<VKUser> profilesacc { get; set; }
    }
}
