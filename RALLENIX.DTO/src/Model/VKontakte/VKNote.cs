/*
 * VKontakte note attachment.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKNote
    {
    }
}
