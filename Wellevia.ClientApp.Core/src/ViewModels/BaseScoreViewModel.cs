using System;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Base of the score viewer's view models; they all poll at the one shared interval.
    /// </summary>
    public abstract class BaseScoreViewModel
    {
        public static TimeSpan TimeInterval { get; set; }
    }
}
