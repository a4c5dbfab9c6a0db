/*
 * Describes a high school entry by name, city id and likes, with graduation and from and to years
 * kept as strings rather than numbers or dates.
 */
using System.Collections.Generic;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.DTO.Mongo
{
    public class HighSchool : Collection
    {
        public string Name { get; set; }

        public string CityId { get; set; }

        public List<Like> Like { get; set; }

        public string Graduation { get; set; }

        // Non-relative
        public string YearTo { get; set; }

        public string YearFrom { get; set; }
    }
}
