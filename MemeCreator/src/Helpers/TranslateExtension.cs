/*
 * XAML markup extension that turns a resource key in Text into the string for the device's current
 * culture. If no string is found, it returns the key itself.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using MemeCreator.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemeCreator.Helpers
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        readonly CultureInfo _cultureInfo;

        const string ResourceId = "MemeCreator.Resources.AppResources";

        public TranslateExtension()
        {
            // Resolves ILocalize when the extension is created, so a platform implementation must
            // be registered before any XAML using it is parsed; otherwise Get returns null and
            // this call throws.
            _cultureInfo = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
        }

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            // A new ResourceManager is built on every lookup; strings come from the AppResources
            // resource embedded in this assembly.
            var resourceManager = new ResourceManager(ResourceId, typeof (TranslateExtension).GetTypeInfo().Assembly);
            var translation = resourceManager.GetString(Text, _cultureInfo);

            // GetString returns null for a missing key, including when no neutral resource has it
            // for that culture.
            if (translation == null)
            {
				translation = Text; // returns the key, which displays what key is missing in the UI
            }

            return translation;
        }
    }
}
