/*
 * Extends the switch with bindable on and off label strings, both empty by default. The setters
 * skip unchanged values and then raise a notification named after the property.
 */
using System;
using Xamarin.Forms;

namespace MemeCreator.Views
{
    public class CustomSwitch : Switch
    {
        public static readonly BindableProperty TextOnProperty = BindableProperty.Create<CustomSwitch, string>(p => p.TextOn, "");

        public static readonly BindableProperty TextOffProperty = BindableProperty.Create<CustomSwitch, string>(p => p.TextOff, "");

        public string TextOn
        {
            get { return (string)GetValue(TextOnProperty); }
            set
            {
                // Ordinal comparison treats two nulls as equal and a change of case alone as a
                // change.
                if (string.Equals(TextOn, value, StringComparison.Ordinal))
                    return;
                SetValue(TextOnProperty, value);
                OnPropertyChanged();
            }
        }

        public string TextOff
        {
            get { return (string)GetValue(TextOffProperty); }
            set
            {
                if (string.Equals(TextOff, value, StringComparison.Ordinal))
                    return;
                SetValue(TextOffProperty, value);
                OnPropertyChanged();
            }
        }
    }
}
