/*
 * Describes an image album by count, description, cover, name and a privacy string, with its
 * ImageInfo list; Count is stored separately from Images.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class ImageAlbum : Collection
    {
        public int Count { get; set; }

        public string Description { get; set; }

        public string Cover { get; set; }

        public string Name { get; set; }

        public string Privacy { get; set; }

        public List<ImageInfo> Images { get; set; }
    }
}
