/*
 * Builds the related-content strips shown on an artist page. Populate starts an asynchronous load
 * that fetches all of the artist's strips from the content provider at once. Each non-null strip
 * is wrapped in a view model from the factory. The results are then appended to the observable
 * collection, and HasItems is announced again. If the load fails, the failure is dropped and the
 * collection stays unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.ViewModels
{
  public class ArtistDiscoverViewModel : MvxViewModel
  {
    protected readonly IMvxNavigationService _navigationService;    
    private readonly IMvxLog _log;
    private readonly IContentProvider _contentProvider;
    private readonly IContentViewModelFactory _contentViewModelFactory;
    /// <summary>
    /// The collection is created once and only appended to, so each Populate call adds another set
    /// of strips.
    /// </summary>
    private readonly MvxObservableCollection<IContentStripViewModel> _contentStrips;

    public ArtistDiscoverViewModel(IMvxNavigationService navigationService, IContentProvider contentProvider,
      IContentViewModelFactory contentViewModelFactory)
    {
      _navigationService = navigationService;
      _contentProvider = contentProvider;
      _contentViewModelFactory = contentViewModelFactory;
      _contentStrips = new MvxObservableCollection<IContentStripViewModel>();
    }

    /// <summary>
    /// Re-raised when strips are added, so bindings pick up the new value.
    /// </summary>
    public bool HasItems => ContentStrips.Count > 0;

    public MvxObservableCollection<IContentStripViewModel> ContentStrips => _contentStrips;

    public void Populate(ArtistModel model)
    {
      var contentLinks = model.ContentStrips;
      if (contentLinks == null)
      {
        return;
      }

      // The load is not awaited, so Populate returns before any strips arrive.
      LoadContentStrips(model)
        .ContinueWith(t =>
          {
            // A failed fetch or factory call faults the task, and no strips are added.
            if (t.IsFaulted)
            {
              return;
            }

            _contentStrips.AddRange(t.Result);
            RaisePropertyChanged(nameof(HasItems));
          });
    }

    private async Task<IEnumerable<IContentStripViewModel>> LoadContentStrips(ArtistModel model)
    {
      // Every fetch is started before any is awaited, so the fetches run together.
      var tasks = model.ContentStrips.Select(link => (_contentProvider.GetContentStrip(link.ContentStripRef), link)).ToArray();

      // WhenAll keeps the input order, so the strips come out in the artist's order. If any fetch
      // throws, the whole load faults.
      var contentStrips = await Task.WhenAll(tasks.Select(t => t.Item1));
      var viewModels = new List<IContentStripViewModel>();

      // Null strips are skipped, so a strip that is not found is simply left out.
      foreach (var contentStrip in contentStrips.Where(cs => cs != null))
      {
        // Each loaded strip is shown as it came, the way an offline bundle is.
        var viewModel = _contentViewModelFactory.Create(new ContentStripBundleModel(ContentStripSourceType.RelatedMusic, contentStrip), _navigationService);

        viewModels.Add(viewModel);
      }

      return viewModels;
    }
  }
}
