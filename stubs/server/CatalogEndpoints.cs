// Stand-in for the service's backend: catalogue reads (application profile and content strips,
// artists, publishers, editions and work titles, search), shares, CMS documents, tutorials,
// preset symbols, app links, the markup (shape) service and the push-notification players.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Wellevia.Server;

public static class CatalogEndpoints
{
	// The web pages of the items a link can name.
	static readonly Dictionary<LinkType, string> WebPages = new()
	{
		[LinkType.Edition] = "work", [LinkType.Playlist] = "playlist", [LinkType.WorkTitle] = "worktitle", [LinkType.Artist] = "artist",
		[LinkType.Publisher] = "publisher", [LinkType.Instrument] = "instrument", [LinkType.Annotation] = "annotation", [LinkType.Uploads] = "upload",
	};

	record ShapeRequest(string ShapeString, int TopResult, bool IsRleEncoded);

	// An SVG path (its points, joined by lines) drawn onto the 8×8 grid the shapes are kept in.
	static string PathGrid(string svg)
	{
		var n = System.Text.RegularExpressions.Regex.Matches(svg, @"-?\d+(\.\d+)?(e-?\d+)?").Select(m => double.Parse(m.Value, System.Globalization.CultureInfo.InvariantCulture)).ToList();
		var p = Enumerable.Range(0, n.Count / 2).Select(i => (X: n[2 * i], Y: n[2 * i + 1])).ToList();
		if (p.Count == 0) return "";
		double x0 = p.Min(q => q.X), y0 = p.Min(q => q.Y), w = Math.Max(p.Max(q => q.X) - x0, 1e-6), h = Math.Max(p.Max(q => q.Y) - y0, 1e-6);
		var grid = new char[64];
		Array.Fill(grid, '0');
		for (var i = 0; i < p.Count; i++)
			for (var t = 0.0; t <= 1; t += 0.05)
			{
				var (a, b) = (p[i], p[Math.Min(i + 1, p.Count - 1)]);
				int cx = (int)Math.Min(7, (a.X + (b.X - a.X) * t - x0) / w * 8), cy = (int)Math.Min(7, (a.Y + (b.Y - a.Y) * t - y0) / h * 8);
				grid[cy * 8 + cx] = '1';
			}
		return new string(grid);
	}

