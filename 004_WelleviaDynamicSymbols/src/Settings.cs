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
        public float MaxSlurHeightMultiplier { get; private set; }
        public float MinSlurHeightMultiplier { get; private set; }
        public float SlurFuncCoefficient { get; private set; }
        public float SlurPullCoefficient { get; private set; }
        public float SlurDefaultRange { get; private set; }

        public class Builder
        {
            private readonly Settings _settings;

            public Builder()
            {
                _settings = new Settings();
            }
        }
        
        /// <summary>
        /// Internal, so code outside this library gets instances only through Builder.
        /// </summary>
        internal Settings() {}

    }
}
