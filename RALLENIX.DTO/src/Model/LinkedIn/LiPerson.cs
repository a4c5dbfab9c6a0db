/*
 * Data shapes for a person profile and the small types it nests: location, country, a request with
 * headers, member URL, honor or award, and member group. LiPerson keeps most list-valued data in
 * LiCollection instances and refers back to itself through connections and relatedProfileViews, so
 * graphs built from it can nest people inside people. The fields mix string and String, which are
 * the same type in C#, so the difference carries no meaning. Values such as numConnections are
 * strings, while numRecommenders and lastModifiedTimestamp are numbers that read as 0 when never
 * set.
 */
using System;

namespace RALLENIX.DTO.Model.LinkedIn
{
    public class LiPerson
    {
        public string id { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string maidenName { get; set; }
        public string formattedName { get; set; }
        public string phoneticFirstName { get; set; }
        public string phoneticLastName { get; set; }
        public string formattedPhoneticName { get; set; }
        public string headline { get; set; }
        public LiLocation location { get; set; }
        public String industry { get; set; }
        public LiShare currentShare { get; set; }
        public String numConnections { get; set; }
        public String numConnectionsCapped { get; set; }
        public String summary { get; set; }
        public String specialties { get; set; }
        public LiCollection<LiPosition> positions { get; set; }
        public String pictureUrl { get; set; }
        /// <summary>
        /// pictureUrls is a collection of plain strings, so its values list holds the strings
        /// directly rather than wrapped objects.
        /// </summary>
        public LiCollection<String> pictureUrls { get; set; }
        /// <summary>
        /// Both request properties reuse LiHttpRequest, which pairs a url with a collection of
        /// header name-value pairs.
        /// </summary>
        public LiHttpRequest siteStandardProfileRequest { get; set; }
        public LiHttpRequest apiStandardProfileRequest { get; set; }
        public String publicProfileUrl { get; set; }
        public string emailAddress { get; set; }
        public long lastModifiedTimestamp { get; set; }
        public string proposalComments { get; set; }
        public string associations { get; set; }
        public string interests { get; set; }
        public LiCollection<LiPublication> publications { get; set; }
        public LiCollection<LiPatent> patents { get; set; }
        public LiCollection<LiLanguage> languages { get; set; }
        public LiCollection<LiSkill> skills { get; set; }
        public LiCollection<LiCertification> certifications { get; set; }
        public LiCollection<LiEducation> education { get; set; }
        public LiCollection<LiCourse> courses { get; set; }
        /// <summary>
        /// volunteer is a single LiVolunteering object, not a collection like most neighbouring
        /// fields.
        /// </summary>
        public LiVolunteering volunteer { get; set; }
        /// <summary>
        /// These lists use the same LiPosition type as positions. Nothing in this type limits how
        /// many items they hold.
        /// </summary>
        public LiCollection<LiPosition> threeCurrentPositions { get; set; }
        public LiCollection<LiPosition> threePastPositions { get; set; }
        public int numRecommenders { get; set; }
        public LiCollection<LiRecommendation> recommendationsReceived { get; set; }
        public LiFollowing following { get; set; }
        public LiCollection<LiJobBookmark> jobBookmarks { get; set; }
        public LiSuggestions suggestions { get; set; }
        public LiDate dateOfBirth { get; set; }
        public LiCollection<LiMemberUrl> memberUrlResources { get; set; }
        public LiCollection<LiPerson> relatedProfileViews { get; set; }
        public LiCollection<LiHonorAward> honorsAwards { get; set; }
        public LiCollection<LiPerson> connections { get; set; }
        public LiCollection<LiMemberGroup> memberGroups { get; set; }
        public LiCollection<LiTwitterAccount> twitterAccounts { get; set; }
        public LiCollection<LiIMAccount> imAccounts { get; set; }
        public LiCollection<LiPhoneNumber> phoneNumbers { get; set; }
        /// <summary>
        /// mainAddress is one free-text string, unlike the structured LiLocation used for location.
        /// </summary>
        public String mainAddress { get; set; }
        public LiCollection<LiRecommendation> recommendationsGiven { get; set; }
    }

    public class LiLocation
    {
        public string name { get; set; }
        public LiCountry country { get; set; }
        public string postalCode { get; set; }
    }

    public class LiCountry
    {
        public string code { get; set; }
    }

    public class LiHttpRequest
    {
        public string url { get; set; }
        public LiCollection<LiHttpHeader> headers { get; set; }
    }

    public class LiHttpHeader
    {
        public string name { get; set; }
        public string value { get; set; }
    }

    public class LiMemberUrl
    {
        public string url { get; set; }
        public string name { get; set; }
    }

    public class LiHonorAward
    {
        public string id { get; set; }
        public string name { get; set; }
        public string issuer { get; set; }
        /// <summary>
        /// An award holds a single LiDate rather than a start and end pair.
        /// </summary>
        public LiDate date { get; set; }
        public string description { get; set; }

    }

    public class LiMemberGroup
    {
        public string id { get; set; }
        public string name { get; set; }
        public LiHttpRequest siteGroupRequest { get; set; }
    }
}
