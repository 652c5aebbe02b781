// Stand-in for MvvmCross's Mac platform (not served): the Mac presenter of view models' views.
using System.Collections.Generic;
using System.Reflection;
using MvvmCross.Presenters;

namespace MvvmCross.Platforms.Mac.Presenters
{
    public interface IMvxMacViewPresenter : IMvxViewPresenter
    {
        /// <summary>The assemblies whose view (controller) classes are shown for view models.</summary>
        void AddViewAssemblies(IEnumerable<Assembly> assemblies);
    }
}
