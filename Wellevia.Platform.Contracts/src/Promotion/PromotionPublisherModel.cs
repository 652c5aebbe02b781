/*
 * Carries publisher data in settable properties; its field shapes mirror the institution model's,
 * but the two share no base type.
 */
namespace Wellevia.Platform.Contracts.Promotion
{
    public class PromotionPublisherModel
    {
        public string PublisherRef { get; set; }

        public string PublisherName { get; set; }

        public string Slug { get; set; }

        public bool IsFeatured { get; set; }

        public int FeaturedDisplayOrder { get; set; }

        public string CoverUrl { get; set; }

        public string PublisherDescription { get; set; }

        public string FeaturedLogo { get; set; }
    }
}
