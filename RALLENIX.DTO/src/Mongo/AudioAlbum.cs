/*
 * Describes an audio album by count, description and cover, with its AudioInfo list; Count is
 * stored, not computed from Audios.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class AudioAlbum
    {
        public int Count { get; set; }

        public string Description { get; set; }

        public string Cover { get; set; }

        public List<AudioInfo> Audios { get; set; }
    }
}
