// Stand-in for the service's backend: score pages (written by KdaPageWriter; pages to print are
// images, the files in pages/), previews,
// score sessions (with the multilogin hub notice), seats, print (payments, requests, pages) and
// the billing side, which answers unpaid: no store receipt validates, no checkout completes.
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR;

namespace Wellevia.Server;

/// <summary>
/// Registers the score, preview, session, seat, print and billing routes on the shared Store; each
/// handler keeps its state in the Store's lists and dictionaries, and the private helpers at the
/// end shape the replies. Most routes first resolve the caller through Api.Auth and refuse records
/// owned by another user. Printing runs in order: a print payment records a PrintTx; a print
/// request needs a status-2 payment within PaymentDays, unless the part's price is zero. The
/// request's random hex Jwt, sent in the print.token header before it expires, then unlocks that
/// part's page bytes.
/// </summary>
public static class ScoreEndpoints
{
	record PaymentBody(string EditionRef, string InstrumentVersionRef, string Level, List<int> Pages);
	record PrintBody(int Level, string InstrumentVersionRef, List<int> Pages, List<string> AnnotationLayerRefs);
	record SessionBody(string CurrentInstrumentId, string DeviceId, string DeviceName, string SignalrConnectionId);

	public static void Map(IEndpointRouteBuilder g, Store s)
	{
		// Pages of a part: metadata, content (within the free parts quota), previews by token.
		g.MapGet("/v3/instrument/{instrumentRef}/pagesdata", (HttpContext c, string instrumentRef) =>
		{
			Api.Auth(c, s);
			return Pages(Api.Found(s.Part(instrumentRef), "The instrument"), null);
		});
		g.MapGet("/v3/instrument/{id}/page/{pageId}", (HttpContext c, string id, string pageId, int? pageQuality) =>
		{
			var u = Api.Auth(c, s);
			var (part, number) = PageOf(s, pageId);
			if (part.Id != s.Part(id)?.Id) throw new HttpError(404, "The page is not in this instrument.", 2);
			if (!s.CanOpen(u, part, true)) throw new HttpError(403, "The free parts quota is used up.");
			return PageContent(part, number);
		});
		g.MapGet("/v3/instrument/pagesdatapreview", (string tokenId) =>
		{
			var t = Api.Found(s.PreviewTokens.FirstOrDefault(x => x.Id == tokenId), "The preview token");
			return Pages(s.Part(t.InstrumentId), t.Pages);
		});
		g.MapGet("/v3/instrument/pagepreview", (string pageId, string tokenid, int? pageQuality) =>
		{
			var t = Api.Found(s.PreviewTokens.FirstOrDefault(x => x.Id == tokenid), "The preview token");
			var (part, number) = PageOf(s, pageId);
			if (part.Id != t.InstrumentId || !t.Pages.Contains(number)) throw new HttpError(403, "The page is not part of the preview.");
			return PageContent(part, number);
		});
		// Stream tokens: one is made for the signed-in user and the part asked for (named by its id
		// or its version's). The settings of a token: a preview token opens its pages read only; a
		// stream token opens the part it was made for, to its user, read only when the user may
		// not open the part; a preview is marked with the reader's name.
		g.MapPost("/v3/instrument/{instrumentRef}/stream", (HttpContext c, string instrumentRef, bool? isInstrumentVersion) =>
		{
			var u = Api.Auth(c, s);
			var part = Api.Found(s.Part(instrumentRef), "The instrument");
			var t = new StreamToken { Id = Store.NewId("st"), UserId = u.Id, PartId = part.Id, Expires = DateTime.UtcNow.AddSeconds(s.Settings.TokenLifetimeSeconds) };
			s.StreamTokens[t.Id] = t;
			return new { streamToken = t.Id, instrumentRef, isInstrumentVersion = isInstrumentVersion == true, title = part.Edition.Title, artistName = s.Artist(part.Edition.ArtistId)?.Name, isUnavailable = !s.CanOpen(u, part, false) };
		});
		g.MapPost("/v3/previewtoken/{streamToken}", (HttpContext c, string streamToken) =>
		{
			var u = Api.TryAuth(c, s);
			bool readOnly;
			// Preview tokens have no end in the store.
			var duration = TimeSpan.Zero;
			if (s.PreviewTokens.Any(x => x.Id == streamToken))
				readOnly = true;
			else
			{
				var t = s.StreamTokens.GetValueOrDefault(streamToken);
				if (t == null || t.Expires <= DateTime.UtcNow || u?.Id != t.UserId) throw new HttpError(404, "The token was not found.", 2);
				readOnly = !s.CanOpen(u, s.Part(t.PartId), false);
				duration = t.Expires - DateTime.UtcNow;
			}
			return new { annotationOff = readOnly, bookmarksOff = readOnly, storeOfflineOff = readOnly, tutorialsAutomaticOpeningOff = readOnly, tokenDuration = duration, watermarkText = readOnly ? u?.Name : null };
		});
		g.MapGet("/v3/uploads/{id}/pages", (HttpContext c, string id) =>
		{
			var f = ReadableUpload(s, c, id);
			return Enumerable.Range(1, f.Pages).Select(n => new { id = $"{f.Id}-p{n}", pageId = $"{f.Id}-p{n}", pageNumber = n, isBlankPage = false, isMusicPage = true }).ToList();
		});
		g.MapGet("/v3/uploads/{id}/pages/{pageId}", (HttpContext c, string id, string pageId) => UploadPage(ReadableUpload(s, c, id), pageId));
		g.MapGet("/v3/user/uploads/{id}/page/{pageId}", (HttpContext c, string id, string pageId) => UploadPage(ReadableUpload(s, c, id), pageId));

		// Score sessions: at most Settings.MaxScoreSessions open per user; the oldest is pushed out
		// and its device hears "MultiLogin" on the hub.
		g.MapPut("/v3/scoresessions/open", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var b = await Api.Body<SessionBody>(c) ?? throw new HttpError(400, "A session is required.");
			s.ScoreSessions.RemoveAll(x => x.UserId == u.Id && x.DeviceId == b.DeviceId);
			var session = new ScoreSession { UserId = u.Id, InstrumentId = b.CurrentInstrumentId, DeviceId = b.DeviceId, DeviceName = b.DeviceName, ConnectionId = b.SignalrConnectionId, OpenedAt = DateTime.UtcNow };
			s.ScoreSessions.Add(session);
			foreach (var old in s.ScoreSessions.Where(x => x.UserId == u.Id).OrderByDescending(x => x.OpenedAt).Skip(Math.Max(1, s.Settings.MaxScoreSessions)).ToList())
			{
				s.ScoreSessions.Remove(old);
				if (old.ConnectionId != null) await Api.Hub.Clients.Client(old.ConnectionId).SendAsync("MultiLogin", SessionModel(session, true));
			}
			return true;
		});
		g.MapGet("/v3/scoresessions/state/{id}", (HttpContext c, string id) =>
		{
			var u = Api.Auth(c, s);
			var mine = s.ScoreSessions.Where(x => x.UserId == u.Id).OrderByDescending(x => x.OpenedAt).ToList();
			var session = mine.FirstOrDefault(x => x.DeviceId == id) ?? mine.FirstOrDefault();
			return session == null ? null : SessionModel(session, false);
		});
		g.MapPut("/v3/scoresessions/release/{id}", (HttpContext c, string id) =>
		{
			var u = Api.Auth(c, s);
			return s.ScoreSessions.RemoveAll(x => x.UserId == u.Id && (x.DeviceId == id || x.InstrumentId == id)) > 0;
		});
		g.MapGet("/v3/scoresessions/editiontitle/{id}", (HttpContext c, string id) =>
		{
			Api.Auth(c, s);
			// A preview's session names its token: the title is that of the part it previews; an upload's is the upload's.
			var e = s.Part(s.PreviewTokens.FirstOrDefault(t => t.Id == id)?.InstrumentId ?? id)?.Edition ?? s.Edition(id);
			return Results.Text(e?.Title ?? Api.Found(s.Uploads.Values.FirstOrDefault(x => x.Id == id || x.UserFileId == id), "The instrument").Title);
		});

