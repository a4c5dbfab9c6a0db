// Stand-in for XLabs.Platform.Services.Media (XLabs 2.0): the portable media picker, picked file and sound service; the host implements the interfaces.
using System;
using System.IO;
using System.Threading.Tasks;
using ExifLib;

namespace XLabs.Platform.Services.Media
{
    public enum CameraDevice
    {
        Rear,
        Front
    }

    public class CameraMediaStorageOptions
    {
        public CameraDevice DefaultCamera { get; set; }

        /// <summary>The longest side the picked picture may have, in pixels.</summary>
        public int? MaxPixelDimension { get; set; }
    }

    public interface IMediaPicker
    {
        /// <summary>Lets the user pick a photo; cancelling ends the task with a TaskCanceledException.</summary>
        Task<MediaFile> SelectPhotoAsync(CameraMediaStorageOptions options);
    }

    public class MediaFile : IDisposable
    {
        private readonly Func<Stream> _streamGetter;
        private JpegInfo _exif;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            Path = path;
            _streamGetter = streamGetter;
        }

        public string Path { get; }

        /// <summary>A new stream over the picture at every call.</summary>
        public Stream Source => _streamGetter();

        /// <summary>The picture's EXIF, read on first use.</summary>
        public JpegInfo Exif
        {
            get
            {
                if (_exif == null)
                {
                    using (var stream = Source)
                        _exif = ExifReader.ReadJpeg(stream);
                }
                return _exif;
            }
        }

        /// <summary>The picture stays on the device; each <see cref="Source"/> stream is closed by its reader.</summary>
        public void Dispose()
        {
        }
    }

    public interface ISoundService
    {
        void Stop();

        Task PlayAsync(string fileName);
    }
}
