// Stand-in for Xamarin.Forms.Platform.MacOS (not served): the system resources an application starts from (the
// platform's styles); none are defined here.
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.MacOS
{
	public class ResourcesProvider : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources()
		{
			return new ResourceDictionary();
		}
	}
}
