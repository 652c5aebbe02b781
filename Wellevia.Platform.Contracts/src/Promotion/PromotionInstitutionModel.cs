/*
 * Carries institution data in settable auto-properties with no logic or checks; unset strings stay
 * null.
 */
namespace Wellevia.Platform.Contracts.Promotion
{
    public class PromotionInstitutionModel
    {
        public string InstitutionRef { get; set; }

        public string InstitutionName { get; set; }

        public string Slug { get; set; }

        public bool IsFeatured { get; set; }

        /// <summary>
        /// An unset order reads as 0, the same as an explicitly assigned zero.
        /// </summary>
        public int FeaturedDisplayOrder { get; set; }

        public string CoverUrl { get; set; }

        public string InstitutionDescription { get; set; }

        public string FeaturedLogo { get; set; }
    }
}
