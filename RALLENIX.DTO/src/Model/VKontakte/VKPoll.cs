/*
 * VKontakte poll attachment.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKPoll
    {
    }
}
