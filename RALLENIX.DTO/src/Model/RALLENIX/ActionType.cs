/*
 * Declares ActionType, an enum with no named values; its default is 0.
 */
namespace RALLENIX.DTO.Model.RALLENIX
{
    public enum ActionType
    {
    }
}
