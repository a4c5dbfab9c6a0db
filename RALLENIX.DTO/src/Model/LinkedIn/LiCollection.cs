/*
 * Generic wrapper holding a list of items plus three counters. Nothing keeps _count or _total in
 * step with values.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.LinkedIn
{
    public class LiCollection<T>
    {
        public int _total { get; set; }
        public int _count { get; set; }
        public int _start { get; set; }
        public List<T> values { get; set; }
    }
}
