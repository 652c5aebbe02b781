/*
 * A string-id EntityLink with an InvalidId marker constant and a static Unknown property.
 */
namespace Wellevia.Shared
{
    public class PublisherLink : EntityLink<string>
    {
        public const string InvalidId = "InvalidId";

        public static PublisherLink Unknown { get; }
    }
}
