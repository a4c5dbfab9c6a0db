/*
 * Plain record for one education entry. Start and end are LiDate objects with string parts, and
 * every other field is free text with no checks.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
    public class LiEducation
    {
        public string id { get; set; }
        public string schoolName { get; set; }
        public string fieldOfStudy { get; set; }
        public LiDate startDate { get; set; }
        public LiDate endDate { get; set; }
        public string degree { get; set; }
        public string activities { get; set; }
        public string notes { get; set; }
    }
}
