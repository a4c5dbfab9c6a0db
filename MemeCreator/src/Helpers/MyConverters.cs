/*
 * Three small bool binding converters: bool to 0/1, logical negation, and a null test.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MemeCreator.Helpers
{
    public class BoolToIntConverter : IValueConverter
    {
        #region Методы

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool) value ? 1 : 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Back conversion reverses Convert: a non-zero value gives true and zero gives false.
            return System.Convert.ToInt32(value, culture) != 0;
        }

        #endregion
    }

    public class NotConverter : IValueConverter
    {
        #region Методы

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxes and negates, so a null or non-bool value throws; ConvertBack below does the
            // same, making the converter symmetric.
            return !(bool) value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool) value;
        }

        #endregion
    }

    public class NotNullConverter : IValueConverter
    {
        #region Методы

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Never throws: null gives false and any other object, including false or an empty
            // string, gives true.
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null is no longer recoverable; this only negates the incoming bool.
            return !(bool) value;
        }

        #endregion
    }
}
