/*
 * Event kinds for analytics, one per user action such as sharing, saving or opening the gallery.
 */
namespace MemeCreator.Models
{
    public enum AnalyticsEventEnum
    {
        Share,
        Save,
        Demotivator,
        Sticker,
        OpenGallery
    }
}
