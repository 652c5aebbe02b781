// Stand-in for the service's identity server (a sign-in service, so a plain stand-in): the OAuth2
// token endpoint accepts the seeded (or signed-up) users' passwords and refuses the rest, issuing
// opaque bearer tokens; plus the identity API (sign-up, reset, magic link, phone verification).
// Mails and text messages can't be sent here: their links and codes are written to the log.
using System.Security.Cryptography;

namespace Wellevia.Server;

public static class IdentityEndpoints
{
	record Register(string FirstName, string LastName, string Email, string Password, string RequestToken);
	record Phone(string PhoneNumber, string Code, string CountryCode);

	public static void Map(IEndpointRouteBuilder g, Store s)
	{
		g.MapPost("/connect/token", async (HttpContext c) =>
		{
			if (!c.Request.HasFormContentType) return OAuthError("invalid_request", "The token request must be a form post.");
			var f = await c.Request.ReadFormAsync();
			User u;
			switch (f["grant_type"].ToString())
			{
				case "password":
					u = s.UserByEmail(f["username"]);
					if (u == null || u.Password == null || u.Password != f["password"]) return OAuthError("invalid_grant", "The user name or password is incorrect.");
					break;
				case "refresh_token":
					u = s.RefreshTokens.Remove(f["refresh_token"].ToString(), out var id) ? s.User(id) : null;
					if (u == null) return OAuthError("invalid_grant", "The refresh token is not valid.");
					break;
				case "magic_link" or "auth_token":
					u = s.OneTimeTokens.Remove(f["token"].ToString(), out var oid) ? s.User(oid) : null;
					if (u == null) return OAuthError("invalid_grant", "The token is not valid or was used already.");
					break;
				case "external":
					// A provider's sign-in: its token (from the provider's sign-in below) names the user.
					u = s.ProviderTokens.Remove(f["token"].ToString(), out var p) && string.Equals(p.Provider, f["provider"], StringComparison.OrdinalIgnoreCase) ? s.User(p.UserId) : null;
					if (u == null) return OAuthError("invalid_grant", "The provider's token is not valid or was used already.");
					break;
				default:
					return OAuthError("unsupported_grant_type", "Supported grants: password, refresh_token, magic_link, auth_token, external.");
			}
			var access = Token();
			var refresh = Token();
			s.Tokens[access] = new Session { UserId = u.Id, Refresh = refresh, Expires = DateTime.UtcNow.AddSeconds(s.Settings.TokenLifetimeSeconds) };
			s.RefreshTokens[refresh] = u.Id;
			return Results.Json(new { access_token = access, token_type = "Bearer", expires_in = s.Settings.TokenLifetimeSeconds, refresh_token = refresh, scope = f["scope"].ToString() });
		});

		// Stand-in for a provider's own sign-in (Apple, Google: sign-in services that can't be had here):
		// the account signed in at the provider on this machine is the first seeded user with an
		// account there; the provider answers with a one-time token for it, which the token endpoint
		// takes as the "external" grant. No such account: 404.
		g.MapPost("/connect/external/{provider}", (string provider) =>
		{
			var u = s.Users.FirstOrDefault(x => x.Providers.Contains(provider, StringComparer.OrdinalIgnoreCase));
			if (u == null) return Results.NotFound();
			var t = Token();
			s.ProviderTokens[t] = (provider, u.Id);
			return Results.Json(new { token = t });
		});

		g.MapPost("/connect/revocation", async (HttpContext c) =>
		{
			var token = c.Request.HasFormContentType ? (await c.Request.ReadFormAsync())["token"].ToString() : "";
			if (s.Tokens.Remove(token, out var t)) s.RefreshTokens.Remove(t.Refresh);
			s.RefreshTokens.Remove(token);
			return Results.Ok();
		});

		g.MapMethods("/connect/userinfo", ["GET", "POST"], (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			return Results.Json(new
			{
				sub = u.Id, email = u.Email, name = u.Name, given_name = u.FirstName, family_name = u.LastName, phone_number = u.PhoneNumber,
				phone_verified = u.PhoneVerified ? "true" : "false", wellevia_auto_profile = u.AutoProfile ? "true" : "false", role = "User",
			});
		});

		g.MapGet("/identityApi/UserManagement/mobileUsers/{email}/availability", (string email) => s.UserByEmail(email) == null);

		g.MapPost("/api/identity/signupUser", async (HttpContext c) =>
		{
			var r = await Api.Body<Register>(c);
			if (string.IsNullOrWhiteSpace(r?.Email) || string.IsNullOrEmpty(r.Password) || s.UserByEmail(r.Email) != null) return false;
			s.Users.Add(new User
			{
				// Numeric ids: the client names its per-user score database after the user id.
				Id = (s.Users.Select(x => int.TryParse(x.Id, out var n) ? n : 0).DefaultIfEmpty(1000).Max() + 1).ToString(), Email = r.Email.Trim(), Password = r.Password, FirstName = r.FirstName, LastName = r.LastName,
				CreatedAt = DateTime.UtcNow, HasProfile = false, ReferralCode = Store.NewId("REF").ToUpperInvariant(),
			});
			return true;
		});

		g.MapPost("/api/identity/resetPassword", (string email) =>
		{
			var u = s.UserByEmail(email);
			// An address that no account has: 404 with the error model the app reads.
			if (u == null) return Results.Json(new { errorMessage = "No account has this e-mail address.", errorCode = 404 }, statusCode: 404);
			Api.Log.LogInformation("Password reset link for {Email}: /reset-password?token={Token}", u.Email, OneTime(s, u));
			return Results.Json(true);
		});

		g.MapPost("/identityApi/email/magic-link", async (HttpContext c) =>
		{
			var f = await c.Request.ReadFormAsync();
			var u = s.UserByEmail(f["email"]);
			if (u == null) return false;
			// The return URL ends with the query name the app reads the token from.
			Api.Log.LogInformation("Magic link for {Email}: {ReturnUrl}{Token}", u.Email, f["returnUrl"].ToString(), OneTime(s, u));
			return true;
		});

		g.MapGet("/api/identity/authToken", (HttpContext c) => Results.Text(OneTime(s, Api.Auth(c, s))));

		g.MapPost("/api/identity/checkPhoneNumberUsed", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var p = await Api.Body<Phone>(c);
			return new { phoneNumberUsed = PhoneUsed(s, u, p?.PhoneNumber), errorCode = (int?)null, errorText = (string)null };
		});

