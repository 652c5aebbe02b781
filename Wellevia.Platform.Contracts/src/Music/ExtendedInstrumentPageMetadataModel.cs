/*
 * Adds float pixel width and height and an IsKda flag to page metadata.
 */
namespace Wellevia.Platform.Contracts.Music
{
    public class ExtendedInstrumentPageMetadataModel : InstrumentPageMetadataModel
    {
        public float PixelWidth { get; set; }

        public float PixelHeight { get; set; }

        public bool IsKda { get; set; }
    }
}
