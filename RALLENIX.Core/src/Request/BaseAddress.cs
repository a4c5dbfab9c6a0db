using System;

namespace RALLENIX.Core.Request
{
    /// <summary>
    /// The one setting that points every request at another machine: when it holds a base address such as
    /// http://127.0.0.1:5080, "scheme://host/path?query" is sent to "&lt;base&gt;/host/path?query".
    /// Unset, the URLs are sent as they are.
    /// </summary>
    public static class BaseAddress
    {
        public const string Variable = "RALLENIX_BASE_ADDRESS";

        public static string Value { get; set; } = Environment.GetEnvironmentVariable(Variable);

        public static string Apply(string url)
        {
            if (string.IsNullOrEmpty(Value) || string.IsNullOrEmpty(url))
                return url;
            string baseUrl = Value.TrimEnd('/');
            // a URL that already points at the base (an upload or paging URL the server handed out) stays as it is
            if (url.StartsWith(baseUrl + "/", StringComparison.OrdinalIgnoreCase))
                return url;
            int schemeEnd = url.IndexOf("://", StringComparison.Ordinal);
            if (schemeEnd < 0)
                return url;
            return baseUrl + "/" + url.Substring(schemeEnd + 3);
        }
    }
}
