/*
 * VKontakte community object (groups.get with extended, groups.getById, the groups lists of
 * newsfeed and notification replies). type is group, page or event.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKGroup
    {
        public long id { get; set; }
        public string name { get; set; }
        public int is_closed { get; set; }
        public string type { get; set; }
        public int is_admin { get; set; }
        public int admin_level { get; set; }
        public int is_member { get; set; }
        public string photo_50 { get; set; }
        public string photo_100 { get; set; }
        public string photo_200 { get; set; }
        public string description { get; set; }
        public string site { get; set; }
        public int can_post { get; set; }
        public VKCity city { get; set; }
        public VKCountry country { get; set; }
    }
}
