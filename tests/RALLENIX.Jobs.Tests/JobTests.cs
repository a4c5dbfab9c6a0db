/*
 * Runs end-to-end scenarios of the library's public entry points against one SocialServer.Server,
 * which is shared by every test class in the collection bound to StandIn. StandIn starts the
 * server on a free port and points BaseAddress at it before any test runs. Each test registers new
 * users with unique e-mail addresses, so tests on the shared server do not see each other's data.
 * As builds VKontakte, Twitter, Facebook or LinkedIn accounts that reuse a user's page id and
 * access token. Within caps each awaited call at 30 seconds. Some tests also reach into the server
 * through Codes, Expire and Bookmark.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using RALLENIX.Core;
using RALLENIX.Core.Client;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.Core.Request;
using RALLENIX.Core.Sender;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Mongo;
using Xunit;

namespace RALLENIX.Jobs.Tests
{
    /// <summary>The stand-in for every host, started once on a free loopback port; BaseAddress points the library at it.</summary>
    public sealed class StandIn : IDisposable
    {
        /// <summary>
        /// Port 0 asks for any free port. The address actually used is read back from
        /// Server.BaseAddress in the constructor.
        /// </summary>
        public readonly SocialServer.Server Server = SocialServer.Server.Start(0);

        public StandIn()
        {
            BaseAddress.Value = Server.BaseAddress;
            // xUnit builds the fixture before the first test in the collection runs, so both
            // values are set before any request is made.
            ClientApi.ClientId = "jobs-tests";
        }

        /// <summary>
        /// Stops the server once, after the last test in the collection has run.
        /// </summary>
        public void Dispose() => Server.Stop();
    }

    [CollectionDefinition("stand-in")]
    public class StandInCollection : ICollectionFixture<StandIn> { }

    [Collection("stand-in")]
    public class JobTests
    {
        /// <summary>
        /// Fixed file content passed wherever an upload needs image bytes.
        /// </summary>
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGNgYGD4DwABBAEAwS2OUAAAAABJRU5ErkJggg==");
        readonly StandIn standIn;

        public JobTests(StandIn standIn) => this.standIn = standIn;

        /// <summary>
        /// WaitAsync throws TimeoutException after 30 seconds, so a reply that never comes fails
        /// the test instead of hanging the run.
        /// </summary>
        static async Task<T> Within<T>(Task<T> task) => await task.WaitAsync(TimeSpan.FromSeconds(30));

        /// <summary>For the entry points that answer through a callback only.</summary>
        static Task<T> Callback<T>(Action<Action<T>> start)
        {
            // RunContinuationsAsynchronously keeps the awaiting test from running on the thread
            // that invoked the callback.
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            // SetResult throws InvalidOperationException if the entry point calls back a second
            // time.
            start(done.SetResult);
            return Within(done.Task);
        }

        /// <summary>Registers a user, signs in and returns the RALLENIX account (and the same token as a VK or Twitter account).</summary>
        static async Task<Account> NewUser(string firstName, string network = "RALLENIX")
        {
            // The Guid suffix makes each registration unique among all tests that share the
            // server.
            string email = firstName + Guid.NewGuid().ToString("N") + "@example.org";
            string pageId = await Within(PostPage.RegisterUser(firstName, "Tester", email, "secret"));
            Token token = await Within(GetPage.GetToken(email, "secret"));
            // TokenSecret holds the refresh token. A_ExpiredToken_IsRefreshedAndTheCallRetried
            // replaces it to show that a refresh then fails.
            return new Account { _id = Guid.NewGuid().ToString("N"), NetworkType = network, SourceNetworkId = pageId, Token = token.access_token, TokenSecret = token.refresh_token, Name = firstName };
        }

        /// <summary>
        /// The copy gets a new _id and a fixed TokenSecret but keeps the page id and the access
        /// token. Name is not copied.
        /// </summary>
        static Account As(Account user, string network) => new Account { _id = Guid.NewGuid().ToString("N"), NetworkType = network, SourceNetworkId = user.SourceNetworkId, Token = user.Token, TokenSecret = "secret" };

        [Fact]
        public async Task A_Login_RegisterAndRecoverPassword()
        {
            string email = "ann" + Guid.NewGuid().ToString("N") + "@example.org";
            string pageId = await Within(PostPage.RegisterUser("Ann", "Lee", email, "first"));
            // Registering the same e-mail again must return the string 409 instead of a page id.
            Assert.Equal("409", await Within(PostPage.RegisterUser("Ann", "Lee", email, "again")));
            Assert.True(await Within(PostPage.AfterRegisterUser(pageId, email, null, "female", new DateTime(1990, 1, 1), Png, "ann.png")));
            // A wrong password gives a null token, not an exception.
            Assert.Null(await Within(GetPage.GetToken(email, "wrong")));
            Token token = await Within(GetPage.GetToken(email, "first"));
            Assert.Equal(pageId, await Within(GetPage.GetPageId(token.access_token)));
            Assert.NotNull((await Within(GetProfile.GetProfileAsync(new Account { NetworkType = "RALLENIX", SourceNetworkId = pageId, Token = token.access_token }))).AvatarUrl);

            Assert.True(await Within(PostPage.ForgotPassword(email)));
            // The reset code is read straight from the server's Codes table, keyed by e-mail
            // address.
            string code = standIn.Server.Codes[email];
            // Appending 1 turns the code into a wrong one, which must be refused.
            Assert.False(await Within(PostPage.CheckRefreshingCode(email, code + "1")));
            Assert.True(await Within(PostPage.CheckRefreshingCode(email, code)));
            Assert.True(await Within(PostPage.RefreshPassword(email, code, "second")));
            // After the reset the old password must no longer give a token.
            Assert.Null(await Within(GetPage.GetToken(email, "first")));
            Assert.NotNull(await Within(GetPage.GetToken(email, "second")));
            Assert.True(await Within(PostPage.ForgotPassword(email)));
            // A second reset needs a fresh code from Codes. The & and + in the new password check
            // form encoding, since either one would otherwise change the field.
            Assert.True(await Within(PostPage.RefreshPassword(email, standIn.Server.Codes[email], "th&rd+3")));
            Assert.NotNull(await Within(GetPage.GetToken(email, "th&rd+3")));
        }

        [Fact]
        public async Task A_ExpiredToken_IsRefreshedAndTheCallRetried()
        {
            var user = await NewUser("Expiring");
            string oldToken = user.Token;
            // Expire makes the server reject this access token, so the next call has to refresh it
            // before it can succeed.
            standIn.Server.Expire(oldToken);
            Assert.True(await Within(PostStatus.EditRallenixStatus(user, "back again")));
            // The refreshed token is written back into the same Account object that was passed in.
            Assert.NotEqual(oldToken, user.Token);
            var page = await Within(GetProfile.GetProfileAsync(user));
            Assert.Equal("back again", page.Status);

            standIn.Server.Expire(user.Token);
            // The same refresh check, this time with a Token object instead of an Account.
            var token = new Token { access_token = user.Token, refresh_token = user.TokenSecret };
            Assert.True(await Within(PostRegistrationIds.AddDeviceToPage(token, "device-1", "registration-1")));
            standIn.Server.Expire(token.access_token);
            // With the access token expired and the refresh token replaced, the refresh cannot
            // succeed. The wall then comes back with null data instead of throwing.
            user.TokenSecret = "revoked";
            var wall = await Wall.GetWallRallenix(user, new LoadInfo { AccountId = user._id, Cursor = "0" }, "10", user.SourceNetworkId).WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Null(wall.data);
        }

        [Fact]
        public async Task B_LinkedAccounts()
        {
            var user = await NewUser("Linker");
            string vkId = await Within(PostPage.AddAccountToPage(user, new Account { NetworkType = "VKontakte", SourceNetworkId = "77", Name = "vk" }));
            await Within(PostPage.AddAccountToPage(user, new Account { NetworkType = "Twitter", SourceNetworkId = "78", Name = "tw" }));
            // Both linked accounts are listed, and the user's own RALLENIX account is not among
            // them.
            Assert.Equal(2, (await Within(GetFilter.GetAllAccounts(user.Token))).Count);
            Assert.True(await Within(GetPage.CheckIfAccountExists(user, "77")));
            // The id returned by AddAccountToPage comes back wrapped in quotes, so they are
            // trimmed before the delete.
            Assert.True(await Within(PostPage.DeleteAccountById(user, vkId.Trim('"'))));
            Assert.Equal(new[] { "Twitter" }, (await Within(GetFilter.GetAllAccounts(user.Token))).Select(a => a.NetworkType));
        }

        [Fact]
        public async Task C_ReadProfile_RallenixVkTwitter()
        {
            var user = await NewUser("Reader");
            var page = await Within(GetProfile.GetProfileAsync(user));
            Assert.Equal("Reader", page.FirstName);
            Assert.True(page.IsMyPage);
            // For Twitter, FirstName holds the first and last names joined by a space.
            Assert.Equal("Reader Tester", (await Within(GetProfile.GetProfileAsync(As(user, "Twitter")))).FirstName);
            var vk = await Within(GetProfile.GetProfileAsync(As(user, "VKontakte")));
            // For VKontakte, the account's page id comes back as the profile _id.
            Assert.Equal(user.SourceNetworkId, vk._id);
        }

        [Fact]
        public async Task C_VkError_GivesAnEmptyPage()
        {
            // A token the server never issued makes the VKontakte call fail, but the entry point
            // still returns a page, just without an avatar.
            var page = await Within(GetProfile.GetProfileAsync(new Account { NetworkType = "VKontakte", Token = "not-issued" }));
            Assert.Null(page.AvatarUrl);
        }

        [Fact]
        public async Task D_EditProfile()
        {
            var user = await NewUser("Editor");
            Assert.True(await Within(PostPage.EditRallenixGeneralData(user.Token, "Eddie", "Tester", "male")));
            // Changes one field by name through the dictionary. The combined check below shows
            // that FirstName keeps the value set just before.
            Assert.True(await Within(PostPage.EditRallenixData(user, new Dictionary<string, object> { ["LastName"] = "Changed" })));
            Assert.True(await Within(PostPage.EditRallenixContactData(user.Token, "eddie" + Guid.NewGuid().ToString("N") + "@example.org", "http://example.org")));
            Assert.True(await Within(PostPage.EditRallenixOtherData(user.Token, "Eddie", "bio", "about me")));
            Assert.True(await Within(PostStatus.EditRallenixStatus(user, "busy")));
            var page = await Within(GetPage.GetGeneralPage(user, user.SourceNetworkId, new List<string> { "Profile" }));
            // A single read checks every edit together, so any edit that resets an earlier one
            // fails here.
            Assert.Equal(("Eddie", "Changed", "busy", "http://example.org", "about me"), (page.FirstName, page.LastName, page.Status, page.Profile.Website, page.Profile.AboutMyself));
            Assert.True(await Within(PostPage.EditTwitterName(As(user, "Twitter"), "Eddie T")));
            var notIssued = new Account { NetworkType = "Twitter", Token = "not-issued", TokenSecret = "secret" };
            // Each Twitter edit made with an unknown token must return false rather than throw.
            Assert.False(await Within(PostPage.EditTwitterName(notIssued, "Nobody")));
            Assert.False(await Within(PostPage.EditTwitterBIO(notIssued, "no bio")));
            Assert.False(await Within(PostPage.EditTwitterLocation(notIssued, "nowhere")));
        }

        [Fact]
        public async Task E_Coins()
        {
            var user = await NewUser("Rich");
            // ChangeCoins is synchronous and adds to the balance: 30 plus 12 gives the 42 checked
            // below.
            Assert.True(GetPage.ChangeCoins(user, 30));
            Assert.True(GetPage.ChangeCoins(user, 12));
            Assert.Equal(42, await Within(GetPage.GetCoinsCount(user)));
        }

        [Fact]
        public async Task F_G_PostWithPhotoAndReadTheWall_Rallenix()
        {
            var user = await NewUser("Poster");
            var accounts = new List<Account> { user };
            await Within(PostWallMessage.SendWallMessage(accounts, new NewWallMessageInfo { RallenixText = "first" }));
            // The attachment URL returned when posting must match the one read back from the wall.
            var sent = await Within(PostWallMessage.SendWallMessage(accounts, new NewWallMessageInfo { RallenixText = "with a photo" }, null, new List<byte[]> { Png }, new List<string> { "p.png" }));
            string url = sent.Single().Attachment.Single().Url;
            var wall = await Within(Wall.GetWall(accounts, null, "10", user.SourceNetworkId, true));
            // The wall lists the newest post first.
            Assert.Equal(new[] { "with a photo", "first" }, wall.data.Select(p => p.Text));
            Assert.Equal(url, wall.data[0].Attachment[0].Url);
            Assert.Equal(sent[0]._id, Wall.GetWallMessageById(user, sent[0]._id)._id);
        }

        [Fact]
        public async Task F_G_PostAndReadTheWall_VkTwitterFacebook()
        {
            var user = await NewUser("Cross");
            var accounts = new List<Account> { user, As(user, "VKontakte"), As(user, "Twitter"), As(user, "Facebook") };
            var info = new NewWallMessageInfo { RallenixText = "hello", VkText = "hello vk & #1", TwText = "hello tw", FbText = "hello fb & #1" };
            // One call fans out to four accounts and returns one result per account, hence the
            // count of 4. Both images go with the post.
            var sent = await Within(PostWallMessage.SendWallMessage(accounts, info, null, new List<byte[]> { Png, Png }, new List<string> { "p.png", "q.png" }));
            // Skip(1).Take(2) sends only to the VKontakte and Twitter accounts, with empty image
            // lists.
            await Within(PostWallMessage.SendWallMessage(accounts.Skip(1).Take(2).ToList(), new NewWallMessageInfo { VkText = "second vk", TwText = "second tw" }, null, new List<byte[]>(), new List<string>()));
            Assert.Equal(4, sent.Count);
            var twWall = await Within(Wall.GetWallTw(accounts[2], new LoadInfo { AccountId = accounts[2]._id, Cursor = "0" }, "10", user.SourceNetworkId));
            // Tweets are compared after TrimEnd, so trailing whitespace in the returned text does
            // not fail the check. The newest tweet comes first.
            Assert.Equal(new[] { "second tw", "hello tw" }, twWall.data.Select(p => p.Text.TrimEnd()));
            var vkWall = await Within(Wall.GetWallVk(accounts[1], new LoadInfo { AccountId = accounts[1]._id, Cursor = "0" }, "10", user.SourceNetworkId));
            Assert.Equal(new[] { "second vk", "hello vk & #1" }, vkWall.data.Select(p => p.Text));
            Assert.NotEmpty(vkWall.data[1].Attachment);
            Assert.Equal("second vk", (await Within(Wall.GetWallMessageById(accounts[1], vkWall.data[0]._id, user.SourceNetworkId))).Text);
            var fbWall = await Within(Wall.GetWallFb(accounts[3], new LoadInfo { AccountId = accounts[3]._id, Cursor = "0" }, "10", user.SourceNetworkId));
            // Facebook shows one post that carries both images as attachments.
            Assert.Equal(2, fbWall.data.Single().Attachment.Count);
            Assert.Equal("hello fb & #1", fbWall.data.Single().Text);

            // From here on the culture is ru-RU, whose decimal separator is a comma. The
            // coordinates must still arrive as exactly 50.5 and 30.5.
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            var withoutRallenix = accounts.Skip(1).Append(As(user, "LinkedIn")).ToList();
            // The message sets only RallenixText, yet four results are expected, one for each
            // account in the list.
            Assert.Equal(4, (await Within(PostWallMessage.SendWallMessage(withoutRallenix, new NewWallMessageInfo { RallenixText = "third", TwRule = "Link" }, null, null, null, null, 50.5, 30.5))).Count);
            var located = (await Within(Wall.GetWallVk(accounts[1], new LoadInfo { AccountId = accounts[1]._id, Cursor = "0" }, "10", user.SourceNetworkId))).data[0].Location;
            Assert.Equal((50.5, 30.5), (located.Latitude, located.Longitude));
        }

        [Fact]
        public async Task H_DeletePost()
        {
            var user = await NewUser("Deleter");
            var post = (await Within(PostWallMessage.SendWallMessage(new List<Account> { user }, new NewWallMessageInfo { RallenixText = "gone soon" })))[0];
            Assert.True(await Within(PostWallMessage.DeleteWallMessage(user, post._id, user.SourceNetworkId)));
            Assert.False(await Within(PostWallMessage.DeleteWallMessage(user, post._id, user.SourceNetworkId)));
            Assert.Null(Wall.GetWallMessageById(user, post._id)?._id);
        }

        [Fact]
        public async Task I_DeferredPost()
        {
            var user = await NewUser("Later");
            // A send time in the future puts the post in the deferred list and not on the normal
            // wall.
            await Within(PostDelayMessage.SendDefferedWallMessage(new List<Account> { user }, new NewWallMessageInfo { RallenixText = "tomorrow" }, null, null, null, null, null, null, "12/12/2030 10:30"));
            var info = new LoadInfo { AccountId = user._id, Cursor = "0" };
            // The final true asks for deferred posts. Without it the wall below is empty.
            Assert.Equal("tomorrow", (await Within(Wall.GetWallRallenix(user, info, "10", user.SourceNetworkId, true))).data.Single().Text);
            Assert.Empty((await Within(Wall.GetWallRallenix(user, info, "10", user.SourceNetworkId))).data);

            var vk = As(user, "VKontakte");
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            // The deferred VKontakte post carries text with & and #, an image and coordinates, all
            // formatted under ru-RU.
            await Within(PostDelayMessage.SendDefferedWallMessage(new List<Account> { vk }, new NewWallMessageInfo { VkText = "later #1" }, null, new List<byte[]> { Png }, new List<string> { "p.png" }, null, 50.5, 30.5, "12/12/2030 10:30"));
            var deferred = (await Within(Wall.GetWallVk(vk, new LoadInfo { AccountId = vk._id, Cursor = "0" }, "10", user.SourceNetworkId, true))).data.Single();
            Assert.Equal(("later #1", 50.5, 30.5), (deferred.Text, deferred.Location.Latitude, deferred.Location.Longitude));
            Assert.NotEmpty(deferred.Attachment);
        }

        [Fact]
        public async Task J_Repost()
        {
            var author = await NewUser("Author");
            var reader = await NewUser("Reposter");
            var post = (await Within(PostWallMessage.SendWallMessage(new List<Account> { author }, new NewWallMessageInfo { RallenixText = "worth sharing" })))[0];
            Assert.True(await Within(RALLENIX.Core.Sender.Repost.RepostRallenix(reader, post._id, "look")));
            var wall = await Within(Wall.GetWall(new List<Account> { author }, null, "10", author.SourceNetworkId, true));
            // The repost shows up as a count on the author's original post.
            Assert.Equal(1, wall.data.Single().RepostCount);
        }

        [Fact]
        public async Task K_Comments()
        {
            var user = await NewUser("Talker");
            var post = (await Within(PostWallMessage.SendWallMessage(new List<Account> { user }, new NewWallMessageInfo { RallenixText = "discuss" })))[0];
            await Within(PostComment.AddComment(user, post._id, "one", null, null));
            await Within(PostComment.AddComment(user, post._id, "two", null, null));
            // Comments are listed oldest first, unlike wall posts.
            var comments = await Within(RALLENIX.Core.Reciever.SocialNetworkData.Comments.GetCommentsRallenix(user, new LoadInfo { AccountId = user._id, Cursor = "0" }, "10", post._id));
            Assert.Equal(new[] { "one", "two" }, comments.data.Select(c => c.Text));
            // The & and # in the edited text check that the text survives encoding both ways.
            Assert.True(await Within(PostComment.EditComment(user, "one & #1", comments.data[0]._id, post._id)));
            var edited = await Within(RALLENIX.Core.Reciever.SocialNetworkData.Comments.GetCommentsRallenix(user, new LoadInfo { AccountId = user._id, Cursor = "0" }, "10", post._id));
            Assert.Equal("one & #1", edited.data[0].Text);
            var vk = As(user, "VKontakte");
            var vkPost = (await Within(PostWallMessage.SendWallMessage(new List<Account> { vk }, new NewWallMessageInfo { VkText = "discuss vk" }, null, new List<byte[]>(), new List<string>())))[0];
            // For VKontakte the wall owner's page id is passed as the last argument.
            await Within(PostComment.AddComment(vk, vkPost._id, "vk hi & #1", null, null, user.SourceNetworkId));
            var vkComments = await Within(RALLENIX.Core.Reciever.SocialNetworkData.Comments.GetCommentsVk(vk, new LoadInfo { AccountId = vk._id, Cursor = "0" }, "10", user.SourceNetworkId, vkPost._id));
            Assert.Equal("vk hi & #1", vkComments.data.Single().Text);
        }

        [Fact]
        public async Task L_Likes()
        {
            var author = await NewUser("Liked");
            var fan = await NewUser("Fan");
            var post = (await Within(PostWallMessage.SendWallMessage(new List<Account> { author }, new NewWallMessageInfo { RallenixText = "like me" })))[0];
            Assert.True(await Within(SendLike.LikeToPost(fan, post._id)));
            // The author's own like counts as well, making 2.
            Assert.True(await Within(SendLike.LikeToPost(author, post._id)));
            var liked = Wall.GetWallMessageById(author, post._id);
            Assert.Equal(2, liked.LikeCount);
            var vk = As(author, "VKontakte");
            var vkPost = (await Within(PostWallMessage.SendWallMessage(new List<Account> { vk }, new NewWallMessageInfo { VkText = "like me on vk" }, null, new List<byte[]>(), new List<string>())))[0];
            // A VKontakte like returns the new count, which is 1 for a fresh post.
            Assert.Equal(1, (await Within(SendLike.SetLikeVKObject(vk, vkPost._id, null, "post"))).likes);
        }

        [Fact]
        public async Task M_Friends()
        {
            var ann = await NewUser("Ann");
            var bob = await NewUser("Bob");
            Assert.True(await Within(PostFriend.SendFriendRequest(ann, bob.SourceNetworkId)));
            // The friendship is only checked after the receiver has accepted it.
            Assert.True(await Within(PostFriend.AcceptFriend(bob, ann.SourceNetworkId)));
            var friends = await Within(GetFriend.GetFriendsAsync(new List<Account> { ann }, new List<LoadInfo> { new LoadInfo { AccountId = ann._id, Cursor = "0" } }, "10", ann.SourceNetworkId));
            Assert.Equal(bob.SourceNetworkId, friends.data.Single().PageInfo.PageId);
        }

        [Fact]
        public async Task N_O_Communities()
        {
            var owner = await NewUser("Owner");
            var member = await NewUser("Member");
            var created = await Within(PostGroupNew.CreateCommunity(owner, new GeneralCommunityPage { Name = "Memes", CommunityType = "Group", CommunitySubType = "Open" }));
            var groups = await Within(GetGroup.GetGroups(new List<Account> { owner }, new List<LoadInfo> { new LoadInfo { AccountId = owner._id, Cursor = "0" } }, "10", owner.SourceNetworkId));
            // Single also checks that the owner sees exactly one community.
            string id = groups.data.Single()._id;
            Assert.True(await Within(PostGroupNew.JoinCommunity(member, id)));
            var members = await Within(GetGroup.GetCommunityMembers(owner, new LoadInfo { AccountId = owner._id, Cursor = "0" }, "10", id));
            // The owner plus the member who joined.
            Assert.Equal(2, members.data.Count);
            Assert.True(await Within(PostGroupNew.EditCommunityMemberRights(owner, member.SourceNetworkId, id, "Admin")));

            var invitee = await NewUser("Invitee");
            var infos = new List<LoadInfo> { new LoadInfo { AccountId = invitee._id, Cursor = "0" } };
            Assert.True(await Within(PostGroupNew.InviteMembers(owner, id, invitee.SourceNetworkId)));
            Assert.Equal(id, (await Within(GetGroup.GetUserInvitesFromCommunities(new List<Account> { invitee }, infos, "10"))).data.Single()._id);
            // An invitation alone does not make the invitee a member. Only accepting it, below,
            // adds the community to their list.
            Assert.Empty((await Within(GetGroup.GetGroups(new List<Account> { invitee }, infos, "10", invitee.SourceNetworkId))).data);
            Assert.True(await Within(PostGroupNew.AcceptCommunityRequest(invitee, id, invitee.SourceNetworkId)));
            Assert.Single((await Within(GetGroup.GetGroups(new List<Account> { invitee }, infos, "10", invitee.SourceNetworkId))).data);

            var fb = As(owner, "Facebook");
            // For Facebook, the new group's id is read from Result and used by the next two calls.
            string fbGroup = (await Within(PostGroupNew.CreateCommunity(fb, new GeneralCommunityPage { Name = "FbMemes", CommunityType = "Group", Profile = new CommunityProfile() }))).Result;
            Assert.True(await Within(PostGroupNew.PromoteGroupAdmin(fb, fbGroup, owner.SourceNetworkId)));
            Assert.True(await Within(PostGroupNew.DeleteGroupMember(fb, fbGroup, owner.SourceNetworkId)));
        }

        [Fact]
        public async Task P_Topics()
        {
            var owner = await NewUser("Moderator");
            await Within(PostGroupNew.CreateCommunity(owner, new GeneralCommunityPage { Name = "Topics", CommunityType = "Group", CommunitySubType = "Open" }));
            var groups = await Within(GetGroup.GetGroups(new List<Account> { owner }, new List<LoadInfo> { new LoadInfo { AccountId = owner._id, Cursor = "0" } }, "10", owner.SourceNetworkId));
            string id = groups.data.Single()._id;
            Assert.True(await Within(PostGroupNew.CreateTopic(owner, id, "rules", new Comment { Text = "be nice" })));
            Assert.True(await Within(PostGroupNew.CreateTopic(owner, id, "news", new Comment { Text = "soon" })));
            var topics = await Within(GetGroup.GetRallenixTopics(owner, id, new LoadInfo { Cursor = "0" }, 10));
            // total counts both topics created above.
            Assert.Equal(2, topics.total);
        }

        [Fact]
        public async Task Q_Dialogs()
        {
            var ann = await NewUser("Writer");
            var bob = await NewUser("Receiver");
            // The dialog id arrives wrapped in quotes and is trimmed before each use.
            string dialogId = await Within(PostDialogNew.CreateNewMultiDialog(ann, new List<string> { bob.SourceNetworkId }, "hi"));
            await Within(PostDialogNew.SendMessageToDialog(bob, dialogId.Trim('"'), "hello back"));
            var messages = await Within(GetDialogNew.GetMessages(bob, new LoadInfo { AccountId = bob._id, Cursor = "0" }, dialogId.Trim('"'), "10"));
            // Messages from all dialogs are flattened, newest first.
            Assert.Equal(new[] { "hello back", "hi" }, messages.data.SelectMany(d => d.FullDialogs).SelectMany(d => d.DialogMessageList).Select(m => m.Text));
            var (vkAnn, vkBob) = (As(ann, "VKontakte"), As(bob, "VKontakte"));
            // For VKontakte the message is addressed by the other user's page id, not by a dialog
            // id.
            Assert.NotNull(await Within(PostDialogNew.SendMessageToDialog(vkAnn, bob.SourceNetworkId, "vk hi & #1")));
            var vkMessages = await Within(GetDialogNew.GetMessages(vkBob, new LoadInfo { AccountId = vkBob._id, Cursor = "0" }, ann.SourceNetworkId, "10"));
            Assert.Equal("vk hi & #1", vkMessages.data[0].FullDialogs[0].DialogMessageList.Single().Text);
            Assert.NotNull(await Within(PostDialogNew.SendMessageToDialog(As(ann, "LinkedIn"), bob.SourceNetworkId, "li hi")));
        }

        [Fact]
        public async Task R_S_UploadAvatarAndReadPhotos()
        {
            var user = await NewUser("Photographer");
            string first = await Within(PostAlbum.UploadNewAvatar(user, user.SourceNetworkId, Png, "a.png"));
            string second = await Within(PostAlbum.UploadNewAvatar(user, user.SourceNetworkId, Png, "b.png"));
            var photos = await Within(GetPhoto.GetPhotosToProfileScrollView(user, user.SourceNetworkId, "20", new LoadInfo { AccountId = user._id, Cursor = "0" }));
            // The newest avatar comes first, and each PreviewUrl equals the URL returned by its
            // upload.
            Assert.Equal(new[] { second, first }, photos.data.Select(p => p.PreviewUrl));
            Assert.Equal(second, (await Within(GetProfile.GetProfileAsync(user))).AvatarUrl);
            // photos.data[1] is the first upload, kept for the description and comment steps
            // below.
            string photoId = photos.data[1].ImageId;
            Assert.True(await Within(PostPhoto.SetPhotoAsRALLENIXProfilePicture(user, first)));
            Assert.Equal(first, (await Within(GetProfile.GetProfileAsync(user))).AvatarUrl);
            // Switches the avatar back to the second upload by its image id.
            Assert.True(await Within(PostPhoto.ChangeProfilePicture(user, photos.data[0].ImageId, null, true, second)));
            Assert.Equal(second, (await Within(GetProfile.GetProfileAsync(user))).AvatarUrl);
            Assert.True(await Within(PostPhoto.DeleteRALLENIXProfilePicture(user, second)));
            Assert.True(await Within(PostPhoto.UpdateImageDescription(user, photoId, "sunset")));
            await Within(PostPhoto.SendCommentToPhotoRallenix(user, null, photoId, "nice"));
            Assert.Equal("nice", (await Within(GetPhoto.GetFullImage(user, photoId))).CommentList.Single().Text);

            var vk = As(user, "VKontakte");
            Assert.Equal("0", await Within(PostAlbum.AddPhotoToAlbumFromFile(vk, "7", Png, "v.png", null)));
            Assert.Single((await Within(GetPhoto.GetVkPageAllPhotos(vk, user.SourceNetworkId, "10", new LoadInfo { AccountId = vk._id, Cursor = "0" }))).data);
        }

        [Fact]
        public async Task T_SearchUsers()
        {
            var user = await NewUser("Zebediah");
            await NewUser("Zebediahs");
            var found = await Within(Search.GetUsers(new List<Account> { user }, "Zebediah", new List<LoadInfo> { new LoadInfo { AccountId = user._id, Cursor = "0" } }));
            // The search must find at least both users whose names begin with the query.
            Assert.True(found.data.Count >= 2);
            var tw = As(user, "Twitter");
            await Within(PostWallMessage.SendWallMessage(new List<Account> { tw }, new NewWallMessageInfo { TwText = "zebras at dawn" }));
            // The query is a JSON object that maps index 0 to the search term.
            var tweets = await Within(Search.GetTweets(tw, "{\"0\":\"zebras\"}", new LoadInfo { AccountId = tw._id, Cursor = "0" }));
            Assert.Equal("zebras at dawn", tweets.data.Single().Text.TrimEnd());
        }

        [Fact]
        public async Task U_Geocoding()
        {
            var places = await Within(Search.GetOSMCoordinates("Lviv"));
            // The last argument compares to three decimal places.
            Assert.Equal(49.8397, places.Single().Latitude, 3);
            var user = await NewUser("Traveller");
            var accounts = new List<Account> { As(user, "VKontakte"), As(user, "Twitter") };
            await Within(PostWallMessage.SendWallMessage(accounts, new NewWallMessageInfo { VkText = "in lviv", TwText = "in lviv" }, null, new List<byte[]>(), new List<string>(), null, 49.8397, 24.0297));
            // Both accounts posted at the same point, so a search there finds one post from each.
            var found = await Within(Wall.GetPostsByLocation(accounts, 49.8397, 24.0297, accounts.Select(a => new LoadInfo { AccountId = a._id, Cursor = "0" }).ToList()));
            Assert.Equal(new[] { "in lviv", "in lviv" }, found.Select(p => p.Text.TrimEnd()));
            // Without LoadInfo the search still returns both posts.
            Assert.Equal(2, (await Within(Wall.GetPostsByLocation(accounts, 49.8397, 24.0297))).Count);
            // The country list call is synchronous, and the id picked from it feeds the city
            // lookup.
            int ukraine = Search.GetAllVkCountry(accounts[0]).items.Single(c => c.title == "Ukraine").id;
            var lviv = await Within(Search.GetVkCityByName(accounts[0], ukraine, "Lviv"));
            Assert.Equal(new[] { "Lviv" }, Cities.GetVkontakteCities(accounts[0], lviv.id.ToString()));
        }

        [Fact]
        public async Task V_News()
        {
            var ann = await NewUser("NewsReader");
            var bob = await NewUser("NewsWriter");
            await Within(PostFriend.SendFriendRequest(ann, bob.SourceNetworkId));
            await Within(PostFriend.AcceptFriend(bob, ann.SourceNetworkId));
            await Within(PostWallMessage.SendWallMessage(new List<Account> { bob }, new NewWallMessageInfo { RallenixText = "news one" }));
            await Within(PostWallMessage.SendWallMessage(new List<Account> { ann }, new NewWallMessageInfo { RallenixText = "news two" }));
            var news = await Within(News.GetNews(ann, new List<LoadInfo> { new LoadInfo { AccountId = ann._id, Cursor = "0" } }));
            // The news feed merges the reader's own posts with a friend's posts, newest first.
            Assert.Equal(new[] { "news two", "news one" }, news.data.Select(p => p.Text));
        }

        [Fact]
        public async Task W_Notifications()
        {
            var author = await NewUser("Noticed");
            var fan = await NewUser("Noticer");
            var post = (await Within(PostWallMessage.SendWallMessage(new List<Account> { author }, new NewWallMessageInfo { RallenixText = "notice me" })))[0];
            await Within(SendLike.LikeToPost(fan, post._id));
            await Within(PostComment.AddComment(fan, post._id, "noticed", null, null));
            var notifications = await Within(GetNotification.GetNotifications(new List<Account> { author }, new List<LoadInfo> { new LoadInfo { AccountId = author._id, Cursor = "0" } }));
            // The like and the comment each produce one notification.
            Assert.Equal(2, notifications.data.Count);
            var twAuthor = As(author, "Twitter");
            // The tweet mentions the author's Twitter account. RequestAttribute Mentions then asks
            // for mentions only.
            await Within(PostWallMessage.SendWallMessage(new List<Account> { As(fan, "Twitter") }, new NewWallMessageInfo { TwText = "@user" + author.SourceNetworkId + " hi" }));
            var mentions = await Within(GetNotification.GetNotifications(new List<Account> { twAuthor }, new List<LoadInfo> { new LoadInfo { AccountId = twAuthor._id, Cursor = "0", RequestAttribute = "Mentions" } }));
            Assert.Equal(NotificationType.MentionsMe, mentions.data.Single().Type);
        }

        [Fact]
        public async Task X_Bookmarks()
        {
            var user = await NewUser("Bookmarker");
            var post = (await Within(PostWallMessage.SendWallMessage(new List<Account> { user }, new NewWallMessageInfo { RallenixText = "keep this" })))[0];
            // The bookmark is added directly on the server before the library reads it back.
            standIn.Server.Bookmark(user.Token, post._id);
            var bookmarks = await Within(Bookmarks.GetBookmarks(new List<Account> { user }, new List<LoadInfo> { new LoadInfo { AccountId = user._id, Cursor = "0" } }));
            Assert.Equal("keep this", bookmarks.data.Single().Text);
            Assert.Equal(post._id, (await Within(Search.GetBookmarksBySubstring(user.Token, "keep", "0", "10"))).Single()._id);
            // A substring with no match gives an empty list, not null.
            Assert.Empty(await Within(Search.GetBookmarksBySubstring(user.Token, "other", "0", "10")));
        }

        [Fact]
        public async Task Y_Blacklist()
        {
            var ann = await NewUser("Blocker");
            var bob = await NewUser("Blocked");
            Assert.True(await Within(PostBlacklist.AddToBlacklist(ann, new PageInfo { PageId = bob.SourceNetworkId })));
            // Adding the same page to the blacklist twice returns false the second time.
            Assert.False(await Within(PostBlacklist.AddToBlacklist(ann, new PageInfo { PageId = bob.SourceNetworkId })));
            Assert.True(await Within(GetBlacklist.IsUserInBlacklist(ann, bob.SourceNetworkId)));
            // The block is visible from both sides.
            Assert.True(await Within(GetBlacklist.IsBlacklistedByUser(bob, ann.SourceNetworkId)));
            Assert.Single(await Within(GetBlacklist.GetList(ann)));
        }

        [Fact]
        public async Task Z_Filters()
        {
            var user = await NewUser("Filterer");
            string first = await Within(PostFilter.CreateFilter(user, "all"));
            string second = await Within(PostFilter.CreateFilter(user, "work"));
            // The new filter's id arrives wrapped in quotes.
            Assert.True(await Within(PostFilter.SetFilterChecked(user, second.Trim('"'))));
            // Checking a filter makes it the active one.
            Assert.Equal("work", (await Within(GetFilter.GetActiveFilter(user.Token))).Name);
            Assert.Equal(2, (await Within(GetFilter.GetUserFilters(user.Token))).Count);
        }

        [Fact]
        public async Task AA_TagsAndCensure()
        {
            var user = await NewUser("Tagger");
            Assert.True(await Within(PostTag.AddTagToTagDirectory(user, "cats")));
            Assert.True(await Within(PostTag.AddTagToTagDirectory(user, "dogs")));
            Assert.True(await Within(PostTag.AddCensure(user, "badword")));
            Assert.True(await Within(PostTag.RemoveTagFromTagDirectory(user, "cats")));
            // Removing a tag that is already gone returns false.
            Assert.False(await Within(PostTag.RemoveTagFromTagDirectory(user, "cats")));
            var post = (await Within(PostWallMessage.SendWallMessage(new List<Account> { user }, new NewWallMessageInfo { RallenixText = "a robin" })))[0];
            Assert.True(await Within(PostTag.EditItemTags(user, new ItemTagChange { ItemId = post._id, Tags = new List<string> { "birds" } }, new PageTagChange { Changes = new List<TagChange>() })));
            // The search term #birds finds the post through the tag set by EditItemTags.
            var tagged = await Within(Search.GetPosts(new List<Account> { user }, "{\"0\":\"#birds\"}", new List<LoadInfo> { new LoadInfo { AccountId = user._id, Cursor = "0" } }));
            Assert.Equal(post._id, tagged.data.Single()._id);
        }
    }
}
