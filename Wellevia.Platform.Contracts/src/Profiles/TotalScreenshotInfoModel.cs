namespace Wellevia.Platform.Contracts.Profiles
{
    /// <summary>
    /// TotalScreenshotInfoModel  as used in the REST APIs
    /// </summary>
    public class TotalScreenshotInfoModel
    {
        /// <summary>
        ///  Sets the UserScreenshotInfo 
        /// </summary>
        /// <value>The UserScreenshotInfo </value>
        public UserScreenshotInfoModel UserScreenshotInfo { get; set; }

        /// <summary>
        ///  Sets the TotalLimit
        /// </summary>
        /// <value>The TotalLimit</value>
        public int TotalLimit { get; set; }

    }
}
