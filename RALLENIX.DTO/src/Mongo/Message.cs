/*
 * Defines a message and the types it embeds. Message holds text, attachments, tags, date, author
 * PageInfo, an optional MessageAction, a read flag and a Geo location. Attachment describes one
 * item by URL, cover, type, video id, title and optional raw bytes; MessageAction names an action
 * with title, mid and the page involved. PageInfo identifies a page and is reused by many types in
 * this namespace.
 */
using System;
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class Message : Collection
    {
        public string Text { get; set; }

        public List<Attachment> Attachments { get; set; }

        public List<TagInfo> Tags { get; set; }

        public virtual DateTime CreateDate { get; set; }

        public PageInfo PageInfo { get; set; }

        public MessageAction Action { get; set; }

        public bool IsRead { get; set; }

        public Geo Location { get; set; }

        /// <summary>
        /// Need for validation;
        /// </summary>
        public string PostId { get; set; }
    }

    public class Attachment
    {
        public string Url { get; set; }

        public string Cover { get; set; }

        public string Type { get; set; }

        public string VideoId { get; set; }

        public string Title { get; set; }

        public byte[] Bytes { get; set; }
    }

    public class MessageAction
    {
        public string Action { get; set; }

        public string ActionTitle { get; set; }

        public string ActionMid { get; set; }

        public PageInfo User { get; set; }
    }

    public class PageInfo
    {
        /// <summary>
        /// A public field, unlike the properties around it.
        /// </summary>
        public string Type;

        public string PageId { get; set; }

        public string Name { get; set; }

        public string AvatarUrl { get; set; }

        public List<string> AvatarUrls { get; set; }

        public bool CanPostOnWall { get; set; }

        /// <summary>
        /// Online status is kept as a string, not a bool.
        /// </summary>
        public string Online { get; set; }
    }
}
