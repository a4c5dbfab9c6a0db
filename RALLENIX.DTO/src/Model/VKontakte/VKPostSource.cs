/*
 * How a VKontakte post was made.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKPostSource
    {
    }
}
