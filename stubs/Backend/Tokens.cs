// Stands for the token issuing of the sign-in service (RS256 JWTs, published as JWKS) and of the Azure SignalR
// service (HS256 JWTs whose audience is the URL they open, signed with the service's access key), plus the
// sign-in sessions that end-session closes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Backend
{
    public class Tokens
    {
        public const string ApiAudience = "selfservicemonitor-backend";
        private readonly JsonWebTokenHandler _handler = new() { SetDefaultTimesOnTokenCreation = false };
        private readonly ConcurrentDictionary<string, bool> _endedSessions = new();

        public RsaSecurityKey SigningKey { get; } = new(RSA.Create(2048)) { KeyId = Guid.NewGuid().ToString("N") };
        public SymmetricSecurityKey SignalRKey { get; }
        public TimeSpan AccessTokenLifetime { get; }
        public TimeSpan SignalRTokenLifetime { get; } = TimeSpan.FromMinutes(60);

        public Tokens(IConfiguration configuration)
        {
            AccessTokenLifetime = TimeSpan.FromMinutes(configuration.GetValue("Backend:AccessTokenMinutes", 60.0));
            var accessKey = configuration["Backend:SignalRAccessKey"];
            SignalRKey = new SymmetricSecurityKey(string.IsNullOrEmpty(accessKey) ? RandomNumberGenerator.GetBytes(32) : Encoding.UTF8.GetBytes(accessKey));
        }

        public string Create(string issuer, string audience, IDictionary<string, object> claims, TimeSpan lifetime) =>
            Create(issuer, audience, claims, lifetime, new SigningCredentials(SigningKey, SecurityAlgorithms.RsaSha256));

        /// <summary>A token for the SignalR service: the audience is the hub client URL or the REST URL it is for.</summary>
        public string CreateSignalR(string audience, IDictionary<string, object> claims) =>
            Create(null, audience, claims, SignalRTokenLifetime, new SigningCredentials(SignalRKey, SecurityAlgorithms.HmacSha256));

        private string Create(string issuer, string audience, IDictionary<string, object> claims, TimeSpan lifetime, SigningCredentials credentials)
        {
            var now = DateTime.UtcNow;
            return _handler.CreateToken(new SecurityTokenDescriptor
            {
                Issuer = issuer,
                Audience = audience,
                Claims = claims,
                IssuedAt = now,
                NotBefore = now,
                Expires = now.Add(lifetime),
                SigningCredentials = credentials
            });
        }

        /// <summary>The session id of a token this service signed, read even when the token has expired; null otherwise.</summary>
        public async Task<string> SessionOf(string token)
        {
            var result = await _handler.ValidateTokenAsync(token, new TokenValidationParameters
            {
                IssuerSigningKey = SigningKey, ValidateIssuer = false, ValidateAudience = false, ValidateLifetime = false
            });
            return result.IsValid && result.Claims.TryGetValue("sid", out var sid) ? sid as string : null;
        }

        public void EndSession(string sid) => _endedSessions[sid] = true;

        public bool IsEnded(string sid) => sid != null && _endedSessions.ContainsKey(sid);

        public object Jwks()
        {
            var p = SigningKey.Rsa.ExportParameters(false);
            return new { keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = SigningKey.KeyId, n = Base64UrlEncoder.Encode(p.Modulus), e = Base64UrlEncoder.Encode(p.Exponent) } } };
        }

        /// <summary>at_hash of an id token: the left half of the access token's SHA-256, base64url.</summary>
        public static string HalfHash(string value)
        {
            var hash = SHA256.HashData(Encoding.ASCII.GetBytes(value));
            return Base64UrlEncoder.Encode(hash, 0, hash.Length / 2);
        }
    }
}
