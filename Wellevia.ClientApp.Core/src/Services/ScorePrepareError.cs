/*
 * Score preparation errors: NoError is zero and each failure is negative, so a value below zero
 * means failure.
 */
namespace Wellevia.ClientApp.Core.Services
{
    public enum ScorePrepareError
    {
        NoError = 0,
        NotFound = -1,
        IpRestriction = -2,
        NoDiskSpace = -3,
        LinkTypeError = -4,
        NoMessageError = -5
    }
}
