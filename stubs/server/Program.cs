// Stand-in for the service's backend (platform API, identity server, CMS, print API, multilogin
// hub): a small ASP.NET Core app over an in-memory store seeded from seed.json. It listens where
// --urls (or the ASPNETCORE_URLS / Kestrel configuration) says, e.g.
//   dotnet run --project stubs/server -- --urls http://127.0.0.1:5080
// and every base URL of the app (ApiUrl, IdentityServerUrl, PrintUrl, OneSignalUrl) may point at it.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.SignalR;
using Wellevia.Server;

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(o => Json.Configure(o.SerializerOptions));
builder.Services.AddSignalR().AddJsonProtocol(o => Json.Configure(o.PayloadSerializerOptions));
var store = Store.Load(builder.Configuration["Seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
builder.Services.AddSingleton(store);
var app = builder.Build();
Api.Hub = app.Services.GetRequiredService<IHubContext<MultiloginHub>>();
Api.Log = app.Logger;

app.Use(async (c, next) =>
{
	try { await next(); }
	catch (Exception e) when (e is HttpError or JsonException or InvalidOperationException or FormatException or ArgumentException)
	{
		var status = e is HttpError h ? h.Status : 400;
		c.Response.StatusCode = status;
		await c.Response.WriteAsJsonAsync(new { errorCode = (e as HttpError)?.Code ?? 1, errorMessage = e.Message, errorText = e.Message, statusCode = status }, Json.Options);
	}
});
// Requests are handled one at a time, so the store needs no locks.
var api = app.MapGroup("").AddEndpointFilter(async (ctx, next) =>
{
	await Api.Gate.WaitAsync();
	try { return await next(ctx); }
	finally { Api.Gate.Release(); }
});
IdentityEndpoints.Map(api, store);
CatalogEndpoints.Map(api, store);
LibraryEndpoints.Map(api, store);
ScoreEndpoints.Map(api, store);
app.MapHub<MultiloginHub>("/multiloginhub");
app.Run();

namespace Wellevia.Server
{
	public class HttpError(int status, string message, int code = 1) : Exception(message)
	{
		public int Status => status;
		public int Code => code;
	}

	/// <summary>Connections of the multilogin hub (signed-in users only); a score session names its connection id.</summary>
	public class MultiloginHub(Store s) : Hub
	{
		public override async Task OnConnectedAsync()
		{
			await Api.Gate.WaitAsync();
			try { if (Api.TryAuth(Context.GetHttpContext(), s) == null) Context.Abort(); }
			finally { Api.Gate.Release(); }
		}
	}

	public static class Json
	{
		public static readonly JsonSerializerOptions Options = Configure(new JsonSerializerOptions(JsonSerializerDefaults.Web));

		/// <summary>Web defaults (camelCase out, any case in) with fields, links and enums as numbers out, names or numbers in.</summary>
		public static JsonSerializerOptions Configure(JsonSerializerOptions o)
		{
			o.IncludeFields = true;
			o.Converters.Add(new EnumConverter());
			o.Converters.Add(new LinkConverter());
			return o;
		}

		class EnumConverter : JsonConverterFactory
		{
			public override bool CanConvert(Type t) => t.IsEnum;
			public override JsonConverter CreateConverter(Type t, JsonSerializerOptions o) => (JsonConverter)Activator.CreateInstance(typeof(Of<>).MakeGenericType(t));
			class Of<T> : JsonConverter<T> where T : struct, Enum
			{
				public override T Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o) =>
					r.TokenType == JsonTokenType.String ? Enum.Parse<T>(r.GetString(), true) : (T)Enum.ToObject(typeof(T), r.GetInt64());
				public override void Write(Utf8JsonWriter w, T v, JsonSerializerOptions o) => w.WriteNumberValue(Convert.ToInt64(v));
			}
		}

		class LinkConverter : JsonConverter<Link>
		{
			public override Link Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o)
			{
				if (r.TokenType == JsonTokenType.String) return Link.Parse(r.GetString());
				var n = JsonNode.Parse(ref r) as JsonObject;
				if (n == null) return null;
				JsonNode P(string name) => n.FirstOrDefault(kv => kv.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Value;
				var type = P("linkType");
				return new Link(type?.GetValueKind() == JsonValueKind.String ? Enum.Parse<LinkType>((string)type, true) : (LinkType)(int)(type ?? 0),
					(string)P("resourceRef"), (string)P("resourceOwnerRef"));
			}
			public override void Write(Utf8JsonWriter w, Link l, JsonSerializerOptions o)
			{
				w.WriteStartObject();
				w.WriteNumber("linkType", (int)l.LinkType);
				w.WriteString("resourceRef", l.ResourceRef);
				w.WriteString("resourceOwnerRef", l.ResourceOwnerRef);
				w.WriteEndObject();
			}
		}
	}

	/// <summary>Helpers the endpoint groups share: bodies, the bearer check, paging.</summary>
	public static class Api
	{
		public static IHubContext<MultiloginHub> Hub;
		public static ILogger Log;
		public static readonly SemaphoreSlim Gate = new(1);

		public static async Task<T> Body<T>(HttpContext c)
		{
			var bytes = await Bytes(c);
			return bytes.Length == 0 ? default : JsonSerializer.Deserialize<T>(bytes, Json.Options);
		}

		public static async Task<byte[]> Bytes(HttpContext c)
		{
			using var ms = new MemoryStream();
			await c.Request.Body.CopyToAsync(ms);
			return ms.ToArray();
		}

		/// <summary>A byte[] body: raw, or a JSON base64 string when the client serialized it.</summary>
		public static async Task<byte[]> Binary(HttpContext c)
		{
			var bytes = await Bytes(c);
			return c.Request.ContentType?.Contains("json") == true ? JsonSerializer.Deserialize<byte[]>(bytes, Json.Options) : bytes;
		}

		public static User TryAuth(HttpContext c, Store s)
		{
			var h = c.Request.Headers.Authorization.ToString();
			var token = h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? h[7..].Trim() : c.Request.Query["access_token"].ToString();
			return s.Tokens.TryGetValue(token, out var t) && t.Expires > DateTime.UtcNow ? s.User(t.UserId) : null;
		}

		public static User Auth(HttpContext c, Store s) => TryAuth(c, s) ?? throw new HttpError(401, "A valid bearer token is required.");

		/// <summary>The signed-in user, who must be the user the route names.</summary>
		public static User Self(HttpContext c, Store s, string id)
		{
			var u = Auth(c, s);
			return u.Id == id ? u : throw new HttpError(s.User(id) == null ? 404 : 403, "Only the signed-in user's own data can be read here.");
		}

		public static T Found<T>(T value, string what) => value ?? throw new HttpError(404, what + " was not found.", 2);

		public static PageView QueryPage(HttpContext c)
		{
			var q = c.Request.Query;
			return new PageView
			{
				PageSize = int.TryParse(q["PageSize"], out var n) ? n : 0, Filter = q["Filter"], SortField = q["SortField"], ContinuationToken = q["ContinuationToken"],
				FilterFields = q["FilterFields"].Where(f => f != null).ToList(), SortOrder = Enum.TryParse<SortDir>(q["SortOrder"], true, out var d) ? d : SortDir.Asc,
			};
		}

		/// <summary>One page of items; the continuation token is the offset of the next page.</summary>
		public static (List<JsonNode> Items, string Next, int Total) Slice(IEnumerable<object> items, string token, int pageSize, int defaultSize = 20)
		{
			var all = items.Where(i => i != null).Select(i => JsonSerializer.SerializeToNode(i, Json.Options)).ToList();
			var from = int.TryParse(token, out var t) ? t : 0;
			var size = pageSize > 0 ? pageSize : defaultSize;
			return (all.Skip(from).Take(size).ToList(), from + size < all.Count ? (from + size).ToString() : null, all.Count);
		}

		/// <summary>PagedResultModel of the items, filtered and sorted as the PageViewModel asks.</summary>
		public static object Page(IEnumerable<object> items, PageView pv, int defaultSize = 20)
		{
			var nodes = items.Where(i => i != null).Select(i => JsonSerializer.SerializeToNode(i, Json.Options)).ToList();
			if (!string.IsNullOrWhiteSpace(pv?.Filter))
				nodes = nodes.Where(n => (pv.FilterFields?.Count > 0 ? pv.FilterFields.Select(f => Prop(n, f)) : new[] { n })
					.Any(v => Texts(v).Any(t => t.Contains(pv.Filter, StringComparison.OrdinalIgnoreCase)))).ToList();
			if (!string.IsNullOrEmpty(pv?.SortField))
			{
				var cmp = Comparer<JsonNode>.Create((a, b) => double.TryParse(a?.ToString(), out var x) && double.TryParse(b?.ToString(), out var y)
					? x.CompareTo(y) : string.Compare(a?.ToString(), b?.ToString(), StringComparison.OrdinalIgnoreCase));
				nodes = (pv.SortOrder == SortDir.Desc ? nodes.OrderByDescending(n => Prop(n, pv.SortField), cmp) : nodes.OrderBy(n => Prop(n, pv.SortField), cmp)).ToList();
			}
			var (page, next, total) = Slice(nodes, pv?.ContinuationToken, pv?.PageSize ?? 0, defaultSize);
			return new { items = page, continuationToken = next, totalNumberOfItems = (long)total };
		}

		/// <summary>GenericSearchResult of the items.</summary>
		public static object SearchPage(IEnumerable<object> items, string token, int size = 20)
		{
			var (page, next, total) = Slice(items, token, size);
			return new { items = page, continuationToken = next, totalItems = (long?)total };
		}

		static JsonNode Prop(JsonNode n, string path)
		{
			foreach (var part in path.Split('.'))
				n = n is JsonObject o ? o.FirstOrDefault(kv => kv.Key.Equals(part, StringComparison.OrdinalIgnoreCase)).Value : null;
			return n;
		}

		static IEnumerable<string> Texts(JsonNode n) => n switch
		{
			JsonObject o => o.SelectMany(kv => Texts(kv.Value)),
			JsonArray a => a.SelectMany(Texts),
			JsonValue v when v.GetValueKind() == JsonValueKind.String => new[] { (string)v },
			_ => [],
		};
	}
}
