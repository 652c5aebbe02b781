// Stand-in for the service's backend: the in-memory store, loaded from seed.json (catalogue, users,
// playlists, strips, CMS documents) and changed by the endpoints; nothing is written back to disk.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Wellevia.Server;

public enum LinkType { WorkTitle, Instrument, Playlist, Edition, SharedMusic = 10, Annotation, Artist, Publisher, Uploads, Search, LocalUploads, Preview, UploadInPlaylist, Print, User = 50, Subscription = 60, Refer = 70, Unknown = 1000 }
public enum OwnerType { Publisher, Artist, User, Group }
public enum PlaylistMode { Private, Public }
public enum StripType { Regular, Lozenge }
public enum Area { Other, Main, Artist, Publisher }
public enum PlayLevel { Easy, EasyMedium, Medium, MediumHard, Hard }
public enum SortDir { Asc, Desc }

/// <summary>A link to a resource; in seed.json written "type/ref[/ownerRef]".</summary>
public record Link(LinkType LinkType, string ResourceRef, string ResourceOwnerRef = null)
{
	public static Link Parse(string s)
	{
		var p = s.Split('/');
		return new(Enum.Parse<LinkType>(p[0], true), p[1], p.Length > 2 ? p[2] : null);
	}
	public bool Same(Link o) => o != null && o.LinkType == LinkType && o.ResourceRef == ResourceRef;
}

public class Settings { public string Region; public int TokenLifetimeSeconds = 3600, FreePartsQuota, MaxScoreSessions = 1, ScreenshotLimit; }
public class Instrument { public string Uic, Name, Icon; }
public class Artist { public string Id, Name, Role, Description, Cover; public DateTime? DateOfBirth, DateOfDeath; public int Followers; }
public class Publisher { public string Id, Name, Description, Cover, ParentId; public int Followers; }
public class Movement { public string Title; public int Page; }
public class Part
{
	public string Id, Title, Cover;
	public List<string> Uic = new(), Pages = new();
	public List<Movement> Movements = new();
	public decimal? PrintPrice;
	public bool Preselected;
	[JsonIgnore] public Edition Edition;
	public string VersionId => Id + "-v1";
	public string PageId(int number) => $"{Id}-p{number}";
}
public class Edition
{
	public string Id, WorktitleId, Title, SubTitle, Version, ArtistId, PublisherId, CatalogId, Opus, Instrumentation, Description, Copyright, Cover;
	public List<string> Genre = new(), Groups = new(), PublicationTypes = new();
	public PlayLevel Level;
	public bool Printable, IpRestricted;
	public DateTime AddedAt;
	public List<Part> Parts = new();
}
public class Playlist
{
	public string Id, Title, Description, OwnerId, Cover;
	public OwnerType OwnerType;
	public PlaylistMode Mode;
	public List<string> Genre = new();
	public DateTime CreatedAt;
	public int Followers;
	public List<Link> Items = new();
}
public class Strip { public string Ref, Title; public StripType StripType; public Area Area = Area.Main; public List<Link> Items = new(); }
public class AppProfile { public List<Link> Carousel = new(); public List<string> Strips = new(); }
public record Saved(Link Link, DateTime AddedAt);
public class User
{
	public string Id, Email, Password, FirstName, LastName, Description, CountryCode, PhoneNumber, Cover, ReferralCode;
	public bool PhoneVerified, AutoProfile, HasProfile = true;
	public int ProfileType = 1;
	public JsonArray Instruments = new();
	public DateTime CreatedAt;
	public List<Link> Library = new();
	public List<string> Followed = new();
	// The sign-in providers (Apple, Google) at which the user has an account.
	public List<string> Providers = new();
	// Kept while the server runs.
	[JsonIgnore] public List<Saved> Saved = new();
	[JsonIgnore] public List<Saved> SharedWithMe = new();
	[JsonIgnore] public HashSet<string> OpenedParts = new();
	[JsonIgnore] public List<JsonObject> Receipts = new();
	[JsonIgnore] public JsonObject Screenshots;
	[JsonIgnore] public (string Phone, string Code) PendingPhone;
	public string Name => $"{FirstName} {LastName}".Trim();
}
public class PreviewToken { public string Id, InstrumentId; public List<int> Pages = new(); }
/// <summary>A token made for one user to open one part.</summary>
public class StreamToken { public string Id, UserId, PartId; public DateTime Expires; }
public class Product { public string Store, Type, ProductId; }
public class Tutorial { public string Id, Area, Title, Description, Url, Platform, AppVersion; public bool Mandatory; public bool Active = true; public int Order; }
public class PresetSymbol { public string Id, Title, Description, Category, SvgPath; public List<string> Tags = new(); public bool Featured; public int Order; public DateTime UpdatedAt; }
public class Shape { public int Id; public string Name, Vector, Svg; }
public class Upload { public string Id, UserFileId, OwnerId, Title, Artist, Instrument, ContentType; public byte[] Data; public bool IsReceived; public DateTime CreatedAt; public int Pages; }
public class Session { public string UserId, Refresh; public DateTime Expires; }
public class ScoreSession { public string UserId, InstrumentId, DeviceId, DeviceName, ConnectionId; public DateTime OpenedAt; }
public class PrintTx { public string Id, UserId, EditionRef, InstrumentRef, InstrumentVersionRef, StripeSessionId; public int Level, Status; public List<int> Pages = new(); public decimal Amount; public DateTime CreatedOn, ModifiedOn; }
public class PrintRequest { public string Id, UserId, InstrumentRef, InstrumentVersionRef, Jwt, TransactionRef; public int Level; public List<int> Pages = new(); public List<string> Layers = new(); public DateTime Expires; }
public class SeatGroup { public string Id, Name; public int Size = 1, RenewSeconds = 15, IdleSeconds = 300, MaxSessionSeconds = 3600; public List<string> Members = new(); [JsonIgnore] public Dictionary<string, Seat> Seats = new(); }
public class Seat
{
	public string Code, SessionId, UserId;
	public DateTime IdleUntil, Until;
	public bool Extended;
	public bool Live => Code != null && IdleUntil > DateTime.UtcNow && Until > DateTime.UtcNow;
}
public record SyncItem(string UserId, JsonObject Data, DateTime ReceivedAt);

