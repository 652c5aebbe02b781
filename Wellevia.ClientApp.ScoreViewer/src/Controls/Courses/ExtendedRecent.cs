namespace Wellevia.ClientApp.ScoreViewer.Controls.Courses
{
    /// <summary>
    /// One of a course bookmark's recent files: the score it opens.
    /// </summary>
    public class ExtendedRecent
    {
        public ExtendedRecent(KdaInformationModel information)
        {
            Information = information;
        }

        public KdaInformationModel Information { get; }
    }
}
