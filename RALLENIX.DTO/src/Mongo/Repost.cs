/*
 * Describes reposted content: title, text, virtual creation date, attachments, and two PageInfo
 * values, PageInfo and Owner.
 */
using System;
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class Repost
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public virtual DateTime CreateDate { get; set; }

        public PageInfo PageInfo { get; set; }

        public List<Attachment> Attachment { get; set; }

        public PageInfo Owner { get; set; }
    }
}