	public static void Map(IEndpointRouteBuilder g, Store s)
	{
		g.MapGet("/", (HttpContext c) => new { your_IP_Address = c.Connection.RemoteIpAddress?.ToString(), currentRegion = s.Settings.Region });

		// Application profile and content strips.
		g.MapGet("/v3/app/profile", () => Profile(s, null));
		g.MapPost("/v3/app/profile", async (HttpContext c) => { return Profile(s, await Api.Body<FilterBody>(c)); });
		g.MapPost("/v3/strip/{id}", async (HttpContext c, string id) =>
		{
			var (strip, links) = Strip(s, id, await Api.Body<FilterBody>(c), Api.TryAuth(c, s));
			return StripModel(s, strip, links);
		});
		g.MapPost("/v3/strip/{id}/items", async (HttpContext c, string id) =>
			Api.Page(Strip(s, id, null, Api.TryAuth(c, s)).Links.Select((l, i) => s.StripItem(l, i)), await Api.Body<PageView>(c)));

		// Artists and publishers.
		g.MapGet("/v3/artist/{id}", (HttpContext c, string id) => s.ArtistModel(Api.Found(s.Artist(id), "The artist"), Api.TryAuth(c, s)));
		g.MapPost("/v3/artist/{id}/library", async (HttpContext c, string id) =>
		{
			var f = await Api.Body<FilterBody>(c);
			return ByArtist(s, id).Where(e => Store.Matches(e, f)).Select(e => s.MusicItem(e)).ToList();
		});
		g.MapPost("/v3/artist/{id}/librarypaged", async (HttpContext c, string id) => Api.Page(ByArtist(s, id).Select(e => s.MusicItem(e)), await Api.Body<PageView>(c)));
		g.MapGet("/v3/artist/{id}/playlists", (string id) => ArtistPlaylists(s, id).Select(s.PlaylistModel).ToList());
		g.MapPost("/v3/artist/{id}/playlistspaged", async (HttpContext c, string id) => Api.Page(ArtistPlaylists(s, id).Select(s.PlaylistModel), await Api.Body<PageView>(c)));
		g.MapPost("/v3/search/artist/{id}/editions", async (HttpContext c, string id) =>
		{
			var q = await Api.Body<Query>(c);
			return Api.Page(ByArtist(s, id).Where(e => Store.Score(q?.QueryStr, e.Title, s.Haystack(e)) > 0).Select(e => s.MusicItem(e)), new PageView { ContinuationToken = q?.ContinuationToken });
		});

		g.MapGet("/v3/publisher/{id}", (string id) => s.PublisherModel(Api.Found(s.Publisher(id), "The publisher")));
		g.MapGet("/v3/publisher/{id}/catalog/{editionCatalogId}", (string id, string editionCatalogId) =>
			s.EditionModel(Api.Found(ByPublisher(s, id).FirstOrDefault(e => e.CatalogId == editionCatalogId), "The edition")));
		g.MapPost("/v3/publisher/{id}/library", async (HttpContext c, string id) =>
		{
			var f = await Api.Body<FilterBody>(c);
			return ByPublisher(s, id).Where(e => Store.Matches(e, f)).Select(e => s.MusicItem(e)).ToList();
		});
		g.MapPost("/v3/publisher/{id}/librarypaged", async (HttpContext c, string id) => Api.Page(ByPublisher(s, id).Select(e => s.MusicItem(e)), await Api.Body<PageView>(c)));
		g.MapGet("/v3/publisher/{id}/playlists", (string id) => PublisherPlaylists(s, id).Select(s.PlaylistModel).ToList());
		g.MapPost("/v3/publisher/{id}/playlistspaged", async (HttpContext c, string id) => Api.Page(PublisherPlaylists(s, id).Select(s.PlaylistModel), await Api.Body<PageView>(c)));
		g.MapPost("/v3/search/publisher/{id}/editions", async (HttpContext c, string id) =>
		{
			var q = await Api.Body<Query>(c);
			return Api.Page(ByPublisher(s, id).Where(e => Store.Score(q?.QueryStr, e.Title, s.Haystack(e)) > 0).Select(e => s.MusicItem(e)), new PageView { ContinuationToken = q?.ContinuationToken });
		});

		// Editions and work titles.
		g.MapGet("/v3/edition/{id}", (string id) => s.EditionModel(Api.Found(s.Edition(id), "The edition")));
		g.MapGet("/v3/worktitle/{id}", (string id) => s.EditionModel(Api.Found(s.Worktitle(id), "The work title")));
		g.MapGet("/v3/edition/{id}/parts", (HttpContext c, string id) => Api.Found(s.Edition(id), "The edition").Parts.Select(p => s.InstrumentModel(p, Api.TryAuth(c, s))).ToList());
		g.MapGet("/v3/worktitle/{id}/parts", (HttpContext c, string id) => Api.Found(s.Worktitle(id), "The work title").Parts.Select(p => s.InstrumentModel(p, Api.TryAuth(c, s))).ToList());
		// The related strip is named by its edition, which the paged list below takes.
		g.MapGet("/v3/edition/{id}/related", (string id) =>
			StripModel(s, new Strip { Ref = id, Title = "Related", Area = Area.Other }, Related(s, id)));
		g.MapPost("/v3/edition/{id}/related", async (HttpContext c, string id) => Api.Page(Related(s, id).Select((l, i) => s.StripItem(l, i)), await Api.Body<PageView>(c)));
		g.MapGet("/v3/edition/instrument/{id}", (HttpContext c, string id) => InstrumentEdition(s, id, Api.TryAuth(c, s)));
		g.MapGet("/v3/edition/instrument/version/{id}", (HttpContext c, string id) => InstrumentEdition(s, id, Api.TryAuth(c, s)));
		g.MapGet("/v3/edition/{id}/storeitems", (string id) => StoreItems(s, id));

		// Search.
		g.MapPost("/v3/search/all", async (HttpContext c) =>
		{
			var q = await Api.Body<Query>(c);
			var n = q?.NrItems > 0 ? q.NrItems : 5;
			return new { artists = Api.SearchPage(Artists(s, q?.QueryStr), null, n), editions = Api.SearchPage(Editions(s, q?.QueryStr), null, n), playlist = Api.SearchPage(Playlists(s, q?.QueryStr), null, n) };
		});
		g.MapPost("/v3/search/artist", async (HttpContext c) => { var q = await Api.Body<Query>(c); return Api.SearchPage(Artists(s, q?.QueryStr), q?.ContinuationToken); });
		g.MapPost("/v3/search/edition", async (HttpContext c) => { var q = await Api.Body<Query>(c); return Api.SearchPage(Editions(s, q?.QueryStr), q?.ContinuationToken); });
		g.MapPost("/v3/search/playlist", async (HttpContext c) => { var q = await Api.Body<Query>(c); return Api.SearchPage(Playlists(s, q?.QueryStr), q?.ContinuationToken); });
		g.MapPost("/v3/search/find", async (HttpContext c) =>
		{
			var q = await Api.Body<Query>(c) ?? new Query();
			bool Has(List<string> wanted, IEnumerable<string> have) => wanted == null || wanted.Count == 0 || wanted.All(w => have.Contains(w, StringComparer.OrdinalIgnoreCase));
			Func<Edition, bool> match = e => (q.Artist == null || (s.Artist(e.ArtistId)?.Name ?? "").Contains(q.Artist, StringComparison.OrdinalIgnoreCase))
				&& Has(q.Groups, e.Groups) && Has(q.Instruments, e.Parts.SelectMany(p => p.Uic.Append(p.Title).Concat(p.Uic.Select(u => s.InstrumentOf(u)?.Name ?? ""))));
			var editions = Editions(s, q.Title, match);
			// Without an artist asked for, the artists are those of the editions found.
			var found = q.Artist != null ? null : s.Editions.Where(e => Store.Score(q.Title, e.Title, s.Haystack(e)) > 0 && match(e)).Select(e => e.ArtistId).ToHashSet();
			return new { artists = Api.SearchPage(Artists(s, q.Artist, a => found == null || found.Contains(a.Id)), null), editions = Api.SearchPage(editions, q.ContinuationToken), playlist = Api.SearchPage(Playlists(s, q.Title), null) };
		});
		g.MapGet("/v3/search/lookupartist", (string artist, int? top) => new
		{
			items = s.Artists.Where(a => Store.Score(artist, a.Name, a.Name) > 0).OrderBy(a => a.Name).Take(top ?? 10).Select(a => new
			{
				id = a.Id, text = a.Name, displayText = $"{a.Name} ({a.DateOfBirth?.Year}–{a.DateOfDeath?.Year})".Replace(" (–)", ""),
				instrumentIcons = s.Icons(ByArtist(s, a.Id).SelectMany(e => e.Parts).SelectMany(p => p.Uic)), mclEnabled = false,
			}).ToList(),
		});
		g.MapPost("/v3/search/findallartists", async (HttpContext c) =>
		{
			var q = await Api.Body<Query>(c);
			var text = q?.Artist ?? q?.Title;
			return s.Artists.Where(a => Store.Score(text, a.Name, $"{a.Name} {a.Role} {a.Description}") > 0).Select(ArtistHit).ToList();
		});
		g.MapGet("/v3/search/filterinstruments", (HttpContext c) => new Dictionary<string, object>
		{
			["UserLanguage"] = c.Request.Headers.AcceptLanguage.ToString().Split(',', ';')[0] is { Length: > 0 } lang ? lang : "en",
			["Items"] = s.Instruments.Select(i => new { id = i.Uic, displayText = i.Name }).ToList(),
		});
		g.MapGet("/v3/search/filtergroups", () => new { groups = s.Ensembles.Select(x => new { filterGroupId = x, filterGroupDescription = x }).ToList() });
		g.MapPost("/v3/search/presetSymbol", async (HttpContext c) =>
		{
			var q = await Api.Body<Query>(c);
			var hits = s.PresetSymbols.Select(p => (p, score: Store.Score(q?.QueryStr, p.Title, $"{p.Title} {p.Description} {p.Category} {string.Join(' ', p.Tags)}")))
				.Where(h => h.score > 0).OrderByDescending(h => h.score).ThenBy(h => h.p.Order).Select(h => (object)new
				{
					presetSymbolId = h.p.Id, score = h.score, symbolImage = (object)null, presetSymbolCategoryRef = h.p.Category, presetSymbolCategoryTitle = h.p.Category,
					presetSymbolCategoryDescription = h.p.Category, title = h.p.Title, description = h.p.Description, tags = h.p.Tags, svgPath = h.p.SvgPath,
					featuredDisplayOrder = h.p.Featured ? h.p.Order : (int?)null, categoryDisplayOrder = (int?)h.p.Order,
				});
			return Api.Page(hits, new PageView { ContinuationToken = q?.ContinuationToken });
		});

		// Shares.
		g.MapPost("/v3/share/save", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var info = await Api.Body<JsonObject>(c) ?? throw new HttpError(400, "A share is required.");
			info["id"] = Store.NewId("sh");
			info["ownerRef"] = u.Id;
			s.Shares[(string)info["id"]] = info;
			return info;
		});
		g.MapGet("/v3/share/{id}", (string id) => Api.Found(s.Shares.GetValueOrDefault(id), "The share"));

