// Stand-in for the service's backend: the user's side (profile, library, followed and own
// playlists, recently played, shares received, uploads, annotations and the sync pulls/pushes).
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Wellevia.Server;

public static class LibraryEndpoints
{
	record ProfileBody(string FirstName, string LastName, string Description, string CoverUrl, int? ProfileType, JsonArray Instruments);
	record PlaylistBody(string PlaylistRef, string Title, string Description, List<string> Genre, PlaylistMode? Mode, bool? IsPrivate, List<Link> Items);
	record FileBody(string Id, string UserFileId, string OwnerUserRef, string Title, string Artist, string Instrument);

	public static void Map(IEndpointRouteBuilder g, Store s)
	{
		// Profile.
		g.MapGet("/v3/user/{id}", (string id) => s.UserProfile(Api.Found(s.User(id), "The user")));
		g.MapGet("/v3/user/exists", (HttpContext c) => Api.Auth(c, s).HasProfile);
		g.MapGet("/v3/user/grab", (HttpContext c) => s.UserProfile(Api.Auth(c, s)));
		g.MapPost("/v3/user", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var body = await Api.Body<JsonObject>(c) ?? new JsonObject();
			Apply(u, body.Deserialize<ProfileBody>(Json.Options));
			u.HasProfile = true;
			body["createdUserProfileId"] = u.Id;
			return body;
		});
		g.MapPut("/v3/user", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var body = await Api.Body<JsonObject>(c) ?? new JsonObject();
			Apply(u, body.Deserialize<ProfileBody>(Json.Options));
			body["userId"] = u.Id;
			return body;
		});
		g.MapPut("/v3/user/{id}/cover", async (HttpContext c, string id) =>
		{
			var u = Api.Self(c, s, id);
			u.Cover = SaveAsset(s, await Api.Binary(c));
			return s.Asset(u.Cover);
		});
		g.MapPut("/v3/user/{id}/screenshot", async (HttpContext c, string id) =>
		{
			var u = Api.Self(c, s, id);
			u.Screenshots = await Api.Body<JsonObject>(c) ?? throw new HttpError(400, "Screenshot info is required.");
			u.Screenshots["isSynced"] = true;
			return u.Screenshots;
		});
		g.MapGet("/v3/user/screenshot", (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			return new { userScreenshotInfo = u.Screenshots ?? new JsonObject { ["totalScreenshotsCount"] = 0, ["lastScreenshotDate"] = DateTime.MinValue, ["isSynced"] = true }, totalLimit = s.Settings.ScreenshotLimit };
		});
		g.MapGet("/v3/user/checkUserHasDependencies", (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			return new { userHasDependencies = s.Playlists.Any(p => p.OwnerType == OwnerType.User && p.OwnerId == u.Id) || s.Uploads.Values.Any(f => f.OwnerId == u.Id) || s.HasValidReceipt(u) };
		});

		// Library.
		g.MapGet("/v3/user/{id}/library", (HttpContext c, string id) => Api.Page(Music(s, Api.Self(c, s, id)), null));
		g.MapPost("/v3/user/{id}/library", async (HttpContext c, string id) => Api.Page(Music(s, Api.Self(c, s, id)), await Api.Body<PageView>(c)));
		g.MapGet("/v3/user/{id}/artists", (HttpContext c, string id) => Api.Page(SavedArtists(s, Api.Self(c, s, id)), null));
		g.MapPost("/v3/user/{id}/artists", async (HttpContext c, string id) => Api.Page(SavedArtists(s, Api.Self(c, s, id)), await Api.Body<PageView>(c)));
		g.MapGet("/v3/user/{id}/playlists", (HttpContext c, string id) => Api.Page(Own(s, Api.Self(c, s, id)).Select(s.PlaylistModel), null));
		g.MapPost("/v3/user/{id}/playlists", async (HttpContext c, string id) => Api.Page(Own(s, Api.Self(c, s, id)).Select(s.PlaylistModel), await Api.Body<PageView>(c)));
		g.MapPost("/v3/user/{id}/followedplaylists", async (HttpContext c, string id) => Api.Page(Followed(s, Api.Self(c, s, id)).Select(s.PlaylistModel), await Api.Body<PageView>(c)));
		g.MapPost("/v3/user/{id}/allplaylists", async (HttpContext c, string id) =>
		{
			var u = Api.Self(c, s, id);
			return Api.Page(Own(s, u).Concat(Followed(s, u)).Select(s.PlaylistModel), await Api.Body<PageView>(c));
		});
		g.MapGet("/v3/user/{id}/recentlyplayed", (HttpContext c, string id) => Api.Page(Recent(s, Api.Self(c, s, id)).Select(l => s.MusicItem(s.Resolve(l).Edition, l, s.Resolve(l).Part)), null));
		g.MapPost("/v3/user/{id}/recentlyplayed", async (HttpContext c, string id) =>
			Api.Page(Recent(s, Api.Self(c, s, id)).Select(l => s.MusicItem(s.Resolve(l).Edition, l, s.Resolve(l).Part)), await Api.Body<PageView>(c)));
		g.MapGet("/v3/user/{id}/visitedplaylists", (HttpContext c, string id) => Api.Page(Visited(s, Api.Self(c, s, id)).Select(p => s.StripItem(new Link(LinkType.Playlist, p.Id))), null));
		g.MapPost("/v3/user/{id}/visitedplaylists", async (HttpContext c, string id) => Api.Page(Visited(s, Api.Self(c, s, id)).Select(s.PlaylistModel), await Api.Body<PageView>(c)));
		g.MapGet("/v3/user/{id}/shared", (HttpContext c, string id) => Api.Page(Api.Self(c, s, id).SharedWithMe.OrderByDescending(x => x.AddedAt).Select(x => s.StripItem(x.Link)), null));
		g.MapPost("/v3/user/{id}/shared", async (HttpContext c, string id) =>
			Api.Page(Api.Self(c, s, id).SharedWithMe.OrderByDescending(x => x.AddedAt).Select(x => s.StripItem(x.Link)), await Api.Body<PageView>(c)));
		g.MapGet("/v3/user/{id}/annotation", (string id) => Api.Page(Annotations(s, Api.Found(s.User(id), "The user")), null));
		g.MapPost("/v3/user/{id}/annotation", async (HttpContext c, string id) => Api.Page(Annotations(s, Api.Found(s.User(id), "The user")), await Api.Body<PageView>(c)));
		g.MapPost("/v1/user/{id}/library/recentlyplayed", async (HttpContext c, string id) =>
		{
			var u = Api.Self(c, s, id);
			var f = await Api.Body<FilterBody>(c);
			return new
			{
				contentStripRef = "recentlyplayed", title = "Recently played", area = Area.Main, contentStripType = 0,
				items = Recent(s, u, true).Where(l => Store.Matches(s.Resolve(l).Edition, f)).Select((l, i) => s.StripItem(l, i)).ToList(),
			};
		});

		g.MapPost("/v3/user/library/add", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var links = await Api.Body<List<Link>>(c) ?? [];
			if (links.FirstOrDefault(l => !s.Exists(l)) is { } bad) throw new HttpError(400, $"{bad.LinkType} {bad.ResourceRef} does not exist.");
			foreach (var l in links.Where(l => !s.InLibrary(u, l))) u.Saved.Add(new Saved(l, DateTime.UtcNow));
			return links.Select(l => Ref(u.Saved.First(x => x.Link.Same(l)))).ToList();
		});
		g.MapDelete("/v3/user/library/remove", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var links = await Api.Body<List<Link>>(c) ?? [];
			return u.Saved.RemoveAll(x => links.Any(l => l.Same(x.Link))) > 0;
		});
		// The saved items and the followed playlists.
		g.MapGet("/v3/user/library/list", (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			return u.Saved.Select(Ref).Concat(Followed(s, u).Select(p => Ref(new Saved(new Link(LinkType.Playlist, p.Id, p.OwnerId), DateTime.UtcNow)))).ToList();
		});
		g.MapPost("/v3/user/playlist/follow/{id}", (HttpContext c, string id) =>
		{
			var u = Api.Auth(c, s);
			var p = Api.Found(s.Playlist(id), "The playlist");
			if (p.Mode == PlaylistMode.Private && p.OwnerId != u.Id) throw new HttpError(403, "The playlist is private.");
			if (!u.Followed.Contains(id)) u.Followed.Add(id);
			return Ref(new Saved(new Link(LinkType.Playlist, id, p.OwnerId), DateTime.UtcNow));
		});
		g.MapDelete("/v3/user/playlist/unfollow/{id}", (HttpContext c, string id) =>
		{
			var u = Api.Auth(c, s);
			if (!u.Followed.Remove(id)) throw new HttpError(404, "The playlist is not followed.", 2);
			return Ref(new Saved(new Link(LinkType.Playlist, id, s.Playlist(id)?.OwnerId), DateTime.UtcNow));
		});
		g.MapPost("/v3/user/share", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var link = (string)(await Api.Body<JsonObject>(c))?["link"] ?? "";
			var share = Api.Found(s.Shares.GetValueOrDefault(link.TrimEnd('/').Split('/', '=', '?').Last()), "The share");
			var target = share["link"].Deserialize<Link>(Json.Options);
			var saved = new Saved(new Link(LinkType.SharedMusic, (string)share["id"], target.ResourceRef), DateTime.UtcNow);
			if (!u.SharedWithMe.Any(x => x.Link.Same(target))) u.SharedWithMe.Add(saved with { Link = target });
			return Ref(saved);
		});

		// Playlists.
		g.MapGet("/v3/playlist/{id}", (HttpContext c, string id) =>
		{
			var p = Api.Found(s.Playlist(id), "The playlist");
			if (Api.TryAuth(c, s) is { } u) Visit(s, u, p);
			return s.PlaylistModel(p);
		});
		g.MapGet("/v3/playlist/{id}/items", (HttpContext c, string id) => Api.Found(s.Playlist(id), "The playlist").Items.Select(l => s.ItemOf(l, Api.TryAuth(c, s))).Where(i => i != null).ToList());
		g.MapPost("/v3/playlist", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var b = await Api.Body<PlaylistBody>(c);
			if (string.IsNullOrWhiteSpace(b?.Title)) throw new HttpError(400, "A playlist needs a title.");
			var p = new Playlist
			{
				Id = Store.NewId("pl"), Title = b.Title.Trim(), Description = b.Description, Genre = b.Genre ?? [], Mode = b.Mode ?? PlaylistMode.Private,
				OwnerType = OwnerType.User, OwnerId = u.Id, CreatedAt = DateTime.UtcNow, Items = Checked(s, b.Items),
			};
			s.Playlists.Add(p);
			return s.PlaylistModel(p);
		});
		g.MapPut("/v3/playlist", async (HttpContext c) =>
		{
			var b = await Api.Body<PlaylistBody>(c);
			var p = Owned(s, c, b?.PlaylistRef);
			if (b.Title != null) p.Title = b.Title.Trim();
			if (b.Description != null) p.Description = b.Description;
			if (b.IsPrivate != null) p.Mode = b.IsPrivate.Value ? PlaylistMode.Private : PlaylistMode.Public;
			return s.PlaylistModel(p);
		});
		g.MapPut("/v3/playlist/{id}/cover", async (HttpContext c, string id) =>
		{
			var p = Owned(s, c, id);
			p.Cover = SaveAsset(s, await Api.Binary(c));
			return s.Asset(p.Cover);
		});
		g.MapDelete("/v3/playlist/{id}", (HttpContext c, string id) =>
		{
			var p = Owned(s, c, id);
			s.Playlists.Remove(p);
			foreach (var u in s.Users) u.Followed.Remove(id);
			return true;
		});
		g.MapPut("/v3/playlist/{id}/items", async (HttpContext c, string id) =>
		{
			var p = Owned(s, c, id);
			p.Items = Checked(s, await Api.Body<List<Link>>(c));
			return true;
		});
		g.MapPut("/v3/playlist/{id}/add", async (HttpContext c, string id) =>
		{
			var p = Owned(s, c, id);
			p.Items.AddRange(Checked(s, await Api.Body<List<Link>>(c)).Where(l => !p.Items.Any(l.Same)));
			return true;
		});

		// Uploads: a record first, then its content; a reference shares someone's upload.
		g.MapGet("/v3/uploads", (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			return Api.Page(s.Uploads.Values.Where(f => f.OwnerId == u.Id).OrderByDescending(f => f.CreatedAt).Select(s.Upload), Api.QueryPage(c));
		});
		g.MapGet("/v3/uploads/{id}", (HttpContext c, string id) => s.Upload(MyUpload(s, c, id)));
		g.MapGet("/v3/uploads/search/{userFileId}", (HttpContext c, string userFileId) =>
		{
			var u = Api.Auth(c, s);
			return s.Upload(Api.Found(s.Uploads.Values.FirstOrDefault(f => f.OwnerId == u.Id && f.UserFileId == userFileId), "The upload"));
		});
		g.MapPost("/v3/uploads", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var b = await Api.Body<FileBody>(c);
			var id = Store.NewId("uf");
			var f = s.Uploads[id] = new Upload { Id = id, UserFileId = id, OwnerId = u.Id, Title = b?.Title ?? "Untitled", Artist = b?.Artist, Instrument = b?.Instrument, CreatedAt = DateTime.UtcNow };
			return s.Upload(f);
		});
		g.MapPost("/v3/uploads/{id}/file", async (HttpContext c, string id) =>
		{
			var f = MyUpload(s, c, id);
			if (f.IsReceived) throw new HttpError(403, "A received upload can't be replaced.");
			if (c.Request.HasFormContentType && (await c.Request.ReadFormAsync()).Files.FirstOrDefault() is { } file)
			{
				using var ms = new MemoryStream();
				await file.CopyToAsync(ms);
				(f.Data, f.ContentType) = (ms.ToArray(), file.ContentType);
			}
			else (f.Data, f.ContentType) = (await Api.Bytes(c), c.Request.ContentType);
			if (f.Data.Length == 0) throw new HttpError(400, "The file is empty.", 4);
			f.Pages = f.ContentType?.Contains("pdf") == true || f.Data.AsSpan().StartsWith("%PDF"u8)
				? Math.Max(1, Regex.Matches(System.Text.Encoding.Latin1.GetString(f.Data), @"/Type\s*/Page\b").Count) : 1;
			return s.Upload(f);
		});
		g.MapPost("/v3/uploads/reference", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var b = await Api.Body<FileBody>(c);
			var source = Api.Found(s.Uploads.GetValueOrDefault(b?.UserFileId ?? ""), "The upload");
			var existing = s.Uploads.Values.FirstOrDefault(f => f.OwnerId == u.Id && f.UserFileId == source.UserFileId);
			if (existing != null) return s.Upload(existing);
			var id = Store.NewId("uf");
			var r = s.Uploads[id] = new Upload
			{
				Id = id, UserFileId = source.UserFileId, OwnerId = u.Id, IsReceived = source.OwnerId != u.Id, CreatedAt = DateTime.UtcNow,
				Title = b.Title ?? source.Title, Artist = b.Artist ?? source.Artist, Instrument = b.Instrument ?? source.Instrument,
			};
			return s.Upload(r);
		});
		g.MapDelete("/v3/uploads/{id}", (HttpContext c, string id) =>
		{
			var f = MyUpload(s, c, id);
			s.Uploads.Remove(f.Id);
			foreach (var p in s.Playlists) p.Items.RemoveAll(l => l.LinkType is LinkType.Uploads or LinkType.UploadInPlaylist && l.ResourceRef == f.Id);
			return new { id = f.Id, deleted = true };
		});
		g.MapPut("/v3/uploads/{id}", async (HttpContext c, string id) =>
		{
			var f = MyUpload(s, c, id);
			var b = await Api.Body<FileBody>(c);
			(f.Title, f.Artist, f.Instrument) = (b?.Title ?? f.Title, b?.Artist ?? f.Artist, b?.Instrument ?? f.Instrument);
			return s.Upload(f);
		});

		// Sync: items of the signed-in user, pulled by the time the server received them.
		foreach (var (kind, pull, push) in new[]
		{
			("instrumentannotation", "/v3/instrumentannotation/sync/pull", "/v3/instrumentannotation/sync/push"),
			("instrumentpageannotation", "/v3/sync/instrumentpageannotation/pull", "/v3/sync/instrumentpageannotation/push"),
			("userprofileentry", "/v3/sync/userprofileentry/pull", "/v3/sync/userprofileentry/push"),
			("trackinginfo", "/v3/sync/trackinginfo/pull", "/v3/sync/trackinginfo/push"),
			("previewtokens", "/v3/sync/previewtokens/pull", "/v3/sync/previewtokens/collection"),
		})
		{
			// Preview-token tracking carries no bearer token: it is kept per user only when one is sent.
			User Who(HttpContext c) => kind == "previewtokens" ? Api.TryAuth(c, s) : Api.Auth(c, s);
			g.MapPost(pull, async (HttpContext c) =>
			{
				var u = Who(c);
				var since = await Api.Body<DateTime?>(c) ?? DateTime.MinValue;
				return new { serverLastSync = DateTime.UtcNow, data = s.SyncSet(kind).Values.Where(i => i.UserId == u?.Id && i.ReceivedAt > since.ToUniversalTime()).Select(i => i.Data).ToList() };
			});
			g.MapPost(push, async (HttpContext c) => { return Push(s, kind, Who(c)?.Id, await Api.Body<List<JsonObject>>(c)); });
		}

		// The share of an annotation, by the annotation its link names (as the app shares it): the
		// sharer's annotation, its shared layer (the first, unless the share names one) and the
		// elements of that layer on the pages of the annotated part; the link is the part's.
		g.MapGet("/v3/instrumentannotation/share/{id}", (HttpContext c, string id) =>
		{
			Api.Auth(c, s);
			var share = Api.Found(s.Shares.Values.LastOrDefault(x => (string)x["link"]?["resourceRef"] == id), "The share");
			var details = share["details"] as JsonObject ?? new JsonObject();
			string Detail(int key) => (string)details[key.ToString()];
			var owner = (string)share["ownerRef"];
			var annotation = Api.Found(s.SyncData("instrumentannotation", owner).FirstOrDefault(a => (string)a["id"] == id), "The annotation");
			var part = (string)annotation["resource"]?["resourceRef"];
			var layers = annotation["layers"] as JsonArray;
			var layerId = Detail(0) ?? (string)layers?.FirstOrDefault()?["id"];
			var layer = layers?.FirstOrDefault(l => (string)l["id"] == layerId);
			var pages = s.SyncData("instrumentpageannotation", owner)
				.Where(p => (string)p["resource"]?["resourceRef"] == part && (bool?)p["isDeleted"] != true)
				.Select(p =>
				{
					var copy = p.DeepClone().AsObject();
					copy["drawElements"] = new JsonArray(((p["drawElements"] as JsonArray) ?? []).Where(d => (string)d["layerId"] == layerId).Select(d => d.DeepClone()).ToArray());
					return copy;
				}).ToList();
			return new { link = annotation["resource"]?.DeepClone(), layerId, layer = layer?.DeepClone(), pages, annotationVersion = int.TryParse(Detail(15), out var v) ? v : 0 };
		});

		// Conversion of the old page annotations of a document to the new format.
		g.MapGet("/v4/syncAnnotations/conversion/pending/v2/{resourceType}/{documentId}", (HttpContext c, string resourceType, string documentId) =>
		{
			var u = Api.Auth(c, s);
			return !s.ImportedDocuments.Contains(u.Id + "/" + documentId) && OldPages(s, u, documentId).Any();
		});
		g.MapPost("/v4/syncAnnotations/conversion/import/v2/{resourceType}/{documentId}", (HttpContext c, string resourceType, string documentId) =>
		{
			var u = Api.Auth(c, s);
			var pages = OldPages(s, u, documentId).ToList();
			s.ImportedDocuments.Add(u.Id + "/" + documentId);
			return Results.Text(JsonSerializer.Serialize(pages, Json.Options), "application/json");
		});
	}

	static IEnumerable<JsonObject> OldPages(Store s, User u, string documentId) =>
		s.SyncData("instrumentpageannotation", u.Id).Where(p => (string)p["resource"]?["resourceRef"] == documentId && (bool?)p["isDeleted"] != true);

	static bool Push(Store s, string kind, string userId, List<JsonObject> items)
	{
		var set = s.SyncSet(kind);
		foreach (var item in items ?? [])
		{
			var id = (string)item["id"] ?? Store.NewId(kind);
			item["id"] = id;
			if (set.TryGetValue(id, out var old) && old.UserId != userId) throw new HttpError(403, "The item belongs to another user.");
			set[id] = new SyncItem(userId, item, DateTime.UtcNow);
		}
		return true;
	}

	static void Apply(User u, ProfileBody b)
	{
		if (b == null) return;
		(u.FirstName, u.LastName, u.Description) = (b.FirstName ?? u.FirstName, b.LastName ?? u.LastName, b.Description ?? u.Description);
		if (b.Instruments != null) u.Instruments = b.Instruments;
		if (b.ProfileType != null) u.ProfileType = b.ProfileType.Value;
		if (b.CoverUrl != null) u.Cover = b.CoverUrl;
	}

	static string SaveAsset(Store s, byte[] data)
	{
		if (data == null || data.Length == 0) throw new HttpError(400, "The image is empty.");
		var id = Store.NewId("as");
		s.Assets[id] = (data, data.AsSpan().StartsWith((byte[])[0x89, (byte)'P']) ? "image/png" : "image/jpeg");
		return "/v3/assets/" + id;
	}

	static object Ref(Saved x) => new { linkType = x.Link.LinkType, resourceRef = x.Link.ResourceRef, resourceOwnerRef = x.Link.ResourceOwnerRef, addedAt = x.AddedAt };

	static IEnumerable<object> Music(Store s, User u) => u.Saved.Where(x => x.Link.LinkType is not (LinkType.Artist or LinkType.Publisher or LinkType.Playlist))
		.OrderByDescending(x => x.AddedAt).Select(x => { var m = s.ItemOf(x.Link, u); if (m != null) m["addedAt"] = x.AddedAt; return m; });

	static IEnumerable<object> SavedArtists(Store s, User u) => u.Saved.Where(x => x.Link.LinkType == LinkType.Artist).OrderByDescending(x => x.AddedAt)
		.Select(x => s.Artist(x.Link.ResourceRef)).Where(a => a != null).Select(a => s.ArtistModel(a, u));

	static IEnumerable<Playlist> Own(Store s, User u) => s.Playlists.Where(p => p.OwnerType == OwnerType.User && p.OwnerId == u.Id).OrderByDescending(p => p.CreatedAt);
	static IEnumerable<Playlist> Followed(Store s, User u) => u.Followed.Select(s.Playlist).Where(p => p != null);

	/// <summary>What the user opened, newest first, from the tracking items the app pushed and the playlists' visits:
	/// the music (links to an edition), or with all each link that still exists (uploads and playlists too).</summary>
	static IEnumerable<Link> Recent(Store s, User u, bool all = false) => s.SyncData("trackinginfo", u.Id)
		.Select(t => (link: t["resource"]?.Deserialize<Link>(Json.Options), at: (DateTime?)t["startLogging"] ?? DateTime.MinValue))
		.Where(t => t.link != null && (all ? s.Exists(t.link) : s.Resolve(t.link).Edition != null)).OrderByDescending(t => t.at)
		.Select(t => t.link).DistinctBy(l => (l.LinkType, l.ResourceRef));

	static void Visit(Store s, User u, Playlist p) => Push(s, "trackinginfo", u.Id,
		[new JsonObject { ["id"] = Store.NewId("visit"), ["resource"] = JsonSerializer.SerializeToNode(new Link(LinkType.Playlist, p.Id, p.OwnerId), Json.Options), ["startLogging"] = DateTime.UtcNow }]);

	static IEnumerable<Playlist> Visited(Store s, User u) => s.SyncData("trackinginfo", u.Id)
		.Select(t => (link: t["resource"]?.Deserialize<Link>(Json.Options), at: (DateTime?)t["startLogging"] ?? DateTime.MinValue))
		.Where(t => t.link?.LinkType == LinkType.Playlist).OrderByDescending(t => t.at)
		.Select(t => s.Playlist(t.link.ResourceRef)).Where(p => p != null && (p.Mode == PlaylistMode.Public || p.OwnerId == u.Id)).Distinct();

	/// <summary>One entry per annotation layer the user synced.</summary>
	static IEnumerable<object> Annotations(Store s, User u) => s.SyncData("instrumentannotation", u.Id).Where(a => (bool?)a["isDeleted"] != true)
		.SelectMany(a => ((a["layers"] as JsonArray) ?? []).Select(l => (a, l)))
		.Select(x =>
		{
			var part = s.Part((string)x.a["resource"]?["resourceRef"] ?? "");
			return new
			{
				id = (string)x.a["id"], editedAt = (DateTime?)x.l["updatedAt"] ?? (DateTime?)x.a["updatedAt"], artistName = (string)x.a["artistName"] ?? s.Artist(part?.Edition.ArtistId)?.Name,
				opus = (string)x.a["opus"] ?? part?.Edition.Opus, instrumentId = part?.Id ?? (string)x.a["resource"]?["resourceRef"], coverImage = s.Asset(part?.Edition.Cover),
				title = (string)x.a["title"] ?? part?.Edition.Title, instrument = (string)x.a["instrumentation"] ?? part?.Title, layerName = (string)x.l["name"],
				resourceType = part != null ? 0 : 1, layerId = (string)x.l["id"],
			};
		});

	static List<Link> Checked(Store s, List<Link> items)
	{
		items ??= [];
		if (items.FirstOrDefault(l => !s.Exists(l) || l.LinkType is LinkType.Artist or LinkType.Publisher or LinkType.Playlist) is { } bad)
			throw new HttpError(400, $"{bad.LinkType} {bad.ResourceRef} can't be put in a playlist.", 0);
		return items;
	}

	static Playlist Owned(Store s, HttpContext c, string id)
	{
		var u = Api.Auth(c, s);
		var p = Api.Found(s.Playlist(id ?? ""), "The playlist");
		return p.OwnerType == OwnerType.User && p.OwnerId == u.Id ? p : throw new HttpError(403, "Only the owner can change a playlist.");
	}

	static Upload MyUpload(Store s, HttpContext c, string id)
	{
		var u = Api.Auth(c, s);
		var f = Api.Found(s.Uploads.GetValueOrDefault(id), "The upload");
		return f.OwnerId == u.Id ? f : throw new HttpError(403, "The upload belongs to another user.");
	}
}
