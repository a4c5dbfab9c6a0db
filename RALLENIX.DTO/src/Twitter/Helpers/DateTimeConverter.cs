/*
 * Json.NET date converter for the fixed pattern below; invariant culture keeps English day and
 * month names independent of machine locale.
 */
using System.Globalization;
using Newtonsoft.Json.Converters;

namespace RALLENIX.DTO.Twitter.Helpers
{
    // DateTime конвертер для Json.Net
    public class DateTimeConverter : IsoDateTimeConverter
    {
        public DateTimeConverter()
        {
            //устанавливаем формат даты
            DateTimeFormat = @"ddd MMM dd HH:mm:ss zzzz yyyy";
            Culture = CultureInfo.InvariantCulture;
        }
    }
}
