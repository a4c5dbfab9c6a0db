/*
 * Binding converter mapping true and false to two fixed hex colors. ConvertBack gives true only
 * for the first of them.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MemeCreator.Helpers
{
    public class BoolToWhiteColorConverter : IValueConverter
    {
        #region Методы

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed to bool; a null value throws NullReferenceException and a
            // non-bool throws InvalidCastException.
            return (bool) value ? Color.FromHex("ffff") : Color.FromHex("0fff");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Color) value == Color.FromHex("ffff");
        }

        #endregion
    }
}
