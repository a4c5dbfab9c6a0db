/*
 * Runs the app's sign-in and online sticker paths end to end against a local social server that
 * each test gets for itself. The constructor points BaseAddress at that server, gives HOME a fresh
 * temporary directory, launches the main activity and waits for the eight built-in sets. Dispose
 * puts those settings back, stops the server and fails the test if the activity thread recorded
 * any crash. Helpers register users and build sticker communities through the server's own client
 * calls, and feed sign-in replies through the environment variable named by
 * WebAuthenticatorActivity.Setting. Tests then check both the on-screen grid, through the JobTests
 * helpers, and what DbRepository has stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.App;
using MemeCreator.DAL;
using MemeCreator.Services;
using MemeCreator.ViewModels;
using MemeCreator.Views;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.Core.Request;
using RALLENIX.Core.Sender;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Mongo;
using Xamarin.Forms;
using Xunit;

namespace MemeCreator.Droid.Tests
{
    /// <summary>The sign-in to VK and Twitter and the online service, against the social server stand-in started for each test.</summary>
    public class LoginAndOnlineTests : IDisposable
    {
        private const string MainCommunityId = "-57b2b6e3a3e884f8ac40f798";
        /// <summary>
        /// One small image, decoded once and uploaded as avatar, sticker and meme alike; the tests
        /// compare downloaded bytes with it byte for byte.
        /// </summary>
        private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGNgYGD4DwABBAEAwS2OUAAAAABJRU5ErkJggg==");
        /// <summary>
        /// xUnit creates a new instance for every test, so each test has its own server, and this
        /// field initializer starts it before the constructor body reads its BaseAddress.
        /// </summary>
        private readonly SocialServer.Server _server = SocialServer.Server.Start(0);
        /// <summary>
        /// The old base address is read here, before the constructor replaces it; _oldHome is
        /// filled in the constructor, and Dispose restores both.
        /// </summary>
        private readonly string _oldBaseAddress = BaseAddress.Value, _oldHome;
        /// <summary>
        /// The binding context of the first page, passed on to every AddUserSetPage this class
        /// opens.
        /// </summary>
        private readonly MainViewModel _viewModel;

        static LoginAndOnlineTests()
        {
            // the other app tests set their home once; each test here then has a home of its own
            RuntimeHelpers.RunClassConstructor(typeof(JobTests).TypeHandle);
        }

        /// <summary>
        /// The address and HOME have to be changed before Launch, so the app started there sees
        /// this test's server and directory rather than the previous test's.
        /// </summary>
        public LoginAndOnlineTests()
        {
            BaseAddress.Value = _server.BaseAddress;
            _oldHome = Environment.GetEnvironmentVariable("HOME");
            Environment.SetEnvironmentVariable("HOME", System.IO.Directory.CreateTempSubdirectory("droid-home").FullName);
            ActivityThread.Launch(typeof(MainActivity).Assembly);
            // Eight items is the built-in set list, so the grid has finished loading before any
            // test acts on it.
            Assert.True(ActivityThread.WaitFor(() => JobTests.Items().Length == 8));
            // The view model is read on the activity thread, like every other UI access in these
            // tests.
            _viewModel = ActivityThread.Run(() => (MainViewModel)JobTests.Current().BindingContext);
        }

        public void Dispose()
        {
            // Both overrides are cleared first, so a sign-in reply or an offline network state
            // cannot leak into the next test.
            Environment.SetEnvironmentVariable(Xamarin.Auth.WebAuthenticatorActivity.Setting, null);
            Environment.SetEnvironmentVariable(XLabs.Platform.Services.Network.Setting, null);
            BaseAddress.Value = _oldBaseAddress;
            Environment.SetEnvironmentVariable("HOME", _oldHome);
            _server.Stop();
            // The crash list is copied and cleared before the assertion, so a failing test still
            // leaves an empty list for the next one.
            var crashes = ActivityThread.Run(() => ActivityThread.Crashes.ToArray());
            ActivityThread.Run(() => ActivityThread.Crashes.Clear());
            Assert.Empty(crashes);
        }

        [Fact]
        public async Task VkLoginAddsTheAvatarToTheSetsAndTheDatabase()
        {
            // The avatar is uploaded before sign-in, so the account the app fetches already has an
            // AvatarUrl to add to the sets.
            var user = await NewUser("Vera", withAvatar: true);
            LogIn("VK", "access_token=" + user.Token);
            var avatar = user.AvatarUrl;

            // After sign-in the grid holds nine items, and the new account's avatar is the one at
            // index 7.
            Assert.Equal(avatar, JobTests.Items()[7].ImageUrl);
            Assert.Equal(user.SourceNetworkId, JobTests.Items()[7].Account.SourceNetworkId);
            var stored = new DbRepository().GetAllAccounts().Single(account => account.SourceNetworkId == user.SourceNetworkId);
            Assert.Equal(("VKontakte", user.Token, avatar), (stored.NetworkType, stored.Token, stored.AvatarUrl));
            // Besides the account row, the avatar URL also has to appear among the items stored
            // under "avatars".
            Assert.Contains(avatar, (await new DbRepository().GetItems("avatars")).Select(item => item.ImageUrl));
        }

        [Fact]
        public async Task TwitterLoginAddsTheAvatarToTheSetsAndTheDatabase()
        {
            var user = await NewUser("Tom", withAvatar: true);
            var avatar = user.AvatarUrl;
            LogIn("Twitter", "oauth_token=" + user.Token + "&oauth_token_secret=s&user_id=" + user.SourceNetworkId + "&screen_name=tom");

            Assert.Equal("Twitter", JobTests.Items()[7].Account.NetworkType);
            var stored = new DbRepository().GetAllAccounts().Single(account => account.SourceNetworkId == user.SourceNetworkId);
            Assert.Equal(("Twitter", "tom", "s", avatar), (stored.NetworkType, stored.Name, stored.TokenSecret, stored.AvatarUrl));
        }

        [Fact]
        public void CancelledLoginAddsNothing()
        {
            // No reply is set, so clicking VK only starts the authenticator activity; the grid
            // stays at eight and the account count must not change.
            int accounts = new DbRepository().GetAllAccounts().Count;
            OpenAddUserSetPage();
            ActivityThread.Run(() => JobTests.Click(JobTests.Find<Button>(JobTests.Current(), button => button.Text == "VK")));
            ActivityThread.WaitIdle();
            Assert.Equal(typeof(Xamarin.Auth.WebAuthenticatorActivity), ActivityThread.Run(() => ActivityThread.StartedActivities.Last().Component));
            Assert.Equal(8, JobTests.Items().Length);
            Assert.Equal(accounts, new DbRepository().GetAllAccounts().Count);
        }

        [Fact]
        public async Task OnlineSetsComeFromTheWallAndTheGroupAvatars()
        {
            var (setId, cover, sticker) = await NewStickerSet();

            // A null id lists the sets: the new community shows up with its avatar as the cover,
            // and the list ends with the PersonalSetPostId entry.
            var sets = await new MemeService().GetAllMemes(null, false, null);
            Assert.Equal(cover, sets.Single(item => item.PostId == setId).ImageUrl);
            Assert.Equal("PersonalSetPostId", sets.Last().PostId);
            // Passing the community id instead lists that wall's stickers, each named from the
            // text of its post, here "smile".
            var stickers = await new MemeService().GetAllMemes(setId, false, null);
            Assert.Equal((sticker, "smile"), (stickers.Single().ImageUrl, stickers.Single().StickerName));
        }

        [Fact]
        public async Task LinkedAccountShowsItsAlbum()
        {
            var user = await NewUser("Alba");
            // A VKontakte account pointing at the same server user, so the album posted through it
            // is the one GetAllMemes reads back for that user id.
            var vk = new Account { _id = "vk", NetworkType = "VKontakte", SourceNetworkId = user.SourceNetworkId, Token = user.Token };
            await PostWallMessage.SendWallMessage(new List<Account> { vk }, new NewWallMessageInfo { VkText = "album" }, null, new List<byte[]> { Png }, new List<string> { "a.png" });

            var album = await new MemeService().GetAllMemes(user.SourceNetworkId, false, vk);
            Assert.Equal(Png, await new HttpClient().GetByteArrayAsync(album.Single().ImageUrl));
        }

        [Fact]
        public async Task CreateMemePostsToTheWall()
        {
            // CreateMeme both uploads the image and posts it; the post is then read back by id and
            // its single attachment must carry the meme's URL.
            var meme = await new MemeService().CreateMeme(Png);

            var post = Wall.GetWallMessageById(new Account { NetworkType = "RALLENIX" }, meme.PostId);
            Assert.Equal(meme.ImageUrl, post.Attachment.Single().Url);
            Assert.Equal(Png, await new HttpClient().GetByteArrayAsync(meme.ImageUrl));
        }

        [Fact]
        public async Task OfflineTheDatabaseServesTheSets()
        {
            var (setId, cover, sticker) = await NewStickerSet();
            // These two online calls fill the database before the network is reported as
            // NotReachable; without them the later calls with true as second argument would have
            // nothing to serve.
            await new MemeService().GetAllMemes(null, false, null);
            await new MemeService().GetAllMemes(setId, false, null);

            Environment.SetEnvironmentVariable(XLabs.Platform.Services.Network.Setting, "NotReachable");
            Assert.Contains(cover, (await new MemeService().GetAllMemes(null, true, null)).Select(item => item.ImageUrl));
            Assert.Equal(sticker, (await new MemeService().GetAllMemes(setId, true, null)).Single().ImageUrl);
        }

        /// <summary>A user registered with the stand-in and signed in: its page id and token.</summary>
        private async Task<Account> NewUser(string name, bool withAvatar = false)
        {
            // A new GUID in the address, so every registration uses a fresh email.
            string email = name + Guid.NewGuid().ToString("N") + "@example.org";
            // RegisterUser returns the new page id, which becomes SourceNetworkId; _id is just a
            // random unique key.
            var user = new Account { _id = Guid.NewGuid().ToString("N"), NetworkType = "RALLENIX", SourceNetworkId = await PostPage.RegisterUser(name, "Tester", email, "secret") };
            // The token comes straight from the server's sign-in, without going through the app.
            user.Token = _server.SignIn(email, "secret").AccessToken;
            if (withAvatar)
                user.AvatarUrl = await PostAlbum.UploadNewAvatar(user, user.SourceNetworkId, Png, "avatar.png");
            return user;
        }

        /// <summary>A community with a cover avatar and one sticker on its wall, listed on the main community's wall.</summary>
        private async Task<(string Id, string Cover, string Sticker)> NewStickerSet()
        {
            var owner = await NewUser("Owner");
            // A unique URL under the server; nothing is uploaded to it, it only serves as a string
            // to compare with the listed cover.
            string cover = _server.BaseAddress + "/covers/" + Guid.NewGuid().ToString("N");
            string id = (string)(await PostGroupNew.CreateCommunity(owner, new GeneralCommunityPage { Name = "Smiles", CommunityType = "Group", CommunitySubType = "Open", AvatarUrl = cover })).Result;
            // The creation result arrives as a quoted string, so the quotes are trimmed to leave
            // the bare id.
            id = id.Trim('"');
            // The sticker post goes to the community's own wall, whose address is the id with a
            // leading "-".
            var sent = await PostWallMessage.SendWallMessage(new List<Account> { owner }, new NewWallMessageInfo { RallenixText = "smile" }, "-" + id, new List<byte[]> { Png }, new List<string> { "s.png" });
            // Posting the community id as text on the main community's wall is how the sets list
            // finds the new set.
            await PostWallMessage.SendWallMessage(new List<Account> { owner }, new NewWallMessageInfo { RallenixText = id }, MainCommunityId);
            return (id, cover, sent.Single().Attachment.Single().Url);
        }

        private void OpenAddUserSetPage()
        {
            ActivityThread.Run(() => JobTests.Current().Navigation.PushAsync(new AddUserSetPage(_viewModel)));
            // Waits until the pushed page is really the current one before any button on it is
            // looked up.
            Assert.True(ActivityThread.WaitFor(() => JobTests.Current() is AddUserSetPage));
        }

        /// <summary>Signs in with the button's network as the account of the given properties, till its avatar joins the sets.</summary>
        private void LogIn(string button, string properties)
        {
            // The reply is set before the button is clicked, so the authenticator finds it as soon
            // as it starts.
            Environment.SetEnvironmentVariable(Xamarin.Auth.WebAuthenticatorActivity.Setting, properties);
            OpenAddUserSetPage();
            ActivityThread.Run(() => JobTests.Click(JobTests.Find<Button>(JobTests.Current(), b => b.Text == button)));
            // Nine items means the new account's avatar has been added to the eight built-in sets.
            Assert.True(ActivityThread.WaitFor(() => JobTests.Items().Length == 9));
        }
    }
}
