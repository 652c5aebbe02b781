using System;
using System.Collections.Generic;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Utils
{
	public static class Constants
	{
		/// <summary>
		/// Constants for feature flags
		/// </summary>
		public static class FeatureFlags
		{
			public static readonly bool IsPrintingEnabled = false;
			public static readonly bool IsSearchFilteringEnabled = false;
			public static readonly bool IsSettingsEnabled = false;
		}

		public static class RequestOptions
		{
			/// <summary>
			/// Two minutes; the library tabs use this as the deadline for each parent item's whole
			/// run of child requests, not per request.
			/// </summary>
			public static readonly TimeSpan CancellationTokenSourceTimespan = new TimeSpan(0, 0, 2, 0);

		}

		public static class ScoreViewerConfig
		{
			public static int PollingIntervalInMilliseconds
			{
				// Write-only: setting it changes the shared viewer polling interval, so every
				// score viewer picks up the new value.
				set => BaseScoreViewModel.TimeInterval = TimeSpan.FromMilliseconds(value);
			}
			/// <summary>
			/// Page numbering in the viewer starts at one, not zero.
			/// </summary>
			public const int StartingPage = 1;
			public const float ScoreMargin = 0.025f;
		}

		public static class MultiloginSignalREvents
		{
			public static string Connect => "Connect";
			public static string Disconnect => "Disconnect";
			public static string HubDisconnect => "onDisconnect";
		}

		public static class Colors
		{
			/// <summary>
			/// Looking into Figma App (color-palette-vectorial-color-name), the correct name is COUNTRY CLUB:
			/// #738391
			/// So it's renamed to ColorPrimary
			/// </summary>
			public const string ColorPrimary = "#738391";
			public const string Cream = "#F7F3F2";
			public const string Accent = "#17AD74";

			/// <summary>
			/// Eight hex digits: the last pair is the alpha channel.
			/// </summary>
			public const string BotticelliWithOpacity = "#87A9B166";

			public static class Lasso
			{
				public static string DarkBlueGray => "#2A5C70";
				public static string SteelColor => "#738598";
				public static string LightGray => "#E9EDF1";
			}
		}

		public static class Image
		{
			/// <summary>
			/// Image modifications
			/// </summary>
			public static class Size
			{
				/// <summary>
				/// Pixel edge used when requesting big images.
				/// </summary>
				public const int Big = 300;
			}

			public static class Transformation
			{
				/// <summary>
				/// Transformer for the circle shape
				/// </summary>
				public static List<ITransformation> CircleTransformation { get; } =
					new List<ITransformation> { new CircleTransformation() };

				/// <summary>
				/// Transformer for the blurred image
				/// </summary>
				public static List<ITransformation> BlurredTransformation { get; } =
					new List<ITransformation> { new BlurredTransformation() };

				/// <summary>
				/// Transformer for the rounded corners shape
				/// </summary>
				public static List<ITransformation> RoundedTransformation { get; } =
					new List<ITransformation> { new RoundedTransformation() };
			}

			/// <summary>
			/// File name for different images
			/// </summary>
			public static class FileName
			{
				public const string Profile = "wellevia.userprofile.cover";
				public const string ProfileTemp = "wellevia.userprofile.tempcover";
				public const string Playlist = "wellevia.playlist.cover";
			}

			public static class ServerSize
			{
				/// <summary>
				/// Each value starts with '&amp;', so it can only be appended to a URL that already
				/// has a query string.
				/// </summary>
				public const string Small = "&size=small";
				public const string Medium = "&size=medium";
				public const string Large = "&size=large";
			}
		}

		public static class AgeGate
		{
			/// <summary>
			/// Users must be at least this age to pass the age gate.
			/// </summary>
			public const int AdmissibleAge = 12;
		}

		public static class ApiKeys
		{
			public const string SignUpApiKey = "YOUR_SIGNUP_API_KEY";
		}

		public static class Assets
		{
			/// <summary>
			/// Marker compared against asset ids to show an asset is not available.
			/// </summary>
			public const string NotAvailable = "BAADF00D";
			public const string NotAvailableUrl = "https://notavailable";
		}

		public static class BrowserAuth
		{
			public const string RedirectUri = "nkodasignin://?authtoken=";
		}

		public static class CallbackAnalyticsParameters
		{
			public const string Artist = "artist";
			public const string CaptureInfo = "CaptureInfo";
			public const string CarouselItemTitle = "carousel_item_title";
			public const string ClassName = "class_name";
			public const string Email = "email";
			public const string FlowType = "flow_type";
			public const string InitedByUser = "initedByUser";
			public const string Message = "message";
			public const string MethodName = "method_name";
			public const string Type = "type";
			public const string UserId = "wellevia_user_profile_id";
			public const string Value = "value";
			public const string ViewModelName = "view_model_name";
			public const string LinkRef = "wellevia_link_ref";
			public const string LinkType = "wellevia_link_type";
			public const string StartingPage = "wellevia_starting_page";
			public const string AuthenticationMode = "wellevia_authentication_mode";
			public const string AuthenticationActionType = "wellevia_authentication_type";
			public const string LayoutMode = "layout_mode";
			public const string DisplayOrientation = "dispay_orientation";
			public const string ShareLink = "wellevia_share_link";
		}

		/// <summary>
		/// For "options" parts & material dialogues icon names
		/// </summary>
		public static class ContextMenuIcon
		{
			public const string ToLibrary = "plus";
			public const string Playlist = "playlist";
			public const string Artist = "educational";
			public const string Print = "print";
			public const string Share = "share";
			public const string Edit = "annotations";
			public const string Delete = "cross";
			public const string Tick = "tick";
			public const string StoreOffline = "storeoffline";
			public const string PresetList = "presetlist";
			public const string Settings = "settings";
			public const string Personalize = "personalize";
			public const string Support = "help";
			public const string Logout = "logout";
		}

		public static class CustomControlSettings
		{
			public const int MaxDescriptionLength = 420;
		}

		public static class ExternalLinkKeys
		{
			public const string SearchTermKey = "SearchTerm";
			public const string DisplaySubscriptionKey = "DisplaySubscription";
		}

		/// <summary>
		/// Online resources needed for the application
		/// </summary>
		public static class FAQUrls
		{
			/// <summary>
			/// Link to FAQ page
			/// </summary>
			public const string FAQUrl = "http://www.sheetmusic.example/help";
		}

		public static class InstrumentOptions
		{
			public const string GenreTypeResourceName = "GenreType_";
			public const string PlayModeResourceName = "PlayOptions_";
			public const string DifficultyResourceName = "Difficulty_";
		}

		public static class OnboardingButtons
		{
			/// <summary>
			/// Login provider buttons are split into pages of three.
			/// </summary>
			public const int LoginProvidersPerPage = 3;
		}

		public static class PhoneVerification
		{
			/// <summary>
			/// PIN lenght for phone verification process
			/// </summary>
			public const int PinLenght = 4;
		}

		public static class PreviewScoreKeys
		{
			/// <summary>
			/// Value displayed if there is no name for the defult user
			/// </summary>
			public const string DefaultName = "defaultuser";
		}

		public static class PrintPayment
		{
			public const string RedirectUri = "nkodapayment://print";

		}

		public static class Regex
		{
			/// <summary>
			/// Alpha-Numeric Player level invitation code
			/// </summary>
			public const string AlphaNumericReferalCodeFormat = "^[A-Z0-9]{8}$";
			
			/// <summary>
			/// Alpha-Numeric pattern, allows multiline, allows Spaces, Digits Only
			/// example " åà•ø∑¨‘ƒß2  l.^p0  äffrom 763 d6fgh"
			/// </summary>
			public const string AlphaNumericWithSpacesExceptDigitsOnly = @"^[\d\s*]*\p{L}[\p{L}\d\s*]*$";
			/// <summary>
			/// At least six characters, with one digit, one upper-case and one lower-case letter.
			/// </summary>
			public const string PasswordComplexity = "(?=^.{6,}$)((?=.*\\d))(?![.\\n])(?=.*[A-Z])(?=.*[a-z]).*$";
			/// <summary>
			/// Digits only, with no leading '+'; strip other characters first, for example with
			/// RemoveNonDigits.
			/// </summary>
			public const string PhoneNumber = "^[\\d]+$";
			public const string CountryCode = "^[A-Z]{2}$";
		}

		public static class SearchSettings
		{
			/// <summary>
			/// Milliseconds to wait after the last keystroke before a search starts.
			/// </summary>
			public const ushort DebounceDelay = 250;
			public const int ItemsPerPage = 20;
		}

		public static class Sections
		{
			public const int DefaultSize = 3;
		}

		public static class ShareLinkParserKeys
		{
			public const string QueryKey = "ref";
			/// <summary>
			/// Share links begin with this scheme; the keys below are path segments, most of them
			/// ending in '/'.
			/// </summary>
			public const string HostName = "wellevia://";
			public const string AnnotationKey = "annotation/";
			public const string InstrumentKey = "instrument/";
			public const string EditionKey = "edition/";
			public const string PlaylistKey = "playlist/";
			public const string WorktitleKey = "worktitle/";
			public const string MusicianKey = "musician/";
			public const string ArtistKey = "artist/";
			public const string PublisherKey = "publisher/";
			public const string UploadsKey = "upload/";
			public const string SearchKey = "search";
			public const string PublisherId = "pid";
			public const string EditionCatalogId = "eid";
			public const string EditionNewKey = "work/";
			public const string PreviewKey = "preview";
			public const string SubscriptionKey = "subscription";
			public const string QuerySearchKey = "query";
			public const string SearchAllKey = "searchAll";
			public const string PreviewTokenIdKey = "tokenid";
			public const string CompaignIdKey = "cid";
			public const string MyLibraryTabKey = "my-library";
			public const string AuthToken = "authtoken";
		}

		public static class SocialAuthSettings
		{
			/// <summary>
			/// Upper bound for the sign-in flow; the unit is not stated here.
			/// </summary>
			public const int AuthTimeout = 600;
			public const string ClientId = "YOUR_CLIENT_ID";
			public const string UserCanceledErrorMsg = "UserCancel";
			public const string AuthScope = "openid profile offline_access wellevia.platform.api wellevia.platform.api.multilogin";
			public const string RedirectUri = "nkodasignin://callback";
			public const string ClientSecret = "YOUR_CLIENT_SECRET";
		}

		public static class Storages
		{
			public const string ServiceId = "com.wellevia.app";

			// SAVE FOR MIGRATION
			public const string MigrationKey = "com.wellevia.app.MigratedToXamarinEssentials";
			public const string MigrationMark = "1";


			// SECURE STORAGE KEYS
			public const string DefaultAccountId = "Default";

			/// <summary>
			/// The key in the KeyChain where we save tokens in <see cref="Xamarin.Essentials.SecureStorage"/>
			/// </summary>
			public const string TokenDataKey = "TokenData";

			/// <summary>
			/// The key in the KeyChain where we save CryptoData in <see cref="Xamarin.Essentials.SecureStorage"/>
			/// </summary>
			public const string CryptoDataKey = "CryptoData";
		}

		public static class StripePayment
		{
			public const string RedirectParam = "redirect";
			public const string ResultParam = "result";
			public const string SessionIdParam = "sessionId";
			public const string ResultSuccess = "success";
			public const string ResultCancel = "cancel";
			public const string AppRedirectUri = "nkodapayment://stripe/";
			/// <summary>
			/// Milliseconds between polls for a purchase result.
			/// </summary>
			public const int PurchasePollingInterval = 3_000;
			/// <summary>
			/// One Stripe cent times 10,000 gives micro-dollars; for example, 499 cents becomes
			/// 4,990,000.
			/// </summary>
			public const int StripeToMicros = 10_000; //Convert to micro dollars 1 cent stripe = 10_000 makes 100 times more for the wellevia invoice
		}

		/// <summary>
		/// Live URLs for Terms & Conddition and Privacy Policy
		/// </summary>
		public static class TermsAndConditionsUrls
		{
			public const string PrivacyPolicyUrl = "https://www.sheetmusic.example/legal/privacy-policy";
			public const string TermsAndConditionsUrl = "https://www.sheetmusic.example/legal/end-user-licence-agreement";
		}

		public static class TimerIntervals
		{
			public const int SubscriptionPopupCoverChangeInterval = 2500;
			public const int IpAddressExpirationInMinutes = 15;
			public const int NotificationDelay = 2000;
			public const int ScorePreviewPopupDelay = 5000;
			public const int OnboardingCarouselInterval = 5000;
		}

		/// <summary>
		/// Configurations for <see cref="Plugin.FilePicker.Abstractions"/>
		/// </summary>
		public static class UploadConfig
		{
			/// <summary>
			/// Maximum allowed file upload (for single file or the sum of multiple files) in bytes
			/// </summary>
			public const long MaxAllowedSize = 150 /*MB*/ * 1024 /*KB*/ * 1024 /*B*/;
		}

		public static class ZinfoniaUrls
		{
			/// <summary>
			/// Url sent by email to composer when requesting part
			/// </summary>
			public const string PermissionRequest = "https://www.zinfonia.com/zRequestParts.aspx?WID={0}&wellevia=request";

			/// <summary>
			/// Url sent by email to composer when requesting physical score
			/// </summary>
			public const string PhysicalPartsRequest = "https://www.zinfonia.com/zRequestParts.aspx?WID={0}&wellevia=parts";
		}

		public static class Collection
		{
			/// <summary>
			/// Most genres a playlist may carry.
			/// </summary>
			public const int CollectionGenreTypesMax = 5;
		}
	}
}
