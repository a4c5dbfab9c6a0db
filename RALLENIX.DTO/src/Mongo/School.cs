/*
 * Describes a school by name, city id and likes, with from and to years as strings; unlike
 * HighSchool it has no graduation field.
 */
using System.Collections.Generic;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.DTO.Mongo
{
    public class School : Collection
    {
        public string Name { get; set; }

        public string CityId { get; set; }

        public List<Like> Like { get; set; }

        // Non-relative
        public string YearTo { get; set; }

        // Non-relative
        public string YearFrom { get; set; }
    }
}
