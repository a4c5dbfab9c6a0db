/*
 * Binding converter that turns a bool into a highlight color or a fixed off color. Its ConvertBack
 * maps a color back to a bool.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MemeCreator.Helpers
{
    public class BoolToBlueColorConverter : IValueConverter
    {
        public Color VisibleColor { get; set; }

        #region Методы

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A VisibleColor left unset equals default(Color), so the fixed hex color is used
            // instead; ConvertBack compares against that same effective color.
            var color = this.VisibleColor == default(Color) ? Color.FromHex("ff009688") : this.VisibleColor;
            return (bool) value ? color : Color.FromHex("0fff");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = this.VisibleColor == default(Color) ? Color.FromHex("ff009688") : this.VisibleColor;
            return (Color)value == color;
        }

        #endregion
    }
}
