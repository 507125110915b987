// Stands for the sign-in service: OpenID Connect discovery, authorize (code with PKCE), token (code and
// refresh_token), userinfo and end-session. The cloud authority (the root) signs in the data file's e-mail user
// without a password page; a tenant's authority (/tenants/{tenant}) sends the browser to the on-premises cashier
// login form, which checks cashier number and PIN against the data file.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.IdentityModel.Tokens;

namespace Backend
{
    /// <summary>
    /// Sign-in requests pass through three in-memory dictionaries. Authorize either issues a code
    /// at once on the cloud path, or parks the request under a random id until the cashier form
    /// gets a correct number and PIN. Token takes a code out on its first exchange and refuses it
    /// after five minutes. Every token response stores a fresh refresh token, and the refresh grant
    /// removes the one it uses, so each refresh token works once. EndSession marks the id token's
    /// sid as ended and drops that session's refresh tokens, so Token then refuses them.
    /// </summary>
    public class SignIn
    {
        public const string CashierLoginPath = "ChainWeb.OnPremIdProvider/Account/Login";
        private static readonly TimeSpan CodeLifetime = TimeSpan.FromMinutes(5);

        private record AuthRequest(string Authority, string ClientId, string RedirectUri, string Scope, string State, string Nonce, string Challenge, string ChallengeMethod, DateTime Created);
        private record Grant(AuthRequest Request, Person Person, string Sid, DateTime Created);

        private readonly ConcurrentDictionary<string, AuthRequest> _pendingLogins = new();
        private readonly ConcurrentDictionary<string, Grant> _codes = new();
        private readonly ConcurrentDictionary<string, Grant> _refreshTokens = new();
        private readonly BackendData _data;
        private readonly Tokens _tokens;

        public SignIn(BackendData data, Tokens tokens)
        {
            _data = data;
            _tokens = tokens;
        }

        public static string BaseUrl(HttpRequest request) => $"{request.Scheme}://{request.Host}";

        public void Map(IEndpointRouteBuilder app)
        {
            foreach (var authority in new[] { app.MapGroup(""), app.MapGroup("/tenants/{tenant}") })
            {
                authority.MapGet("/.well-known/openid-configuration", (HttpContext c) => Discovery(Authority(c)));
                authority.MapGet("/.well-known/openid-configuration/jwks", () => _tokens.Jwks());
                authority.MapGet("/connect/authorize", Authorize);
                authority.MapPost("/connect/token", (Delegate)Token);
                authority.MapMethods("/connect/userinfo", new[] { "GET", "POST" }, (HttpContext c) =>
                    c.User.Claims.Where(x => x.Type is "sub" or "name" or "given_name" or "family_name" or "preferred_username" or "email" or "tenant")
                        .ToDictionary(x => x.Type, x => x.Value)).RequireAuthorization(Program.BackendPolicy);
                authority.MapGet("/connect/endsession", (Delegate)EndSession);
            }
            app.MapMethods("/tenants/{tenant}/" + CashierLoginPath, new[] { "GET", "POST" }, CashierLogin);
        }

        private string Authority(HttpContext c)
        {
            var tenant = c.GetRouteValue("tenant") as string;
            return BaseUrl(c.Request) + (tenant == null ? "" : "/tenants/" + tenant);
        }

        private static Dictionary<string, object> Discovery(string a) => new()
        {
            ["issuer"] = a,
            ["authorization_endpoint"] = a + "/connect/authorize",
            ["token_endpoint"] = a + "/connect/token",
            ["userinfo_endpoint"] = a + "/connect/userinfo",
            ["end_session_endpoint"] = a + "/connect/endsession",
            ["jwks_uri"] = a + "/.well-known/openid-configuration/jwks",
            ["response_types_supported"] = new[] { "code" },
            ["grant_types_supported"] = new[] { "authorization_code", "refresh_token" },
            ["subject_types_supported"] = new[] { "public" },
            ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
            ["code_challenge_methods_supported"] = new[] { "S256", "plain" },
            ["scopes_supported"] = new[] { "openid", "profile", "email", "offline_access" },
            ["token_endpoint_auth_methods_supported"] = new[] { "none", "client_secret_post", "client_secret_basic" }
        };

