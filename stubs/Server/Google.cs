// Stand-in for Google's sign-in (accounts.google.com authorize, www.googleapis.com token): consents at once for the account the browser asks for (login_hint), else the first seeded one.
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace ElroTra.Stubs.Server
{
    public static class Google
    {
        static readonly JsonSerializerOptions NoNulls = new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

        public static void Map(WebApplication app, Store s)
        {
            // Google can show account and consent pages and accepts only a registered client and
            // redirect URI; here any client_id and redirect_uri pass and the browser is sent back
            // at once.
            app.MapGet("/o/oauth2/auth", (string client_id, string redirect_uri, string scope, string response_type, string state, string login_hint) =>
            {
                if (string.IsNullOrEmpty(redirect_uri) || response_type != "code")
                    return Results.BadRequest("invalid_request");
                lock (s)
                {
                    var account = s.Accounts.FirstOrDefault(a => a.Email == login_hint) ?? s.Accounts.FirstOrDefault();
                    if (account == null)
                        return Results.BadRequest("no account");
                    var code = s.NewToken("code", new Store.Grant("code", account.Email, scope ?? "", client_id, redirect_uri, DateTime.UtcNow.AddMinutes(10)));
                    var query = "code=" + Uri.EscapeDataString(code) + (state == null ? "" : "&state=" + Uri.EscapeDataString(state));
                    return Results.Redirect(redirect_uri + (redirect_uri.Contains('?') ? "&" : "?") + query);
                }
            }).RequireHost("accounts.google.com");

            app.MapPost("/oauth2/v4/token", async (HttpRequest r) =>
            {
                if (!r.HasFormContentType)
                    return Results.BadRequest(new { error = "invalid_request" });
                var f = await r.ReadFormAsync();
                lock (s)
                {
                    string refresh = null;
                    Store.Grant g;
                    if (f["grant_type"] == "authorization_code")
                    {
                        g = s.FindGrant("code", f["code"]);
                        // A code is good once, for the client and redirect it was issued to.
                        if (g != null)
                            s.Grants.Remove(f["code"]);
                        if (g == null || (f.ContainsKey("redirect_uri") && f["redirect_uri"] != g.RedirectUri) || (f.ContainsKey("client_id") && f["client_id"] != g.ClientId))
                            return Results.BadRequest(new { error = "invalid_grant" });
                        // Every code exchange here yields a refresh token; Google sends one only
                        // when offline access was asked for.
                        refresh = s.NewToken("refresh", g with { Expires = DateTime.MaxValue });
                    }
                    else if (f["grant_type"] == "refresh_token")
                    {
                        g = s.FindGrant("refresh", f["refresh_token"]);
                        if (g == null)
                            return Results.BadRequest(new { error = "invalid_grant" });
                    }
                    else
                        return Results.BadRequest(new { error = "unsupported_grant_type" });
                    var access = s.NewToken("access", g with { Expires = DateTime.UtcNow.AddHours(1) });
                    return Results.Json(new { access_token = access, expires_in = 3600, refresh_token = refresh, scope = g.Scope, token_type = "Bearer" }, NoNulls);
                }
            }).RequireHost("www.googleapis.com");
        }
    }
}
