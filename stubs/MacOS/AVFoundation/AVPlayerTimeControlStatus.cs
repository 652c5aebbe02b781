// Stand-in for AVFoundation (macOS host, not available here): whether a player plays.
namespace AVFoundation
{
    public enum AVPlayerTimeControlStatus
    {
        Paused = 0,
        WaitingToPlayAtSpecifiedRate = 1,
        Playing = 2,
    }
}
