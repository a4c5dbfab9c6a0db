// Stand-in for Xamarin.Auth (Android): a sign-in service is not rebuilt. GetUI gives an intent that starts the
// sign-in screen; when the device starts it, Completed fires with the account properties of the XAMARIN_AUTH_ACCOUNT
// setting (a query string such as "access_token=abc&user_id=1"), or as cancelled where it isn't set.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Xamarin.Auth
{
    public class Account
    {
        public Account(Dictionary<string, string> properties)
        {
            Properties = properties;
        }

        public Dictionary<string, string> Properties { get; }
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account)
        {
            Account = account;
        }

        public bool IsAuthenticated => Account != null;

        public Account Account { get; }
    }

    public abstract class Authenticator
    {
        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

        /// <summary>The intent of the sign-in screen for this authenticator.</summary>
        public Intent GetUI(Context context)
        {
            var key = Guid.NewGuid().ToString("N");
            WebAuthenticatorActivity.Pending[key] = this;
            return new Intent(context, typeof(WebAuthenticatorActivity)).PutExtra(WebAuthenticatorActivity.StateKey, key);
        }

        internal void OnCompleted(Account account)
        {
            Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account));
        }
    }

    public class OAuth1Authenticator : Authenticator
    {
        public OAuth1Authenticator(string consumerKey, string consumerSecret, Uri requestTokenUrl, Uri authorizeUrl, Uri accessTokenUrl, Uri callbackUrl)
        {
        }
    }

    public class OAuth2Authenticator : Authenticator
    {
        public OAuth2Authenticator(string clientId, string scope, Uri authorizeUrl, Uri redirectUrl)
        {
        }
    }

    /// <summary>The sign-in screen: it completes its authenticator from the setting and closes.</summary>
    public class WebAuthenticatorActivity : Activity
    {
        public const string Setting = "XAMARIN_AUTH_ACCOUNT";
        internal const string StateKey = "StateKey";
        internal static readonly Dictionary<string, Authenticator> Pending = new Dictionary<string, Authenticator>();

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            var key = Intent.GetStringExtra(StateKey);
            var authenticator = Pending[key];
            Pending.Remove(key);
            var setting = Environment.GetEnvironmentVariable(Setting);
            authenticator.OnCompleted(string.IsNullOrEmpty(setting) ? null : new Account(setting.Split('&')
                .Select(pair => pair.Split('=', 2))
                .ToDictionary(pair => Uri.UnescapeDataString(pair[0]), pair => pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : "")));
            Finish();
        }
    }
}
