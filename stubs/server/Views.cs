// Stand-in for the service's backend: the JSON shapes it answers with, named as the client's
// contracts (Wellevia.Platform.Contracts, Wellevia.Shared) name their fields; built from the store.
using System.Text.Json.Nodes;

namespace Wellevia.Server;

public partial class Store
{
	public object Asset(string url) => url == null ? null : new
	{
		id = url.Split('/').Last(), url, assetType = "Image",
		contentType = Assets.TryGetValue(url.Split('/').Last(), out var a) ? a.Type : "image/png",
		contentLength = (long)(a.Data?.Length ?? 0),
	};

	public object ArtistLink(string id) => Artist(id) is { } a ? new { id = a.Id, name = a.Name } : null;
	public object PublisherLink(string id) => Publisher(id) is { } p ? new { id = p.Id, name = p.Name } : null;
	public List<string> Icons(IEnumerable<string> uics) => uics.Select(u => InstrumentOf(u)?.Icon).Where(i => i != null).Distinct().ToList();
	public bool InLibrary(User u, Link l) => u != null && u.Saved.Any(s => s.Link.Same(l));

	public Dictionary<string, object> MusicItem(Edition e, Link link = null, Part part = null) => new()
	{
		["id"] = part?.Id ?? e.Id,
		["cover"] = Asset(part?.Cover ?? e.Cover),
		["link"] = link ?? new Link(LinkType.Edition, e.Id, e.WorktitleId),
		["title"] = e.Title,
		["subTitle"] = part == null ? e.SubTitle : $"{e.SubTitle} – {part.Title}".Trim(' ', '–'),
		["edition"] = e.Version,
		["artist"] = ArtistLink(e.ArtistId),
		["publisher"] = PublisherLink(e.PublisherId),
		["genre"] = e.Genre,
		["opus"] = e.Opus,
		["instrumentation"] = part?.Title ?? e.Instrumentation,
		["instrumentationIcons"] = Icons((part == null ? e.Parts : new List<Part> { part }).SelectMany(p => p.Uic)),
		["hasMultiInstruments"] = e.Parts.Count > 1,
		["score"] = 0.0,
		["isIpRestricted"] = e.IpRestricted,
	};

	public Dictionary<string, object> EditionModel(Edition e)
	{
		var m = MusicItem(e);
		m["artistName"] = Artist(e.ArtistId)?.Name;
		m["publisherCatalogId"] = e.CatalogId;
		m["coverImage"] = Asset(e.Cover);
		m["performancePermissionRequired"] = false;
		m["description"] = e.Description;
		m["copyright"] = e.Copyright;
		m["isPrintable"] = e.Printable;
		m["publicationTypes"] = e.PublicationTypes;
		return m;
	}

	public object InstrumentModel(Part p, User u) => new
	{
		id = p.Id, instrumentRef = p.Id, instrumentVersionRef = p.VersionId, title = p.Title,
		sortOrder = p.Edition.Parts.IndexOf(p).ToString("D3"), icons = Icons(p.Uic), coverImage = Asset(p.Cover ?? p.Edition.Cover), uic = p.Uic,
		movements = p.Movements.Select((m, i) => new { order = i + 1, title = m.Title, startInstrumentPageRef = p.PageId(m.Page) }),
		pageCount = p.Pages.Count, isPreselected = p.Preselected,
		isPrintable = p.Edition.Printable && p.PrintPrice != null, isPageLevelPrintingAllowed = p.Edition.Printable && p.PrintPrice != null,
		canDownload = !p.Edition.IpRestricted, isSubscribed = u != null && HasValidReceipt(u),
		annotationLayers = u == null ? new List<object>() : SyncData("instrumentannotation", u.Id)
			.Where(a => (string)a["resource"]?["resourceRef"] == p.Id && (bool?)a["isDeleted"] != true)
			.SelectMany(a => a["layers"]?.AsArray() ?? new JsonArray())
			.Select(l => (object)new { layerId = (string)l["id"], name = (string)l["name"] }).ToList(),
	};

	public object ArtistModel(Artist a, User u) => new
	{
		id = a.Id, name = a.Name, description = a.Description, coverImage = Asset(a.Cover),
		followers = a.Followers + Users.Count(x => InLibrary(x, new Link(LinkType.Artist, a.Id))),
		contentStrips = new[]
		{
			new { contentStripRef = "artist-editions:" + a.Id, title = "Works", stripType = StripType.Regular },
			new { contentStripRef = "artist-playlists:" + a.Id, title = "Playlists", stripType = StripType.Lozenge },
		},
		role = a.Role, totalNumberOfWorks = Editions.Where(e => e.ArtistId == a.Id).Select(e => e.WorktitleId).Distinct().Count(),
		isSaved = InLibrary(u, new Link(LinkType.Artist, a.Id)),
		dateOfBirth = a.DateOfBirth, dateOfBirthParts = a.DateOfBirth == null ? (int?)null : 7,
		dateOfDeath = a.DateOfDeath, dateOfDeathParts = a.DateOfDeath == null ? (int?)null : 7, mclEnabled = false,
	};

	public object PublisherModel(Publisher p) => new
	{
		id = p.Id, name = p.Name, description = p.Description, coverImage = Asset(p.Cover), followers = p.Followers,
		contentStrips = new[]
		{
			new { contentStripRef = "publisher-editions:" + p.Id, title = "Catalogue", stripType = StripType.Regular },
			new { contentStripRef = "publisher-playlists:" + p.Id, title = "Playlists", stripType = StripType.Lozenge },
		},
	};

