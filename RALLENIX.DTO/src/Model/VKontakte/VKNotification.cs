/*
 * Models for a VKontakte notifications reply. The top-level VKNotification holds a page of VKItem
 * entries alongside profile and group arrays and the paging values last_viewed and next_from. Each
 * item has a type string plus optional parent, feedback and reply objects. VKParent merges the
 * fields of posts, comments, photos and videos into one class, so whichever keys appear are filled
 * and the rest stay null or 0. None of the properties carry attributes, so Newtonsoft.Json matches
 * JSON keys to the property names.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.VKontakte
{
    /// <summary>
    /// items, profiles and groups are arrays rather than lists, and they are null when the key is
    /// missing.
    /// </summary>
    public class VKNotification
    {
        public long count { get; set; }
        public VKItem[] items { get; set; }
        public VKUser[] profiles { get; set; }
        public VKGroup[] groups { get; set; }
        public long last_viewed { get; set; }
        public string next_from { get; set; }
    }
    /// <summary>
    /// date is a long here, whereas VKParent and VKFeedback use int for date.
    /// </summary>
    public class VKItem
    {
        public string type { get; set; }
        public long date { get; set; }
        public VKParent parent { get; set; }
        public VKFeedback feedback { get; set; }
        public VKReply reply { get; set; }
    }
    public class VKReply
    {
        public long id { get; set; }
        public long date { get; set; }
        public string text { get; set; }
    }
    /// <summary>
    /// id, owner_id, date and the reply_to fields are non-nullable and read as 0 when absent, while
    /// the int? fields stay null, so only the latter can show that a key was missing.
    /// </summary>
    public class VKParent
    {
        public int id { get; set; }
        public int owner_id { get; set; }
        public int date { get; set; }
        public string text { get; set; }
        public int reply_to_user { get; set; }
        public int reply_to_comment { get; set; }
        public List<VKAttachment> attachments { get; set; }
        public VKPhoto photo { get; set; }
        public VKWallPost post { get; set; }
        public VKVideo video { get; set; }
        public int? from_id { get; set; }
        public int? to_id { get; set; }
        public string post_type { get; set; }
        public int? can_delete { get; set; }
        public VKPostSource post_source { get; set; }
        public Comments comments { get; set; }
        public VKLikes likes { get; set; }
        public int? album_id { get; set; }
        public string photo_75 { get; set; }
        public string photo_130 { get; set; }
        public string photo_604 { get; set; }
        public int? width { get; set; }
        public int? height { get; set; }
        public int? post_id { get; set; }
        public int? can_comment { get; set; }
        /// <summary>
        /// Each entry is a full VKWallPost, so shared posts nest the complete post model.
        /// </summary>
        public List<VKWallPost> copy_history { get; set; }
    }
    /// <summary>
    /// Mixes a count and items list with single-comment fields. likes uses the Likes type, not the
    /// VKLikes type that VKParent uses.
    /// </summary>
    public class VKFeedback
    {
        public int count { get; set; }
        public List<VKWallPost> items { get; set; }
        public int? id { get; set; }
        public int? from_id { get; set; }
        public int? to_id { get; set; }
        public int? date { get; set; }
        public string text { get; set; }
        public int? reply_to_user { get; set; }
        public int? reply_to_comment { get; set; }
        public Likes likes { get; set; }
        public List<VKAttachment> attachments { get; set; }
    }
}
