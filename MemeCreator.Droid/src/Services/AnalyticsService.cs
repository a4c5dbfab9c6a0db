using Android.Util;
using MemeCreator.Models;

namespace MemeCreator.Droid.Services
{
    /// <summary>Analytics is an outside service: each screen and event goes to the log.</summary>
    public class AnalyticsService : IAnalyticsService
    {
        private const string Tag = "Analytics";

        public void TrackEvent(AnalyticsEventModel eventModel)
        {
            Log.Info(Tag, $"event {eventModel.EventType} {eventModel.Category} {eventModel.Label}");
        }

        public void TrackScreen(string screenName)
        {
            Log.Info(Tag, "screen " + screenName);
        }
    }
}
