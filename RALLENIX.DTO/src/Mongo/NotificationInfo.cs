/*
 * Describes one notification: the PageInfo involved, creation time, NotificationType, attachments
 * and read flag, plus optional ids and texts for a parent post, comment or photo, a feedback post,
 * and the page and album concerned. Each of these is an independent string, so ones a notification
 * does not use stay null.
 */
using System;
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class NotificationInfo : Collection
    {
        public PageInfo PageInfo { get; set; }

        public DateTime CreateDate { get; set; }

        public NotificationType Type { get; set; }

        public List<Attachment> Attachment { get; set; }

        public bool IsRead { get; set; }

        public string ParentPostId { get; set; }

        public string ParentPostText { get; set; }

        public string ParentCommentId { get; set; }

        public string ParentCommentText { get; set; }

        public string ParentPhotoId { get; set; }

        public string ParentPhotoUrl { get; set; }

        public string FeedBackPostId { get; set; }

        public string FeedBackText { get; set; }

        public string PageId { get; set; }

        public string AlbumId { get; set; }
    }
}
