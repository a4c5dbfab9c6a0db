/*
 * Identifies one video by id, title and preview URL; CreateDate is virtual so subclasses may
 * override it.
 */
using System;

namespace RALLENIX.DTO.Mongo
{
    public class VideoInfo
    {
        public string PreviewUrl { get; set; }

        public string VideoId { get; set; }

        public string Title { get; set; }

        public virtual DateTime CreateDate { get; set; }
    }
}