		g.MapPost("/api/identity/phoneNumber/sendCode", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var p = await Api.Body<Phone>(c);
			if (string.IsNullOrWhiteSpace(p?.PhoneNumber)) return new { isValid = false, errorCode = (int?)1, errorText = "A phone number is required." };
			if (PhoneUsed(s, u, p.PhoneNumber)) return new { isValid = false, errorCode = (int?)2, errorText = "The phone number is used by another account." };
			u.PendingPhone = (p.PhoneNumber, RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6"));
			Api.Log.LogInformation("Verification code for {Phone}: {Code}", p.PhoneNumber, u.PendingPhone.Code);
			return new { isValid = true, errorCode = (int?)null, errorText = (string)null };
		});

		g.MapPost("/api/identity/phoneNumber", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var p = await Api.Body<Phone>(c);
			if (PhoneUsed(s, u, p?.PhoneNumber)) return new { phoneNumberUsed = true, errorCode = (int?)2, errorText = "The phone number is used by another account." };
			if (p == null || u.PendingPhone.Code == null || u.PendingPhone.Phone != p.PhoneNumber || u.PendingPhone.Code != p.Code)
				return new { phoneNumberUsed = false, errorCode = (int?)3, errorText = "The code is not valid." };
			(u.PhoneNumber, u.PhoneVerified, u.PendingPhone) = (p.PhoneNumber, true, default);
			return new { phoneNumberUsed = false, errorCode = (int?)null, errorText = (string)null };
		});

		g.MapPost("/api/identity/updateAutoRegistered", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var r = await Api.Body<Register>(c) ?? throw new HttpError(400, "A registration is required.");
			if (s.UserByEmail(r.Email) is { } other && other != u) throw new HttpError(409, "The e-mail address is used by another account.");
			(u.Email, u.Password, u.FirstName, u.LastName, u.AutoProfile) = (r.Email ?? u.Email, r.Password ?? u.Password, r.FirstName ?? u.FirstName, r.LastName ?? u.LastName, false);
			return Results.Text(u.Id);
		});
	}

	static string Token() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();

	static string OneTime(Store s, User u)
	{
		var t = Token();
		s.OneTimeTokens[t] = u.Id;
		return t;
	}

	static bool PhoneUsed(Store s, User u, string phone) => !string.IsNullOrEmpty(phone) && s.Users.Any(x => x != u && x.PhoneNumber == phone);

	static IResult OAuthError(string error, string description) => Results.Json(new { error, error_description = description }, statusCode: 400);
}
