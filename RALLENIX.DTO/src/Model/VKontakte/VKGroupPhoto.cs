/*
 * Photo of a community album (photos.getById): a photo object, so it is VKPhoto.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKGroupPhoto : VKPhoto
    {
    }
}
