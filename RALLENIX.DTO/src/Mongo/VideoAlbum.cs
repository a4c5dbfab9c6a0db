/*
 * Describes a video album by count, description and cover, with its VideoInfo list; Count is
 * stored, not computed.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class VideoAlbum
    {
        public int Count { get; set; }

        public string Description { get; set; }

        public string Cover { get; set; }

        public List<VideoInfo> Videos { get; set; }
    }
}
