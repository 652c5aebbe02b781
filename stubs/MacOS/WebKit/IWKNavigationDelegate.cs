// Stand-in for WebKit (macOS host, not available here): the navigation delegate protocol.
namespace WebKit
{
	public interface IWKNavigationDelegate
	{
	}
}
