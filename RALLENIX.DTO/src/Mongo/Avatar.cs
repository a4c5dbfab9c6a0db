/*
 * Describes an avatar set: a name, a list of image URLs and a video string, with flags for
 * enabled, creation, deletability and random choice.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class Avatar : Collection
    {
        public bool IsEnabled { get; set; }

        public bool IsToCreate { get; set; }

        public bool IsDeletable { get; set; }

        public string Name { get; set; }

        public List<string> UrlList { get; set; }

        public string Video { get; set; }

        public bool IsRandom { get; set; }
    }
}
