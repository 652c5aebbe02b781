// Stand-in for WebKit (macOS host, not available here): the web view UI delegate protocol.
namespace WebKit
{
	public interface IWKUIDelegate
	{
	}
}
