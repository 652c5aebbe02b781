namespace Wellevia.Platform.Contracts.Profiles
{
    /// <summary>
    /// Model for checking score Session Limit 
    /// </summary>
    public class ScoreSessionLimitModel
    {
        /// <summary>
        /// Sets the current instrument id.
        /// </summary>
        /// <value>The current instrument id.</value>
        public string CurrentInstrumentId { get; set; }

        /// <summary>
        /// Sets the device ID.
        /// </summary>
        /// <value>The device ID.</value>
        public string DeviceId { get; set; }

        /// <summary>
        /// Sets the name of the device.
        /// </summary>
        /// <value>The name of the device.</value>
        public string DeviceName { get; set; }

        /// <summary>
        /// Sets the SignalR connection ID
        /// </summary>
        /// <value>The SignalR connection ID.</value>
        public string SignalrConnectionId { get; set; }

        /// <summary>
        /// True when the session belongs to another device that holds the user's score session.
        /// </summary>
        public bool HasReachedLimits { get; set; }
    }
}
