/*
 * Runs TwitterRepository and PostWallMessage against a local HttpListener and checks both the
 * requests it records and how the replies are mapped. The constructor picks a free port, points
 * BaseAddress at it and starts Serve in the background. Serve stores each request in received and
 * replies with whatever the answer delegate returns for its path. Call turns the repository's
 * success and error callbacks into an awaitable task. Parse and AssertSigned then decode the
 * recorded query or form and recompute the OAuth signature with the known secrets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using RALLENIX.Core.Repository;
using RALLENIX.Core.Request;
using RALLENIX.Core.Sender;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model.Twitter;
using Xunit;

namespace RALLENIX.Twitter.Tests
{
    // Requests of TwitterRepository and GoogleRepository as a loopback listener receives them (BaseAddress points at it).
    public class TwitterRepositoryTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>
        /// Serve fills this list from a background task, and the tests read it once the callback
        /// has fired.
        /// </summary>
        private readonly List<Received> received = new List<Received>();

        // answer by path: status code and JSON body
        private Func<string, (int, string)> answer = path => (200, "{}");

        public TwitterRepositoryTests()
        {
            // Binding to port 0 lets the OS choose a free port. The probe is stopped again only so
            // that its number can be reused for the HttpListener prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            this.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            this.listener.Start();
            BaseAddress.Value = "http://127.0.0.1:" + port;
            // These are static and match the "ck" key checked and the "cs" secret used in
            // AssertSigned.
            TwitterRepository.CONSUMER_KEY = "ck";
            TwitterRepository.CONSUMER_SECRET = "cs";
            // This is fire-and-forget; the loop ends when Dispose closes the listener.
            Task.Run(this.Serve);
        }

        public void Dispose()
        {
            // Clearing BaseAddress keeps later code from sending requests to a port that is no
            // longer served.
            BaseAddress.Value = null;
            this.listener.Close();
        }

        private class Received
        {
            public string Method;
            public Uri Url;
            public string Authorization;
            public string ContentType;
            public string Body;
        }

        private async Task Serve()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                // Closing the listener makes the pending GetContextAsync throw, and that exception
                // is the loop's way out.
                try { context = await this.listener.GetContextAsync(); } catch (Exception) { return; }
                var request = context.Request;
                // The whole body is read before the reply is sent, so multipart and form bodies
                // can be checked as text.
                string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                lock (this.received)
                    this.received.Add(new Received { Method = request.HttpMethod, Url = request.Url, Authorization = request.Headers["Authorization"], ContentType = request.ContentType, Body = body });
                var (status, json) = this.answer(request.Url.AbsolutePath);
                byte[] bytes = Encoding.UTF8.GetBytes(json);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// The success callback completes the task with its result and the error callback faults
        /// it, so awaiting rethrows the error. The 20-second limit turns a callback that never
        /// fires into a TimeoutException instead of a hung test.
        /// </summary>
        private static async Task<T> Call<T>(Action<RequestCallback<T>, ErrorCallback> call)
        {
            var done = new TaskCompletionSource<T>();
            call(result => done.SetResult(result), error => done.SetException(error));
            return await done.Task.WaitAsync(TimeSpan.FromSeconds(20));
        }

        private static Dictionary<string, string> Parse(string encoded)
        {
            // Uri.UnescapeDataString leaves '+' alone, so spaces only match if they were sent as
            // %20. A repeated name makes ToDictionary throw.
            return encoded.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries).Select(pair => pair.Split('='))
                .ToDictionary(pair => Uri.UnescapeDataString(pair[0]), pair => Uri.UnescapeDataString(pair[1]));
        }

        // the Authorization header carries the keys and a signature over the given query/form parameters
        private static void AssertSigned(Received request, Dictionary<string, string> parameters)
        {
            // Captures every name="value" pair in the header and unescapes each value, so the
            // oauth dictionary also holds oauth_signature.
            var oauth = Regex.Matches(request.Authorization, "(\\w+)=\"([^\"]*)\"").ToDictionary(m => m.Groups[1].Value, m => Uri.UnescapeDataString(m.Groups[2].Value));
            Assert.StartsWith("OAuth ", request.Authorization);
            Assert.Equal("ck", oauth["oauth_consumer_key"]);
            Assert.Equal("tk", oauth["oauth_token"]);
            Assert.Equal("HMAC-SHA1", oauth["oauth_signature_method"]);
            string signature = oauth["oauth_signature"];
            // The base string covers every OAuth field except the signature itself, so it is
            // removed before recomputing.
            oauth.Remove("oauth_signature");
            // The query is cut off the URL because the query parameters arrive separately through
            // parameters.
            var url = new Uri(request.Url.GetLeftPart(UriPartial.Path));
            string baseString = TwitterRepository.SignatureBaseString(request.Method, url, parameters.Concat(oauth));
            // The digest is recomputed with the "cs" and "ts" secrets; equality shows the
            // repository signed exactly these parameters and OAuth fields.
            Assert.Equal(TwitterRepository.Signature(baseString, "cs", "ts"), signature);
        }

        [Fact]
        public async Task GetWallSendsSignedQueryAndMapsTweets()
        {
            // The second tweet has only id and text, so the mapping must cope with a missing
            // id_str and user.
            this.answer = path => (200, "[{\"id\":7,\"id_str\":\"7\",\"text\":\"hello world\",\"user\":{\"id\":12,\"screen_name\":\"bob\"}},{\"id\":5,\"text\":\"older\"}]");

            // The arguments "12", 20, "99" and true appear in the query as user_id, count, max_id
            // and exclude_replies.
            var tweets = await Call<List<TwTweets>>((ok, fail) => new TwitterRepository("tk", "ts").GetWall(ok, fail, "12", 20, "99", true));

            Assert.Equal(new long[] { 7, 5 }, tweets.Select(t => t.id));
            Assert.Equal("hello world", tweets[0].text);
            Assert.Equal("bob", tweets[0].user.screen_name);
            var request = this.received.Single();
            Assert.Equal("GET", request.Method);
            Assert.Equal("/api.twitter.com/1.1/statuses/user_timeline.json", request.Url.AbsolutePath);
            var query = Parse(request.Url.Query);
            Assert.Equal(new Dictionary<string, string> { { "user_id", "12" }, { "count", "20" }, { "max_id", "99" }, { "exclude_replies", "true" } }, query);
            AssertSigned(request, query);
        }

        [Fact]
        public async Task PostToWallSendsSignedFormAndMapsTweet()
        {
            this.answer = path => (200, "{\"id\":31,\"id_str\":\"31\",\"text\":\"caf\\u00e9 & more\"}");

            // The media ids arrive already percent-encoded. Because the form decodes once to
            // "1,2", they were sent as given and not encoded a second time.
            var tweet = await Call<TwTweets>((ok, fail) => new TwitterRepository("tk", "ts").PostToWallInTime(ok, fail, "café & more", 55.75, -37.5, "1%2C2"));

            Assert.Equal("31", tweet.id_str);
            var request = this.received.Single();
            Assert.Equal("POST", request.Method);
            Assert.Equal("/api.twitter.com/1.1/statuses/update.json", request.Url.AbsolutePath);
            Assert.StartsWith("application/x-www-form-urlencoded", request.ContentType);
            var form = Parse(request.Body);
            // The '&' in the status must have been escaped, or Parse would split the form there.
            // Latitude and longitude are sent with a '.' decimal point.
            Assert.Equal(new Dictionary<string, string> { { "status", "café & more" }, { "lat", "55.75" }, { "long", "-37.5" }, { "media_ids", "1,2" } }, form);
            AssertSigned(request, form);
        }

        [Fact]
        public async Task UploadMediaSignsWithoutTheMultipartBody()
        {
            this.answer = path => (200, "{\"media_id\":710511363345354753,\"media_id_string\":\"710511363345354753\",\"size\":3}");

            var media = await Call<MediaUpload>((ok, fail) => new TwitterRepository("tk", "ts").UploadMedia(ok, fail, new byte[] { 1, 2, 3 }));

            Assert.Equal("710511363345354753", media.media_id_string);
            var request = this.received.Single();
            Assert.Equal("/upload.twitter.com/1.1/media/upload.json", request.Url.AbsolutePath);
            Assert.StartsWith("multipart/form-data", request.ContentType);
            Assert.Contains("name=media", request.Body);
            // The empty dictionary shows the signature covers only the OAuth fields and ignores
            // the multipart body.
            AssertSigned(request, new Dictionary<string, string>());
        }

        [Fact]
        public async Task DirectMessagesAreGroupedByOpponentNewestFirst()
        {
            const string me = "{\"id\":1,\"id_str\":\"1\",\"name\":\"Me\"}", ann = "{\"id\":2,\"id_str\":\"2\",\"name\":\"Ann\"}", tom = "{\"id\":3,\"id_str\":\"3\",\"name\":\"Tom\"}";
            // Requests to sent.json get the message to Ann (id 40); the other path gets Tom's
            // message (id 50) and Ann's (id 30).
            this.answer = path => (200, path.EndsWith("/sent.json")
                ? "[{\"id\":40,\"text\":\"to ann\",\"sender\":" + me + ",\"recipient\":" + ann + "}]"
                : "[{\"id\":50,\"text\":\"from tom\",\"sender\":" + tom + ",\"recipient\":" + me + "},{\"id\":30,\"text\":\"from ann\",\"sender\":" + ann + ",\"recipient\":" + me + "}]");

            var dialogs = await Call<List<TwDialog>>((ok, fail) => new TwitterRepository("tk", "ts").GetAllDirectMessages(ok, fail, 200));

            // The dialogs are ordered by their newest message: Tom's 50 beats Ann's 40.
            Assert.Equal(new[] { "Tom", "Ann" }, dialogs.Select(d => d.Opponent.name));
            // Ann's dialog mixes sent and received messages, newest first: 40 "to ann", then 30
            // "from ann".
            Assert.Equal(new[] { "to ann", "from ann" }, dialogs[1].DirectMessages.Select(m => m.text));
            // The received messages are requested before the sent ones, both with count 200.
            Assert.Equal(new[] { "/api.twitter.com/1.1/direct_messages.json?count=200", "/api.twitter.com/1.1/direct_messages/sent.json?count=200" },
                this.received.Select(r => r.Url.PathAndQuery));
        }

        [Fact]
        public async Task TwitterErrorReachesErrorCallbackOnlyWithStatusAndText()
        {
            this.answer = path => (401, "{\"errors\":[{\"code\":89,\"message\":\"Invalid or expired token.\"}]}");
            int successes = 0;

            var error = await Assert.ThrowsAnyAsync<Exception>(() => Call<TwUsers>((ok, fail) =>
                new TwitterRepository("tk", "ts").GetProfile(result => { successes++; ok(result); }, fail, null)));

            Assert.Contains("401", error.Message);
            Assert.Contains("Invalid or expired token.", error.Message);
            Assert.Equal(0, successes);
            Assert.Equal("/api.twitter.com/1.1/account/verify_credentials.json", this.received.Single().Url.AbsolutePath);
        }

        [Fact]
        public void TweetUrlsAreShortenedThroughTheShortener()
        {
            this.answer = path => (200, "{\"kind\":\"urlshortener#url\",\"id\":\"http://goo.gl/fbsS\",\"longUrl\":\"http://example.com/a/long/path\"}");

            string text = PostWallMessage.ShortenUrlsInTweet("see http://example.com/a/long/path");

            // The expected text ends with a space, so the rebuilt tweet is not trimmed.
            Assert.Equal("see http://goo.gl/fbsS ", text);
            var request = this.received.Single();
            Assert.Equal("POST", request.Method);
            Assert.Equal("/www.googleapis.com/urlshortener/v1/url", request.Url.AbsolutePath);
            Assert.StartsWith("application/json", request.ContentType);
            // The request body is compared as exact text, including the spaces around the colon.
            Assert.Equal("{\"longUrl\" : \"http://example.com/a/long/path\"}", request.Body);
        }
    }
}
