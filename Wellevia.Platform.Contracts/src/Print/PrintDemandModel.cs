/*
 * Carries a print demand as plain settable data: an id, a user reference, a content link and a
 * free-text note.
 */
#region

using Wellevia.Platform.Contracts.Content;

#endregion

namespace Wellevia.Platform.Contracts.Print
{
    public class PrintDemandModel
    {
        public string Id { get; set; }
        public string UserRef { get; set; }

        public LinkModel Link { get; set; }

        public string Note { get; set; }

    }
}
