using System;

namespace Wellevia.ClientApp.Mac.Views.Helpers
{
    /// <summary>
    /// Snaps a slider value to the nearest whole tick position.
    /// </summary>
    public static class NearestTickPositionHelper
    {
        public static int Calculate(double sliderValue)
        {
            return (int)Math.Round(sliderValue, MidpointRounding.AwayFromZero);
        }
    }
}
