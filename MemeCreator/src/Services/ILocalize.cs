/*
 * Platform service reporting the device's current culture; TranslateExtension uses it to pick
 * resource strings.
 */
using System.Globalization;

namespace MemeCreator.Services
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
    }
}
