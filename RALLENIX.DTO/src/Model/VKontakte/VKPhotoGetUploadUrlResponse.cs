/*
 * Reply of photos.getUploadServer and photos.getWallUploadServer: where to send the file and
 * the album and user it goes to.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKPhotoGetUploadUrlResponse
    {
        public string upload_url { get; set; }
        public string album_id { get; set; }
        public string user_id { get; set; }
    }
}
