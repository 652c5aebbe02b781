/*
 * Abstraction for opening a Uri asynchronously in a browser.
 */
using System;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services.Essentials
{
    public interface IBrowser
    {
        Task OpenAsync(Uri uri);
    }
}
