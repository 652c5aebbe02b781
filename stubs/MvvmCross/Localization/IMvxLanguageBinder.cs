// Stand-in for MvvmCross (not served): localized texts by key, for view models to expose to views.
namespace MvvmCross.Localization
{
    public interface IMvxLanguageBinder
    {
        string GetText(string entryKey);

        string GetText(string entryKey, params object[] args);
    }
}
