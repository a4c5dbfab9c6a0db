/*
 * View models for LinkedIn profile sections. LinkedInSpecialInfo holds one list per section, and
 * each section type derives from BaseFieldVM; every section constructor here sets NetworkType to
 * "LinkedIn" and leaves IsActive false and AccountId null, unlike the MapedPageVM field types,
 * which start active. Every date here is a nullable DateTime, so a missing date stays null rather
 * than becoming DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.DTO.NewMapedPageModelVM
{
	/// <summary>
	/// None of these lists is initialised, so each is null until assigned, and NetworkType is not
	/// set here as it is in the section types.
	/// </summary>
	public class LinkedInSpecialInfo : BaseFieldVM
    {
        public List<Publishing> Publishings;

        public List<Organization> Organizations;

        public List<Award> Awards;

        public List<Test> Tests;

        public List<Course> Courses;

        public List<Patent> Patents;

        public List<Certification> Certifications;

        public List<VolunteerExpiriens> VolunteerExpiriens;

    }

    /// <summary>
    /// publication/publishings
    /// </summary>
    public class Publishing : BaseFieldVM
    {
        public string PublisherName;

        public DateTime? PublishDate;

        public string PublichUrl;

        /// <summary>
        /// Not initialised, so it stays null until assigned; Patent.Authors behaves the same.
        /// </summary>
        public List<string> Authors;

        public string Info;

        public Publishing()
        {
            NetworkType = "LinkedIn";
        }
    }

    /// <summary>
    /// positions
    /// </summary>
    public class Organization : BaseFieldVM
    {
        public string Name;

        public string JobTitle;

        public DateTime? DateFrom;

        /// <summary>
        /// Nullable, so an entry can have a start date and no end date.
        /// </summary>
        public DateTime? DateTo;

        public string Note;

        public Organization()
        {
            NetworkType = "LinkedIn";
        }
    }

    /// <summary>
    /// honors-awards
    /// </summary>
    public class Award : BaseFieldVM
    {
        public string Name;

        public string Organization;

        public DateTime? Date;

        public string Note;

        public Award()
        {
            NetworkType = "LinkedIn";
        }
    }

    /// <summary>
    ///tests
    /// </summary>
    public class Test : BaseFieldVM
    {
        public string Name;

        public string Result;

        public DateTime? Date;

        public string Description;

        public Test()
        {
            NetworkType = "LinkedIn";
        }
    }

    /// <summary>
    /// courses
    /// </summary>
    public class Course : BaseFieldVM
    {
        public string Name;

        public string Number;

        public string AssociatedWith;

        /// <summary>
        /// Course has no date field; its constructor only tags the network.
        /// </summary>
        public Course()
        {
            NetworkType = "LinkedIn";
        }
    }

    /// <summary>
    /// patents
    /// </summary>
    public class Patent : BaseFieldVM
    {
        public string CountryPatentOffice;

        public string Number;

        public string Name;

        public List<string> Authors;

        public DateTime? GrantedDate;

        public string Url;

        public string Description;

        public Patent()
        {
            NetworkType = "LinkedIn";
        }
    }

    /// <summary>
    /// certifications/certification
    /// </summary>
    public class Certification : BaseFieldVM
    {
        public string Name;

        public string Organization;

        public string LicenseNumber;

        public string Url;

        public DateTime? Date;

        public Certification()
        {
            NetworkType = "LinkedIn";
        }
    }

    
}
