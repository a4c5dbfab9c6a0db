namespace RALLENIX.Core.Helpers
{
    /// <summary>
    /// The values of Account.NetworkType that the switches compare with.
    /// </summary>
    public static class SocialProvider
    {
        public const string VKontakte = "VKontakte";
        public const string Facebook = "Facebook";
        public const string Twitter = "Twitter";
        public const string RALLENIX = "RALLENIX";
    }
}
