/*
 * VKontakte check-in record together with a small profile-info reply. Coordinates are doubles
 * here, unlike the Facebook venue strings.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    /// <summary>
    /// id is a string while user_id, post_id and place_id are longs, so the two kinds of identifier
    /// cannot be compared directly.
    /// </summary>
    public class VKCheckin
    {
        public string id { get; set; }
        public long user_id { get; set; }
        public long post_id { get; set; }
        public long date { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
        public long place_id { get; set; }
        public string text { get; set; }
        public long distance { get; set; }
        public string place_title { get; set; }
        public string place_country { get; set; }
        public string place_city { get; set; }
        public string place_address { get; set; }
        public string place_type { get; set; }
    }
    /// <summary>
    /// changed is a long and reads as 0 when absent.
    /// </summary>
    public class VKProfileInfo
    {
        public long changed { get; set; }
        public VKNameRequest name_request { get; set; }
    }
}
