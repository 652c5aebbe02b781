/*
 * Channel kinds. None is 0 and the default, then Institution through System follow at 1 to 5.
 */
namespace Wellevia.Shared
{
	public enum ChannelType
	{
		None,
		Institution,
		Influencer,
		Event,
		Marketing,
		System
	}
}
