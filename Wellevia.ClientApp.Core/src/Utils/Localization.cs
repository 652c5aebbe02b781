using MvvmCross.Localization;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Utils
{
	public class Localization : IMvxLanguageBinder
	{
		/// <summary>
		/// The binder the view models expose as TextSource; its texts come from AppResource.
		/// </summary>
		public static Localization Default { get; } = new Localization();

		/// <summary>
		/// A static field, so its value is shared by all instances.
		/// </summary>
		static AppResource _localizedResources;
		public AppResource LocalizedResources
		{
			get;
		}

		/// <summary>
		/// Returns the key itself when AppResource holds no text for it.
		/// </summary>
		public string GetText(string entryKey)
		{
			return AppResource.ResourceManager.GetString(entryKey) ?? entryKey;
		}

		public string GetText(string entryKey, params object[] args)
		{
			return string.Format(GetText(entryKey), args);
		}
	}
}
