/*
 * Groups what a person follows into four LiCollection lists, reusing LiCompany, LiIndustry and
 * LiPerson. Special editions get their own small id-and-name type.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
    public class LiFollowing
    {
        public LiCollection<LiCompany> companies { get; set; }
        public LiCollection<LiIndustry> industries { get; set; }
        public LiCollection<LiPerson> people { get; set; }
        public LiCollection<LiSpecialEdition> specialEditions { get; set; }
    }

    public class LiSpecialEdition
    {
        public string id { get; set; }
        public string name { get; set; }
    }
}
