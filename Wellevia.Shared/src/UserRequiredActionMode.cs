namespace Wellevia.Shared
{
	using System;

	public enum UserRequiredActionMode
	{
		Local,
		WebView,
		Browser,
		AuthSession,
		/// <summary>
		/// StoreFront stays at 4 so that AppStore and Overlay keep 5 and 6.
		/// </summary>
		[Obsolete("Store front AKA NL will be discontinued")]
		StoreFront,
		AppStore,	//added because the platform cant rely on StoreFront anymore
		Overlay,
	}
}
