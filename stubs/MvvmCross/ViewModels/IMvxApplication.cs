// Stand-in for MvvmCross (not served): the core application that registers the services.
namespace MvvmCross.ViewModels
{
    public interface IMvxApplication
    {
        void Initialize();
    }
}
