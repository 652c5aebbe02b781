/*
 * Holds a message with an identifier, a title and body text.
 */
namespace Wellevia.Platform.Contracts.Profiles
{
    public class InformationalMessageModel
    {
        public string MessageId { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
    }
}
