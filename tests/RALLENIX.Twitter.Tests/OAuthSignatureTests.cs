/*
 * Checks the OAuth 1.0a helpers of TwitterRepository against fixed example values.
 * SignatureBaseString turns a method, a URL and a flat list of name/value pairs into the
 * normalized base string. Signature turns that string and the two secrets into a Base64 HMAC-SHA1
 * digest. The second test chains the two calls, so a change in the base string also breaks the
 * signature assertion.
 */
using System.Collections.Generic;
using RALLENIX.Core.Repository;
using Xunit;

namespace RALLENIX.Twitter.Tests
{
    // The OAuth 1.0a signing of TwitterRepository against the worked examples of the specifications.
    public class OAuthSignatureTests
    {
        /// <summary>
        /// Pairs go in a list rather than a dictionary, so a name such as a3 can appear twice, as
        /// the base-string rules require.
        /// </summary>
        private static KeyValuePair<string, string> P(string name, string value) => new KeyValuePair<string, string>(name, value);

        [Fact]
        public void BaseStringSortsAndEncodesQueryFormAndOAuthParameters()
        {
            // RFC 5849 3.4.1.1: query b5=%3D%253D&a3=a&c%40=&a2=r%20b, form c2&a3=2+q
            var parameters = new[]
            {
                P("b5", "=%3D"), P("a3", "a"), P("c@", ""), P("a2", "r b"), P("c2", ""), P("a3", "2 q"),
                P("oauth_consumer_key", "9dagj38o78pch4q4"), P("oauth_token", "kkg2d1bg8f75shh5"),
                P("oauth_signature_method", "HMAC-SHA1"), P("oauth_timestamp", "137131201"), P("oauth_nonce", "7d8f3e4a"),
            };

            // The lowercase method, the uppercase scheme and host, and the explicit default port
            // 80 are deliberate: the expected string has POST uppercased, the host lowercased and
            // ":80" dropped.
            string baseString = TwitterRepository.SignatureBaseString("post", new System.Uri("HTTP://Example.com:80/request"), parameters);

            // Pairs are sorted by name, then by value, so a3=2 q comes before a3=a because '2'
            // sorts before 'a'. Each pair is encoded once and then encoded again as part of the
            // whole string, so "r b" becomes r%2520b and "=%3D" becomes %253D%25253D. Empty values
            // such as c2 still keep their '='.
            Assert.Equal(
                "POST&http%3A%2F%2Fexample.com%2Frequest&a2%3Dr%2520b%26a3%3D2%2520q%26a3%3Da%26b5%3D%253D%25253D%26c%2540%3D%26c2%3D%26"
                + "oauth_consumer_key%3D9dagj38o78pch4q4%26oauth_nonce%3D7d8f3e4a%26oauth_signature_method%3DHMAC-SHA1%26"
                + "oauth_timestamp%3D137131201%26oauth_token%3Dkkg2d1bg8f75shh5",
                baseString);
        }

        [Fact]
        public void SignatureIsHmacSha1OfConsumerAndTokenSecrets()
        {
            // OAuth Core 1.0 appendix A (photos.example.net)
            var parameters = new[]
            {
                P("file", "vacation.jpg"), P("size", "original"),
                P("oauth_consumer_key", "dpx95u4j0o4d8s18"), P("oauth_token", "nnpp935s01sl7vtp"),
                P("oauth_signature_method", "HMAC-SHA1"), P("oauth_timestamp", "1191242096"),
                P("oauth_nonce", "kllo9940pd9333jh"), P("oauth_version", "1.0"),
            };
            string baseString = TwitterRepository.SignatureBaseString("GET", new System.Uri("http://photos.example.net/photos"), parameters);

            Assert.Equal(
                "GET&http%3A%2F%2Fphotos.example.net%2Fphotos&file%3Dvacation.jpg%26oauth_consumer_key%3Ddpx95u4j0o4d8s18%26"
                + "oauth_nonce%3Dkllo9940pd9333jh%26oauth_signature_method%3DHMAC-SHA1%26oauth_timestamp%3D1191242096%26"
                + "oauth_token%3Dnnpp935s01sl7vtp%26oauth_version%3D1.0%26size%3Doriginal",
                baseString);
            // The HMAC key is the consumer secret and the token secret joined by '&', and the
            // result is Base64-encoded, hence the '+', '/' and '=' characters.
            Assert.Equal("tR3+Ty81lMeYAr/Fid0kMTYa/WM=", TwitterRepository.Signature(baseString, "kd94hf93k423kf44", "pfsferu6ol9j7j98"));
        }
    }
}
