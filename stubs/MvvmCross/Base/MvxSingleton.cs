// Stand-in for MvvmCross (not served): holds the one current instance of a service interface.
namespace MvvmCross.Base
{
    public abstract class MvxSingleton<TInterface> where TInterface : class
    {
        private static TInterface _instance;

        /// <summary>The instance created last; null until one is created.</summary>
        public static TInterface Instance => _instance;

        protected MvxSingleton()
        {
            _instance = this as TInterface;
        }
    }
}
