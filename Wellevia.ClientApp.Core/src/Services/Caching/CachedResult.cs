/*
 * Holds a cached value and whether its key was found at all.
 */
namespace Wellevia.ClientApp.Core.Services.Caching
{
    public class CachedResult<T>
    {
        public T Payload { get; set; }
        public bool IsPresent { get; set; }
    }
}
