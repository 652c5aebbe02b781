// Stand-in for MvvmCross (not served): shows the first screen once the setup is done.
namespace MvvmCross.ViewModels
{
    public interface IMvxAppStart
    {
        void Start(object hint = null);

        bool IsStarted { get; }

        void ResetStart();
    }
}
