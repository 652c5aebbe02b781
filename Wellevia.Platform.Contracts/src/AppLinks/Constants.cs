/*
 * Holds string keys for device and browser traits such as user agent, language, screen size and
 * pixel ratio, time zone offset and a local IP hash; every value is lowercase with no separators.
 */
namespace Wellevia.Platform.Contracts.AppLinks
{
    public static class Constants
    {
        public const string UserAgent = "useragent";
        public const string Language = "language";
        public const string ScreenWidth = "screenwidth";
        public const string ScreenHeight = "screenheight";
        public const string ScreenPixelRatio = "screenpixelratio";
        public const string TimezoneOffset = "timezoneoffset";
        public const string LocalIpHash = "localiphash";
    }
}
