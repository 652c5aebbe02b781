/*
 * Specialises the ribbon view model for work titles. The constructor passes all six services
 * unchanged to the base ribbon. SetPerformancePermissonInfo stores a performance-permission flag
 * and an identifier in private fields.
 */
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.PreviewScore;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class WorktitleRibbonViewModel : RibbonViewModel
    {
        private bool _isPerformancePermissonRequired;

        private string _zinfoniaId;

        public WorktitleRibbonViewModel(IDialogService dialogService,
            IUserProfileManager userProfileManager,
            IScoreAccessLimitationService scoreAccessLimitationService,
            IMvxNavigationService navigationService,
            IDynamicSeatsService dynamicSeatsService,
            IAuthenticationHandler authenticationHandler)
            : base(dialogService, userProfileManager, scoreAccessLimitationService, navigationService, dynamicSeatsService, authenticationHandler)
        {
        }

        /// <summary>
        /// The attribute stops the JIT from inlining this method, so it always runs as its own call
        /// frame.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetPerformancePermissonInfo(
            bool isPerformancePermissonRequired,
            string zinfoniaId)
        {
            // Each call overwrites both values, and a null identifier is stored as is.
            _isPerformancePermissonRequired = isPerformancePermissonRequired;
            _zinfoniaId = zinfoniaId;
        }
    }
}
