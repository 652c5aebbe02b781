/*
 * A layer id and name; InstrumentModel lists these as annotation layers.
 */
namespace Wellevia.Platform.Contracts.Music
{
    public class LayerInfoModel
    {
        public string LayerId { get; set; }

        public string Name { get; set; }
    }
}
