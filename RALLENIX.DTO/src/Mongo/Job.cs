/*
 * Describes a job entry by company name and description, with its from and to years kept as
 * strings.
 */
namespace RALLENIX.DTO.Mongo
{
    public class Job : Collection
    {
        public string CompanyName { get; set; }

        public string Description { get; set; }

        // Non-relative
        public string YearTo { get; set; }

        // Non-relative
        public string YearFrom { get; set; }
    }
}
