/*
 * Gives shared code the current thread's UI culture, taken from CultureInfo.CurrentUICulture.
 */
using System.Globalization;
using MemeCreator.Services;

namespace MemeCreator.Droid.Services
{
    public class Localize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            return CultureInfo.CurrentUICulture;
        }
    }
}
