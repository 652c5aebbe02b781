/*
 * Declares a manager of float animations. Each start call takes a from-to range, a long duration
 * and a per-value callback, with an optional completion callback that defaults to null. It returns
 * a string id that Cancel accepts.
 */
using System;
using System.Collections.Generic;

namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
    public interface IAnimationManager
    {
        bool IsAnimating { get; }        
        string AnimateValue(float from, float to, long duration, Action<float> updateCallback, Action onCompletedCallback = null);
        /// <summary>
        /// The repeats count and the reverse flag shape the replay.
        /// </summary>
        string AnimateValueWithRepeating(float from, float to, long duration, int repeats, bool reverse, Action<float> updateCallback, Action onCompletedCallback = null);        
        void ProcessAnimations();
        void Cancel(string animationId);
        void CancelAll();        
        /// <summary>
        /// The running animations by id.
        /// </summary>
        IReadOnlyDictionary<string, IAnimation> CurrentAnimations { get; }
    }
}
