/*
 * Declares a synchronous source of promo stream strip items, as a list.
 */
using System.Collections.Generic;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IPromoStreamService
    {
        IList<StripItemModel> Get();
    }
}
