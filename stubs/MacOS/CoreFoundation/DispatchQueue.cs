// Stand-in for CoreFoundation (macOS host, not available here): a named dispatch queue.

namespace CoreFoundation
{
	public class DispatchQueue
	{
		public DispatchQueue(string label) { Label = label; }

		public string Label { get; }
	}
}
