/*
 * Gives two partial Refit API interfaces a Client property of type HttpClient.
 */
using System.Net.Http;
using Refit;

namespace KdaViewer.Api
{
    public partial interface IInstrument
    {
        HttpClient Client { get; }
    }

    public partial interface IPrintApi
    {
        HttpClient Client { get; }
    }

}