		// CMS documents.
		g.MapGet("/onBoarding", () => new JsonObject { ["onBoarding"] = s.Cms["onBoarding"]?.DeepClone() });
		g.MapGet("/appsettings", (string platform, string version) =>
		{
			var all = s.Cms["appSettings"]!.AsObject();
			var settings = (all.FirstOrDefault(kv => kv.Key.Equals(platform, StringComparison.OrdinalIgnoreCase)).Value ?? all["default"])!.DeepClone().AsObject();
			var current = Version.TryParse(version, out var v) ? v : new Version(0, 0);
			var minimum = Version.TryParse((string)settings["minimumVersion"], out var m) ? m : new Version(0, 0);
			if (settings["lastVersion"] is JsonObject last) last["forceUpdate"] = current < minimum;
			return settings;
		});

		// Tutorials: active ones of the area for the platform, up to the app's version.
		g.MapGet("/v3/tutorials/{tutorialAreaRef}/platform/{platform}/appVersion/{appVersion}", (string tutorialAreaRef, string platform, string appVersion) =>
		{
			var app = Version.TryParse(appVersion, out var v) ? v : new Version(int.MaxValue, 0);
			return new
			{
				id = tutorialAreaRef, name = tutorialAreaRef, areaKey = tutorialAreaRef,
				tutorials = s.Tutorials.Where(t => t.Area.Equals(tutorialAreaRef, StringComparison.OrdinalIgnoreCase) && t.Active
						&& t.Platform.Equals(platform, StringComparison.OrdinalIgnoreCase) && Version.Parse(t.AppVersion) <= app)
					.OrderBy(t => t.Order).Select(t => new
					{
						id = t.Id, tutorialAreaRef = t.Area, title = t.Title, description = t.Description, url = t.Url, isActive = t.Active,
						isMandatory = t.Mandatory, displayOrder = t.Order, appVersion = t.AppVersion, platform = Enum.TryParse<Platform>(t.Platform, true, out var p) ? p : Platform.Mac,
					}).ToList(),
			};
		});

