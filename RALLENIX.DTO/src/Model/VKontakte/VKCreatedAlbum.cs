/*
 * Album made by photos.createAlbum: an album object, so it is VKAlbum.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKCreatedAlbum : VKAlbum
    {
    }
}
