/*
 * Religion holds a text with creation date, likes and a list of ReligionHistory entries; each
 * history entry has its own virtual id, text, date and likes but no nested history.
 */
using System;
using System.Collections.Generic;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.DTO.Mongo
{
    public class Religion
    {
        public virtual string ReligionId { get; set; }

        public string Text { get; set; }

        public DateTime CreateDate { get; set; }

        public List<Like> Like { get; set; }

        public List<ReligionHistory> ReligionHistory { get; set; }
    }

    public class ReligionHistory
    {
        public virtual string ReligionHistoryId { get; set; }

        public string Text { get; set; }

        public DateTime CreateDate { get; set; }


        public List<Like> Like { get; set; }
    }
}
