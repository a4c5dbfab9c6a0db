/*
 * Defines the view models for a user's profile page. BaseFieldVM adds a network type, account id
 * and IsActive flag to each profile field, and every BaseFieldVM subclass here sets IsActive to
 * true in its constructor. MapedPageVM builds on BaseMapedPageVM and holds mostly one value per
 * field, while MapedPageForEditVM keeps a list for every field type; both constructors pre-create
 * their own members so callers can fill them without null checks.
 */
using System.Collections.Generic;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.DTO.NewMapedPageModelVM
{
    /// <summary>
    /// NetworkType and AccountId default to null and IsActive to false unless a subclass
    /// constructor changes them.
    /// </summary>
    public class BaseFieldVM
    {
        public string NetworkType;

        public bool IsActive;

        public string AccountId;
    }

    /// <summary>
    /// Page identity fields; MapedPageVM derives from this type, MapedPageForEditVM does not.
    /// </summary>
    public class BaseMapedPageVM
    {
        public string PageId;

        public bool IsMyPage;

        public PageType Type;

        public string NetworkType;
    }

    /// <summary>
    /// Holds a list per field instead of one value, so several entries of the same field, such as
    /// entries from different networks, can sit side by side; the constructor creates every list
    /// empty.
    /// </summary>
    public class MapedPageForEditVM
    {
        public List<FirstName> FirstNames;

        public List<LastName> LastNames;

        public List<FullName> FullNames;

        public List<AlternativeName> AlternativeNames;

        public List<FatherName> FatherNames;

        public List<UserStatus> UserStatuses;

        /// <summary>
        /// Contact lists sit directly on this class, whereas MapedPageVM nests them in ContactInfo.
        /// </summary>
        public List<Address> Addresses;

        public List<Phone> Phones;

        public List<Email> Emails;

        public List<OtherAccount> OtherAccounts;

        public List<WebSite> WebSites;

        public List<BirthdayDate> BirthdayDates;

        public List<BirthdayYear> BirthdayYears;

        public List<Gender> Genders;

        /// <summary>
        /// Language and Religion here resolve to the types in this namespace, not to
        /// RALLENIX.DTO.Mongo.Language and Religion, because types in the enclosing namespace take
        /// precedence over those imported by a using directive.
        /// </summary>
        public List<Language> Languages;

        public List<Religion> Religions;

        public List<PolicyView> PolicyViews;

        public List<AboutMyself> AboutMyselfs;

        public List<AvatarPhoto> AvatarPhotos;

        public List<AvatarBackGroundPhoto> BackGroundPhotos;

        public List<LivingCountry> LivingCountries;

        public List<LivingCity> LivingCities;

        public List<NativeCountry> NativeCountries;

        public List<NativeCity> NativeCities;

        public List<WorkPlace> WorkPlaces;

        public List<Education> Educations;

        public List<FamilyRelation> FamilyRelations;

        public List<LinkedInSpecialInfo> LinkedInSpecialInfo;

        public List<VKSpecialInfo> VkSpecialInfo;

        public MapedPageForEditVM()
        {
            this.FirstNames = new List<FirstName>();
            
            this.LastNames = new List<LastName>();

            this.FullNames = new List<FullName>();

            this.AlternativeNames = new List<AlternativeName>();

            this.FatherNames = new List<FatherName>();

            this.UserStatuses = new List<UserStatus>();

            this.Addresses = new List<Address>();

            this.Phones = new List<Phone>();

            this.Emails = new List<Email>();

            this.OtherAccounts = new List<OtherAccount>();

            this.WebSites = new List<WebSite>();

            this.BirthdayDates = new List<BirthdayDate>();

            this.BirthdayYears = new List<BirthdayYear>();

            this.Genders = new List<Gender>();

            this.Languages = new List<Language>();

            this.Religions = new List<Religion>();

            this.PolicyViews = new List<PolicyView>();

            this.AboutMyselfs = new List<AboutMyself>();

            this.AvatarPhotos = new List<AvatarPhoto>();

            this.BackGroundPhotos = new List<AvatarBackGroundPhoto>();

            this.LivingCountries = new List<LivingCountry>();

            this.LivingCities = new List<LivingCity>();

            this.NativeCountries = new List<NativeCountry>();

            this.NativeCities = new List<NativeCity>();

            this.WorkPlaces = new List<WorkPlace>();

            this.Educations = new List<Education>();

            this.FamilyRelations = new List<FamilyRelation>();

            this.LinkedInSpecialInfo = new List<LinkedInSpecialInfo>();

            this.VkSpecialInfo = new List<VKSpecialInfo>();
        }
    }

    /// <summary>
    /// One instance per field, except WorkPlaces, Educations and the LinkedIn and VK sections,
    /// which stay lists.
    /// </summary>
    public class MapedPageVM:BaseMapedPageVM
    {

        public FirstName FirstName;

        public LastName LastName;

        public FullName FullName;

        public AlternativeName AlternativeName;

        public FatherName FatherName;

        public UserStatus UserStatus;
        
        /// <summary>
        /// Groups the five contact lists that MapedPageForEditVM keeps as top-level lists.
        /// </summary>
        public ContactInfo ContactInfo;

        public BirthdayDate BirthdayDate;

        public BirthdayYear BirthdayYear;

        public Gender Gender;
        
        public Language Language;

        public Religion Religion;

        public PolicyView PolicyView;

        public AboutMyself AboutMyself;
        
        public AvatarPhoto AvatarPhoto;
       
        public AvatarBackGroundPhoto BackGroundPhoto;

        public LivingCountry LivingCountry;

        public LivingCity LivingCity;

        public NativeCountry NativeCountry;

        public NativeCity NativeCity;

        public List<WorkPlace> WorkPlaces;

        public List<Education> Educations;

        public FamilyRelation FamilyRelation;

        public List<LinkedInSpecialInfo> LinkedInSpecialInfo;

        public List<VKSpecialInfo> VkSpecialInfo;


        /// <summary>
        /// Assigns every member a new instance or empty list, so no field declared here starts
        /// null; the inherited PageId and NetworkType, and the lists inside ContactInfo, still do.
        /// </summary>
        public MapedPageVM()
        {
            this.FirstName = new FirstName();

            this.LastName = new LastName();

            this.FullName = new FullName();

            this.AlternativeName = new AlternativeName();

            this.FatherName = new FatherName();

            this.UserStatus = new UserStatus();

            this.ContactInfo = new ContactInfo();

            this.BirthdayDate = new BirthdayDate();

            this.BirthdayYear = new BirthdayYear();

            this.Gender = new Gender();

            this.Language = new Language();

            this.Religion = new Religion();

            this.PolicyView = new PolicyView();

            this.AboutMyself = new AboutMyself();

            this.AvatarPhoto = new AvatarPhoto();

            this.BackGroundPhoto = new AvatarBackGroundPhoto();

            this.LivingCountry = new LivingCountry();

            this.LivingCity = new LivingCity();

            this.NativeCountry = new NativeCountry();

            this.NativeCity = new NativeCity();

            this.WorkPlaces = new List<WorkPlace>();

            this.Educations = new List<Education>();

            this.FamilyRelation = new FamilyRelation();

            this.LinkedInSpecialInfo = new List<LinkedInSpecialInfo>();

            this.VkSpecialInfo = new List<VKSpecialInfo>();
        }
    }

    /// <summary>
    /// C# forbids a member named like its enclosing type, so the value is First_Name; the other
    /// name types follow the same pattern.
    /// </summary>
    public class FirstName : BaseFieldVM
    {
        public string First_Name;

        public FirstName()
        {
            this.IsActive = true;
        }
    }

    public class LastName : BaseFieldVM
    {
        public string Last_Name;

        public LastName()
        {
            this.IsActive = true;
        }
    }

    public class FullName : BaseFieldVM
    {
        public string Full_Name;

        public FullName()
        {
            this.IsActive = true;
        }
    }

    public class AlternativeName : BaseFieldVM
    {
        public string Alternative_Name;

        public AlternativeName()
        {
            this.IsActive = true;
        }
    }

    public class NickName : BaseFieldVM
    {
        public string Nick_Name;

        public NickName()
        {
            this.IsActive = true;
        }
    }

    public class FatherName : BaseFieldVM
    {
        public string Father_Name;

        public FatherName()
        {
            this.IsActive = true;
        }
    }

    public class UserStatus : BaseFieldVM
    {
        public string StatusText;

        /// <summary>
        /// A field separate from the inherited IsActive; the constructor sets only IsActive, so
        /// ISActive starts false.
        /// </summary>
        public bool ISActive;

        public UserStatus()
        {
            this.IsActive = true;
        }
    }

    /// <summary>
    /// Not a BaseFieldVM and has no constructor, so all five lists are null until assigned, even on
    /// a new MapedPageVM.
    /// </summary>
    public class ContactInfo
    {
        public List<Address> Addresses;

        public List<Phone> Phones;

        public List<Email> Emails;

        public List<OtherAccount> OtherAccounts;

        public List<WebSite> WebSites;

    }

    public class Address : BaseFieldVM
    {
        public AddressType Type;

        public string Country;

        public string City;

        public string Street;

        public string BuildingNumber;

        public string HouseNumber;

        /// <summary>
        /// FullStrAddress and the split parts are independent fields; setting one does not update
        /// the others.
        /// </summary>
        public string FullStrAddress;

        public Address()
        {
            this.IsActive = true;
        }
    }

    public class Phone : BaseFieldVM
    {
        public string Number;

        public PhoneType Type;

        /// <summary>
        /// Text counterpart of Type; the two are independent, as are Gender.Type and GenderS.
        /// </summary>
        public string TypeS;

        public Phone()
        {
            this.IsActive = true;
        }
    }

    public class Email : BaseFieldVM
    {
        public EmailType Type;

        /// <summary>
        /// Inside Email, the name Address refers to this string field, not to the Address class.
        /// </summary>
        public string Address;

        public Email()
        {
            this.IsActive = true;
        }
    }

    public class OtherAccount : BaseFieldVM
    {
        public OtherContatcType Type;

        public string Contact;

        public OtherAccount()
        {
            this.IsActive = true;
        }
    }

    public class WebSite : BaseFieldVM
    {
        public string Address;

        public WebSite()
        {
            this.IsActive = true;
        }
    }

    public class BirthdayDate : BaseFieldVM
    {
        /// <summary>
        /// Nullable, so an unknown birthday is null; DateS is a separate text form set
        /// independently.
        /// </summary>
        public System.Nullable<System.DateTime> DateDT;

        public string DateS;

        public BirthdayDate()
        {
            this.IsActive = true;
        }
    }

    public class BirthdayYear : BaseFieldVM
    {
        /// <summary>
        /// The year is held as a nullable DateTime, with YearS as a separate text form.
        /// </summary>
        public System.Nullable<System.DateTime> YearDT;

        public string YearS;

        public BirthdayYear()
        {
            this.IsActive = true;
        }
    }

    public class Gender : BaseFieldVM
    {
        public GenderType Type;

        public string GenderS;

        public Gender()
        {
            this.IsActive = true;
        }
    }

    public class Language : BaseFieldVM
    {
        public string Name;

        public LanguageType Type;

        public Language()
        {
            this.IsActive = true;
        }
    }

    public class Religion : BaseFieldVM
    {
        /// <summary>
        /// PolicyView, the living and native location types and FamilyRelation use the same single
        /// Selected string.
        /// </summary>
        public string Selected;

        public Religion()
        {
            this.IsActive = true;
        }
    }

    public class PolicyView : BaseFieldVM
    {
        public string Selected;

        public PolicyView()
        {
            this.IsActive = true;
        }
    }

    public class AboutMyself : BaseFieldVM
    {
        public string Text;

        public AboutMyself()
        {
            this.IsActive = true;
        }
    }

    public class AvatarPhoto : BaseFieldVM
    {
        public string Url;

        public AvatarPhoto()
        {
            this.IsActive = true;
        }
    }

    public class AvatarBackGroundPhoto : BaseFieldVM
    {
        public string Url;

        public AvatarBackGroundPhoto()
        {
            this.IsActive = true;
        }
    }

    public class LivingCountry : BaseFieldVM
    {
        public string Selected;

        public LivingCountry()
        {
            this.IsActive = true;
        }
    }

    public class LivingCity : BaseFieldVM
    {
        public string Selected;

        public LivingCity()
        {
            this.IsActive = true;
        }
    }

    //Родина
    public class NativeCountry : BaseFieldVM
    {
        public string Selected;

        public NativeCountry()
        {
            this.IsActive = true;
        }
    }

    //Родина
    public class NativeCity : BaseFieldVM
    {
        public string Selected;

        public NativeCity()
        {
            this.IsActive = true;
        }
    }

    public class WorkPlace : BaseFieldVM
    {
        public string Company;

        /// <summary>
        /// Not nullable, so an unset start is DateTime.MinValue, 01/01/0001, while an unset DateTo
        /// is null.
        /// </summary>
        public System.DateTime DateFrom;

        public System.Nullable<System.DateTime> DateTo;

        /// <summary>
        /// Text forms kept beside DateFrom and DateTo and set independently of them.
        /// </summary>
        public string DateFromS;

        public string DateToS;

        public string Position;

        public string ProfessionSkill;

        public WorkPlace()
        {
            this.IsActive = true;
        }
    }

    public class Education : BaseFieldVM
    {
        public EducationType Type;

        public string Country;

        public string City;

        public string FullName;

        /// <summary>
        /// Like WorkPlace.DateFrom, not nullable, so it defaults to DateTime.MinValue; StudyTo is
        /// nullable.
        /// </summary>
        public System.DateTime StudyFrom;

        public System.Nullable<System.DateTime> StudyTo;

        public bool IsGraduated;

        public string FbEducationInfo;

        public string Faculty;

        public string Chair;

        /// <summary>
        /// Nullable year numbers kept apart from StudyFrom and StudyTo, so an entry can hold bare
        /// years, for example 2005 to 2010, while StudyFrom stays at its default.
        /// </summary>
        public System.Nullable<int> VkYearFrom;

        public System.Nullable<int> VkYearTo;

        public System.Nullable<int> VkGraduationYear;

        public Education()
        {
            this.IsActive = true;
        }
    }

    public class FamilyRelation : BaseFieldVM
    {
        /// <summary>
        /// Typed as VKFamilyRelationType; Selected is a separate string value.
        /// </summary>
        public VKFamilyRelationType Type;

        public string Selected;

        public FamilyRelation()
        {
            this.IsActive = true;
        }
    }
}
