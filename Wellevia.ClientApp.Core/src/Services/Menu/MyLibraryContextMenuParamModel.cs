/*
 * Holds the IsRegistered and IsAutoProfile flags, which the constructor sets once and other
 * classes can only read.
 */
namespace Wellevia.ClientApp.Core.Services.Menu
{    
    public class MyLibraryContextMenuParamModel
    {
		public MyLibraryContextMenuParamModel(bool isRegistered, bool isAutoProfile)
		{
			IsRegistered = isRegistered;
			IsAutoProfile = isAutoProfile;
		}

		public bool IsRegistered { get; private set; }
		public bool IsAutoProfile { get; private set; }
	}
}
