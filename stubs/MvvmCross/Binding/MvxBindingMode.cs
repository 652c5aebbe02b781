// Stand-in for MvvmCross (not served): the directions a binding carries values in.
namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        /// <summary>The target binding's own default (two-way for editable controls, else one-way).</summary>
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource
    }
}
