/*
 * Holds the numeric tuning values for drawing symbols: arrow angle, head length, bracket edge
 * length and several slur values. Outside code fills them through the nested Builder. Its chained
 * setters all write into one Settings object made when the Builder is created. Build hands back
 * that same object. Any value never set keeps its type's default of zero.
 */
namespace Wellevia.DynamicSymbols
{
    /// <summary>
    /// Properties can only be set from inside this class, so the nested Builder is the intended way
    /// to fill them.
    /// </summary>
    public class Settings
    {
        public int ArrowAngle { get; private set; }
        public int HeadLength { get; private set; }
        public int BracketEdgeLength { get; private set; }
        public int DefaultSlurHeight { get; private set; }
        /// <summary>
        /// Both slur multipliers are stored as given; nothing here checks that the minimum is at
        /// most the maximum.
        /// </summary>
        public float MaxSlurHeightMultiplier { get; private set; }
        public float MinSlurHeightMultiplier { get; private set; }
        public float SlurFuncCoefficient { get; private set; }
        public float SlurPullCoefficient { get; private set; }
        public float SlurDefaultRange { get; private set; }

        public class Builder
        {
            /// <summary>
            /// The one instance that every setter writes to and that Build returns.
            /// </summary>
            private readonly Settings _settings;

            public Builder()
            {
                // Created up front, so a Build with no setter calls yields all zeros.
                _settings = new Settings();
            }

            public Builder SetArrowAngle(int arrowAngle)
            {
                _settings.ArrowAngle = arrowAngle;
                // Returning the builder lets calls chain, e.g. new
                // Builder().SetArrowAngle(30).SetHeadLength(12).Build().
                return this;
            }

            public Builder SetHeadLength(int headLength)
            {
                _settings.HeadLength = headLength;
                return this;
            }

            public Builder SetBracketEdgeLength(int bracketEdgeLength)
            {
                _settings.BracketEdgeLength = bracketEdgeLength;
                return this;
            }

            public Builder SetDefaultSlurHeight(int defaultSlurHeight)
            {
                _settings.DefaultSlurHeight = defaultSlurHeight;
                return this;
            }

            public Builder SetMaxSlurHeightMultiplier(float maxSlurHeightMultiplier)
            {
                _settings.MaxSlurHeightMultiplier = maxSlurHeightMultiplier;
                return this;
            }

            public Builder SetMinSlurHeightMultiplier(float minSlurHeightMultiplier)
            {
                _settings.MinSlurHeightMultiplier = minSlurHeightMultiplier;
                return this;
            }

            public Builder SetSlurFuncCoefficient(float slurFuncCoefficient)
            {
                _settings.SlurFuncCoefficient = slurFuncCoefficient;
                return this;
            }

            public Builder SetSlurPullCoefficient(float slurPullCoefficient)
            {
                _settings.SlurPullCoefficient = slurPullCoefficient;
                return this;
            }

            public Builder SetSlurDefaultRange(float slurDefaultRange)
            {
                // Setters may be called in any order; calling one twice keeps the last value.
                _settings.SlurDefaultRange = slurDefaultRange;
                return this;
            }

            public Settings Build()
            {
                // Returns the shared object, not a copy, so a setter called after Build still
                // changes the Settings already handed out, and every Build call on this builder
                // returns the same instance.
                return _settings;
            }
        }
        
        /// <summary>
        /// Internal, so code outside this library gets instances only through Builder.
        /// </summary>
        internal Settings() {}

    }
}
