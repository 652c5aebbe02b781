using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Printing;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Print;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    public class WorktitlePrintViewModel : BasePrintViewModel
    {
        private readonly IPlatformInvoke<IEditionApi> _editionPlatform;

        private readonly IPrintNavigationService _printNavigationService;

        private MvxObservableCollection<InstrumentViewModel> _parts = new MvxObservableCollection<InstrumentViewModel>();

        public IList<InstrumentViewModel> Parts => _parts;

        public IMvxAsyncCommand CloseCommand { get; set; }

        public bool HasParts => !Parts.IsNullOrEmpty();

        public override string OkButtonLabel => "Print All";

        public Action<PrintNavLink> NavigateToInstrument { get; set; }

        public override bool IsPaid => Parts.All(item => item.PrintStatus.IsPaid);

        /// <summary>
        /// Throws on an empty parts list; use only when HasParts is true.
        /// </summary>
        public override string Price => $"{Parts.First().PrintStatus.Price}/{Parts.Count}";

        public override void Setup(PrintNavLink parameter)
        {
            base.Setup(parameter);

            // Loading runs off the calling thread so Setup returns at once; the view model shows
            // the loading state until SetupViewModel is awaited.
            _ = Task.Run(
                async () =>
                {
                    await SetupViewModelForLoading(ApiErrorLabel);

                    try
                    {
                        var printNavLink = await _printNavigationService.GetVersionNavLinkAsync(parameter.InstrumentVersionRef);

                        // The edition comes from the version link resolved above, not from the
                        // parameter directly.
                        var editionModel = await _editionPlatform.CatchApiExceptionAsync(api => api.GetEditionAsync(printNavLink.EditionRef, printNavLink.EditionVersion));

                        if (editionModel == null)
                            throw new PlatformInvokeException(HttpStatusCode.NotFound);

                        // Parts are requested in a single page of up to 1000 items, so an edition
                        // with more parts would get only the first 1000.
                        var parts = await _editionPlatform.CatchApiExceptionAsync(api => api.GetInstrumentsWithParentAsync(editionModel.EditionRef.Ref, editionModel.EditionRef.Version, editionModel.Parts.Select(p => p.PartRef).ToList(), 0, 1000));

                        var editionPayment = await PrintPlatformInvoke.CatchApiExceptionAsync(api => api.GetPrintStatus(editionModel.EditionRef.Ref, editionModel.EditionRef.Version));

                        if (editionPayment == null || parts == null)
                            throw new PlatformInvokeException(HttpStatusCode.NotFound);

                        // Parts keep the edition's order; First throws if the fetched list lacks a
                        // part, which lands in the general catch below.
                        _parts = new MvxObservableCollection<InstrumentViewModel>(editionModel.Parts.Select(part => new
                        {
                            part = parts.First(item => item.InstrumentRef == part.PartRef),
                            viewModel = this
                        }).Select(item => new InstrumentViewModel(item.part, printNavLink, item.viewModel.NavigateToInstrument, item.viewModel.UpdatePrintStatus, item.viewModel.UpdatePrintItemStatusAction, item.viewModel._printNavigationService)));

                        // Payment status is applied to each part only for printable editions;
                        // otherwise the parts keep their initial status.
                        if (editionModel.IsPrintable)
                        {
                            foreach (var item in Parts)
                            {
                                UpdatePrintItemStatusAction(item, editionPayment);
                            }

                            // The edition status refresh is started without awaiting, so its
                            // errors do not reach these catch blocks.
                            _ = UpdateEditionPrintStatus(parameter);
                        }

                        await SetupViewModel();
                    }
                    catch (PlatformInvokeException ex)
                    {
                        await SetupViewModel(error: ex.Message);
                    }
                    catch (HttpRequestException ex)
                    {
                        await SetupViewModel(error: ex.Message);
                    }
                    catch (Exception ex)
                    {
                        await SetupViewModel(error: ex.Message);
                        throw;
                    }
                });
        }

        public override void CleanUp()
        {
            base.CleanUp();

            foreach (var item in Parts)
            {
                item.CleanUp();
            }
        }

        protected override void SetupViewPrintStatus()
        {
            Parts.ForEach(item => item.PrintStatus.ViewPrintStatus());
        }
    }
}
