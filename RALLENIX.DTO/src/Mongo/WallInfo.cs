/*
 * A Collection subtype pointing to a post by id, held in a public field.
 */
namespace RALLENIX.DTO.Mongo
{
    public class WallInfo : Collection
    {
        public string PostId;
    }
}
