namespace Wellevia.ClientApp.ScoreViewer.Rendering.Animations
{
  using System;
  using System.Collections.Concurrent;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// Represents a class for managing render targeted animations.
  /// </summary>
  public class AnimationManager : IAnimationManager
  {
    private readonly IDictionary<string, Animation> _animations;

    /// <summary>
    /// Initializes a new instance of type <see cref="AnimationManager"/>.
    /// </summary>
    public AnimationManager()
    {
      // A concurrent dictionary allows animations to be added and cancelled from threads other
      // than the one processing them.
      _animations = new ConcurrentDictionary<string, Animation>();
    }

    /// <summary>
    /// Returns whether there is currently an animation.
    /// </summary>
    public bool IsAnimating { get => _animations.Count > 0; }

    public string AnimateValue(float from, float to, long duration, Action<float> updateCallback, Action onCompletedCallback = null)
    {
      return AnimateValueWithRepeating(from, to, duration, 0, false, updateCallback, onCompletedCallback);
    }

    public string AnimateValueWithRepeating(float from, float to, long duration, int repeats, bool reverse, Action<float> updateCallback, Action onCompletedCallback = null)
    {
      var id = Guid.NewGuid().ToString();
      _animations[id] = new Animation
      {
        Tag = id,
        From = from,
        To = to,
        Duration = Math.Max(1, duration),
        IsRepeating = repeats > 0,
        RepeatTimes = repeats,
        ReverseOnRepeat = reverse,
        OnUpdate = updateCallback,
        OnCompletion = onCompletedCallback,
        StartedAt = DateTime.Now
      };
      return id;
    }

    /// <summary>
    /// Cancels a specific animation by its id.
    /// </summary>
    /// <param name="animationId"></param>
    public void Cancel(string animationId)
    {
      if (animationId != null)
        _animations.Remove(animationId);
    }

    /// <summary>
    /// Cancels every animation, not only one id.
    /// </summary>
    public void CancelAll()
    {
      _animations.Clear();
    }

    public IReadOnlyDictionary<string, IAnimation> CurrentAnimations => _animations.ToDictionary(pair => pair.Key, pair => (IAnimation)pair.Value);

    /// <summary>
    /// Processes the animations.
    /// </summary>
    public void ProcessAnimations()
    {
      var now = DateTime.Now;
      foreach (var pair in new List<KeyValuePair<string, Animation>>(_animations))
      {
        if (pair.Value.Process(now))
        {
          _animations.Remove(pair.Key);
          pair.Value.Complete();
        }
      }
    }

    /// <summary>
    /// Represents an animation object.
    /// </summary>
    private class Animation : IAnimation
    {
      /// <summary>
      /// What the animation is for: its id.
      /// </summary>
      public string Tag { get; set; }

      /// <summary>
      /// Represents the value to start the animation at.
      /// </summary>
      public float From { private get; set; }

      /// <summary>
      /// Represents the value to end the animation at.
      /// </summary>
      public float To { private get; set; }

      /// <summary>
      /// Represents the animation duration in milliseconds.
      /// </summary>
      public long Duration { private get; set; }

      /// <summary>
      /// Determines whether this animation is repeating or not.
      /// </summary>
      public bool IsRepeating { private get; set; }

      /// <summary>
      /// Represents how many times the animation should repeat.
      /// If it is negative, it will be repeated forever.
      /// </summary>
      public int RepeatTimes { private get; set; }

      /// <summary>
      /// Determines whether the animation should be reversed upon
      /// repeat or not.
      /// </summary>
      public bool ReverseOnRepeat { private get; set; }

      /// <summary>
      /// Represents a action to be fired when the animation state is updated.
      /// </summary>
      public Action<float> OnUpdate { private get; set; }

      /// <summary>
      /// Represents a action to be fired when the animation finishes running.
      /// </summary>
      public Action OnCompletion { private get; set; }

      /// <summary>
      /// Represents the time that the animation started running at.
      /// </summary>
      public DateTime StartedAt { private get; set; }

      /// <summary>
      /// Sends the value of this moment to OnUpdate; true once the last run is over.
      /// </summary>
      public bool Process(DateTime now)
      {
        var elapsed = (now - StartedAt).TotalMilliseconds;
        var runs = IsRepeating ? RepeatTimes + 1 : 1;
        var run = (int)(elapsed / Duration);
        var finished = run >= runs;
        if (finished)
          run = runs - 1;
        var progress = finished ? 1f : (float)((elapsed - run * Duration) / Duration);
        // A reversed repeat runs every second pass backwards.
        if (ReverseOnRepeat && run % 2 == 1)
          progress = 1f - progress;
        OnUpdate?.Invoke(From + (To - From) * progress);
        return finished;
      }

      public void Complete()
      {
        OnCompletion?.Invoke();
      }
    }
  }
}
