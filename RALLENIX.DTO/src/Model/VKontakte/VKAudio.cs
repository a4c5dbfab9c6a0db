/*
 * VKontakte audio attachment.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKAudio
    {
    }
}
