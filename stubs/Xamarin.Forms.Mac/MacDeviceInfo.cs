// Stand-in for Xamarin.Forms.Platform.MacOS (not served): the device information of a headless host with one
// 1440x900 screen at scale 1.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.MacOS
{
	public class MacDeviceInfo : DeviceInfo
	{
		private readonly Size _scaledScreenSize = new Size(1440, 900);

		public MacDeviceInfo()
		{
			CurrentOrientation = DeviceOrientation.Landscape;
		}

		public override Size PixelScreenSize => new Size(_scaledScreenSize.Width * ScalingFactor, _scaledScreenSize.Height * ScalingFactor);

		public override Size ScaledScreenSize => _scaledScreenSize;

		public override double ScalingFactor => 1.0;
	}
}
