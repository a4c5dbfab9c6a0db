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

        /// <summary>
        /// A VisibleColor left unset equals default(Color), so the fixed hex color is used instead;
        /// Convert gives this color for true and ConvertBack compares against it.
        /// </summary>
        private Color OnColor => this.VisibleColor == default(Color) ? Color.FromHex("ff009688") : this.VisibleColor;

        #region Методы

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool) value ? this.OnColor : Color.FromHex("0fff");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Color)value == this.OnColor;
        }

        #endregion
    }
}
