/*
 * A marker attribute that can go on almost any kind of declaration. The Xamarin linker keeps code
 * that carries an attribute named Preserve instead of stripping it.
 */
namespace RefitInternalGenerated {
	[global::System.AttributeUsage (global::System.AttributeTargets.Class|global::System.AttributeTargets.Struct|global::System.AttributeTargets.Enum|global::System.AttributeTargets.Constructor|global::System.AttributeTargets.Method|global::System.AttributeTargets.Property|global::System.AttributeTargets.Field|global::System.AttributeTargets.Event|global::System.AttributeTargets.Interface|global::System.AttributeTargets.Delegate)]
	[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	sealed partial class PreserveAttribute : global::System.Attribute
	{
		/// <summary>
		/// AllMembers asks the linker to keep every member of the marked type. Conditional keeps
		/// the member only if its type is kept anyway.
		/// </summary>
		public bool AllMembers = false;
		public bool Conditional = false;
	}
}
