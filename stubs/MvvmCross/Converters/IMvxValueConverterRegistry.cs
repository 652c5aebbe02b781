// Stand-in for MvvmCross (not served): value converters by name, for bindings that name theirs.
using System.Reflection;

namespace MvvmCross.Converters
{
    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);

        /// <summary>Adds every converter class of the assembly under its name less "ValueConverter" or "Converter".</summary>
        void AddOrOverwriteFrom(Assembly assembly);

        IMvxValueConverter Find(string name);
    }
}
