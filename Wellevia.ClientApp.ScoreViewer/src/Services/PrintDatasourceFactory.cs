/*
 * Builds print data sources. The print, print request and instrument APIs, the log provider and
 * the annotation service are injected once, and every Get call hands them, with that job's
 * instrument, layers, pages and scale mode, to a new PrintDatasource.
 */
using System.Collections.Generic;
using KdaViewer.Api;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.Shared;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    /// <summary>
    /// Makes one print data source per print job, with the APIs it downloads through.
    /// </summary>
    public class PrintDatasourceFactory : IPrintDatasourceFactory
    {
        /// <summary>
        /// These are stored only to be passed on; the factory never calls them itself.
        /// </summary>
        private readonly IPlatformInvoke<IPrintApi> _printApi;
        private readonly IPlatformInvoke<IPrintRequestApi> _printRequestApi;
        private readonly IPlatformInvoke<IInstrument> _instrumentApi;
        private readonly IMvxLogProvider _logProvider;
        private readonly IAnnotationService _annotationService;

        public PrintDatasourceFactory(IPlatformInvoke<IPrintApi> printApi,
                                      IPlatformInvoke<IPrintRequestApi> printRequestApi,
                                      IPlatformInvoke<IInstrument> instrumentApi,
                                      IMvxLogProvider logProvider,
                                      IAnnotationService annotationService)
        {
            _printApi = printApi;
            _printRequestApi = printRequestApi;
            _instrumentApi = instrumentApi;
            _logProvider = logProvider;
            _annotationService = annotationService;
        }

        /// <summary>
        /// Each call returns a new data source; nothing is cached here, so two jobs share only the
        /// injected services.
        /// </summary>
        public IPrintDatasource Get(string instrumentId, IList<string> layers, IList<int> pageNumbers, PrintScaleMode scaleMode)
        {
            return new PrintDatasource(_printApi, _printRequestApi, _instrumentApi, _logProvider, _annotationService, instrumentId, layers, pageNumbers, scaleMode);
        }
    }
}
