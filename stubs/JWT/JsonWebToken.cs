// Stand-in for the old static JsonWebToken.Encode of the JWT package, which the served JWT 9.0.3
// no longer has: it hands on to that package's encoder.
using JWT.Algorithms;
using JWT.Serializers;

namespace JWT
{
    public enum JwtHashAlgorithm
    {
        HS256
    }

    public static class JsonWebToken
    {
        public static string Encode(object payload, byte[] key, JwtHashAlgorithm algorithm)
        {
            var encoder = new JwtEncoder(new HMACSHA256Algorithm(), new JsonNetSerializer(), new JwtBase64UrlEncoder());
            return encoder.Encode(payload, key);
        }
    }
}
