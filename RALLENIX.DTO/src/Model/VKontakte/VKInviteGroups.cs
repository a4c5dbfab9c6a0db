/*
 * Community that invites the user (groups.getInvites): a community object, so it is VKGroup.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKInviteGroups : VKGroup
    {
    }
}
