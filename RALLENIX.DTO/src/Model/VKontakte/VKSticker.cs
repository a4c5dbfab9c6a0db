/*
 * VKontakte sticker attachment.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKSticker
    {
    }
}
