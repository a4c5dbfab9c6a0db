/*
 * Wraps a C# delegate as Android's camera picture callback; if PictureTaken is unset, nothing
 * happens.
 */
using System;
using Android.Hardware;

namespace MemeCreator.Droid.CustomRenders
{
    public class DelegatePictureCallback : Java.Lang.Object, Camera.IPictureCallback
    {
        public Action<byte[], Camera> PictureTaken { get; set; }

        public void OnPictureTaken(byte[] data, Camera camera)
        {
            PictureTaken?.Invoke(data, camera);
        }
    }
}
