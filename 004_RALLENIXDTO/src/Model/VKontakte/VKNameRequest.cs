/*
 * Pending name change of a VKontakte account (account.getProfileInfo).
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKNameRequest
    {
        public long id { get; set; }
        public string status { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
    }
}
