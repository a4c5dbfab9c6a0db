/*
 * Holds a padded content container with bindable outline colour, border width and corner radius,
 * whose setters skip unchanged values. The colour and visibility request methods change none of
 * these properties; they only raise events for subscribers to act on.
 */
using System;
using Xamarin.Forms;

namespace MemeCreator.Views
{
    public class CustomFrame : ContentView
    {
        /// <summary>
        /// These defaults apply until something sets the property: Color.Default for the outline,
        /// width 2 and radius 5.
        /// </summary>
        public static readonly BindableProperty OutlineColorProperty = BindableProperty.Create(nameof(OutlineColor), typeof(Color), typeof(CustomFrame), Color.Default);

        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(CustomFrame), 2);

        public static readonly BindableProperty BorderRadiusProperty = BindableProperty.Create(nameof(BorderRadius), typeof(int), typeof(CustomFrame), 5);

        public event EventHandler<Color> OutLineColorChanged;

        public event EventHandler<bool> VisibilityChanged;

        public CustomFrame()
        {
            // The Size converts to a Thickness of 20 on every side.
            Padding = new Size(20, 20);
        }

        public int BorderWidth
        {
            get { return (int)GetValue(BorderWidthProperty); }
            set
            {
                // An equal value returns early, so nothing is stored or notified. Bindings write
                // through SetValue directly and bypass this check.
                if (BorderWidth == value)
                    return;
                SetValue(BorderWidthProperty, value);
                // With no argument, the property name comes from the caller, here BorderWidth.
                OnPropertyChanged();
            }
        }
        public Color OutlineColor
        {
            get { return (Color)GetValue(OutlineColorProperty); }
            set
            {
                if (Equals(OutlineColor, value))
                    return;
                SetValue(OutlineColorProperty, value);
                OnPropertyChanged();
            }
        }
        public int BorderRadius
        {
            get { return (int)GetValue(BorderRadiusProperty); }
            set
            {
                if (BorderRadius == value)
                    return;
                SetValue(BorderRadiusProperty, value);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// OutlineColor keeps its value. With no subscribers, the call does nothing.
        /// </summary>
        public void SetOutLineColor(Color newColor)
        {
            OutLineColorChanged?.Invoke(this, newColor);
        }

        public void SetVisibility(bool isVisible)
        {
            VisibilityChanged?.Invoke(this, isVisible);
        }
    }
}
