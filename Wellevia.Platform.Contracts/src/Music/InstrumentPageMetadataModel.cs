/*
 * Identifies one instrument page by id and number, and flags blank and music pages.
 */
namespace Wellevia.Platform.Contracts.Music
{
    public class InstrumentPageMetadataModel
    {
        public string PageId { get; set; }

        public int PageNumber { get; set; }

        public bool IsBlankPage { get; set; }

        public bool IsMusicPage { get; set; }
    }
}
