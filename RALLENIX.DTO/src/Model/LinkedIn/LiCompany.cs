/*
 * Data shapes for a company: the main LiCompany record, its industry and location sub-objects, and
 * a search result that wraps companies in an LiCollection. Nested lists use LiCollection rather
 * than plain lists, so callers reach items through its values property, which stays null unless
 * something sets it. Most fields are strings, even counts and ranges such as employeeCountRange,
 * so no numeric parsing happens here.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
    public class LiCompany
    {
        public string id { get; set; }
        public string name { get; set; }
        public string universalName { get; set; }
        public string emailDomains { get; set; }
        public string companyType { get; set; }
        public string type { get; set; }
        public string ticker { get; set; }
        public string websiteUrl { get; set; }
        /// <summary>
        /// industries holds a list while industry is a separate single string, and nothing here
        /// keeps the two consistent.
        /// </summary>
        public LiCollection<LiIndustry> industries { get; set; }
        public string status { get; set; }
        public string logoUrl { get; set; }
        public string squareLogoUrl { get; set; }
        public string blogRssUrl { get; set; }
        public string twitterId { get; set; }
        public string employeeCountRange { get; set; }
        public string specialties { get; set; }
        public LiCollection<LiCompanyLocation> locations { get; set; }
        public string industry { get; set; }
        public string description { get; set; }
        public string stockExchange { get; set; }
        /// <summary>
        /// foundedYear and endYear are strings, so comparing or sorting them needs parsing by the
        /// caller.
        /// </summary>
        public string foundedYear { get; set; }
        public string endYear { get; set; }
        public int numFollowers { get; set; }
    }

    public class LiIndustry
    {
        public string code { get; set; }
        public string name { get; set; }
    }

    public class LiCompanyLocation
    {
        public string description { get; set; }
        /// <summary>
        /// Both flags default to false when never set, so an unset location reads as neither
        /// headquarters nor active.
        /// </summary>
        public bool isHeadquarters { get; set; }
        public bool isActive { get; set; }
        public LiCompanyAddress address { get; set; }
        public LiCompanyContact contactInfo { get; set; }
    }

    public class LiCompanyAddress
    {
        public string street1 { get; set; }
        public string street2 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postalCode { get; set; }
        public string countryCode { get; set; }
        public string regionCode { get; set; }
    }

    public class LiCompanyContact
    {
        public string phone1 { get; set; }
        public string phone2 { get; set; }
        public string fax { get; set; }
    }


    public class LiCompanySearch
    {
        public LiCollection<LiCompany> companies { get; set; }
    }

}
