/*
 * A Collection subtype that records a bookmark by post id; PostId is virtual so subclasses may
 * override it.
 */
namespace RALLENIX.DTO.Mongo
{
    public class Bookmark : Collection
    {
        public virtual string PostId { get; set; }
    }
}
