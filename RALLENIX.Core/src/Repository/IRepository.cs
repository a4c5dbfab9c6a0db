/*
 * Declares an upload method taking a file name and raw bytes, reporting through success or error
 * callbacks.
 */
using RALLENIX.DTO.Interfaces;
using System;

namespace RALLENIX.Core.Repository
{


    public interface IRepository
    {
        void UploadProfilePhotoFromFile(RequestCallback<string> callback, ErrorCallback errorCallback, string fileName, Byte[] bytePhoto, string owner_id, Boolean isGroup);
    }
}
