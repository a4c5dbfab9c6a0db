/*
 * Identifies one audio item by id and title; CreateDate is virtual, so subclasses may override it.
 */
using System;

namespace RALLENIX.DTO.Mongo
{
    public class AudioInfo
    {
        public string AudioId { get; set; }

        public string Title { get; set; }

        public virtual DateTime CreateDate { get; set; }
    }
}
