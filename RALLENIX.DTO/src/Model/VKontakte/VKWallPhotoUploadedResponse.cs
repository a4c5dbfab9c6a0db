/*
 * Reply of the upload server for a wall photo, passed on to photos.saveWallPhoto.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKWallPhotoUploadedResponse
    {
        public int server { get; set; }
        public string photo { get; set; }
        public string hash { get; set; }
    }
}
