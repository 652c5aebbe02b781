namespace Wellevia.ClientApp.Core.Data
{
    /// <summary>
    /// What the overview of the imported scores opens with: the instrument and its movement.
    /// </summary>
    public class ScoreOverviewData
    {
        public string Id { get; set; }

        public ImportedScoreOverviewListItemModel CurrentImportedScoreOverviewModel { get; set; }
    }
}
