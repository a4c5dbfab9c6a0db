/*
 * One analytics event: its kind, an optional category and a label such as the sticker's URL.
 */
namespace MemeCreator.Models
{
    public class AnalyticsEventModel
    {
        public AnalyticsEventModel(AnalyticsEventEnum eventType, string category, string label)
        {
            EventType = eventType;
            Category = category;
            Label = label;
        }

        public AnalyticsEventEnum EventType { get; }

        public string Category { get; }

        public string Label { get; }
    }
}
