/*
 * Offline version of the content strip contract. It keeps only the strip type passed to its
 * constructor and exposes it through StripType; no other member is assigned in this class.
 */
using System.Collections.Generic;
using MvvmCross.Commands;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class ContentStripOfflineViewModel : IContentStripViewModel
    {
        private StripType _stripType;

        public ContentStripOfflineViewModel(StripType type)
        {
            _stripType = type;
        }

        public IList<IContentItemViewModel> StripItems { get; private set; }
        public StripType StripType => _stripType;
        public string ContentStripRef { get; }
        public string Title { get; }
        public IMvxCommand ViewAllCommand { get; }
        public DiscoverArea Area { get; }
    }
}
