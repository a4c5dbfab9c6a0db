/*
 * Checks how the request classes build HTTP requests and how they map responses to callback
 * outcomes. For each test, BaseAddress is pointed at a new LoopbackServer, and the test asserts on
 * both the recorded request and the reported result or error. The expected paths keep the target
 * host name as the first path segment under the loopback address. Test parallelization is off for
 * the whole assembly, so no two tests set BaseAddress.Value at the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RALLENIX.Core.Client;
using RALLENIX.Core.Repository;
using RALLENIX.Core.Request;
using RALLENIX.DTO;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.VKontakte;
using Xunit;
using School = RALLENIX.DTO.Mongo.School;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RALLENIX.Core.Tests
{
    /// <summary>The request layer's rules, through the classes that the entry points use, against a loopback server.</summary>
    public class RequestLayerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own port and an empty
        /// request queue.
        /// </summary>
        private readonly LoopbackServer _server = new LoopbackServer();

        public RequestLayerTests()
        {
            BaseAddress.Value = _server.Address;
        }

        public void Dispose()
        {
            BaseAddress.Value = null;
            _server.Dispose();
        }

        [Fact]
        public void ClientApi_SendsBearerToken_ReadsBareString_AndPutsStatusInError()
        {
            // The body page-1 is sent without JSON quotes and must still come back unchanged as
            // the string result.
            _server.Answer = r => (200, "page-1");
            var ok = LoopbackServer.Call<string>((cb, err) => new ClientApi("tok").GetMyPageId(cb, err));
            var request = _server.Next();
            Assert.Equal("page-1", ok.result);
            Assert.Equal("GET", request.Method);
            Assert.Equal("/api.sample-network.example/api/me/", request.RawUrl);
            Assert.Equal("Bearer tok", request.Headers["Authorization"]);

            // A 401 answer must arrive through the error callback, with the status code in the
            // exception message.
            _server.Answer = r => (401, "{}");
            var failed = LoopbackServer.Call<string>((cb, err) => new ClientApi("old").GetMyPageId(cb, err));
            Assert.Contains("401", failed.error.Message);
        }

        [Fact]
        public void ClientApi_SendsObjectAsJson_AndLoginAsForm()
        {
            _server.Answer = r => (200, "true");
            var schools = new List<School> { new School { Name = "First school" } };
            var updated = LoopbackServer.Call<bool>((cb, err) => new ClientApi("tok").UpdateSchools(cb, err, schools));
            var put = _server.Next();
            Assert.True(updated.result);
            Assert.Equal("PUT", put.Method);
            Assert.StartsWith("application/json", put.ContentType);
            // Checks only the serialized property name and value, so other fields in the JSON do
            // not affect the result.
            Assert.Contains("\"Name\":\"First school\"", put.BodyText);

            _server.Answer = r => (200, "{\"access_token\":\"a1\",\"refresh_token\":\"r1\"}");
            // Login is built without a token, and the last assertion expects no Authorization
            // header on this request.
            var login = LoopbackServer.Call<Token>((cb, err) => new ClientApi(null).Login(cb, err, "375290000000", "p&ss"));
            var post = _server.Next();
            Assert.Equal("a1", login.result.access_token);
            Assert.Equal("/auth.sample-network.example/OAuth/Token", post.RawUrl);
            Assert.StartsWith("application/x-www-form-urlencoded", post.ContentType);
            // The & in the password must be percent-encoded as %26, or it would split the form
            // field. StartsWith allows more fields after the password.
            Assert.StartsWith("username=375290000000&password=p%26ss&", post.BodyText);
            Assert.Null(post.Headers["Authorization"]);
        }

        [Fact]
        public void NewRequestApi_RetriesServerErrors_UpToRetryCount()
        {
            int calls = 0;
            // The first call answers 500 and the second answers 7. The retry count of 2 passed
            // below allows one retry, so calls ends at 2 and the result is 7.
            _server.Answer = r => ++calls == 1 ? (500, "") : (200, "7");
            var result = LoopbackServer.Call<int>((cb, err) =>
                new NewRequestApi(null).Request(cb, err, ClientApi.MeUrl, NewRequestApi.MethodType.GET, null, 2));
            Assert.Equal(7, result.result);
            Assert.Equal(2, calls);
        }

        [Fact]
        public void VKontakteRequest_TurnsVkErrorObjectIntoError_AndReadsResponse()
        {
            // A 200 response whose JSON holds an error object must still be reported through the
            // error callback.
            _server.Answer = r => (200, "{\"error\":{\"error_code\":14,\"error_msg\":\"Captcha needed\"}}");
            var failed = LoopbackServer.Call<VKGenericRoot<int>>((cb, err) => new VKRepository("1", "vk").DeletePost(cb, err, "1", "2"));
            Assert.StartsWith("/api.vk.com/method/wall.delete?owner_id=1&post_id=2", _server.Next().RawUrl);
            Assert.Equal("Captcha needed", failed.error.Message);
            // The numeric error code 14 is expected in Exception.Data as the string 14.
            Assert.Equal("14", failed.error.Data["error_code"]);

            _server.Answer = r => (200, "{\"response\":1}");
            var ok = LoopbackServer.Call<VKGenericRoot<int>>((cb, err) => new VKRepository("1", "vk").DeletePost(cb, err, "1", "2"));
            Assert.Equal(1, ok.result.response);
        }

        [Fact]
        public void VKontakteRequest_UploadsMultipartFile()
        {
            _server.Answer = r => (200, "{\"server\":5}");
            // The upload URL is absolute, yet Next expects the request to arrive at this server.
            var uploaded = LoopbackServer.Call<Dictionary<string, int>>((cb, err) => new VKontakteRequest()
                .RequestUploadData(cb, err, "https://pu.vk.com/upload", "file", "a.jpg", new byte[] { 1, 2, 3 }));
            var request = _server.Next();
            Assert.Equal(5, uploaded.result["server"]);
            Assert.Equal("POST", request.Method);
            Assert.StartsWith("multipart/form-data", request.ContentType);
            // Latin1 maps each byte to exactly one char, so the raw bytes 1, 2 and 3 survive
            // decoding and can be searched for as text.
            var text = Encoding.Latin1.GetString(request.Body);
            Assert.Contains("name=file; filename=a.jpg", text);
            Assert.Contains("\x01\x02\x03", text);
        }

        [Fact]
        public void LinkedInRequest_SendsMethodAndJsonPayload_EmptyAnswerIsSuccess()
        {
            // A 201 with an empty body must count as success and give true.
            _server.Answer = r => (201, "");
            var liked = LoopbackServer.Call<bool>((cb, err) => new LinkedInRepository("li").AddLike(cb, err, "u1"));
            var request = _server.Next();
            Assert.True(liked.result);
            Assert.Equal("PUT", request.Method);
            Assert.Equal("json", request.Headers["x-li-format"]);
            // The boolean is sent as a JSON string, quotes included.
            Assert.Equal("\"true\"", request.BodyText);
            // The access token travels in the query string, not in a header.
            Assert.Contains("oauth2_access_token=li", request.RawUrl);
        }

        [Fact]
        public void OSMRequest_FlattensGeocoderPlaces()
        {
            // Latitude and longitude arrive as JSON strings and must be parsed into doubles. City
            // and Street come from the nested address object.
            _server.Answer = r => (200, "[{\"lat\":\"53.9\",\"lon\":\"27.56\",\"display_name\":\"Minsk\",\"address\":{\"city\":\"Minsk\",\"road\":\"Main\"}}]");
            var found = LoopbackServer.Call<List<GeocodingResult>>((cb, err) => new OsmRepository(new OSMRequest()).GetCoordinates("Minsk", cb, err));
            Assert.StartsWith("/open.mapquestapi.com/nominatim/v1/search.php?", _server.Next().RawUrl);
            var place = found.result.Single();
            Assert.Equal(53.9, place.Latitude);
            Assert.Equal(27.56, place.Longitude);
            Assert.Equal("Minsk", place.City);
            Assert.Equal("Main", place.Street);
        }
    }
}
