/*
 * Marks an API method parameter whose argument value goes into the cache key.
 */
using System;

namespace Wellevia.ClientApp.Core.Services.Caching
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public class ApiCacheKeyAttribute : Attribute
    {

    }
}
