/*
 * Smaller VKontakte models: applications, attachments, chats and key/value request parameters.
 * VKAttachment has a type string plus one property for each attachment kind. After reading, only
 * the properties whose keys were present are set, and all the others are null.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKApplication
    {
        public long id { get; set; }

        public string name { get; set; }
        public string photo_130 { get; set; }
        public string photo_604 { get; set; }
    }
    /// <summary>
    /// Nothing links type to the filled property, so callers pick a property by the type text and
    /// should expect null if the two disagree.
    /// </summary>
    public class VKAttachment
    {
        public string type { get; set; }

        public VKPhoto photo { get; set; }
        public VKVideo video { get; set; }
        public VKAudio audio { get; set; }
        public VKDocument doc { get; set; }
        /// <summary>
        /// Reuses VKPhoto, so posted photos and ordinary photos share one model.
        /// </summary>
        public VKPhoto posted_photo { get; set; }
        public VKGraffiti graffiti { get; set; }
        public VKLink link { get; set; }
        public VKNote note { get; set; }
        public VKApplication app { get; set; }
        public VKPoll poll { get; set; }
        public VKPage page { get; set; }
        public VKAlbum album { get; set; }
        public VKSticker sticker { get; set; }
        public VKWallPost wall { get; set; }
        /// <summary>
        /// Reads into VKComment, not VKWallPost as the wall property does.
        /// </summary>
        public VKComment wall_reply { get; set; }
    }
    /// <summary>
    /// users holds member ids as longs, and admin_id is one of those long ids.
    /// </summary>
    public class VKChat
    {
        public long id { get; set; }

        public string type { get; set; }

        public string title { get; set; }

        public long admin_id { get; set; }
        public List<long> users { get; set; }
    }
    /// <summary>
    /// Plain string pair with no checks, so empty or duplicate keys pass through unchanged.
    /// </summary>
    public class VKRequestParam
    {
        public string key { get; set; }

        public string value { get; set; }
    }
}
