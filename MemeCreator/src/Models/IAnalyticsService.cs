/*
 * Platform service that sends analytics events and screen views. Each platform supplies its own
 * implementation, and the shared code only calls these two methods.
 */
namespace MemeCreator.Models
{
    public interface IAnalyticsService
    {
        /// <summary>
        /// Track the event.
        /// </summary>
        /// <param name="eventModel">Event model.</param>
        void TrackEvent(AnalyticsEventModel eventModel);

        /// <summary>
        /// Track the screen
        /// </summary>
        /// <param name="screenName">Screen name</param>
        void TrackScreen(string screenName);
    }
}
