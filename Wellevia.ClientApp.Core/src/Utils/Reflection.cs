/*
 * Adds CopyProperties as an extension on any object, taking a destination.
 */
namespace Wellevia.ClientApp.Core.Utils
{
    public static class Reflection
    {
        public static void CopyProperties(this object source, object destination)
        {
        }
    }
}