        private IResult Authorize(HttpContext c)
        {
            var q = c.Request.Query;
            string redirectUri = q["redirect_uri"], state = q["state"];
            if (string.IsNullOrEmpty(q["client_id"]) || !Uri.TryCreate(redirectUri, UriKind.Absolute, out _))
                return Page("Sign-in failed", "<p>The request needs a client_id and an absolute redirect_uri.</p>", 400);
            if (q["response_type"] != "code")
                return Results.Redirect(WithQuery(redirectUri, "error=unsupported_response_type", state));
            if (string.IsNullOrEmpty(q["code_challenge"]))
                return Results.Redirect(WithQuery(redirectUri, "error=invalid_request&error_description=code_challenge%20required", state));

            var request = new AuthRequest(Authority(c), q["client_id"], redirectUri, q["scope"], state, q["nonce"], q["code_challenge"],
                string.IsNullOrEmpty(q["code_challenge_method"]) ? "plain" : (string)q["code_challenge_method"], DateTime.UtcNow);
            var tenant = c.GetRouteValue("tenant") as string;
            if (tenant == null)
            {
                // The cloud path: the e-mail user named by login_hint, or the first one, is signed in at once.
                var user = _data.Users.FirstOrDefault(u => string.Equals(u.Email, q["login_hint"], StringComparison.OrdinalIgnoreCase)) ?? _data.Users.FirstOrDefault();
                return Results.Redirect(user == null ? WithQuery(redirectUri, "error=access_denied", state) : IssueCode(request, user));
            }
            if (_data.Tenant(tenant) == null)
                return Page("Sign-in failed", "<p>Unknown tenant.</p>", 404);
            var id = NewId();
            _pendingLogins[id] = request;
            return Results.Redirect($"{BaseUrl(c.Request)}/tenants/{tenant}/{CashierLoginPath}?authRequest={id}");
        }

        private async Task<IResult> CashierLogin(HttpContext c, string tenant)
        {
            var id = (string)c.Request.Query["authRequest"];
            if (id == null || !_pendingLogins.TryGetValue(id, out var request) || DateTime.UtcNow - request.Created > TimeSpan.FromMinutes(30))
                return Page("Sign-in failed", "<p>This sign-in has expired. Start it again from the app.</p>", 400);
            if (!HttpMethods.IsPost(c.Request.Method))
                return LoginForm(c, tenant, id, "", new List<string>());

            var form = await c.Request.ReadFormAsync();
            string number = form["CashierNumber"].ToString().Trim(), pin = form["Pin"].ToString();
            var errors = new List<string>();
            if (number.Length == 0) errors.Add("Cashier number is required.");
            if (pin.Length == 0) errors.Add("PIN is required.");
            var cashier = _data.Cashiers.FirstOrDefault(x => x.Number == number && string.Equals(x.Tenant, tenant, StringComparison.OrdinalIgnoreCase));
            if (errors.Count == 0 && (cashier == null || cashier.Pin != pin)) errors.Add("Wrong cashier number or PIN.");
            if (errors.Count > 0)
                return LoginForm(c, tenant, id, number, errors);
            _pendingLogins.TryRemove(id, out _);
            return Results.Redirect(IssueCode(request, cashier));
        }

        /// <summary>The on-premises login page: errors sit inside the form, the submit button is a direct child named "button".</summary>
        private IResult LoginForm(HttpContext c, string tenant, string id, string number, List<string> errors)
        {
            Func<string, string> e = WebUtility.HtmlEncode;
            var html = new StringBuilder($"<form method=\"post\" action=\"{e($"/tenants/{tenant}/{CashierLoginPath}?authRequest={id}")}\">\n");
            if (errors.Count > 0)
                html.Append("<div class=\"alert error-message\"><ul>").Append(string.Concat(errors.Select(x => $"<li>{e(x)}</li>"))).Append("</ul></div>\n");
            html.Append($"<label for=\"CashierNumber\">Cashier number</label>\n<input id=\"CashierNumber\" name=\"CashierNumber\" value=\"{e(number)}\" />\n")
                .Append("<label for=\"Pin\">PIN</label>\n<input id=\"Pin\" name=\"Pin\" type=\"password\" />\n")
                .Append("<button id=\"button\" name=\"button\" type=\"submit\">Sign in</button>\n</form>");
            return Page($"Sign in to {_data.Tenant(tenant)?.Name ?? tenant}", html.ToString(), 200);
        }

        private async Task<IResult> Token(HttpContext c)
        {
            var form = await c.Request.ReadFormAsync();
            var clientId = (string)form["client_id"];
            // Only the client id is taken, from the form or from the user part of the Basic
            // header, and no client secret is ever compared. An OpenID Connect provider that lists
            // client_secret_post and client_secret_basic, as the discovery document here does,
            // checks the secret of a confidential client.
            var basic = c.Request.Headers.Authorization.ToString();
            if (string.IsNullOrEmpty(clientId) && basic.StartsWith("Basic "))
                clientId = Uri.UnescapeDataString(Encoding.UTF8.GetString(Convert.FromBase64String(basic[6..])).Split(':')[0]);

            Grant grant;
            switch ((string)form["grant_type"])
            {
                case "authorization_code":
                    if (!_codes.TryRemove(form["code"].ToString(), out grant) || DateTime.UtcNow - grant.Created > CodeLifetime)
                        return TokenError("invalid_grant", "unknown or expired code");
                    if (grant.Request.ClientId != clientId || grant.Request.RedirectUri != form["redirect_uri"])
                        return TokenError("invalid_grant", "client_id or redirect_uri differ from the authorize request");
                    if (!PkceMatches(grant.Request, form["code_verifier"]))
                        return TokenError("invalid_grant", "code_verifier does not match code_challenge");
                    return Issue(grant, withIdToken: $" {grant.Request.Scope} ".Contains(" openid "));
                case "refresh_token":
                    if (!_refreshTokens.TryRemove(form["refresh_token"].ToString(), out grant) || _tokens.IsEnded(grant.Sid))
                        return TokenError("invalid_grant", "unknown, used or revoked refresh token");
                    if (grant.Request.ClientId != clientId)
                        return TokenError("invalid_grant", "refresh token was issued to another client");
                    return Issue(grant, withIdToken: false);
                default:
                    return TokenError("unsupported_grant_type", null);
            }
        }

