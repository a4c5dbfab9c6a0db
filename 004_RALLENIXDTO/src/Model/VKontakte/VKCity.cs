/*
 * VKontakte city (database.getCities, database.getCitiesById and the city of a user).
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKCity
    {
        public int id { get; set; }
        public string title { get; set; }
        public string area { get; set; }
        public string region { get; set; }
        public int important { get; set; }
    }
}
