using System.Collections.Generic;
using AppKit;

namespace Wellevia.ClientApp.ScorePlayer.Mac.Helpers
{
    /// <summary>
    /// Lays the hosted Forms pages out again when the screen (the window's size) changes.
    /// </summary>
    public static class ScreenHelper
    {
        private static readonly List<NSViewController> _hosted = new List<NSViewController>();

        /// <summary>
        /// The controller of a hosted page, until its view leaves the window.
        /// </summary>
        public static void Track(NSViewController controller)
        {
            if (!_hosted.Contains(controller))
                _hosted.Add(controller);
        }

        /// <summary>
        /// Each hosted page takes its view's new size; the pages whose views were removed are
        /// dropped.
        /// </summary>
        public static void ScreenDidChange()
        {
            _hosted.RemoveAll(controller => controller.View.Superview == null);
            foreach (var controller in _hosted.ToArray())
            {
                controller.View.Frame = controller.View.Superview.Bounds;
                controller.ViewDidLayout();
            }
        }
    }
}
