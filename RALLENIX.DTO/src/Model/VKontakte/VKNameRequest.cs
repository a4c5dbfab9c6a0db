/*
 * Pending name change of a VKontakte account (account.getProfileInfo).
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKNameRequest
    {
    }
}
