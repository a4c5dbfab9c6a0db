/*
 * A point as latitude and longitude doubles, both 0 when unset, with an info text and an image
 * URL.
 */
namespace RALLENIX.DTO.Mongo
{
    public class Geo
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string Info { get; set; }

        public string ImageUrl { get; set; }
    }
}
