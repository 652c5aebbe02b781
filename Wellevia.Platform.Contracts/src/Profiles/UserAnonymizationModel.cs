/*
 * Holds one AnonymizationStatus value for a user; it has no behavior.
 */
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Profiles
{
	public class UserAnonymizationModel
	{
		public AnonymizationStatus AnonymizationStatus { get; set; }
	}
}
