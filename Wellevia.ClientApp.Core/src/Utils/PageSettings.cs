using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Utils
{
    /// <summary>
    /// Page releated settings 
    /// </summary>
	public static class PageSettings
	{
	    /// <summary>
	    /// Uri settings
	    /// </summary>
		public static class ContinuationToken
		{
			/// <summary>
			/// Page one; with the separator from UriContinuationToken it forms tokens like "1#2".
			/// </summary>
			private const int FirstPageNr = 1;

			/// <summary>
			/// This is used to retrieve single Item with  continuation token
			/// in cases when Result contains ParentId like pid or WorkId
			/// or we need to resolve data based on Continuation token value (like WEC version 2 (refline))
			/// in Result.Content 
			/// </summary>
			private const int PageSizeForSingleItemWithContinuationToken = 2;
            /// <summary>
            /// Contains the reference line.
            /// </summary>
			public static string DefaultContinuationToken => $"{FirstPageNr}";
            /// <summary>
            /// Rerturns "1#2"
            /// </summary>
			public static string SingleItemWithContinuationToken => $"{FirstPageNr}{UriContinuationToken.PageSeparator}{PageSizeForSingleItemWithContinuationToken}";
		}
	}
}
