/*
 * Holds a name with an enable flag and an integer fragment id.
 */
namespace RALLENIX.DTO.Mongo
{
    public class Element
    {
        public bool EnableStatus { get; set; }

        public string Name { get; set; }

        public int IdFragment { get; set; }
    }
}
