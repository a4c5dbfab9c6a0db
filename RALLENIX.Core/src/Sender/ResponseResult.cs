using System.Linq;

namespace RALLENIX.Core.Sender
{
    /// <summary>
    /// Response of request to server ti get data from
    /// </summary>
    public struct ResponseResult
    {
        /// <summary>
        /// Resulting data
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// Denotes if result is error or normal response
        /// </summary>
        public bool IsError { get; set; }

        /// <summary>
        /// Error description text
        /// </summary>
        public string ErrorCode { get; set; }

    }
}
