using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Utils
{
	public class Localization
	{
		/// <summary>
		/// A static field, so its value is shared by all instances.
		/// </summary>
		static AppResource _localizedResources;
		public AppResource LocalizedResources
		{
			get;
		}
	}
}
