/*
 * Returns one static promo list, created empty on first use and shared by every instance, so one
 * caller's changes are seen by all.
 */
using System.Collections.Generic;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services
{
    public class PromoStreamService : IPromoStreamService
    {
        private static IList<StripItemModel> _promoList;

        public IList<StripItemModel> Get()
        {
            return _promoList ?? (_promoList = new List<StripItemModel>());
        }
    }
}
