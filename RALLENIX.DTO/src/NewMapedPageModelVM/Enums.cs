/*
 * Declares fifteen enums, none with named values, so a default field of any of them is 0 and any
 * other value reaches it only through an integer cast.
 */
namespace RALLENIX.DTO.NewMapedPageModelVM
{
    public enum PageType
    {
    }

    public enum AddressType
    {
    }

    public enum PhoneType
    {
    }

    public enum EmailType
    {
    }

    public enum OtherContatcType
    {
    }

    public enum GenderType
    {
    }

    public enum LanguageType
    {
    }

    public enum EducationType
    {
    }

    public enum VKFamilyRelationType
    {
    }

    public enum SP_Privacy
    {
    }

    public enum AdminLevel
    {
    }

    public enum AlbumType
    {
    }

    public enum VKMainInLife
    {
    }

    public enum VKMainInPeople
    {
    }

    public enum VKSmokingAndAlcohol
    {
    }
}
