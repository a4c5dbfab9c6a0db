/*
 * Signs the user in to Twitter (OAuth 1) or VKontakte (OAuth 2) through Xamarin.Auth, and turns a
 * successful login into an Account raised through AccountCreated. AuthTw and AuthVK only build the
 * authenticator. AuthAppear attaches the Completed handler and then starts the login UI from
 * Holder.Main, so MainActivity must have set Holder.Main first. The handler chooses its branch by
 * the network name passed in, copies tokens from the returned account properties, looks up the
 * profile for the avatar and only then raises the event.
 */
using MemeCreator.Droid.Helpers;
using RALLENIX.DTO.Mongo;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.DTO.Model.RALLENIX;
using Xamarin.Auth;
using System;
using MemeCreator.Models;
using Account = RALLENIX.DTO.Mongo.Account;

namespace MemeCreator.Droid.Services
{
    public class SocialNetworkService: ISocialNetworkService
    {
        public event EventHandler<Account> AccountCreated;
        public void AuthTw()
        {
            OAuth1Authenticator auth = new OAuth1Authenticator(
                "TWITTER_CONSUMER_KEY",
                "TWITTER_CONSUMER_SECRET",
                new Uri("https://api.twitter.com/oauth/request_token"),
                new Uri("https://api.twitter.com/oauth/authorize"),
                new Uri("https://api.twitter.com/oauth/access_token"),
                new Uri("http://twitter.com/oauth/authorize"));

            AuthAppear(auth, "Twitter");
        }


        public void AuthVK()
        {
            OAuth2Authenticator auth = new OAuth2Authenticator(
                "VK_CLIENT_ID",
                "photos",
                new Uri("https://oauth.vk.com/authorize"),
                new Uri("https://oauth.vk.com/blank.html"));

            AuthAppear(auth, "VKontakte");
        }

        private void AuthAppear(Authenticator auth, string socialNetwork)
        {
            // The handler is attached before the login activity starts. It is async, so the event
            // is raised after the profile lookup completes.
            auth.Completed += async (sen, args) =>
            {
                if (args.IsAuthenticated)
                {
                    // The name must match the exact strings passed by AuthTw and AuthVK. A
                    // successful login under any other name creates no account.
                    if (socialNetwork == "Twitter")
                    {
                        // Each of these keys must be present in Properties, or the dictionary
                        // indexer throws.
                        var oauth_token = args.Account.Properties["oauth_token"];
                        var oauth_token_secret = args.Account.Properties["oauth_token_secret"];
                        var user_id = args.Account.Properties["user_id"];
                        var screen_name = args.Account.Properties["screen_name"];

                        var twitterAccount = new Account()
                        {
                            NetworkType = socialNetwork,
                            Token = oauth_token,
                            TokenSecret = oauth_token_secret,
                            SourceNetworkId = user_id,
                            Name = screen_name
                        };

                        GeneralPage ac = await GetProfile.GetProfileAsync(account: twitterAccount, partsForRALLENIX: null);
                        twitterAccount.AvatarUrl = ac.AvatarUrl;


                        // Subscribers receive the account after the awaited lookup. MainViewModel
                        // moves its handling onto the main thread itself.
                        AccountCreated?.Invoke(this, twitterAccount);
                    }
                    else if (socialNetwork == "VKontakte")
                    {
                        var access_token = args.Account.Properties["access_token"];

                        var vkAccount = new Account()
                        {
                            NetworkType = socialNetwork,
                            Token = access_token
                        };

                        var userProfile = await GetProfile.GetProfileAsync(account: vkAccount, partsForRALLENIX: null);
                        // VKontakte returns only a token, so the network id and the avatar both
                        // come from the profile. Without an avatar no account is raised.
                        if (userProfile.AvatarUrl == null)
                        {
                            return;
                        }
                        vkAccount.AvatarUrl = userProfile.AvatarUrl;
                        vkAccount.SourceNetworkId = userProfile._id;

                        AccountCreated?.Invoke(this, vkAccount);
                    }

                }
                else
                {
                    // A cancelled or failed login ends in UserCanceledAuth, which does nothing.
                    UserCanceledAuth();
                }
            };
            Holder.Main.StartActivity(auth.GetUI(Holder.Main));
        }

        private void UserCanceledAuth()
        {
        }
    }
    
}
