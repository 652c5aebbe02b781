/*
 * Implements IModelState with a single settable Id.
 */
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Core.Utils
{
    public class ModelState : IModelState
    {
		public string Id { get; set; }
    }
}
