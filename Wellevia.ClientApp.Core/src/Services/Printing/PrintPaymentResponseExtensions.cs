/*
 * Reduces an array of print payment responses to the latest successful purchase at each level.
 * Both overloads take the edition-level success with the newest ModifiedOn and, at instrument
 * level, one such success per InstrumentRef. The second overload keeps only one instrument and
 * also maps one-based page numbers to their expiry. Each uses a local helper that picks the
 * winning response inside a group.
 */
using Wellevia.Platform.Contracts.Print;
using Wellevia.Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wellevia.ClientApp.Core.Services.Printing
{
    public static class PrintPaymentResponseExtensions
    {
        public static void GetLatestSucceededPayments(
            this PrintPaymentResponse[] paymentResponses,
            out PrintPaymentResponse editionPayment,
            out IList<PrintPaymentResponse> instrumentPayments)
        {
            // Only receives groups already checked to hold a success, so Last always has an
            // element. The sort is stable, so among successes with equal ModifiedOn the one later
            // in the group's CreatedOn order wins.
            PrintPaymentResponse GetLatestSucceededResult(IEnumerable<PrintPaymentResponse> results)
                => results.Where(r => r.PrintTransactionStatus == PrintTransactionStatus.Success)
                          .OrderBy(r => r.ModifiedOn)
                          .Last();

            // Edition responses share one key, so there is at most one group: the result is null
            // when no edition response succeeded, else the success with the newest ModifiedOn. For
            // example, successes modified at 10:00 and 11:00 give the 11:00 one.
            editionPayment = paymentResponses
                .Where(response => response.PrintTransactionLevel == PrintTransactionLevel.Edition)
                .OrderBy(x => x.CreatedOn)
                .GroupBy(p => p.PrintTransactionLevel)
                .Where(g => g.Any(r => r.PrintTransactionStatus == PrintTransactionStatus.Success))
                .Select(GetLatestSucceededResult)
                .FirstOrDefault();

            // One entry per instrument InstrumentRef that has a success, ordered by that instrument's
            // newest CreatedOn.
            instrumentPayments = paymentResponses
                .Where(response => response.PrintTransactionLevel == PrintTransactionLevel.Instrument)
                .OrderBy(x => x.CreatedOn)
                .GroupBy(p => p.InstrumentRef)
                .OrderBy(x => x.Max(p => p.CreatedOn))
                .Where(g => g.Any(r => r.PrintTransactionStatus == PrintTransactionStatus.Success))
                .Select(GetLatestSucceededResult)
                .ToList();
        }

        /// <summary>
        /// Same edition rule as the overload above, but instrument payments are limited to
        /// instrumentRef, and page-level responses are also collected.
        /// </summary>
        public static void GetLatestSucceededPayments(
            this PrintPaymentResponse[] paymentResponses,
            string instrumentRef,
            out PrintPaymentResponse editionPayment,
            out IList<PrintPaymentResponse> instrumentPayments,
            out IDictionary<int, TimeSpan> pagePayments)
        {
            PrintPaymentResponse GetLatestSucceededResult(IEnumerable<PrintPaymentResponse> results)
                => results.Where(r => r.PrintTransactionStatus == PrintTransactionStatus.Success)
                          .OrderBy(r => r.ModifiedOn)
                          .Last();

            editionPayment = paymentResponses
                .Where(response => response.PrintTransactionLevel == PrintTransactionLevel.Edition)
                .OrderBy(x => x.CreatedOn)
                .GroupBy(p => p.PrintTransactionLevel)
                .Where(g => g.Any(r => r.PrintTransactionStatus == PrintTransactionStatus.Success))
                .Select(GetLatestSucceededResult)
                .FirstOrDefault();

            // Filtering by instrumentRef leaves at most one group, so the list holds zero or one
            // response: the newest-modified success for that instrument.
            instrumentPayments = paymentResponses
                .Where(response => response.PrintTransactionLevel == PrintTransactionLevel.Instrument &&
                                        response.InstrumentRef == instrumentRef)
                .OrderBy(x => x.CreatedOn)
                .GroupBy(response => response.InstrumentRef)
                .OrderBy(x => x.Max(p => p.CreatedOn))
                .Where(g => g.Any(r => r.PrintTransactionStatus == PrintTransactionStatus.Success))
                .Select(GetLatestSucceededResult)
                .ToList();

            // Pages holds zero-based page indexes; keys are one-based, e.g. [0, 2] gives pages 1
            // and 3. Status is not checked here, and a page bought more than once keeps its latest
            // expiry.
            pagePayments = paymentResponses
                .Where(response => response.PrintTransactionLevel == PrintTransactionLevel.Page)
                .SelectMany(
                    pagePayment => (pagePayment.Pages ?? new List<int>()).Select(pageIndex => (pageIndex + 1, ExpireTime: pagePayment.ExpiresIn ?? TimeSpan.Zero)))
                .GroupBy(page => page.Item1)
                .Select(page => (PageIndex: page.Key, ExpireTime: page.OrderBy(x => x.ExpireTime).Last().ExpireTime))
                .ToDictionary(pagePayment => pagePayment.PageIndex, pagePayment => pagePayment.ExpireTime);
        }
    }
}
