/*
 * A Collection subtype that stores only a tag name.
 */
namespace RALLENIX.DTO.Mongo
{
    public class Tag : Collection
    {
        public string Name { get; set; }
    }
}
