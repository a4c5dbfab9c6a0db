/*
 * Holds a relationship type, a nullable confirmation flag and a trust flag.
 */
namespace RALLENIX.DTO.Mongo
{
    public class Relationship
    {
        public string Type { get; set; }

        public bool? IsConfirm { get; set; }

        public bool IsTrustAccount { get; set; }
    }
}
