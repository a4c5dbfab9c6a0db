/*
 * VKontakte country (database.getCountries and the country of a user).
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKCountry
    {
        public int id { get; set; }
        public string title { get; set; }
    }
}
