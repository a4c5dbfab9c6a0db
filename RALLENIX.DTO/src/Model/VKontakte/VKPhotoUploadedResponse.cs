/*
 * Reply of the upload server for album photos, passed on to photos.save: the wall reply's server
 * and hash with the album id and photos_list in place of photo.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKPhotoUploadedResponse : VKWallPhotoUploadedResponse
    {
        public long aid { get; set; }
        public string photos_list { get; set; }
    }
}
