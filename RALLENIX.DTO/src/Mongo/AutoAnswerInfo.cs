/*
 * A Collection subtype pairing a substring with a reply Message string.
 */
namespace RALLENIX.DTO.Mongo
{
    public class AutoAnswerInfo : Collection
    {
        public string Substring { get; set; }

        public string Message { get; set; }
    }
}
