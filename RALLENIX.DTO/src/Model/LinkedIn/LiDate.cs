/*
 * Date parts stay strings. Any of them may be null, and none is range-checked.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
    public class LiDate
    {
        public string day { get; set; }
        public string month { get; set; }
        public string year { get; set; }
    }
}
