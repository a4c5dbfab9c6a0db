using System.Collections.Generic;
using RALLENIX.DTO.Model.RALLENIX;

namespace RALLENIX.Core.Mappers
{
    /// <summary>
    /// Summary description for Data
    /// </summary>
    public static class Data
    {
        /// <summary>
        /// GCM Registration ID
        /// </summary>
        public static string GcmRegistrationId;

        public static string DeviceId;

        public static List<GeneralPage> Pages = new List<GeneralPage>();
    }
}
