/*
 * Pairs an id and display text with the MvvmCross command for it.
 */
using MvvmCross.Commands;

namespace Wellevia.ClientApp.Core.Models
{
    public class LinkTextModel
    {
        public string Id { set; get; }
        public string Text { set; get; }
        public IMvxCommand Command {set;get;}
    }
}
