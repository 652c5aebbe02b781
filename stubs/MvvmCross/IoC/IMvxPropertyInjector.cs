// Stand-in for MvvmCross (not served): fills properties of objects the container creates.
namespace MvvmCross.IoC
{
    public interface IMvxPropertyInjector
    {
        void Inject(object target);
    }
}
