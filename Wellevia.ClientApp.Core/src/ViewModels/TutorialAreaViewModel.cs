/*
 * Wraps one tutorial area model for the view. The constructor only stores the given model in the
 * public Model field, which callers may read or replace.
 */
using Wellevia.Platform.Contracts;
using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class TutorialAreaViewModel
    {
        public TutorialAreaModel Model;

        public TutorialAreaViewModel(TutorialAreaModel currentArea)
        {
            Model = currentArea;
        }

        public List<TutorialItemViewModel> Tutorials { get; }

        public string Name { get; }
        public string Id { get; }
    }
}
