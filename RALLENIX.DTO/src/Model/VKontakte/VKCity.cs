/*
 * VKontakte city (database.getCities, database.getCitiesById and the city of a user).
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKCity
    {
        public int id { get; set; }
        public string title { get; set; }
    }
}
