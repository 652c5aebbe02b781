// Stand-in for MvvmCross (not served): turns a visibility into the platform's value (implemented by
// the host platform).
namespace MvvmCross.UI
{
    public interface IMvxNativeVisibility
    {
        object ToNative(MvxVisibility visibility);
    }
}
