// Stand-in for XLabs.Platform (XLabs 2.0): the portable device and network interfaces; the host implements them.
using System;

namespace XLabs.Platform.Device
{
    public interface IDevice
    {
        IDisplay Display { get; }

        XLabs.Platform.Services.INetwork Network { get; }
    }

    public interface IDisplay
    {
        /// <summary>Device pixels per layout unit.</summary>
        double Scale { get; }
    }
}

namespace XLabs.Platform.Services
{
    public enum NetworkStatus
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaWiFiNetwork,
        ReachableViaUnknownNetwork
    }

    public interface INetwork
    {
        NetworkStatus InternetConnectionStatus();

        event Action<NetworkStatus> ReachabilityChanged;
    }
}