		// Institution seats: only users the seed names as members of a seat group have one. The group's feature
		// settings are not sent: the client writes them but reads none.
		g.MapGet("/v3/dynamicSeats/institutionInfoWithSeat", (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var group = Api.Found(s.SeatGroups.FirstOrDefault(x => x.Members.Contains(u.Id)), "A seat group of the user");
			return new
			{
				seatGroupInfo = new { seatGroupRef = group.Id, channelRef = group.Id, channelName = group.Name, renewTime = TimeSpan.FromSeconds(group.RenewSeconds), idleTimeOut = TimeSpan.FromSeconds(group.IdleSeconds), extensionPeriod = (TimeSpan?)TimeSpan.FromSeconds(group.MaxSessionSeconds), screenSharingAllowed = false, watermarkSettings = (object)null, skipPhoneVerification = false },
				dynamicSeat = group.Seats.Values.FirstOrDefault(x => x.UserId == u.Id && x.Live) is { } seat ? SeatModel(seat, 0) : null,
			};
		});
		foreach (var action in new[] { "assignSeat", "exitScore", "extendSession", "releaseSession" })
			g.MapPost("/v3/dynamicSeats/" + action, async (HttpContext c) =>
			{
				var u = Api.Auth(c, s);
				var b = await Api.Body<JsonObject>(c);
				var group = Api.Found(s.SeatGroups.FirstOrDefault(x => x.Id == (string)b?["seatGroupRef"] && x.Members.Contains(u.Id)), "The seat group");
				var sessionId = (string)b?["sessionId"] ?? Store.NewId("ss");
				var seat = group.Seats.GetValueOrDefault(sessionId);
				var now = DateTime.UtcNow;
				switch (action)
				{
					case "assignSeat":
						if (seat is { Live: true } && seat.UserId == u.Id) { seat.IdleUntil = now.AddSeconds(group.IdleSeconds); return SeatModel(seat, 0); }
						if (group.Seats.Values.Count(x => x.Live) >= group.Size) return SeatModel(new Seat { SessionId = sessionId }, 1);
						seat = group.Seats[sessionId] = new Seat { Code = Store.NewId("seat"), SessionId = sessionId, UserId = u.Id, IdleUntil = now.AddSeconds(group.IdleSeconds), Until = now.AddSeconds(group.MaxSessionSeconds) };
						return SeatModel(seat, 0);
					case "extendSession":
						if (seat is not { Live: true } || seat.UserId != u.Id) return SeatModel(new Seat { SessionId = sessionId }, 2);
						(seat.Until, seat.IdleUntil, seat.Extended) = (now.AddSeconds(group.MaxSessionSeconds), now.AddSeconds(group.IdleSeconds), true);
						return SeatModel(seat, 0);
					default:
						if (seat != null && seat.UserId == u.Id) group.Seats.Remove(sessionId);
						return SeatModel(seat ?? new Seat { SessionId = sessionId }, 2);
				}
			});