		// Preset symbols.
		g.MapGet("/v3/presetsymbols/featured", (HttpContext c, ulong? lastUpdateDateUnixTimeStamp) =>
		{
			var since = DateTimeOffset.FromUnixTimeSeconds((long)(lastUpdateDateUnixTimeStamp ?? 0)).UtcDateTime;
			return Api.Page(s.PresetSymbols.Where(p => p.Featured && p.UpdatedAt > since).OrderBy(p => p.Order).Select(Symbol), Api.QueryPage(c));
		});
		g.MapGet("/v3/presetsymbols/{id}", (string id) => Symbol(Api.Found(s.PresetSymbols.FirstOrDefault(p => p.Id == id), "The symbol")));

		// App links, as a link service keeps them: a share's web link, opened, notes who opened it and
		// hands on to the app's link; an install's first start whose caller opened a share's link
		// within the hour gets that share's item (once).
		g.MapGet("/share", (HttpContext c, string @ref) =>
		{
			Api.Found(s.Shares.GetValueOrDefault(@ref ?? ""), "The share");
			lock (s.LinkVisits) s.LinkVisits.Add((c.Connection.RemoteIpAddress?.ToString(), @ref, DateTime.UtcNow));
			return Results.Redirect($"wellevia://share?ref={Uri.EscapeDataString(@ref)}");
		});
		g.MapPost("/v3/applink/attribute", async (HttpContext c) =>
		{
			var extra = (await Api.Body<JsonObject>(c))?["extra"] as JsonObject;
			var address = c.Connection.RemoteIpAddress?.ToString();
			string token;
			lock (s.LinkVisits)
			{
				var visit = s.LinkVisits.LastOrDefault(v => v.Address == address && DateTime.UtcNow - v.At < TimeSpan.FromHours(1));
				s.LinkVisits.Remove(visit);
				token = visit.ShareId;
			}
			var share = token == null ? null : s.Shares.GetValueOrDefault(token);
			// The link is the web page of the shared item, as the app reads web links (page, then ?ref=).
			var target = share?["link"]?.Deserialize<Link>(Json.Options);
			var url = target == null || !WebPages.TryGetValue(target.LinkType, out var page) ? null
				: $"{c.Request.Scheme}://{c.Request.Host}/{page}?ref={Uri.EscapeDataString(target.ResourceRef)}";
			return new { clientToken = (string)extra?["clientToken"], linkToken = url == null ? null : token, url };
		});

