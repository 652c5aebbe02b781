/*
 * Declares a Preserve marker attribute that can go on types and most kinds of member, with
 * AllMembers and Conditional as plain public flags and no logic of its own.
 */
namespace RefitInternalGenerated
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum | System.AttributeTargets.Constructor | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event | System.AttributeTargets.Interface | System.AttributeTargets.Delegate)]
    internal sealed class PreserveAttribute : System.Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
