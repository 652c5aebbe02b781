/*
 * Gathers a school's application details, contact data and free-form extras into one mutable
 * object with no validation, so counts, budget and requested funds accept any int, negatives
 * included.
 */
using Wellevia.Shared;
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Promotion
{
    public class PromotionMadeNotBornModel
    {
        public string FullName { get; set; }

        public string SchoolName { get; set; }

        public string SchoolPosition { get; set; }

        public string SchoolType { get; set; }

        public string County { get; set; }

        /// <summary>
        /// Each pupil count stands alone; nothing ties the GCSE or A-level counts to
        /// NumberOfPupils.
        /// </summary>
        public int NumberOfPupils { get; set; }

        public int NumberOfPremiumPupil { get; set; }

        public int NumberOfPupilsGCSE { get; set; }

        public int NumberOfPupilsALevelMusic { get; set; }

        public int AnnualMusicDepartmentBudget { get; set; }

        public string ProposedProjectDescription { get; set; }

        public int RequestedFunds { get; set; }

        public string SpendingDescription { get; set; }

        public string InspiringSupportCelebratingPotential { get; set; }

        public string Email { get; set; }

        public string PhoneNumber { get; set; }

        /// <summary>
        /// GetInTouchType is declared in Wellevia.Shared, not in this namespace.
        /// </summary>
        public GetInTouchType GetInTouchType { get; set; }

        public bool WantsToColaborate { get; set; }

        /// <summary>
        /// Starts as null, not as an empty dictionary, so callers must create it before adding
        /// keys; with the default comparer, keys are case-sensitive.
        /// </summary>
        public Dictionary<string, string> ExtraProperties { get; set; }
}
}
