/*
 * VKontakte document attachment.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKDocument
    {
    }
}
