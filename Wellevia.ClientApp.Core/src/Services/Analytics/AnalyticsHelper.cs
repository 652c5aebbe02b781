/*
 * Gives static entry points for tracking navigation, taps, logins, shares and popups. TrackTap is
 * an extension method on any MvvmCross view model. TrackTap and TrackLogin take the caller's
 * member name from the compiler. A fixed set of popup view-model types is kept next to these
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;

namespace Wellevia.ClientApp.Core.Services.Analytics
{
    public static class AnalyticsHelper
    {
        /// <summary>
        /// This is a HashSet, so checking whether a type is listed is a constant-time lookup. Only
        /// TutorialViewModel is listed.
        /// </summary>
        private static readonly ISet<Type> _ignoredPopupViewModels = new HashSet<Type>
        {
            typeof(TutorialViewModel)
        };

        public static void TrackNavigation(string viewModelName = null)
        {
        }

        /// <summary>
        /// When memberName is not passed, the compiler fills it with the name of the calling
        /// member.
        /// </summary>
        public static void TrackTap(
            this IMvxViewModel viewModel, string message = null,
            [CallerMemberName] string memberName = null)
        {
        }

        /// <summary>
        /// memberName is filled in by the compiler like in TrackTap, and isSignup defaults to
        /// false.
        /// </summary>
        public static void TrackLogin(AuthenticationMode authenticationMode, [CallerMemberName] string memberName = null, bool isSignup = false)
        {
        }

        public static void TrackShare(ShareModel shareModel)
        {
        }

        /// <summary>
        /// Unlike in TrackTap and TrackLogin, callerMethodName and callerFilePath have no
        /// caller-info attributes, so they stay null unless passed.
        /// </summary>
        public static void TrackPopup(
            BasePopupViewModel popupViewModel = null,
            string message = null,
            string callerMethodName = null,
            string callerFilePath = null
        )
        {
        }
    }
}
