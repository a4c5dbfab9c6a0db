/*
 * Describes a comment on a post, linked by PostId, with title, text, attachments, author PageInfo,
 * tags, likes and a censored flag. LikeCount is a separate stored number and is not derived from
 * the Like list.
 */
using System;
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class Comment : Collection
    {
        public string PostId { get; set; }

        public string Title { get; set; }

        public string Text { get; set; }

        public List<Attachment> Attachment { get; set; }

        public virtual DateTime CreateDate { get; set; }

        public PageInfo PageInfo { get; set; }

        public int LikeCount { get; set; }

        public List<TagInfo> Tags { get; set; }

        public List<Like> Like { get; set; }

        public bool IsCensored { get; set; }
    }
}
