/*
 * NewsOpinion groups ChoosenNewsMark entries under a character name; each mark records a page, a
 * date and separate plus and minus flags, which are independent and may both be set.
 */
using System;
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class NewsOpinion : Collection
    {
        public string CharacterName { get; set; }

        public List<ChoosenNewsMark> Named { get; set; }
    }

    public class ChoosenNewsMark : Collection
    {
        public bool isPlus { get; set; }

        public bool isMinus { get; set; }

        public PageInfo PageInfo { get; set; }

        public DateTime Date { get; set; }
    }
}
