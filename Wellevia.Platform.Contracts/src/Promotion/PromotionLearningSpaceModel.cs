/*
 * Pairs an email string with a video reference; nothing checks either value.
 */
namespace Wellevia.Platform.Contracts.Promotion
{
    public class PromotionLearningSpaceModel
    {
        public string Email { get; set; }

        public string VideoRef { get; set; }
    }
}
