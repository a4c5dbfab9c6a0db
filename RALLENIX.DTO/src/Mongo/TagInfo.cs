/*
 * TagInfo names a tag; PageTagInfo extends it with an integer count.
 */
namespace RALLENIX.DTO.Mongo
{
    public class TagInfo : Collection
    {
        public string Name { get; set; }
    }

    public class PageTagInfo : TagInfo
    {
        public int Count { get; set; }
    }
}
