/*
 * Five enums; only NotificationType names values: Comment 0, MentionsMe 1, RetweetsOfMe 2.
 */
namespace RALLENIX.DTO.Mongo
{
    public enum NotificationType
    {
        Comment,
        MentionsMe,
        RetweetsOfMe
    }

    public enum OSType
    {
    }

    public enum RegistrationStateEnum
    {
    }

    public enum CommumityAction
    {
    }

    public enum UserAction
    {
    }
}
