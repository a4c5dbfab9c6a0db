/*
 * Community that invites the user (groups.getInvites): a community object with the id of the
 * user who invited.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKInviteGroups : VKGroup
    {
        public long invited_by { get; set; }
    }
}
