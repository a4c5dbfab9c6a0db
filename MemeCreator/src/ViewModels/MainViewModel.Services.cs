/*
 * Main view model that holds the platform services and the local database used by the meme pages.
 * It also holds the sticker placement values. Services are resolved once in the constructor and
 * exposed as readonly fields for other code to use. In this part only LogoImage and MenuIsVissible
 * raise change notifications; bindings to the others here miss later changes. Saving resizes the
 * image to a fixed 600 by 600 before writing it to disk.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MemeCreator.Annotations;
using MemeCreator.DAL;
using MemeCreator.Helpers;
using MemeCreator.Models;
using RALLENIX.Core.Client;
using RALLENIX.DTO.Mongo;
using Xamarin.Forms;
using XLabs.Ioc;
using XLabs.Platform.Services.Media;

namespace MemeCreator.ViewModels
{
    /// <summary>
    /// Модель главного представления
    /// </summary>
    public partial class MainViewModel
    {
        /// <summary>
        /// Public mutable field, not a property, so bindings cannot observe it; SaveFileImage uses
        /// its own literal 600 values.
        /// </summary>
        public Size MemeSize = new Size(600, 600);

        public ImageSource OriginalMemeImageSource { get; set; }

        /// <summary>
        /// Public backing field; writing it directly skips the PropertyChanged notification raised
        /// by the LogoImage setter.
        /// </summary>
        public ImageSource _logoImage;

        public ImageSource LogoImage
        {
            get { return _logoImage; }
            set
            {
                _logoImage = value;
                // CallerMemberName fills in "LogoImage", so bound views refresh; the event fires
                // even when the value is unchanged.
                OnPropertyChanged();
            }
        }

        private bool _menuIsVissible;
        public bool MenuIsVissible
        {
            get { return _menuIsVissible; }
            set
            {
                _menuIsVissible = value;
                OnPropertyChanged();
            }
        }

        public readonly IToastService ToastService;
        public readonly ISavePicture SavePicture;
        public readonly IMediaPicker MediaPicker;
        public readonly ITransformImage TransformImage;
        private readonly IMergeImages _mergeImage;

        public readonly DbRepository DbRepository;

        /// <summary>
        /// DependencyService.Get returns null for any service without a registered platform
        /// implementation, and later calls through that field then throw. Each view model also
        /// builds its own DbRepository, which opens a separate connection.
        /// </summary>
        private MainViewModel(bool withPlatformServices)
        {
            ToastService = DependencyService.Get<IToastService>();
            SavePicture = DependencyService.Get<ISavePicture>();

            MediaPicker = DependencyService.Get<IMediaPicker>();

            TransformImage = DependencyService.Get<ITransformImage>();
            _mergeImage = DependencyService.Get<IMergeImages>();

            DbRepository = new DbRepository();
        }

        /// <summary>
        /// Overlay placement values are plain auto-properties with no change notification; the
        /// placement values start at 0, including both scales.
        /// </summary>
        public ImageSource OverlayImageSource { get; set; }

        public ImageSource BackgroundImageSource { get; set; }

        public float OverlayTranslationX { get; set; }

        public float OverlayTranslationY { get; set; }

        public float OverlayScaleX { get; set; }

        public float OverlayScaleY { get; set; }

        public float OverlayRotate { get; set; }

        /// <summary>
        /// Resizes to 600 by 600, then writes the resulting bytes under the given name. The path
        /// returned by SavePictureToDisk is discarded. A null result from the resize would throw on
        /// ImageBytes.
        /// </summary>
        public async Task SaveFileImage(ImageSource imageSource, string nameImage)
        {
            var bytes = await TransformImage.ResizeAsync(imageSource, 600, 600);
            SavePicture.SavePictureToDisk(nameImage, bytes.ImageBytes);
        }
    }
}
