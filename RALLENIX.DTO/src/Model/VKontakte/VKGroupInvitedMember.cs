/*
 * Member invited to a VKontakte community (groups.getInvitedUsers): a user object, so it is VKUser.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKGroupInvitedMember : VKUser
    {
    }
}