        private async Task<IResult> EndSession(HttpContext c)
        {
            var q = c.Request.Query;
            var sid = string.IsNullOrEmpty(q["id_token_hint"]) ? null : await _tokens.SessionOf(q["id_token_hint"]);
            if (sid != null)
            {
                _tokens.EndSession(sid);
                foreach (var rt in _refreshTokens.Where(x => x.Value.Sid == sid).Select(x => x.Key).ToList())
                    _refreshTokens.TryRemove(rt, out _);
            }
            return Uri.TryCreate(q["post_logout_redirect_uri"], UriKind.Absolute, out _)
                ? Results.Redirect(WithQuery(q["post_logout_redirect_uri"], null, q["state"]))
                : Page("Signed out", "<p>You are signed out.</p>", 200);
        }

        private string IssueCode(AuthRequest request, Person person)
        {
            var code = NewId();
            _codes[code] = new Grant(request, person, NewId(), DateTime.UtcNow);
            return WithQuery(request.RedirectUri, "code=" + code, request.State);
        }

        private IResult Issue(Grant grant, bool withIdToken)
        {
            var r = grant.Request;
            var profile = Profile(grant.Person);
            var access = new Dictionary<string, object>(profile) { ["sid"] = grant.Sid, ["client_id"] = r.ClientId, ["scope"] = r.Scope ?? "" };
            var accessToken = _tokens.Create(r.Authority, Tokens.ApiAudience, access, _tokens.AccessTokenLifetime);
            var refreshToken = NewId();
            _refreshTokens[refreshToken] = grant with { Created = DateTime.UtcNow };
            var response = new Dictionary<string, object>
            {
                ["access_token"] = accessToken, ["token_type"] = "Bearer", ["expires_in"] = (int)_tokens.AccessTokenLifetime.TotalSeconds,
                ["refresh_token"] = refreshToken, ["scope"] = r.Scope ?? ""
            };
            if (withIdToken)
            {
                var id = new Dictionary<string, object>(profile) { ["sid"] = grant.Sid, ["at_hash"] = Tokens.HalfHash(accessToken), ["auth_time"] = new DateTimeOffset(grant.Created).ToUnixTimeSeconds() };
                if (!string.IsNullOrEmpty(r.Nonce)) id["nonce"] = r.Nonce;
                response["id_token"] = _tokens.Create(r.Authority, r.ClientId, id, TimeSpan.FromMinutes(10));
            }
            return Results.Json(response);
        }

        public static Dictionary<string, object> Profile(Person p)
        {
            var claims = new Dictionary<string, object>
            {
                ["sub"] = p.Subject, ["preferred_username"] = p.Username, ["name"] = $"{p.GivenName} {p.FamilyName}".Trim(),
                ["given_name"] = p.GivenName ?? "", ["family_name"] = p.FamilyName ?? "", ["tenant"] = p.Tenant ?? ""
            };
            if (p is EmailUser u) claims["email"] = u.Email;
            return claims;
        }

        private static bool PkceMatches(AuthRequest r, string verifier) =>
            !string.IsNullOrEmpty(verifier) && r.Challenge == (r.ChallengeMethod == "S256" ? Base64UrlEncoder.Encode(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))) : verifier);

        private static IResult TokenError(string error, string description) =>
            Results.Json(new Dictionary<string, string> { ["error"] = error, ["error_description"] = description ?? error }, statusCode: 400);

        private static string WithQuery(string uri, string query, string state)
        {
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(query)) parts.Add(query);
            if (!string.IsNullOrEmpty(state)) parts.Add("state=" + Uri.EscapeDataString(state));
            return parts.Count == 0 ? uri : uri + (uri.Contains('?') ? "&" : "?") + string.Join("&", parts);
        }

        private static string NewId() => Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(24));

        private static IResult Page(string title, string body, int status) => Results.Content(
            $"<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(title)}</title></head>\n<body>\n<h1>{WebUtility.HtmlEncode(title)}</h1>\n{body}\n</body></html>",
            "text/html; charset=utf-8", Encoding.UTF8, status);
    }
}
