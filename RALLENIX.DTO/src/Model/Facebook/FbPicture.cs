/*
 * Mirrors the nested data object of a picture; with no attributes, Json.NET binds these public
 * properties by name.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbPicture
    {
        public FbPictureData data { get; set; }
    }

    public class FbPictureData
    {
        public int height { get; set; }
        public bool is_silhouette { get; set; }
        public string url { get; set; }
        public int width { get; set; }
    }
}
