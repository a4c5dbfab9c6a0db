/*
 * Records a page id with a type string and a virtual creation date.
 */
using System;

namespace RALLENIX.DTO.Mongo
{
    public class OpinionPageInfo : Collection
    {
        public string PageId { get; set; }

        public virtual DateTime CreateDate { get; set; }

        public string Type { get; set; }
    }
}
