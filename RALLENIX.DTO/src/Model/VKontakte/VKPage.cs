/*
 * VKontakte wiki page attachment.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKPage
    {
    }
}
