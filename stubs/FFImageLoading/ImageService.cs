// Stand-in for FFImageLoading (FFImageLoading 2.x): the image service, its configuration, its load tasks and cache types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FFImageLoading.Work;

namespace FFImageLoading.Config
{
    /// <summary>
    /// Only these two of FFImageLoading's configuration settings exist in this stub.
    /// </summary>
    public class Configuration
    {
        public bool FadeAnimationEnabled { get; set; } = true;

        public bool FadeAnimationForCachedImages { get; set; } = true;
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        /// <summary>
        /// Only All exists here; FFImageLoading's CacheType also has None, Memory and Disk.
        /// </summary>
        All
    }
}

namespace FFImageLoading.Work
{
    /// <summary>One image load in progress.</summary>
    public interface IImageLoaderTask
    {
        bool IsCancelled { get; }

        void Cancel();
    }

    internal class ImageLoaderTask : IImageLoaderTask
    {
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

        public CancellationToken Token => _cancellation.Token;

        public bool IsCancelled => _cancellation.IsCancellationRequested;

        public void Cancel()
        {
            _cancellation.Cancel();
        }
    }
}

namespace FFImageLoading
{
    public class ImageService
    {
        private readonly List<IImageLoaderTask> _pending = new List<IImageLoaderTask>();

        public static ImageService Instance { get; } = new ImageService();

        public Config.Configuration Config { get; } = new Config.Configuration();

        /// <summary>Cancels the loads in progress that the predicate picks.</summary>
        public void Cancel(Func<IImageLoaderTask, bool> predicate)
        {
            IImageLoaderTask[] picked;
            lock (_pending)
                picked = _pending.Where(predicate).ToArray();
            foreach (var task in picked)
                task.Cancel();
        }

        internal ImageLoaderTask Start()
        {
            var task = new ImageLoaderTask();
            lock (_pending)
                _pending.Add(task);
            return task;
        }

        internal void End(IImageLoaderTask task)
        {
            lock (_pending)
                _pending.Remove(task);
        }
    }
}