public partial class Store
{
	public Settings Settings = new();
	public List<Instrument> Instruments = new();
	// The filter groups (ensembles) a search narrows to, as the editions name them.
	public List<string> Ensembles = new();
	public List<Artist> Artists = new();
	public List<Publisher> Publishers = new();
	public List<Edition> Editions = new();
	public List<Playlist> Playlists = new();
	public List<Strip> Strips = new();
	public AppProfile AppProfile = new();
	public List<User> Users = new();
	public List<PreviewToken> PreviewTokens = new();
	public List<Product> Products = new();
	public List<JsonObject> Plans = new();
	public List<Tutorial> Tutorials = new();
	public List<PresetSymbol> PresetSymbols = new();
	public List<Shape> Shapes = new();
	public List<SeatGroup> SeatGroups = new();
	public JsonObject Cms = new();

	// Runtime state.
	[JsonIgnore] public string PagesDir;
	[JsonIgnore] public Dictionary<string, Session> Tokens = new();
	[JsonIgnore] public Dictionary<string, string> RefreshTokens = new(), OneTimeTokens = new();
	// A provider's token: the provider and the user it names.
	[JsonIgnore] public Dictionary<string, (string Provider, string UserId)> ProviderTokens = new();
	[JsonIgnore] public Dictionary<string, (byte[] Data, string Type)> Assets = new();
	[JsonIgnore] public Dictionary<string, JsonObject> Shares = new(), Players = new(), CheckoutSessions = new(), PrintDemands = new();
	[JsonIgnore] public Dictionary<string, Upload> Uploads = new();
	[JsonIgnore] public Dictionary<string, Dictionary<string, SyncItem>> Sync = new();
	[JsonIgnore] public List<ScoreSession> ScoreSessions = new();
	[JsonIgnore] public Dictionary<string, StreamToken> StreamTokens = new();
	[JsonIgnore] public Dictionary<string, PrintTx> PrintTxs = new();
	[JsonIgnore] public Dictionary<string, PrintRequest> PrintRequests = new();
	[JsonIgnore] public HashSet<string> ImportedDocuments = new();
	// The share links opened on the web: who opened them (the caller's address), which share, when.
	[JsonIgnore] public List<(string Address, string ShareId, DateTime At)> LinkVisits = new();

