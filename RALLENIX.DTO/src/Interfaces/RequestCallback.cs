using System;

namespace RALLENIX.DTO.Interfaces
{
    /// <summary>
    /// Called with the deserialized answer of a request.
    /// </summary>
    public delegate void RequestCallback<T>(T result);

    /// <summary>
    /// Called when a request fails.
    /// </summary>
    public delegate void ErrorCallback(Exception error);
}
