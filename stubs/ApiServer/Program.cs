// Stand-in for the app's backend server (the routes 004's ApiService calls, see shared/api-endpoints.md):
// an ASP.NET Core minimal API that keeps everything in memory for the life of the process. Content the
// real server takes from outside providers comes from data.json. This file: the host, JSON in and out
// (Newtonsoft, the models' PascalCase names), tokens, accounts and users.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using JalvoTro.Web.Api.Models;
using JalvoTro.Web.Api.Models.Account;
using JalvoTro.Web.Api.Models.Profile;
using JalvoTro.Web.Api.Models.User;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ApiServer;

public class Account {
    public UserModel User;
    public string Password, AppleId, GoogleId, FacebookId, PushToken;
    public DateTime Created = DateTime.UtcNow;
    public List<UserSubscriptionModel> Subscriptions = new();
}

/// <summary>A stored item of a user (trip, waypoint, gear...) as the app sent it, with its server id.</summary>
public class Row {
    public long Id;
    public string Owner;
    public JObject Item;
    public DateTimeOffset Changed;
}

public static partial class Server {
    public static readonly object Gate = new();
    static readonly JsonSerializerSettings Settings = new() { DateParseHandling = DateParseHandling.DateTimeOffset, FloatParseHandling = FloatParseHandling.Decimal };
    static readonly TimeSpan TokenLife = TimeSpan.FromHours(1);
    static long _seq;
    public static JObject Data;
    public static readonly Dictionary<string, Account> Users = new();
    public static readonly Dictionary<string, (string User, DateTimeOffset Expires)> Tokens = new();
    static readonly Dictionary<string, (string User, string Jwt)> RefreshTokens = new();
    public static readonly Dictionary<string, List<Row>> Store = new();

    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args) {
        var app = WebApplication.CreateBuilder(args).Build();
        Data ??= JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
        // The app sends some paths with a doubled slash ("Gear//Get..."); they name the same route.
        app.Use((c, next) => { c.Request.Path = Regex.Replace(c.Request.Path.Value ?? "", "/{2,}", "/"); return next(); });
        app.UseRouting();
        app.Use((c, next) => {
            var p = c.Request.Path.Value.ToLowerInvariant();
            if (p.StartsWith("/api/v3/accounts/login") || p is "/api/v3/accounts/users" or "/api/v3/accounts/refresh" or "/api/v1/accounts/recoverpassword"
                || p.StartsWith("/api/v1/appversion/") || p.StartsWith("/api/v1/shares/public/"))
                return next();
            string token = c.Request.Headers.Authorization;
            lock (Gate)
                if (token != null && Tokens.TryGetValue(token, out var t) && t.Expires > DateTimeOffset.UtcNow && Users.ContainsKey(t.User))
                    c.Items["me"] = t.User;
            if (c.Items.ContainsKey("me")) return next();
            c.Response.StatusCode = 401;
            return Task.CompletedTask;
        });
        MapAccounts(app); MapSync(app); MapSocial(app); MapContent(app);
        return app;
    }

    // ---- helpers ----
    static void On(this IEndpointRouteBuilder app, string verb, string path, Func<HttpContext, JToken, object> handler) =>
        app.MapMethods(path, new[] { verb }, async (HttpContext c) => {
            string text;
            using (var reader = new StreamReader(c.Request.Body)) text = await reader.ReadToEndAsync();
            var body = string.IsNullOrWhiteSpace(text) ? null : JsonConvert.DeserializeObject<JToken>(text, Settings);
            object result;
            lock (Gate) result = handler(c, body);
            return result as IResult ?? Json(result);
        });

    static IResult Json(object o, int status = 200) => Results.Content(JsonConvert.SerializeObject(o), "application/json", null, status);
    static object Fail(int status, string message) => Json(new { Message = message }, status);
    static string Me(HttpContext c) => (string)c.Items["me"];
    static Account MyAccount(HttpContext c) => Users[Me(c)];
    static string Q(HttpContext c, string key) => c.Request.Query[key];
    static string R(HttpContext c, string key) => c.Request.RouteValues[key]?.ToString();
    static int QInt(HttpContext c, string key, int fallback) => int.TryParse(Q(c, key), out var v) ? v : fallback;
    static DateTimeOffset? QDate(HttpContext c, string key) => DateTimeOffset.TryParse(Q(c, key), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;
    static DateTimeOffset Date(JToken t) => t == null || t.Type == JTokenType.Null ? DateTimeOffset.MinValue : t.ToObject<DateTimeOffset>();
    static T As<T>(JToken t) => t == null ? default : t.ToObject<T>();
    /// <summary>
    /// The token is 32 random bytes in Base64, looked up in Tokens; it is not a JSON Web Token, so
    /// it carries no claims or signature for the app to read.
    /// </summary>
    static string NewToken() => Convert.ToBase64String(Guid.NewGuid().ToByteArray().Concat(Guid.NewGuid().ToByteArray()).ToArray());
    static string Url(HttpContext c, string path) => $"{c.Request.Scheme}://{c.Request.Host}{path}";
    static Account Find(string idOrHandle) =>
        idOrHandle != null && Users.TryGetValue(idOrHandle, out var a) ? a : Users.Values.FirstOrDefault(u => string.Equals(u.User.UserHandle, idOrHandle, StringComparison.OrdinalIgnoreCase));
    static Account ByEmail(string email) => Users.Values.FirstOrDefault(u => string.Equals(u.User.Email, email, StringComparison.OrdinalIgnoreCase));

    // ---- accounts ----
    static JObject LoggedIn(Account a) {
        var jwt = NewToken();
        var refresh = NewToken();
        Tokens[jwt] = (a.User.Id, DateTimeOffset.UtcNow + TokenLife);
        RefreshTokens[refresh] = (a.User.Id, jwt);
        var o = JObject.FromObject(a.User);
        o["ActiveJWTToken"] = jwt;
        o["RefreshToken"] = refresh;
        o["CreateDate"] = a.Created;
        o["HasMinimumProfileData"] = new[] { a.User.UserHandle, a.User.FirstName, a.User.LastName }.All(s => !string.IsNullOrWhiteSpace(s));
        o["ActiveSubscriptions"] = JArray.FromObject(a.Subscriptions.Where(s => s.EndDate == null || s.EndDate > DateTimeOffset.UtcNow));
        o["UserRoles"] = new JArray(a.Subscriptions.Any() ? "PaidUser" : "BasicUser");
        return o;
    }

    /// <summary>An outside sign-in: the profile the app posts is trusted; the user is found by the provider's id, then by e-mail, else created.</summary>
    static JObject External(Func<Account, string> key, Action<Account> link, string providerId, string email, string first, string last, string photo) {
        if (string.IsNullOrEmpty(providerId)) return null;
        var a = Users.Values.FirstOrDefault(u => key(u) == providerId) ?? (string.IsNullOrEmpty(email) ? null : ByEmail(email));
        if (a == null) {
            a = new Account { User = new UserModel { Id = Guid.NewGuid().ToString(), Email = email, UserName = email, FirstName = first, LastName = last, ProfilePhoto = photo } };
            Users[a.User.Id] = a;
        }
        link(a);
        return LoggedIn(a);
    }

    static object Or401(JObject login) => login ?? (object)Fail(401, "Unknown external account.");

    static void MapAccounts(WebApplication app) {
        app.On("POST", "/api/v3/accounts/login", (c, b) => {
            var m = As<LoginRequestModelV2>(b);
            var a = m == null ? null : ByEmail(m.Email);
            return a != null && a.Password != null && a.Password == m.Password ? LoggedIn(a) : Json("Invalid credentials provided.", 401);
        });
        app.On("POST", "/api/v3/accounts/users", (c, b) => {
            var m = As<UserModelForCreateV2>(b);
            if (string.IsNullOrWhiteSpace(m?.Email) || string.IsNullOrEmpty(m.Password)) return Fail(400, "E-mail and password are required.");
            if (ByEmail(m.Email) != null) return new { Success = false, RegisterResultEnum = 1, Error = "This e-mail address is already in use." };
            if (!string.IsNullOrWhiteSpace(m.UserHandle) && Find(m.UserHandle) != null) return new { Success = false, RegisterResultEnum = 2, Error = "This handle is already in use." };
            var a = new Account { Password = m.Password, User = new UserModel { Id = Guid.NewGuid().ToString(), Email = m.Email, UserName = m.Email, UserHandle = m.UserHandle, FirstName = m.FirstName, LastName = m.LastName, ZipCode = m.ZipCode } };
            Users[a.User.Id] = a;
            return new { Success = true, UserID = a.User.Id };
        });
        app.On("POST", "/api/v3/accounts/refresh", (c, b) => {
            var m = As<RefreshJwtRequestModel>(b);
            if (m?.ValidRefreshToken == null || !RefreshTokens.TryGetValue(m.ValidRefreshToken, out var r) || r.User != m.UserId || r.Jwt != m.ExpiredJwt || !Users.ContainsKey(r.User))
                return Fail(401, "Invalid refresh token.");
            RefreshTokens.Remove(m.ValidRefreshToken);
            Tokens.Remove(m.ExpiredJwt);
            var o = LoggedIn(Users[r.User]);
            return new RefreshJwtResultModel { Jwt = (string)o["ActiveJWTToken"], RefreshToken = (string)o["RefreshToken"] };
        });
        app.On("POST", "/api/v3/accounts/login/apple", (c, b) => {
            var m = As<SiwaModel>(b);
            return Or401(External(a => a.AppleId, a => a.AppleId = m.UserId, m?.UserId, m?.Email, m?.FirstName, m?.LastName, null));
        });
        app.On("POST", "/api/v3/accounts/login/google", (c, b) => {
            var m = As<GoogleLoginModelV2>(b);
            var p = m?.ProfileObj;
            return Or401(External(a => a.GoogleId, a => a.GoogleId = m.GoogleId, m?.GoogleId, p?.Email, p?.GivenName, p?.FamilyName, p?.ImageUrl));
        });
        app.On("POST", "/api/v3/accounts/login/facebook", (c, b) => {
            var m = As<FacebookLoginModelV2>(b);
            return Or401(External(a => a.FacebookId, a => a.FacebookId = m.UserId, m?.UserId, m?.Email, m?.FirstName, m?.LastName, m?.Picture?.Data?.Url));
        });
        app.On("POST", "/api/v3/accounts/users/linkApple", (c, b) => {
            var m = As<SiwaModel>(b);
            var other = Users.Values.FirstOrDefault(u => u.AppleId == m?.UserId && u.User.Id != Me(c));
            if (other != null && !string.Equals(Q(c, "force"), "true", StringComparison.OrdinalIgnoreCase)) return Fail(409, "This Apple ID is linked to another account.");
            if (other != null) other.AppleId = null;
            MyAccount(c).AppleId = m?.UserId;
            return Results.Ok();
        });
        app.On("POST", "/api/v3/accounts/DeleteAccount", (c, b) => {
            var me = Me(c);
            if ((string)b != me) return Fail(403, "An account can only delete itself.");
            Users.Remove(me);
            foreach (var t in Tokens.Where(t => t.Value.User == me).ToList()) Tokens.Remove(t.Key);
            foreach (var rows in Store.Values) rows.RemoveAll(r => r.Owner == me);
            Forget(me);
            return "Account deleted.";
        });
        // Only checks that an account uses the address; nothing is sent to it.
        app.On("POST", "/api/v1/accounts/RecoverPassword", (c, b) =>
            ByEmail(As<RecoverPasswordModel>(b)?.Email) != null ? Results.Ok() : Fail(404, "No account uses this e-mail address."));
        app.On("PUT", "/api/v1/users/{id}", (c, b) => {
            var m = As<UserModel>(b);
            if (R(c, "id") != Me(c)) return Fail(403, "A user can only change itself.");
            if (!string.IsNullOrWhiteSpace(m.UserHandle) && Find(m.UserHandle) is Account h && h.User.Id != Me(c))
                return Json(new { ErrorCode = "900.400", Message = "Another user is using this handle." }, 400);
            var a = MyAccount(c);
            (a.User.FirstName, a.User.LastName, a.User.UserHandle, a.User.Email, a.User.ProfilePhoto, a.User.BackgroundPhoto) = (m.FirstName, m.LastName, m.UserHandle, m.Email ?? a.User.Email, m.ProfilePhoto, m.BackgroundPhoto);
            if (!string.IsNullOrEmpty(m.Password)) a.Password = m.Password;
            return a.User;
        });
        app.On("POST", "/api/v1/users/UpdateProfile", (c, b) => {
            var m = As<UpdateProfileModel>(b);
            var u = MyAccount(c).User;
            if (!string.IsNullOrWhiteSpace(m.Handle) && Find(m.Handle) is Account h && h.User.Id != u.Id) return Json(new { ErrorCode = "900.400", Message = "Another user is using this handle." }, 400);
            u.FirstName = m.FirstName ?? u.FirstName; u.LastName = m.LastName ?? u.LastName; u.UserHandle = m.Handle ?? u.UserHandle;
            u.ProfilePhoto = m.ProfilePhoto ?? u.ProfilePhoto; u.BackgroundPhoto = m.BackgroundPhoto ?? u.BackgroundPhoto;
            return Results.Ok();
        });
        app.On("POST", "/api/v1/users/RegisterNotificationToken", (c, b) => {
            MyAccount(c).PushToken = As<RegisterNotificationTokenModel>(b)?.Token;
            return Results.Ok();
        });
        // Every receipt or token is refused with 402, because no store is asked to check it, so
        // neither of these routes ever adds a subscription.
        app.On("POST", "/api/v2/subscriptions/apple", (c, b) => Fail(402, "The store has no purchase for this receipt."));
        app.On("POST", "/api/v2/subscriptions/google", (c, b) => Fail(402, "The store has no purchase for this token."));
        app.On("GET", "/api/v2/subscriptions", (c, b) => MyAccount(c).Subscriptions);
    }
}