		// Markup service: the stored shapes nearest to a drawn bitmap.
		g.MapGet("/shapes", () => s.Shapes.Select(x => new { shapeId = x.Id, shapeVector = x.Vector, svgData = x.Svg }).ToList());
		g.MapPost("/predict", async (HttpContext c) =>
		{
			var r = await Api.Body<ShapeRequest>(c) ?? throw new HttpError(400, "A shape is required.");
			// Run-length form: run lengths of alternating 0s and 1s, starting with 0s, e.g. "2,4,2".
			var bits = r.IsRleEncoded ? string.Concat((r.ShapeString ?? "").Split(',', ' ', ';').Where(x => x.Length > 0).Select((n, i) => new string(i % 2 == 0 ? '0' : '1', int.Parse(n)))) : r.ShapeString ?? "";
			if (bits.Any(ch => ch != '0' && ch != '1'))
				bits = PathGrid(bits);
			double Similarity(string v) => v.Length == 0 ? 0 : (double)Enumerable.Range(0, v.Length).Count(i => i < bits.Length && bits[i] == v[i]) / Math.Max(v.Length, bits.Length);
			return new List<Dictionary<int, double>> { s.Shapes.OrderByDescending(x => Similarity(x.Vector)).Take(r.TopResult > 0 ? r.TopResult : 3).ToDictionary(x => x.Id, x => Math.Round(Similarity(x.Vector), 4)) };
		});

