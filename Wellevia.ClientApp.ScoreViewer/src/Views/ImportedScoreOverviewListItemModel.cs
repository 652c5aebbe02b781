namespace Wellevia.ClientApp.Core.Data
{
    /// <summary>
    /// An imported score in the overview: the instrument and the movement.
    /// </summary>
    public class ImportedScoreOverviewListItemModel
    {
        public int MovementNumber { get; set; }

        public string InstrumentId { get; set; }

        public string MovementName { get; set; }
    }
}
