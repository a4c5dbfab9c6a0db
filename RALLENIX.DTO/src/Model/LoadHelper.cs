#region

using System.Collections.Generic;
using RALLENIX.DTO.Model;

#endregion

namespace RALLENIX.DTO.Model
{
    /// <summary>
    ///     This class describes pagination for all social networks
    /// </summary>
    public class LoadHelper<T>
    {
        public LoadHelper()
        {
        }

        public List<T> data { get; set; }

        public List<LoadInfo> infos { get; set; }

        public int totalCount { get; set; }

        public bool error { get; set; }
    }
}
