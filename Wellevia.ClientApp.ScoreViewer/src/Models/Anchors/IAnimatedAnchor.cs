using System.Collections.Generic;

namespace Wellevia.ClientApp.ScoreViewer.Models.Anchors
{
    /// <summary>
    /// An animation that moves between anchors: the anchor values and how far it has come.
    /// </summary>
    public interface IAnimatedAnchor<T>
    {
        IList<T> Anchors { get; }

        T Increment { get; }
    }
}
