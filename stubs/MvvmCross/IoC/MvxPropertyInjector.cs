// Stand-in for MvvmCross (not served): after construction, sets each public writable property
// marked [MvxInject] that is still null to what the current container resolves for its type.
using System.Linq;
using System.Reflection;
using MvvmCross.Base;

namespace MvvmCross.IoC
{
    public class MvxPropertyInjector : IMvxPropertyInjector
    {
        public void Inject(object target)
        {
            var ioc = MvxSingleton<IMvxIoCProvider>.Instance;
            if (target == null || ioc == null)
                return;
            var properties = target.GetType()
                .GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.IsDefined(typeof(MvxInjectAttribute)) && p.CanRead && p.SetMethod != null && p.SetMethod.IsPublic);
            foreach (var property in properties)
            {
                if (property.GetValue(target) == null && ioc.TryResolve(property.PropertyType, out var service))
                    property.SetValue(target, service);
            }
        }
    }
}
