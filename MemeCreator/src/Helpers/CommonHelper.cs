/*
 * Static helpers and shared flags used across pages, plus a wrapper that opens the device photo
 * picker with fixed options.
 */
using System;
using System.Threading.Tasks;
using XLabs.Platform.Services.Media;

namespace MemeCreator.Helpers
{
    /// <summary>
    /// Класс для методов общих функций
    /// </summary>
    public class CommonHelper
    {
        #region Properties
		
        public static int FrontCamera {get; set;}

        #endregion

        #region Static members

        /// <summary>
        /// Plain static field shared by every caller, with no locking; whoever sets it must also
        /// reset it.
        /// </summary>
        public static bool ClickPrevent;

        #endregion

        public static async Task<MediaFile> SelectPicture(IMediaPicker mediaPicker)
        {
            // Asks the picker for a gallery photo with its longest side capped at 400 pixels; the
            // returned file comes straight from the picker and is not checked.
            var selectedImage =  await mediaPicker.SelectPhotoAsync(new CameraMediaStorageOptions
            {
                DefaultCamera = CameraDevice.Rear,
                MaxPixelDimension = 400
            });
            return selectedImage;
        }
    }
}
