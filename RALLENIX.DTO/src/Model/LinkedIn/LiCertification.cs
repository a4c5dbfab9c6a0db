/*
 * Plain property bags for a certification and its issuing authority. Dates are LiDate objects, and
 * no property validates or converts its value.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
    public class LiCertification
    {
        public string id { get; set; }
        public string name { get; set; }
        public LiAuthority authority { get; set; }
        public long number { get; set; }
        public LiDate startDate { get; set; }
        public LiDate endDate { get; set; }
    }

    public class LiAuthority
    {
        public string name { get; set; }
    }
}