	public static Store Load(string path)
	{
		var s = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), Json.Options);
		s.PagesDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), "pages");
		foreach (var e in s.Editions) foreach (var p in e.Parts) p.Edition = e;
		var now = DateTime.UtcNow;
		foreach (var u in s.Users)
			u.Saved = u.Library.Select((l, i) => new Saved(l, now.AddMinutes(-i - 1))).ToList();
		foreach (var (p, i) in s.PresetSymbols.Select((p, i) => (p, i))) p.UpdatedAt = now.AddSeconds(-i);
		return s;
	}

	public static string NewId(string prefix) => prefix + "-" + Guid.NewGuid().ToString("N")[..12];

	public Artist Artist(string id) => Artists.FirstOrDefault(a => a.Id == id);
	public Publisher Publisher(string id) => Publishers.FirstOrDefault(p => p.Id == id);
	public Edition Edition(string id) => Editions.FirstOrDefault(e => e.Id == id);
	public Edition Worktitle(string id) => Editions.FirstOrDefault(e => e.WorktitleId == id);
	public Part Part(string id) => Editions.SelectMany(e => e.Parts).FirstOrDefault(p => p.Id == id || p.VersionId == id);
	public Playlist Playlist(string id) => Playlists.FirstOrDefault(p => p.Id == id);
	public User User(string id) => Users.FirstOrDefault(u => u.Id == id);
	public User UserByEmail(string email) => Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
	public Instrument InstrumentOf(string uic) => Instruments.FirstOrDefault(i => i.Uic == uic);

	/// <summary>The edition (and part, for an instrument link) a music link points at.</summary>
	public (Edition Edition, Part Part) Resolve(Link l)
	{
		switch (l?.LinkType)
		{
			case LinkType.Edition: return (Edition(l.ResourceRef), null);
			case LinkType.WorkTitle: return (Worktitle(l.ResourceRef), null);
			case LinkType.Instrument: case LinkType.Preview: case LinkType.Print: case LinkType.Annotation:
				var p = Part(l.ResourceRef);
				return (p?.Edition, p);
			default: return (null, null);
		}
	}

	/// <summary>Whether a link names something that exists (for library and playlist writes).</summary>
	public bool Exists(Link l) => l?.LinkType switch
	{
		LinkType.Artist => Artist(l.ResourceRef) != null,
		LinkType.Publisher => Publisher(l.ResourceRef) != null,
		LinkType.Playlist => Playlist(l.ResourceRef) != null,
		LinkType.Uploads or LinkType.UploadInPlaylist => Uploads.ContainsKey(l.ResourceRef),
		_ => Resolve(l).Edition != null,
	};

	public string OwnerName(Playlist p) => p.OwnerType switch
	{
		OwnerType.Publisher => Publisher(p.OwnerId)?.Name,
		OwnerType.Artist => Artist(p.OwnerId)?.Name,
		_ => User(p.OwnerId)?.Name,
	};

	public int PlaylistFollowers(Playlist p) => p.Followers + Users.Count(u => u.Followed.Contains(p.Id));

	/// <summary>Editions matching free text over title, opus, artist, publisher, instrumentation and parts.</summary>
	public string Haystack(Edition e) => string.Join(' ', new[] { e.Title, e.SubTitle, e.Opus, e.Version, e.Instrumentation, Artist(e.ArtistId)?.Name, Publisher(e.PublisherId)?.Name }
		.Concat(e.Genre).Concat(e.Groups).Concat(e.Parts.Select(p => p.Title)));

	/// <summary>0 when a word of the query is missing, else higher the more words hit the title.</summary>
	public static double Score(string query, string title, string haystack)
	{
		var words = (query ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return 1;
		if (!words.All(w => haystack?.Contains(w, StringComparison.OrdinalIgnoreCase) == true)) return 0;
		return words.Length + 2.0 * words.Count(w => title?.Contains(w, StringComparison.OrdinalIgnoreCase) == true);
	}

	/// <summary>Filter bodies (FilterOptions UICs/Genres, FilterOptionsV2 Filters) applied to an edition.</summary>
	public static bool Matches(Edition e, FilterBody f)
	{
		if (e == null || f == null) return true;
		if (f.UICs?.Length > 0 && !e.Parts.Any(p => p.Uic.Intersect(f.UICs).Any())) return false;
		if (f.Genres?.Length > 0 && !e.Genre.Intersect(f.Genres, StringComparer.OrdinalIgnoreCase).Any()) return false;
		if (f.Filters?.Length > 0 && !f.Filters.Any(x => e.Parts.Any(p => p.Uic.Contains(x.Uic)) && e.Level <= x.DifficultyLevel)) return false;
		return true;
	}

	/// <summary>A free-tier user opens a limited number of distinct parts; a valid receipt lifts the limit.</summary>
	public bool CanOpen(User u, Part p, bool count)
	{
		if (HasValidReceipt(u) || u.OpenedParts.Contains(p.Id)) return true;
		if (u.OpenedParts.Count >= Settings.FreePartsQuota) return false;
		if (count) u.OpenedParts.Add(p.Id);
		return true;
	}

	public bool HasValidReceipt(User u) => u.Receipts.Any(r => (int?)r["state"] == 0 && (DateTime?)r["expiredAt"] > DateTime.UtcNow);

	public Dictionary<string, SyncItem> SyncSet(string kind)
	{
		if (!Sync.TryGetValue(kind, out var set)) Sync[kind] = set = new();
		return set;
	}

	public IEnumerable<JsonObject> SyncData(string kind, string userId) =>
		SyncSet(kind).Values.Where(i => i.UserId == userId).OrderBy(i => i.ReceivedAt).Select(i => i.Data);

	public byte[] PageBytes(string file, out string contentType)
	{
		var path = Directory.GetFiles(PagesDir, file + ".*").FirstOrDefault();
		contentType = path == null ? null : Path.GetExtension(path) == ".png" ? "image/png" : Path.GetExtension(path) == ".jpg" ? "image/jpeg" : "application/octet-stream";
		return path == null ? null : File.ReadAllBytes(path);
	}
}

/// <summary>Body of the strip, library and profile posts: FilterOptions or FilterOptionsV2.</summary>
public class FilterBody { public string[] UICs, Genres; public FilterV2[] Filters; }
public class FilterV2 { public string Uic; public PlayLevel DifficultyLevel; }
public class PageView { public int PageSize; public string Filter, SortField, ContinuationToken; public List<string> FilterFields; public SortDir SortOrder; }
public class Query { public string QueryStr, ContinuationToken, Title, Artist; public int NrItems; public List<string> Groups, Instruments; }
