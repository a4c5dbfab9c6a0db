/*
 * VKontakte user (profile) object as the users.get, friends.get and the profiles lists of
 * newsfeed, dialog and notification replies return it. Fields beyond id come with the fields parameter;
 * role comes with the managers of a community.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKUser
    {
        public long id { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string screen_name { get; set; }
        public string deactivated { get; set; }
        public int sex { get; set; }
        public string bdate { get; set; }
        public VKCity city { get; set; }
        public VKCountry country { get; set; }
        public string photo_50 { get; set; }
        public string photo_100 { get; set; }
        public string photo_200 { get; set; }
        public string photo_max { get; set; }
        public int online { get; set; }
        public string status { get; set; }
        public string site { get; set; }
        public string about { get; set; }
        public int is_friend { get; set; }
        public int friend_status { get; set; }
        public int can_post { get; set; }
        public int can_write_private_message { get; set; }
        public int can_see_all_posts { get; set; }
        public int can_see_audio { get; set; }
        public string role { get; set; }
    }
}
