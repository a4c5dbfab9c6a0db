/*
 * Generic newsfeed page: items of caller-chosen type T, plus the profiles and groups lists and the
 * string cursors next_from and new_offset.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKNewsFeed<T>
    {
        public int count { get; set; }

        public List<T> items { get; set; }

        public List<VKUser> profiles { get; set; }

        public List<VKGroup> groups { get; set; }
        public string next_from { get; set; }
        public string new_offset { get; set; }
    }
}