		// Push-notification players (OneSignal-shaped, snake_case fields as the client sends them).
		g.MapPost("/v1/players", async (HttpContext c) =>
		{
			var p = await Api.Body<JsonObject>(c) ?? new JsonObject();
			var id = Guid.NewGuid().ToString();
			p["last_active"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			s.Players[id] = p;
			return new { success = true, id };
		});
		g.MapPut("/v1/players/{id}", async (HttpContext c, string id) =>
		{
			var player = Api.Found(s.Players.GetValueOrDefault(id), "The player");
			foreach (var kv in await Api.Body<JsonObject>(c) ?? new JsonObject()) player[kv.Key] = kv.Value?.DeepClone();
			return new { success = true, id };
		});
		g.MapGet("/v1/players/{id}", (string id, string appId) => Api.Found(s.Players.GetValueOrDefault(id), "The player"));
		g.MapPost("/v1/players/{id}/on_session", (string id) => Touch(s, id, true));
		// The request body is ignored here. OneSignal's on_focus reads state and active_time from
		// it.
		g.MapPost("/v1/players/{id}/on_focus", (string id) => Touch(s, id, false));
		// OneSignal requires app_id and opened in this body. Here a missing opened counts as
		// false, and nothing is stored.
		g.MapPut("/v1/notifications/{id}", async (HttpContext c, string id) =>
		{
			var opened = (bool?)(await Api.Body<JsonObject>(c))?["opened"] ?? false;
			Api.Log.LogInformation("Notification {Id} opened: {Opened}", id, opened);
			return new { success = true };
		});
		g.MapGet("/v3/assets/{id}", (string id) => s.Assets.TryGetValue(id, out var a) ? Results.Bytes(a.Data, a.Type) : Results.NotFound());
	}

	enum Platform { iPad, iPhone, AndroidTablet, AndroidPhone, Windows, Mac }

	static object Touch(Store s, string id, bool session)
	{
		var p = Api.Found(s.Players.GetValueOrDefault(id), "The player");
		p["last_active"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		if (session) p["session_count"] = ((int?)p["session_count"] ?? 0) + 1;
		return new { success = true };
	}

	static object Symbol(PresetSymbol p) => new
	{
		id = p.Id, createdAt = p.UpdatedAt, updatedAt = p.UpdatedAt, isDeleted = false, title = p.Title, description = p.Description, isFeatured = p.Featured,
		svgPath = p.SvgPath, presetSymbolCategoryRef = p.Category, featuredDisplayOrder = p.Featured ? p.Order : (int?)null, categoryDisplayOrder = (int?)p.Order,
	};

	static object ArtistHit(Artist a) => new { artistId = a.Id, score = 1.0, coverImage = (object)null, displayName = a.Name, slug = a.Id, isFeatured = false, featuredDisplayOrder = (int?)null, mclEnabled = (bool?)false };

	static IEnumerable<Edition> ByArtist(Store s, string id) => s.Editions.Where(e => e.ArtistId == Api.Found(s.Artist(id), "The artist").Id).OrderBy(e => e.Title);

	/// <summary>A publisher's editions, its imprints' included.</summary>
	static IEnumerable<Edition> ByPublisher(Store s, string id)
	{
		Api.Found(s.Publisher(id), "The publisher");
		return s.Editions.Where(e => e.PublisherId == id || s.Publisher(e.PublisherId)?.ParentId == id).OrderBy(e => e.Title);
	}

	static IEnumerable<Playlist> ArtistPlaylists(Store s, string id) => s.Playlists.Where(p => p.Mode == PlaylistMode.Public
		&& ((p.OwnerType == OwnerType.Artist && p.OwnerId == id) || p.Items.Any(i => s.Resolve(i).Edition?.ArtistId == Api.Found(s.Artist(id), "The artist").Id)));

