/*
 * Holds the readings for one touch (altitude, force, azimuth and the input type), written through
 * property setters into private fields; a TouchActionEventArgs carries one instance in its
 * TouchAttributes property.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking {
    public class TouchAttributes {
        private float _altitude;
        private float _force;
        private float _azimuth;
        private TouchInputType _touchInputType;

        public float Altitude { [MethodImpl(MethodImplOptions.NoInlining)] set => _altitude = value; }
        public float Force { [MethodImpl(MethodImplOptions.NoInlining)] set => _force = value; }
        public float Azimuth { [MethodImpl(MethodImplOptions.NoInlining)] set => _azimuth = value; }
        public TouchInputType TouchInputType { [MethodImpl(MethodImplOptions.NoInlining)] set => _touchInputType = value; }
    }
}
