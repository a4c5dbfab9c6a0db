/*
 * Geocodes a free-text address by building a search URL and passing it to the injected IRequest,
 * which reports results or errors through the callbacks.
 */
using System;
using System.Collections.Generic;
using RALLENIX.DTO;
using RALLENIX.DTO.Interfaces;

namespace RALLENIX.Core
{
    public class OsmRepository
    {
        private IRequest rqst;
        public OsmRepository(IRequest rqst)
        {
            this.rqst = rqst;
        }

        public void GetCoordinates(string address, RequestCallback<List<GeocodingResult>> callback, ErrorCallback errorCallback)
        {
            rqst.Request(callback, errorCallback, GetCoordByAddressUrl(address), null);
        }

        private string GetCoordByAddressUrl(string address)
        {
            // Null becomes an empty query; escaping keeps characters like & inside q.
            return "http://open.mapquestapi.com/nominatim/v1/search.php?key=YOUR_MAPQUEST_KEY&format=json&addressdetails=1&q=" + Uri.EscapeDataString(address ?? string.Empty);
        }
    }
}
