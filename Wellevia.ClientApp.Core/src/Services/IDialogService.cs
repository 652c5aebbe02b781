/*
 * Dialog and popup contract for view models. Message dialogs and error dialogs return a nullable
 * bool, while popups and context menus return a bool. CallerMemberName and CallerFilePath let the
 * compiler fill in the caller's member name and file path without the caller passing them. A
 * spinner can be shown and hidden, IsSpinning reports its state, and CloseAllPopups dismisses open
 * popups.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IDialogService
    {
        /// <summary>
        /// Only the cancel button text is optional; leaving it null is allowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool?> ShowAsync(string message, string title, string OKButtonContent, string CancelButtonContent = null, [CallerMemberName] string callerMemberName = null, [CallerFilePath] string callerFilePath = null);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool?> ShowError(string message, [CallerMemberName] string callerMemberName = null, [CallerFilePath] string callerFilePath = null);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> ShowPopup<TViewModel>(TViewModel viewModel, [CallerMemberName] string callerMemberName = null, [CallerFilePath] string callerFilePath = null) where TViewModel : BasePopupViewModel;

        /// <summary>
        /// Unlike popups, context menus take an optional extra object and no caller information.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> ShowContextMenu<TViewModel>(TViewModel viewModel, object objectParam = null) where TViewModel : BaseMenuViewModel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task CloseAllPopups();

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task ShowSpinner();

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task HideSpinner();

        bool IsSpinning { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Takes the screenshot of what is shown, for the dialogs that send one along.
        /// </summary>
        Func<Task> SupplyScreenshot { get; set; }
    }
}