	public object PlaylistModel(Playlist p) => new
	{
		id = p.Id, cover = Asset(p.Cover), link = new Link(LinkType.Playlist, p.Id, p.OwnerId),
		playlistRef = p.Id, title = p.Title, description = p.Description, ownerType = p.OwnerType, ownerName = OwnerName(p),
		ownerLogo = Asset(p.OwnerType == OwnerType.User ? User(p.OwnerId)?.Cover : null), ownerProfileRef = p.OwnerId,
		pieces = p.Items.Count, linkType = LinkType.Playlist, mode = p.Mode, followers = PlaylistFollowers(p), createdAt = p.CreatedAt,
		artists = p.Items.Select(i => Artist(Resolve(i).Edition?.ArtistId)?.Name).Where(n => n != null).Distinct().ToList(),
		instruments = p.Items.Select(Resolve).SelectMany(r => r.Part != null ? new[] { r.Part.Title } : r.Edition?.Parts.Select(x => x.Title) ?? [])
			.Distinct().ToList(),
	};

	/// <summary>A playlist or library entry as a music item; uploads keep their own titles.</summary>
	public Dictionary<string, object> ItemOf(Link l, User u)
	{
		if (l.LinkType is LinkType.Uploads or LinkType.UploadInPlaylist)
		{
			if (!Uploads.TryGetValue(l.ResourceRef, out var f)) return null;
			return new() { ["id"] = f.Id, ["link"] = l, ["title"] = f.Title, ["subTitle"] = f.Artist, ["instrumentation"] = f.Instrument, ["coverImage"] = null, ["isSaved"] = true };
		}
		var (e, p) = Resolve(l);
		if (e == null) return null;
		var m = MusicItem(e, l, p);
		m["coverImage"] = Asset(e.Cover);
		m["isSaved"] = InLibrary(u, l);
		return m;
	}

	/// <summary>A content strip item for any link type.</summary>
	public object StripItem(Link l, int order = 0)
	{
		switch (l.LinkType)
		{
			case LinkType.Playlist when Playlist(l.ResourceRef) is { } p:
				return new { id = p.Id, cover = Asset(p.Cover), link = new Link(LinkType.Playlist, p.Id, p.OwnerId), header = p.Title, sub = OwnerName(p),
					subTitle = p.Description, followers = PlaylistFollowers(p), ownerName = OwnerName(p), ownerLogo = (object)null, displayOrder = order };
			case LinkType.Artist when Artist(l.ResourceRef) is { } a:
				return new { id = a.Id, cover = Asset(a.Cover), link = l, header = a.Name, sub = a.Role, subTitle = a.Description, followers = a.Followers, displayOrder = order };
			case LinkType.Publisher when Publisher(l.ResourceRef) is { } pu:
				return new { id = pu.Id, cover = Asset(pu.Cover), link = l, header = pu.Name, sub = pu.Description, subTitle = pu.Description, followers = pu.Followers, displayOrder = order };
		}
		var (e, part) = Resolve(l);
		if (e == null) return ItemOf(l, null) is { } up ? new { id = up["id"], link = l, header = up["title"], sub = up["subTitle"], instrumentation = up["instrumentation"], displayOrder = order } : null;
		var uics = (part == null ? e.Parts : new List<Part> { part }).SelectMany(x => x.Uic).Distinct().ToList();
		return new
		{
			id = part?.Id ?? e.Id, cover = Asset(e.Cover), link = l.LinkType == LinkType.Edition && l.ResourceOwnerRef == null ? new Link(LinkType.Edition, e.Id, e.WorktitleId) : l,
			artist = ArtistLink(e.ArtistId), publisher = PublisherLink(e.PublisherId), header = e.Title, sub = Artist(e.ArtistId)?.Name, subTitle = e.SubTitle,
			instrumentation = part?.Title ?? e.Instrumentation, instrumentationIcons = Icons(uics), uic = uics.Select(ulong.Parse).ToList(),
			genre = e.Genre, opus = e.Opus, hasMultiInstruments = e.Parts.Count > 1, followers = 0, isIpRestricted = e.IpRestricted,
			ownerName = Publisher(e.PublisherId)?.Name, ownerLogo = (object)null, difficultyLevel = e.Level, displayOrder = order,
		};
	}

	public object UserProfile(User u) => new
	{
		id = u.Id, name = u.Name, profileType = u.ProfileType, createdAt = u.CreatedAt, firstName = u.FirstName, lastName = u.LastName,
		description = u.Description, following = u.Followed.Count + u.Saved.Count(s => s.Link.LinkType == LinkType.Artist),
		followers = Playlists.Where(p => p.OwnerType == OwnerType.User && p.OwnerId == u.Id).Sum(PlaylistFollowers), groups = 0,
		cover = Asset(u.Cover), instruments = u.Instruments, screenshotInfo = u.Screenshots,
		isSubscriptionRequired = !HasValidReceipt(u), isScreenCaptureAllowed = false, referralCode = u.ReferralCode, countryCode = u.CountryCode,
	};

	public object Upload(Upload f) => new
	{
		id = f.Id, userFileId = f.UserFileId, ownerName = User(Uploads.GetValueOrDefault(f.UserFileId)?.OwnerId ?? f.OwnerId)?.Name,
		ownerUserRef = Uploads.GetValueOrDefault(f.UserFileId)?.OwnerId ?? f.OwnerId, isReceived = f.IsReceived, coverImage = (object)null,
		title = f.Title, artist = f.Artist, instrument = f.Instrument, totalPages = Uploads.GetValueOrDefault(f.UserFileId)?.Pages ?? f.Pages,
		createdAt = f.CreatedAt, processingStatus = Uploads.GetValueOrDefault(f.UserFileId)?.Data == null ? 0 : 1,
	};
}
