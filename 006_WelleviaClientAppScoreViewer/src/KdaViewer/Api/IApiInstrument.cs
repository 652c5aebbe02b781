using System.Net.Http;
using Wellevia.ClientApp.ScoreViewer.Rendering.Interfaces;
using Refit;

namespace KdaViewer.Api
{
    public interface IInstrument
    {
        /// <summary>
        /// The HttpClient used for requests on this API.
        /// </summary>
        HttpClient Client { get; }
    }

    public interface IPrintApi
    {
        HttpClient Client { get; }
    }

}
