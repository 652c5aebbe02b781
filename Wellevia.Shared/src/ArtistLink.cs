/*
 * A string-id EntityLink with an InvalidId marker constant and a static Unknown property.
 */
namespace Wellevia.Shared
{
    public class ArtistLink : EntityLink<string>
    {
        public const string InvalidId = "InvalidId";

        public static ArtistLink Unknown { get; }
    }
}
