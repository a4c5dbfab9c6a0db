/*
 * Loads the app's runtime settings once, in a static constructor, from an XML config embedded in
 * this assembly. The resource is picked by app type. The loaded values fill static properties and
 * are also pushed into the ClientApi and social repository statics. The fixed identifiers and
 * push/query parameter names are compile-time constants. Reading a const does not run the static
 * constructor, so something must touch a static property, such as AppName or CommunityIds, before
 * ClientApi.ClientId or the repository keys are set.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using RALLENIX.Core.Client;
using RALLENIX.Core.Repository;

namespace MemeCreator.Helpers
{
    /// <summary>
    /// Класс параметров о конфигурации приложения
    /// </summary>
    public class AppConstants
    {
        /// <summary>
        /// Product variants built from this shared code; the embedded config resource is named
        /// after one of these values.
        /// </summary>
        public enum AppTypes
        {
            MemeCreator,
            Demotivator,
            LiveFaceChanger,
            MemeGirls
        }
        /// <summary>
        /// Constant, so the compiler copies it into callers; the static constructor names
        /// AppTypes.MemeGirls directly instead of reading this field.
        /// </summary>
        public const AppTypes AppType = AppTypes.MemeGirls;

        public const string AndroidPackageName = "com.dorritec.MemecreatorGirls";

        public const string AppScheme = "memecreatorapp";

        public const string DeviceTokenConst = "PushDeviceToken";

        public const string AndroidRegistrationIdConst = "RegistrationIdToken";

        public const int GoogleSignInRequestCode = 123509;

        /// <summary>
        /// Filled from the id children of GroupIds; stays null if the config has no config root or
        /// no GroupIds element.
        /// </summary>
        public static List<string> CommunityIds { get; set; }

        public static string AppName { get; set; }

        public const string PostIdParameterConst = "postId";

        public const string UserIdParameterConst = "userId";

        public const string DialogIdPushParameterConst = "dialogId";

        public const string HockeyAppIosIdentifier = "YOUR_HOCKEYAPP_IOS_APP_ID";

        public const string HockeyAppAndroidIdentifier = "YOUR_HOCKEYAPP_ANDROID_APP_ID";

        public static string GoogleAnalyticsAndroidIdentifier { get; set; }

        public static string GoogleAnalyticsIosIdentifier { get; set; }

        public static string ShareUrl { get; set; }

        public static string IosGoogleSignInClientId { get; set; } 

        public static string AndroidGoogleSignInClientId { get; set; }

		public static string SenderId { get; set; }

        public static string ClientId { get; set; }

        public const string GroupWithDefaultIconId = "-578ceab7a3e89303545d8e3c";

		public const string MainCommunityId = "-57b2b6e3a3e884f8ac40f798";

		
        /// <summary>
        /// Runs once, on first access to a static property. If the resource is missing,
        /// GetManifestResourceStream returns null and the StreamReader constructor throws. The type
        /// initialization then fails, and every later access to the class throws too.
        /// </summary>
        static AppConstants()
        {
            var typeInfo = typeof (AppConstants).GetTypeInfo();
            // Builds the name as namespace + variant + "config.xml", for example
            // "MemeCreator.Helpers.MemeGirls.config.xml", so the XML must be embedded under that
            // folder and variant name.
            var resource = String.Format("{0}.{1}.config.xml", typeInfo.Namespace, AppTypes.MemeGirls);
            using (Stream stream = typeInfo.Assembly.GetManifestResourceStream(resource))
            {
                using (var reader = new StreamReader(stream))
                {
                    var document = XDocument.Parse(reader.ReadToEnd());
                    var config = document.Element("config");

                    // With no config root, nothing below runs: all properties stay null, and
                    // ClientApi.ClientId and the repository credentials are left unassigned.
                    if (config == null)
                        return;
                    
                    AppName = config.Element("AppName")?.Value;
                    ClientId = config.Element("ClientId")?.Value;
                    IosGoogleSignInClientId = config.Element("IosGoogleSignInClientId")?.Value;
                    AndroidGoogleSignInClientId = config.Element("AndroidGoogleSignInClientId")?.Value;
                    GoogleAnalyticsAndroidIdentifier = config.Element("GoogleAnalyticsAndroidIdentifier")?.Value;
                    GoogleAnalyticsIosIdentifier = config.Element("GoogleAnalyticsIosIdentifier")?.Value;
                    ShareUrl = config.Element("ShareUrl")?.Value;
                    // Keeps document order of the id elements; an empty GroupIds gives an empty
                    // list, not null.
                    CommunityIds = config.Element("GroupIds")?.Elements("id").Select(element => element.Value).ToList();
					SenderId = config.Element("SenderId")?.Value;

                    // Copies the loaded client id into the API client, so this must follow the
                    // ClientId assignment above.
                    ClientApi.ClientId = ClientId;
                    TwitterRepository.CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
                    TwitterRepository.CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";
                    VKRepository.APP_ID = "YOUR_VK_APP_ID";
                    VKRepository.SCOPE = "photos";
                }
            }
        }
    }
}
