/*
 * A Collection subtype holding an owner id in a public field.
 */
namespace RALLENIX.DTO.Mongo
{
    public class RepostInfo : Collection
    {
        public string OwnerId;
    }
}
