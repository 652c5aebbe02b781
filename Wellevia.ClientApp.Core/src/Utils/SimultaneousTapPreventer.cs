namespace Wellevia.ClientApp.Core.Utils
{
    public class SimultaneousTapPreventer
    {
        private static object _lockObject = new object();

        private static SimultaneousTapPreventer _instance;

        /// <summary>
        /// True while one tap is being handled, so other taps are blocked until it is cleared.
        /// </summary>
        private bool _isAnyItemTaped;

        private SimultaneousTapPreventer()
        {
        }

        public static SimultaneousTapPreventer Instance { get; }
    }
}
