namespace Wellevia.ClientApp.ScoreViewer.Controls.Courses
{
    /// <summary>
    /// A score a course bookmark was made on.
    /// </summary>
    public class KdaInformationModel
    {
        /// <summary>
        /// The score as an entry of the bookmark's recent files.
        /// </summary>
        public ExtendedRecent ToExtendedRecent()
        {
            return new ExtendedRecent(this);
        }
    }
}
