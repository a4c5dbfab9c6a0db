/*
 * Newtonsoft.Json converter that turns month/day/year strings into DateTime and back again, always
 * with the invariant culture. Any input it cannot read becomes default(DateTime) instead of
 * raising an error.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace RALLENIX.DTO.Model.Facebook.Helpers
{
    public class BirthdayDateTimeConverter : DateTimeConverterBase
    {
        protected const string DateFormat = "MM/dd/yyyy";

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Null tokens and non-string tokens such as numbers yield 0001-01-01 rather than
            // throwing.
            if (reader.Value == null || reader.Value.GetType() != typeof (string)) return default(DateTime);

            DateTime result;
            // Matches the exact pattern only: "03/14/1990" gives 14 March 1990, while "14/03/1990"
            // fails because 14 is not a month and so returns the default.
            return DateTime.TryParseExact((string) reader.Value, DateFormat,
                                          CultureInfo.InvariantCulture, DateTimeStyles.None,
                                          out result)
                       ? result
                       : default(DateTime);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Only DateTime values are accepted, and any other boxed type throws.
            if (value.GetType() != typeof (DateTime))
                throw new ArgumentOutOfRangeException("value", "The value provided was not the expected data type.");

            // Writes the same pattern that ReadJson accepts and drops the time part, so 1990-03-14
            // 10:30 is written as "03/14/1990".
            writer.WriteValue(((DateTime) value).ToString(DateFormat, CultureInfo.InvariantCulture));
        }
    }
}
