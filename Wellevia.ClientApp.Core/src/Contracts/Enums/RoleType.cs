namespace Wellevia.Platform.Contracts.Enums
{
	/// <summary>
	/// The role the identity server puts in the user's role claim.
	/// </summary>
	public enum RoleType
	{
		User,
		Teacher
	}
}
