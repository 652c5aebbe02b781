/*
 * An internal class with only a parameterless constructor and a private constant scale step.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking.Transforms {
    internal class TouchManipulationManager {
        private const float _mouseScaleStep = 0.16f;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TouchManipulationManager() { }
    }
}