	static IEnumerable<Playlist> PublisherPlaylists(Store s, string id) => s.Playlists.Where(p => p.Mode == PlaylistMode.Public && p.OwnerType == OwnerType.Publisher && p.OwnerId == id);

	static List<Link> Related(Store s, string id)
	{
		var e = Api.Found(s.Edition(id), "The edition");
		return s.Editions.Where(x => x.Id != e.Id && x.WorktitleId != e.WorktitleId)
			.Select(x => (x, rank: (x.ArtistId == e.ArtistId ? 2 : 0) + x.Groups.Intersect(e.Groups).Count() + x.Genre.Intersect(e.Genre).Count()))
			.Where(r => r.rank > 1).OrderByDescending(r => r.rank).Select(r => new Link(LinkType.Edition, r.x.Id, r.x.WorktitleId))
			.Prepend(s.Editions.Where(x => x.WorktitleId == e.WorktitleId && x.Id != e.Id).Select(x => new Link(LinkType.Edition, x.Id, x.WorktitleId)).FirstOrDefault())
			.Where(l => l != null).ToList();
	}

	static object InstrumentEdition(Store s, string id, User u)
	{
		var p = Api.Found(s.Part(id), "The instrument");
		return new { edition = s.EditionModel(p.Edition), instrument = s.InstrumentModel(p, u) };
	}

	/// <summary>The parts an edition sells, or the part named; a part other than the full score is sold as an add-on.</summary>
	static List<object> StoreItems(Store s, string id)
	{
		var part = s.Part(id);
		var parts = part != null ? new List<Part> { part } : Api.Found(s.Edition(id), "The edition").Parts;
		return parts.Select(p => (object)new
		{
			storeItem = p.VersionId, storeItemId = p.VersionId,
			isPluginStoreItem = !p.Uic.Any(u => s.InstrumentOf(u)?.Icon == "score"),
		}).ToList();
	}

	static IEnumerable<object> Artists(Store s, string q, Func<Artist, bool> also = null) => s.Artists.Select(a => (a, score: Store.Score(q, a.Name, $"{a.Name} {a.Role}")))
		.Where(h => h.score > 0 && (also == null || also(h.a))).OrderByDescending(h => h.score).ThenBy(h => h.a.Name)
		.Select(h => new { artistId = h.a.Id, score = h.score, coverImage = s.Asset(h.a.Cover), displayName = h.a.Name, slug = h.a.Id, isFeatured = false, featuredDisplayOrder = (int?)null, mclEnabled = (bool?)false });

	static IEnumerable<object> Editions(Store s, string q, Func<Edition, bool> also = null) => s.Editions
		.Select(e => (e, score: Store.Score(q, e.Title, s.Haystack(e)))).Where(h => h.score > 0 && (also == null || also(h.e)))
		.OrderByDescending(h => h.score).ThenBy(h => h.e.Title).Select(h => new
		{
			editionId = h.e.Id, worktitleId = h.e.WorktitleId, score = h.score, coverImage = s.Asset(h.e.Cover), worktitleTitle = h.e.Title,
			workTitleSubTitle = h.e.SubTitle, workTitleContributerRefs = new List<string> { h.e.ArtistId }, workTitleContributers = new List<string> { s.Artist(h.e.ArtistId)?.Name },
			instrumentationIcons = s.Icons(h.e.Parts.SelectMany(p => p.Uic)), editionInstrumentation = h.e.Instrumentation, publisher = s.PublisherLink(h.e.PublisherId),
			genre = h.e.Genre, workTitleOpus = h.e.Opus, hasMultiInstruments = h.e.Parts.Count > 1, isIpRestricted = h.e.IpRestricted, slug = h.e.Id, isFeatured = false, featuredDisplayOrder = 0,
		});

