/*
 * Implemented by LinkedInRequest and OSMRequest, which send through HttpTransport.
 */
namespace RALLENIX.DTO.Interfaces
{
    public interface IRequest
    {
        void Request<T>(RequestCallback<T> callback, ErrorCallback errorCallback, string url, object param = null);
    }
}
