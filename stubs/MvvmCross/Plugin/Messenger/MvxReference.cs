// Stand-in for MvvmCross (not served): how the messenger holds a subscriber's action.
namespace MvvmCross.Plugin.Messenger
{
    public enum MvxReference
    {
        /// <summary>Held only while the subscription token is referenced.</summary>
        Weak,

        /// <summary>Held until unsubscribed.</summary>
        Strong
    }
}
