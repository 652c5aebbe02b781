using System;
using System.Collections.Generic;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Shared;
using Plugin.Connectivity;

namespace Wellevia.ClientApp.Core.Factory
{
	/// <summary>
	/// Holds the connectivity settings in a static field, so each new instance replaces the value
	/// seen by all instances.
	/// </summary>
	public sealed class KdaStoreItemFactory : IKdaStoreItemFactory
	{
		private Dictionary<LinkType, Func<NavLink, KdaSettings, KdaStoreItem>> linkTypes;

		private static IConnectivitySettings _connectivitySettings;
		private static IMvxLog _log;

		public KdaStoreItemFactory(IConnectivitySettings connectivitySettings)
		{
			_connectivitySettings = connectivitySettings;
			_log = MvxLog.Instance;
			linkTypes = new Dictionary<LinkType, Func<NavLink, KdaSettings, KdaStoreItem>>
			{
				{ LinkType.Instrument, CreateFromInstrument },
				{ LinkType.SharedMusic, CreateFromInstrument },
				{ LinkType.Annotation, CreateFromInstrument },
				{ LinkType.Preview, CreateFromPreview },
				{ LinkType.Uploads, CreateFromUpload },
				{ LinkType.LocalUploads, CreateFromUpload },
				{ LinkType.UploadInPlaylist, CreateFromUpload }
			};
		}

		/// <summary>
		/// Picks the builder for the link's type; a link of another type, or of a class the builder
		/// does not know, gets an item holding only the link's id, title and type. A score opened
		/// from a local upload is marked as one.
		/// </summary>
		public KdaStoreItem Create(NavLink parameter, KdaSettings settings)
		{
			var item = (linkTypes.TryGetValue(parameter.LinkType, out var create) ? create(parameter, settings) : null)
				?? CreateFromLink(parameter);
			item.IsLocalUpload |= settings?.Source == ScoreSourceType.LocalUpload;
			_log?.Trace($"{nameof(KdaStoreItemFactory)}: item {item.Id} built from a {parameter.LinkType} link");
			return item;
		}

		/// <summary>
		/// The item is keyed by the instrument version, the part that is opened; the part's cover
		/// wins over the edition's.
		/// </summary>
		public KdaStoreItem Create(InstrumentEditionModel instrumentEditionModel)
		{
			var instrument = instrumentEditionModel.Instrument;
			var edition = instrumentEditionModel.Edition;
			var item = NewItem(instrument.InstrumentVersionRef ?? instrument.Id, LinkType.Instrument);
			item.Title = edition?.Title ?? instrument.Title;
			item.Cover = (instrument.CoverImage ?? edition?.CoverImage)?.Url;
			item.Instrumentation = instrument.Title;
			item.InstrumentationIcons = instrument.Icons == null ? null : string.Join(",", instrument.Icons);
			item.Publisher = edition?.Publisher?.Name;
			item.PublisherId = edition?.Publisher?.Id;
			item.Genre = edition?.Genre == null ? null : string.Join(",", edition.Genre);
			item.Opus = edition?.Opus;
			item.Artist = edition?.ArtistName ?? edition?.Artist?.Name;
			return item;
		}

		/// <summary>
		/// A store item's trial version opens as a preview, any other as the part itself.
		/// </summary>
		public KdaStoreItem Create(StoreItem storeItem)
		{
			return NewItem(storeItem.Id, storeItem.Type == StoreItemType.TrialVersion ? LinkType.Preview : LinkType.Instrument);
		}

		private KdaStoreItem CreateFromInstrument(NavLink parameter, KdaSettings settings)
		{
			var link = parameter as InstrumentNavLink;
			if (link?.InstrumentModel == null)
				return null;

			var item = Create(new InstrumentEditionModel { Instrument = link.InstrumentModel, Edition = link.EditionModel });
			item.ResourceType = (int)parameter.LinkType;
			return item;
		}

		/// <summary>
		/// A preview keeps its token, campaign and token expiry, so the viewer can tell when the
		/// preview runs out.
		/// </summary>
		private KdaStoreItem CreateFromPreview(NavLink parameter, KdaSettings settings)
		{
			var link = parameter as PreviewNavLink;
			if (link == null)
				return null;

			var item = link.InstrumentModel != null
				? Create(new InstrumentEditionModel { Instrument = link.InstrumentModel, Edition = link.EditionModel })
				: NewItem(link.InstrumentRef ?? link.PreviewTokenId, LinkType.Preview);
			item.ResourceType = (int)LinkType.Preview;
			item.TokenId = link.PreviewTokenId;
			item.CampaignId = link.CampaignRef;
			item.PreviewTokenExpireTime = link.PreviewTokenExpireAt;
			return item;
		}

		private KdaStoreItem CreateFromUpload(NavLink parameter, KdaSettings settings)
		{
			var link = parameter as UploadNavLink;
			if (link == null)
				return null;

			var item = NewItem(link.Id?.ToString(), parameter.LinkType);
			item.Title = link.Title;
			item.Cover = link.Cover;
			item.Artist = link.Artist;
			item.Instrumentation = link.Instrument;
			item.UserFileRefId = link.UserFileRefId;
			item.IsLocalUpload = parameter.LinkType == LinkType.LocalUploads;
			return item;
		}

		private static KdaStoreItem CreateFromLink(NavLink parameter)
		{
			var item = NewItem(parameter.Id?.ToString(), parameter.LinkType);
			item.Title = parameter.Title;
			return item;
		}

		private static KdaStoreItem NewItem(string id, LinkType linkType)
		{
			var now = DateTime.UtcNow;
			return new KdaStoreItem
			{
				Id = id,
				CreatedAt = now,
				UpdatedAt = now,
				ResourceType = (int)linkType
			};
		}
	}

}
