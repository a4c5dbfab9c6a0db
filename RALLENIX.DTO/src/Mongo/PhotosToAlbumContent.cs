/*
 * Bundles raw photo bytes, a separate list of file names and a tag list carried as one JSON
 * string.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class PhotosToAlbumContent
    {
        public List<byte[]> files { get; set; }
        public List<string> fileNamesList { get; set; }
        public string jsonTagList { get; set; }
    }
}
