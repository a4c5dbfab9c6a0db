// Stand-in for FFImageLoading.Forms (FFImageLoading 2.x): CachedImage, a Forms Image that loads its source itself,
// keeps the PNG bytes in memory and raises the loading events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Processing;
using Xamarin.Forms;
using Image = Xamarin.Forms.Image;

namespace FFImageLoading.Forms
{
    public static class CachedImageEvents
    {
        public class DownloadStartedEventArgs : EventArgs
        {
        }

        public class ErrorEventArgs : EventArgs
        {
            public ErrorEventArgs(Exception exception)
            {
                Exception = exception;
            }

            public Exception Exception { get; }
        }

        public class SuccessEventArgs : EventArgs
        {
        }

        public class FinishEventArgs : EventArgs
        {
        }
    }

    public class CachedImage : Image
    {
        /// <summary>
        /// Bytes stay only in this static dictionary for the whole process, keyed by file path or
        /// URI, and stream sources are never stored in it; FFImageLoading also keeps a disk cache.
        /// </summary>
        private static readonly Dictionary<string, byte[]> Cache = new Dictionary<string, byte[]>();

        public event EventHandler<CachedImageEvents.DownloadStartedEventArgs> DownloadStarted;
        public event EventHandler<CachedImageEvents.ErrorEventArgs> Error;
        public event EventHandler<CachedImageEvents.SuccessEventArgs> Success;
        public event EventHandler<CachedImageEvents.FinishEventArgs> Finish;

        /// <summary>
        /// The PNG bytes of Source, scaled to the desired size when one is given (0 keeps the ratio); null when it
        /// can't be loaded or the load is cancelled.
        /// </summary>
        public async Task<byte[]> GetImageAsPngAsync(int desiredWidth = 0, int desiredHeight = 0)
        {
            var source = Source;
            var task = ImageService.Instance.Start();
            try
            {
                if (source is UriImageSource)
                    DownloadStarted?.Invoke(this, new CachedImageEvents.DownloadStartedEventArgs());
                var bytes = await LoadAsync(source, task.Token);
                using (var image = SixLabors.ImageSharp.Image.Load(bytes))
                using (var png = new MemoryStream())
                {
                    if (desiredWidth > 0 || desiredHeight > 0)
                        image.Mutate(x => x.Resize(desiredWidth, desiredHeight));
                    task.Token.ThrowIfCancellationRequested();
                    await image.SaveAsPngAsync(png);
                    Success?.Invoke(this, new CachedImageEvents.SuccessEventArgs());
                    return png.ToArray();
                }
            }
            catch (Exception exception)
            {
                Error?.Invoke(this, new CachedImageEvents.ErrorEventArgs(exception));
                return null;
            }
            finally
            {
                ImageService.Instance.End(task);
                Finish?.Invoke(this, new CachedImageEvents.FinishEventArgs());
            }
        }

        /// <summary>
        /// cacheType and removeSimilar are ignored here and only the source's own key is dropped;
        /// FFImageLoading uses them to choose the memory or disk cache and to remove similar keys.
        /// </summary>
        public static Task InvalidateCache(ImageSource source, CacheType cacheType, bool removeSimilar = false)
        {
            lock (Cache)
                Cache.Remove(Key(source));
            return Task.CompletedTask;
        }

        private static string Key(ImageSource source)
        {
            return (source as FileImageSource)?.File ?? (source as UriImageSource)?.Uri.OriginalString;
        }

        /// <summary>
        /// The source's bytes: a file by its path, or by its name among the files beside the app (a drawable
        /// "name" is "name.png"); a stream; a URI, downloaded once and kept.
        /// </summary>
        private static async Task<byte[]> LoadAsync(ImageSource source, CancellationToken token)
        {
            if (source is StreamImageSource streamSource)
            {
                using (var stream = await streamSource.Stream(token))
                using (var copy = new MemoryStream())
                {
                    await stream.CopyToAsync(copy, token);
                    return copy.ToArray();
                }
            }

            var key = Key(source);
            if (key == null)
                throw new ArgumentException("No image source");
            lock (Cache)
            {
                if (Cache.TryGetValue(key, out var cached))
                    return cached;
            }

            byte[] bytes;
            if (source is UriImageSource)
            {
                using (var client = new HttpClient())
                    bytes = await client.GetByteArrayAsync(key, token);
            }
            else
            {
                var path = File.Exists(key) ? key : Directory
                    .EnumerateFiles(AppContext.BaseDirectory, Path.HasExtension(key) ? key : key + ".png", SearchOption.AllDirectories)
                    .FirstOrDefault() ?? throw new FileNotFoundException("No image file", key);
                bytes = await File.ReadAllBytesAsync(path, token);
            }
            lock (Cache)
                Cache[key] = bytes;
            return bytes;
        }
    }
}
