/*
 * Holds geocoder output in two forms. OsmGeocodingResultJson mirrors the geocoder's JSON reply,
 * and GeocodingResult is a flattened form with numeric coordinates and separate address parts.
 * GeocodingResultComparer lets sets and Distinct treat two flattened results as the same place.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO
{
    public class GeocodingResult
    {
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public string Address { get; set; }

        public string Country { get; set; }

        public string City { get; set; }

        public bool IsMinsk { get; set; }

        public string Street { get; set; }

        public string House { get; set; }

        public string Query { get; set; }
    }

    class GeocodingResultComparer : IEqualityComparer<GeocodingResult>
    {
        /// <summary>
        /// Two results are equal only when both coordinates match exactly and Address is equal by
        /// string ==. City, Street, Query and the other fields are ignored, so results that differ
        /// only in those count as one.
        /// </summary>
        public bool Equals(GeocodingResult x, GeocodingResult y)
        {
            return x.Longitude == y.Longitude && x.Latitude == y.Latitude && x.Address == y.Address;
        }

        public int GetHashCode(GeocodingResult result)
        {
            // XORs the three hashes, with a null Address adding 0; results that are equal share
            // all three inputs, so they always get the same hash.
            return result.Latitude.GetHashCode() ^ result.Longitude.GetHashCode() ^ (result.Address == null ? 0 : result.Address.GetHashCode());
        }
    }



    public class OsmGeocodingResultJson
    {
        public string place_id { get; set; }
        public string licence { get; set; }
        public string osm_type { get; set; }
        public string osm_id { get; set; }
        /// <summary>
        /// lat and lon arrive as strings and must be parsed before they can fill GeocodingResult's
        /// double Latitude and Longitude.
        /// </summary>
        public string lat { get; set; }
        public string lon { get; set; }
        public string display_name { get; set; }
        public string type { get; set; }
        public double importance { get; set; }
        public string city_district { get; set; }
        public string city { get; set; }
        public string country_code { get; set; }
        public string country { get; set; }
        public string road { get; set; }
        public string house_number { get; set; }
        public string suburb { get; set; }
        public string state { get; set; }
        public string postcode { get; set; }
        /// <summary>
        /// The nested address object is read into this same type, so its parts sit one level down,
        /// as in address.city, address.road and address.house_number.
        /// </summary>
        public OsmGeocodingResultJson address { get; set; }
    }
}
