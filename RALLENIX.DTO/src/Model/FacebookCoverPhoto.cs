#region


#endregion

namespace RALLENIX.DTO.Model
{
    /// <summary>
    /// Class describes Facebook album cover
    /// </summary>
    public class FacebookCoverPhoto
    {
        public string source { get; set; }

        public string created_time { get; set; }

        public string id { get; set; }
    }
}
