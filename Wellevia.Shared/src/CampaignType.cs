/*
 * Campaign kinds: DeepLinks is 0 and the default, and ScorePreview is 1.
 */
namespace Wellevia.Shared
{
public	enum CampaignType
	{
		DeepLinks,
		ScorePreview
	}
}
