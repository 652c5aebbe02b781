/*
 * Holds the integer error codes that API operations return, grouped into nested static classes by
 * feature and often by operation, and read as a path such as
 * ApiErrorCodes.PrintPayments.Get.NoData. The same number means different things in different
 * groups, so a code only makes sense together with its group. Most groups put None at 0, but each
 * group numbers the rest on its own terms. One group uses strings instead of integers.
 */
namespace Wellevia.Shared
{
	public static class ApiErrorCodes
	{
		/// <summary>
		/// Generic set of codes. Other groups repeat its first three values but can differ after
		/// them, as Uploads does.
		/// </summary>
		public static class DefaultErrorCodes
		{
			public const int None = 0;
			public const int InvalidInput = 1;
			public const int NoData = 2;
		}

		public static class PresetSymbol
		{
			public static class Get
			{
				public const int None = 0;
				public const int InvalidInput = 1;
				public const int NoData = 2;
			}
		}

		/// <summary>
		/// Has the same names and values as ReferredUserErrorCodes below, but the two are separate
		/// constants, so changing one leaves the other as it is.
		/// </summary>
		public static class ReferralCodeErrorCodes
		{
			public const int None = 0;
			public const int InvalidInput = 1;
			public const int NoData = 2;
			public const int CodeNotEligible = 3;
		}

		public static class ReferredUserErrorCodes
		{
			public const int None = 0;
			public const int InvalidInput = 1;
			public const int NoData = 2;
			public const int CodeNotEligible = 3;
		}

		/// <summary>
		/// NoData is 3 here rather than 2, because InvalidModelId takes 2. InvalidFile and
		/// NotProcessed follow at 4 and 5.
		/// </summary>
		public static class Uploads
		{
			public const int None = 0;
			public const int InvalidInput = 1;
			public const int InvalidModelId = 2;
			public const int NoData = 3;
			public const int InvalidFile = 4;
			public const int NotProcessed = 5;

			/// <summary>
			/// Nested set for the file update. It stops at NoData, so InvalidFile and NotProcessed
			/// cannot come from it.
			/// </summary>
			public static class Patch_UpdateUserFileAsync
			{
				public const int None = 0;
				public const int InvalidInput = 1;
				public const int InvalidModelId = 2;
				public const int NoData = 3;
			}
		}

		public static class ProductReviewErrorCodes
		{
			public const int None = 0;
			public const int SatisfactionIsOutOfRange = 1;
			public const int ReviewEnvironmentInfoIsNull = 2;
		}

		/// <summary>
		/// Codes run from 0 to 9 with no gaps, and None is 0.
		/// </summary>
		public static class SubscriptionOfferErrorCodes
		{
			public const int None = 0;
			public const int ReceiptNotFound = 1;
			public const int StoreNotSupported = 2;
			public const int CantRedeemCode = 3;
			public const int CodeNotRedeemable = 4;
			public const int CantRedeemReferred = 5;
			public const int ReferralNotRedeemable = 6;
			public const int UserInActiveOffer = 7;
			public const int AppliedCodeIsNotLatest = 8;
			public const int AlreadyRedeemed = 9;

		}

		public static class Playlist
		{
			/// <summary>
			/// This is the only code in the group and its value is 0, so here zero names an error
			/// rather than None.
			/// </summary>
			public const int InvalidItem = 0;
		}

		public static class PrintDemand
		{

			public static class Get
			{
				public const int None = 0;
				public const int InvalidInput = 1;
				public const int NoData = 2;
			}

			public static class Create
			{
				public const int None = 0;
				public const int InvalidInput = 1;
			}
		}

		public static class Camapigns
		{
			public static class Get
			{
				public const int None = 0;
				public const int WrongCamapign = 1;
				public const int CamapignNotFound = 2;
			}
		}

		public static class PreviewTokens
		{
			public static class Get
			{
				public const int None = 0;
				public const int WrongToken = 1;
				public const int WrongCamapign = 2;
				public const int TokenNotFound = 3;

			}
			public static class Create
			{
				public const int None = 0;
				public const int CampaignNotFound = 1;
				public const int EditionNotFound = 2;
				public const int FullscoreInstrumentNotFound = 3;
				public const int InvalidInput = 4;
			}
		}

		public static class Instrument
		{
			/// <summary>
			/// Uses the same names as GetPagePreview below, but there WrongPage takes 1 and shifts
			/// the rest by one, so TokenExpired is 4 here and 5 there. PhoneNotVerified exists only
			/// in this set.
			/// </summary>
			public static class GetPagesDataPreview
			{
				public const int None = 0;
				public const int WrongToken = 1;
				public const int WrongCampaign = 2;
				public const int TokenNotFound = 3;
				public const int TokenExpired = 4;
				public const int InstrumentNotFond = 5;
				public const int PhoneNotVerified = 6;
			}

			public static class GetPagePreview
			{
				public const int None = 0;
				public const int WrongPage = 1;
				public const int WrongToken = 2;
				public const int WrongCampaign = 3;
				public const int TokenNotFound = 4;
				public const int TokenExpired = 5;
				public const int InstrumentNotFond = 6;
			}
		}

		public static class PreviewTokenTracking
		{
			public static class Get
			{
				public const int None = 0;
				public const int InvalidInput = 1;
				public const int NoData = 2;
			}

			public static class Create
			{
				public const int None = 0;
				public const int InvalidInput = 1;
				public const int WrongTrackingItem = 2;
			}
		}

		/// <summary>
		/// Codes 1 to 4 concern claims and 5 concerns the API key.
		/// </summary>
		public static class ContextTokenErrorCodes
		{
			public const int None = 0;
			public const int ClaimsAreNull = 1;
			public const int ClaimsAreEmpty = 2;
			public const int ClaimsHasInvalidKey = 3;
			public const int ClaimsHasInvalidProfileId = 4;
			public const int InvalidApiKey = 5;
		}

		public static class PrintRequests
		{
			public static class Create
			{
				public const int None = 0;
				public const int InvalidInput = 1;
			}
		}

		public static class PrintPricing
		{

			public static class GetInstrument
			{
				public const int None = 0;
				public const int InvalidInput = 1;
				public const int NoData = 2;
			}


			public static class GetEdition
			{
				public const int None = 0;
				public const int InvalidInput = 1;
				public const int NoData = 2;
			}
		}

		public static class PrintPayments
		{
			public static class Get
			{
				public const int None = 0;
				public const int InvalidInput = 1;
				public const int NoData = 2;
			}

			public static class Create
			{
				public const int None = 0;
				public const int InvalidInput = 1;
			}

			/// <summary>
			/// Stripe outcome codes, with None at 0 and Charge at 1.
			/// </summary>
			public static class Stripe
			{
				public const int None = 0;
				public const int Charge = 1;
			}

		}

		/// <summary>
		/// These values are strings rather than integers, so callers compare them as strings and
		/// cannot use them where the other groups' int codes are expected.
		/// </summary>
		public static class EnhancedInstitutionErrorCodes
		{
			public const string None = "0";
			public const string GroupNotFound = "1";
			public const string UserNotFound = "2";
			public const string UserAlreadyRegistered = "3";
		}

		public static class DeepLinks
		{
			public const int None = 0;
			public const int InvalidInput = 1;
		}
	}
}
