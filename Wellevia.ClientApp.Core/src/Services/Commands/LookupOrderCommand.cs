using System;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    ///     Triggers a Lookup for a particular Order
    /// </summary>
    public class LookupOrderCommand
    {
        private readonly IDialogService _dialogService;

        public LookupOrderCommand(IDialogService dialogService)
        {
            // A null dialog service throws here, so the field is never null once the object
            // exists.
            _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
        }
    }
}
