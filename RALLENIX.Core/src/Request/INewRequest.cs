/*
 * Declares a generic request that returns a typed result or an error through callbacks; retryCount
 * defaults to 1.
 */
using RALLENIX.DTO.Interfaces;
using System;
namespace RALLENIX.Core.Request
{
    public interface INewRequest
    {
        void Request<T>(RequestCallback<T> callback, ErrorCallback errorCallback, string url, NewRequestApi.MethodType method, object param = null, int retryCount = 1, Boolean isFormEncoded = false);
    }
}