	static IEnumerable<object> Playlists(Store s, string q) => s.Playlists.Where(p => p.Mode == PlaylistMode.Public)
		.Select(p => (p, score: Store.Score(q, p.Title, $"{p.Title} {p.Description} {s.OwnerName(p)}"))).Where(h => h.score > 0).OrderByDescending(h => h.score)
		.Select(h => new
		{
			playlistId = h.p.Id, score = h.score, coverImage = s.Asset(h.p.Cover), title = h.p.Title, description = h.p.Description,
			owner = new { id = h.p.OwnerId, name = s.OwnerName(h.p) }, ownerImage = (object)null, ownerType = h.p.OwnerType,
			artists = h.p.Items.Select(i => s.Artist(s.Resolve(i).Edition?.ArtistId)?.Name).Where(n => n != null).Distinct().ToList(),
			instruments = h.p.Items.SelectMany(i => s.Resolve(i).Edition?.Parts.Select(x => x.Title) ?? []).Distinct().ToList(),
		});

	static object Profile(Store s, FilterBody f) => new
	{
		carousel = new { items = s.AppProfile.Carousel.Where(l => Store.Matches(s.Resolve(l).Edition, f)).Select((l, i) => s.StripItem(l, i)).Where(i => i != null).ToList() },
		contentStrips = s.AppProfile.Strips.Select(r => s.Strips.FirstOrDefault(x => x.Ref == r)).Where(x => x != null && x.Items.Any(l => Store.Matches(s.Resolve(l).Edition, f)))
			.Select(x => new { contentStripRef = x.Ref, title = x.Title, stripType = x.StripType }).ToList(),
	};

	/// <summary>A seeded strip, or one computed from its ref (artist-editions:ID, publisher-playlists:ID, related:ID, ...).</summary>
	static (Strip Strip, List<Link> Links) Strip(Store s, string id, FilterBody f, User u)
	{
		var strip = s.Strips.FirstOrDefault(x => x.Ref == id);
		List<Link> links;
		if (strip != null) links = strip.Items;
		else
		{
			var (kind, arg) = (id.Split(':')[0], id.Contains(':') ? id[(id.IndexOf(':') + 1)..] : "");
			links = kind switch
			{
				"artist-editions" => ByArtist(s, arg).Select(e => new Link(LinkType.Edition, e.Id, e.WorktitleId)).ToList(),
				"artist-playlists" => ArtistPlaylists(s, arg).Select(p => new Link(LinkType.Playlist, p.Id, p.OwnerId)).ToList(),
				"publisher-editions" => ByPublisher(s, arg).Select(e => new Link(LinkType.Edition, e.Id, e.WorktitleId)).ToList(),
				"publisher-playlists" => PublisherPlaylists(s, arg).Select(p => new Link(LinkType.Playlist, p.Id, p.OwnerId)).ToList(),
				"related" => Related(s, arg),
				"latest" => s.Editions.OrderByDescending(e => e.AddedAt).Select(e => new Link(LinkType.Edition, e.Id, e.WorktitleId)).ToList(),
				_ => throw new HttpError(404, "The content strip was not found.", 2),
			};
			var titles = new Dictionary<string, string> { ["artist-editions"] = "Works", ["publisher-editions"] = "Catalogue", ["related"] = "Related", ["latest"] = "Latest" };
			strip = new Strip { Ref = id, Title = titles.GetValueOrDefault(kind, "Playlists"), StripType = kind.EndsWith("playlists") ? StripType.Lozenge : StripType.Regular, Area = kind.StartsWith("artist") ? Area.Artist : kind.StartsWith("publisher") ? Area.Publisher : Area.Other };
		}
		return (strip, links.Where(l => Store.Matches(s.Resolve(l).Edition, f)).ToList());
	}

	static object StripModel(Store s, Strip strip, List<Link> links) => new
	{
		contentStripRef = strip.Ref, title = strip.Title, stripType = strip.StripType, area = strip.Area,
		items = links.Select((l, i) => s.StripItem(l, i)).Where(i => i != null).ToList(),
	};
}
