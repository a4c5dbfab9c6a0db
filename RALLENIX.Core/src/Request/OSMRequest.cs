/*
 * Sends a GET to BaseAddress.Apply(url), with param unused, and hands the body to Read. Read
 * passes any T but List<GeocodingResult> to HttpTransport.Read, and for that list maps the
 * geocoder's place array into GeocodingResult items.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using RALLENIX.DTO;
using RALLENIX.DTO.Interfaces;

namespace RALLENIX.Core.Request
{
    /// <summary>
    /// Sends the geocoder requests of OsmRepository. The geocoder answers a list of places
    /// (OsmGeocodingResultJson); a caller that asks for List&lt;GeocodingResult&gt; gets them flattened.
    /// </summary>
    public class OSMRequest : IRequest
    {
        public void Request<T>(RequestCallback<T> callback, ErrorCallback errorCallback, string url, object param = null)
        {
            _ = HttpTransport.Send(callback, errorCallback, () => new HttpRequestMessage(HttpMethod.Get, BaseAddress.Apply(url)), Read<T>);
        }

        private static T Read<T>(string body)
        {
            // Exact type test: any other collection of GeocodingResult takes the plain path.
            if (typeof(T) != typeof(List<GeocodingResult>))
                return HttpTransport.Read<T>(body);
            // A body read as null yields an empty list.
            var places = JsonConvert.DeserializeObject<List<OsmGeocodingResultJson>>(body) ?? new List<OsmGeocodingResultJson>();
            // Invariant culture reads a lat of "55.75" as 55.75 in any locale; address parts stay
            // null when address is absent.
            return (T)(object)places.Select(place => new GeocodingResult
            {
                Latitude = Double.Parse(place.lat, CultureInfo.InvariantCulture),
                Longitude = Double.Parse(place.lon, CultureInfo.InvariantCulture),
                Address = place.display_name,
                Country = place.address?.country,
                City = place.address?.city,
                Street = place.address?.road,
                House = place.address?.house_number
            }).ToList();
        }
    }
}
