/*
 * VKontakte place of a geo tag or check-in.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKPlace
    {
        public string title { get; set; }
    }
}