		// Print: a part is printable when its edition is and it has a price; a free part (price 0)
		// needs no payment, others need a successful payment, which the unpaid stand-in never gives.
		g.MapPost("/v3/printpayments", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var b = await Api.Body<PaymentBody>(c) ?? throw new HttpError(400, "A payment request is required.");
			var level = Enum.TryParse<PrintLevel>(b.Level, true, out var l) ? l : PrintLevel.Instrument;
			var e = Api.Found(level == PrintLevel.Edition ? s.Edition(b.EditionRef) : s.Part(b.InstrumentVersionRef)?.Edition, "The edition or instrument");
			var part = level == PrintLevel.Edition ? null : s.Part(b.InstrumentVersionRef);
			if (!e.Printable || (part != null && part.PrintPrice == null)) throw new HttpError(403, "This music can't be printed.");
			var pages = b.Pages ?? [];
			var amount = Price(level, e, part, pages);
			var tx = new PrintTx
			{
				Id = Store.NewId("ptx"), UserId = u.Id, EditionRef = e.Id, InstrumentRef = part?.Id, InstrumentVersionRef = part?.VersionId, Level = (int)level,
				Status = amount == 0 ? 2 : 1, Pages = pages, Amount = amount, CreatedOn = DateTime.UtcNow, ModifiedOn = DateTime.UtcNow,
				StripeSessionId = amount == 0 ? null : Store.NewId("cs"),
			};
			s.PrintTxs[tx.Id] = tx;
			return Payment(tx);
		});
		// Price quotes (nothing is bought): the edition, each printable part, each page of a part.
		g.MapGet("/v3/printpricing/edition", (HttpContext c, string worktitleRef, string editionRef) =>
		{
			var u = Api.Auth(c, s);
			var e = Api.Found(s.Edition(editionRef ?? "") ?? s.Worktitle(worktitleRef ?? ""), "The edition");
			return Payment(Quote(u, PrintLevel.Edition, e, null, []));
		});
		g.MapGet("/v3/printpricing/instruments", (HttpContext c, string editionRef) =>
		{
			var u = Api.Auth(c, s);
			var e = Api.Found(s.Edition(editionRef), "The edition");
			return e.Parts.Where(p => e.Printable && p.PrintPrice != null).Select(p => Payment(Quote(u, PrintLevel.Instrument, e, p, []))).ToArray();
		});
		g.MapGet("/v3/printpricing/instrument/{instrumentRef}/pages", (HttpContext c, string instrumentRef) => PageQuotes(s, c, instrumentRef, null));
		g.MapPost("/v3/printpricing/instrument/{instrumentRef}/pages", async (HttpContext c, string instrumentRef) =>
			PageQuotes(s, c, instrumentRef, (await Api.Body<JsonObject>(c))?["pages"]?.Deserialize<List<int>>(Json.Options)));
		g.MapGet("/v3/printpayments/active", (HttpContext c, string worktitleRef, string editionRef) =>
		{
			var u = Api.Auth(c, s);
			return s.PrintTxs.Values.Where(t => t.UserId == u.Id && (t.EditionRef == editionRef || s.Edition(t.EditionRef)?.WorktitleId == worktitleRef)
				&& t.CreatedOn.AddDays(PaymentDays) > DateTime.UtcNow).Select(Payment).ToArray();
		});
		g.MapGet("/v3/printpayments/{printTransactionId}", (HttpContext c, string printTransactionId) =>
		{
			var u = Api.Auth(c, s);
			return Payment(Api.Found(s.PrintTxs.GetValueOrDefault(printTransactionId) is { } t && t.UserId == u.Id ? t : null, "The payment"));
		});
		g.MapPost("/v3/printrequests", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var b = await Api.Body<PrintBody>(c) ?? throw new HttpError(400, "A print request is required.");
			var part = Api.Found(s.Part(b.InstrumentVersionRef ?? ""), "The instrument");
			if (!part.Edition.Printable || part.PrintPrice == null) throw new HttpError(403, "This music can't be printed.");
			// The request names its pages by their numbers, counted from 1; a page payment by their indexes.
			var pages = b.Level == 3 ? b.Pages ?? [] : [];
			var paid = part.PrintPrice == 0 ? null : s.PrintTxs.Values.FirstOrDefault(t => t.UserId == u.Id && t.Status == 2 && t.CreatedOn.AddDays(PaymentDays) > DateTime.UtcNow
				&& (t.Level == 1 && t.EditionRef == part.Edition.Id || t.Level == 2 && t.InstrumentRef == part.Id || t.Level == 3 && t.InstrumentRef == part.Id && pages.Count > 0 && pages.All(p => t.Pages.Contains(p - 1))));
			if (part.PrintPrice != 0 && paid == null) throw new HttpError(402, "The print has not been paid.");
			if (part.PrintPrice == 0 && !s.CanOpen(u, part, true)) throw new HttpError(403, "The free parts quota is used up.");
			var r = new PrintRequest
			{
				Id = Store.NewId("pr"), UserId = u.Id, InstrumentRef = part.Id, InstrumentVersionRef = part.VersionId, Level = b.Level == 3 ? 3 : 2, Pages = pages,
				Layers = b.AnnotationLayerRefs ?? [], TransactionRef = paid?.Id, Jwt = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)), Expires = DateTime.UtcNow.AddHours(1),
			};
			s.PrintRequests[r.Id] = r;
			return Request(r);
		});
		g.MapGet("/v3/printrequests/preview/{instrumentVersionId}", (HttpContext c, string instrumentVersionId) =>
		{
			var u = Api.Auth(c, s);
			var part = Api.Found(s.Part(instrumentVersionId), "The instrument");
			if (!s.CanOpen(u, part, false)) throw new HttpError(403, "The free parts quota is used up.");
			var r = new PrintRequest { Id = Store.NewId("pp"), UserId = u.Id, InstrumentRef = part.Id, InstrumentVersionRef = part.VersionId, Jwt = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)), Expires = DateTime.UtcNow.AddMinutes(15) };
			s.PrintRequests[r.Id] = r;
			return Results.Text(r.Jwt);
		});
		g.MapGet("/v3/printrequests/{printRequestId}", (HttpContext c, string printRequestId) =>
		{
			var u = Api.Auth(c, s);
			return Request(Api.Found(s.PrintRequests.GetValueOrDefault(printRequestId) is { } r && r.UserId == u.Id ? r : null, "The print request"));
		});
		// A page, or its layer image ("<page id>_<n>"): the layers' renderer is not rebuilt, so the
		// layer image is a plain transparent one of the page's size.
		g.MapPost("/v3/print/{pageId}", (HttpContext c, string pageId) =>
		{
			var u = Api.Auth(c, s);
			var token = c.Request.Headers["print.token"].ToString();
			var r = s.PrintRequests.Values.FirstOrDefault(x => x.Jwt == token && x.UserId == u.Id && x.Expires > DateTime.UtcNow) ?? throw new HttpError(403, "The print token is not valid.");
			var ids = pageId.Split('_');
			var (part, number) = PageOf(s, ids[0]);
			if (part.Id != r.InstrumentRef || (r.Pages.Count > 0 && !r.Pages.Contains(number))) throw new HttpError(403, "The page is not part of the print request.");
			var bytes = s.PageBytes(ids.Length > 1 ? "layer" : part.Pages[number - 1], out var type) ?? throw new HttpError(404, "The page file is missing.", 2);
			return Results.Bytes(bytes, type);
		});
		g.MapDelete("/v3/print", (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var token = c.Request.Headers["print.token"].ToString();
			var r = Api.Found(s.PrintRequests.Values.FirstOrDefault(x => x.Jwt == token && x.UserId == u.Id), "The print request");
			s.PrintRequests.Remove(r.Id);
			return Results.Ok();
		});
		g.MapPost("/v3/printDemands", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var d = await Api.Body<JsonObject>(c) ?? throw new HttpError(400, "A print demand is required.");
			if (d["link"].Deserialize<Link>(Json.Options) is not { } link || !s.Exists(link)) throw new HttpError(400, "The demand needs a link to existing music.");
			(d["id"], d["userRef"]) = (Store.NewId("pd"), u.Id);
			return s.PrintDemands[(string)d["id"]] = d;
		});
		g.MapGet("/v3/printDemands/link", (HttpContext c, LinkType linkType, string resourceRef) =>
		{
			var u = Api.Auth(c, s);
			return Api.Found(s.PrintDemands.Values.LastOrDefault(d => (string)d["userRef"] == u.Id && d["link"].Deserialize<Link>(Json.Options).Same(new Link(linkType, resourceRef))), "The print demand");
		});
		g.MapGet("/v3/printDemands/{printDemandId}", (HttpContext c, string printDemandId) =>
		{
			var u = Api.Auth(c, s);
			return Api.Found(s.PrintDemands.GetValueOrDefault(printDemandId) is { } d && (string)d["userRef"] == u.Id ? d : null, "The print demand");
		});

		// Billing (unpaid): products and plans are listed, nothing validates or completes.
		g.MapGet("/v3/subscription/products", (string storeType) =>
			s.Products.Where(p => p.Store.Equals(storeType, StringComparison.OrdinalIgnoreCase) || ((int)Enum.Parse<StoreType>(p.Store)).ToString() == storeType)
				.Select(p => new { type = Enum.Parse<SubscriptionType>(p.Type), productId = p.ProductId }).ToList());
		g.MapPost("/v3/subscription/validatedreceipt", async (HttpContext c) =>
		{
			var r = await Api.Body<JsonObject>(c) ?? throw new HttpError(400, "A receipt is required.");
			r["state"] = 2; // Invalid: no store can confirm a purchase here.
			return r;
		});
		g.MapGet("/v3/subscription/uservalidreceipt", (HttpContext c) => Api.Auth(c, s).Receipts.OrderBy(r => (DateTime?)r["startDate"]).LastOrDefault());
		g.MapPost("/v3/subscription/assign", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var r = await Api.Body<JsonObject>(c);
			return r != null && (int?)r["state"] == 0 && s.HasValidReceipt(u);
		});
		g.MapPost("/v3/subscription/validatePartsQuota", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var part = s.Resolve(await Api.Body<Link>(c)).Part;
			return part != null && s.CanOpen(u, part, false);
		});
		g.MapGet("/v3/subscription/validateLink", (HttpContext c, string linkId, string instrumentRef, bool isInstrumentVersion) =>
		{
			var u = Api.Auth(c, s);
			var part = Api.Found(s.Part(instrumentRef), "The instrument");
			return new { isScoreAvailable = s.CanOpen(u, part, false), wasScoreEverVisited = u.OpenedParts.Contains(part.Id) };
		});
		g.MapGet("/v3/subscription/{storeType}/lookup/{orderId}", (string storeType, string orderId) =>
			Api.Found(s.Users.SelectMany(u => u.Receipts).FirstOrDefault(r => (string)r["transactionId"] == orderId), "The order"));
		// Each plan comes with its price as shown: the amount and the currency.
		g.MapGet("/v3/stripeSubscription/plans", () => s.Plans.Select(p =>
		{
			var plan = (JsonObject)p.DeepClone();
			plan["amountFormatted"] = $"{((decimal)p["amount"]).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)} {(string)p["currency"]}";
			return plan;
		}).ToList());
		g.MapPost("/v3/stripeSubscription/session", async (HttpContext c) =>
		{
			var u = Api.Auth(c, s);
			var b = await Api.Body<JsonObject>(c) ?? new JsonObject();
			if (s.Plans.All(p => (string)p["id"] != (string)b["planId"])) throw new HttpError(400, "Unknown plan.");
			(b["checkoutSessionId"], b["isUserSubscribed"], b["userRef"]) = (Store.NewId("cs"), s.HasValidReceipt(u), u.Id);
			return s.CheckoutSessions[(string)b["checkoutSessionId"]] = b;
		});
		g.MapPost("/v3/stripeSubscription/session/{checkoutSessionId}/complete", (HttpContext c, string checkoutSessionId) =>
		{
			var u = Api.Auth(c, s);
			Api.Found(s.CheckoutSessions.GetValueOrDefault(checkoutSessionId) is { } cs && (string)cs["userRef"] == u.Id ? cs : null, "The checkout session");
			return new { receipt = (object)null, status = 1 }; // Error: the checkout was never paid.
		});
		g.MapGet("/v3/store/publishertoken", () => Results.Text(Convert.ToHexString(RandomNumberGenerator.GetBytes(16))));
	}

	const int PaymentDays = 30;
	enum PrintLevel { Edition = 1, Instrument = 2, Page = 3 }
	enum StoreType { None, AppleStore, GoogleStore, MacStore, WindowsStore, Stripe, Institution, FreeTrial, Wellevia }
	enum SubscriptionType { Monthly, Yearly, SingleSale }

	static decimal Price(PrintLevel level, Edition e, Part part, List<int> pages) => level switch
	{
		PrintLevel.Edition => e.Parts.Sum(p => p.PrintPrice ?? 0),
		PrintLevel.Page => Math.Round(part.PrintPrice.Value * pages.Count / Math.Max(1, part.Pages.Count), 2),
		_ => part.PrintPrice.Value,
	};

	static PrintTx Quote(User u, PrintLevel level, Edition e, Part part, List<int> pages) => new()
	{
		UserId = u.Id, EditionRef = e.Id, InstrumentRef = part?.Id, InstrumentVersionRef = part?.VersionId, Level = (int)level, Pages = pages,
		Amount = Price(level, e, part, pages), CreatedOn = DateTime.UtcNow, ModifiedOn = DateTime.UtcNow,
	};

	/// <summary>One quote a page (zero-based indexes, as payments count them), all pages or the chosen ones.</summary>
	static object[] PageQuotes(Store s, HttpContext c, string instrumentRef, List<int> only)
	{
		var u = Api.Auth(c, s);
		var part = Api.Found(s.Part(instrumentRef), "The instrument");
		if (!part.Edition.Printable || part.PrintPrice == null) throw new HttpError(403, "This music can't be printed.");
		return Enumerable.Range(0, part.Pages.Count).Where(i => only == null || only.Contains(i))
			.Select(i => Payment(Quote(u, PrintLevel.Page, part.Edition, part, [i]))).ToArray();
	}

	static (Part Part, int Number) PageOf(Store s, string pageId)
	{
		var at = pageId?.LastIndexOf("-p") ?? -1;
		var part = at > 0 ? s.Part(pageId[..at]) : null;
		return part != null && int.TryParse(pageId[(at + 2)..], out var n) && n >= 1 && n <= part.Pages.Count ? (part, n) : throw new HttpError(404, "The page was not found.", 2);
	}

	static List<object> Pages(Part p, List<int> only) => p.Pages.Select((file, i) =>
		(object)new { id = p.PageId(i + 1), pageId = p.PageId(i + 1), pageNumber = i + 1, isBlankPage = file == "blank", isMusicPage = file.StartsWith("music"), width = KdaPageWriter.Width, height = KdaPageWriter.Height, pixelWidth = KdaPageWriter.Width, pixelHeight = KdaPageWriter.Height, isKda = true,
			// The thumbnail is the page at the lowest quality.
			imageUrlThumbnail = $"/v3/instrument/{p.Id}/page/{p.PageId(i + 1)}?pageQuality=0" })
		.Where((_, i) => only == null || only.Contains(i + 1)).ToList();

	static IResult PageContent(Part p, int number)
	{
		var bytes = KdaPageWriter.Page(p.Pages[number - 1]) ?? throw new HttpError(404, "The page file is missing.", 2);
		return Results.Bytes(bytes, "application/octet-stream");
	}

	static Upload ReadableUpload(Store s, HttpContext c, string id)
	{
		var u = Api.Auth(c, s);
		var f = Api.Found(s.Uploads.Values.FirstOrDefault(x => x.OwnerId == u.Id && (x.Id == id || x.UserFileId == id)), "The upload");
		return s.Uploads.GetValueOrDefault(f.UserFileId) ?? throw new HttpError(404, "The shared upload was removed.", 2);
	}

	/// <summary>The upload's page as the renderer draws it from the uploaded PDF (page ids end in "-p" and its number).</summary>
	static IResult UploadPage(Upload f, string pageId) => f.Data == null ? throw new HttpError(404, "The upload has no content yet.", 5)
		: Results.Bytes(KdaPageWriter.Pdf(f.Data, int.TryParse(pageId[(pageId.LastIndexOf("-p") + 2)..], out var n) ? n : 0) ?? throw new HttpError(404, "The page was not found.", 2), "application/octet-stream");

	static object SessionModel(ScoreSession x, bool force) => new { currentInstrumentId = x.InstrumentId, instrumentId = x.InstrumentId, deviceId = x.DeviceId, deviceName = x.DeviceName, signalrConnectionId = x.ConnectionId, forceOpen = force, userId = x.UserId };

	static object SeatModel(Seat x, int result) => new { seatCode = x.Code, sessionId = x.SessionId, resultCode = result, idleTimeExpiration = x.IdleUntil, sessionMaxTimeExpiration = x.Until, sessionExpiryTime = x.Until, isSessionExtended = x.Extended };

	static object Payment(PrintTx t) => new
	{
		printTransactionId = t.Id, printTransactionStatus = t.Status, printTransactionLevel = t.Level, pages = t.Pages, editionRef = t.EditionRef, instrumentRef = t.InstrumentRef,
		instrumentVersionRef = t.InstrumentVersionRef, stripeSessionId = t.StripeSessionId, amount = t.Amount, stripeAmount = (long)(t.Amount * 100), currency = "EUR",
		expirationDate = (DateTime?)t.CreatedOn.AddDays(PaymentDays), expiresIn = (TimeSpan?)(t.CreatedOn.AddDays(PaymentDays) - DateTime.UtcNow),
		// The same facts under the names the app's print code reads.
		status = t.Status, level = t.Level, itemRef = t.Level == 3 ? string.Join(',', t.Pages) : t.InstrumentRef ?? t.EditionRef, createdOn = t.CreatedOn, modifiedOn = t.ModifiedOn,
		expireTime = t.CreatedOn.AddDays(PaymentDays) - DateTime.UtcNow, externalRedirectUrl = (string)null,
	};

	static object Request(PrintRequest r) => new
	{
		printRequestId = r.Id, userRef = r.UserId, level = r.Level, printTransactionRef = r.TransactionRef, instrumentRef = r.InstrumentRef,
		instrumentVersionRef = r.InstrumentVersionRef, pages = r.Pages, annotationLayerRefs = r.Layers, tokenExpirationDate = r.Expires, jwt = r.Jwt,
	};
}
