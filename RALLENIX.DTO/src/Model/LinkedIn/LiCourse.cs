/*
 * Plain course record. Its number is an int, while LiCertification uses a long.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
    public class LiCourse
    {
        public string id { get; set; }
        public string name { get; set; }
        public int number { get; set; }
    }
}
