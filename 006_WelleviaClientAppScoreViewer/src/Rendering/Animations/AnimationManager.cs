namespace Wellevia.ClientApp.ScoreViewer.Rendering.Animations
{
  using System;
  using System.Collections.Concurrent;
  using System.Collections.Generic;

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
    public bool IsAnimating { get; }

    /// <summary>
    /// Cancels a specific animation by its id.
    /// </summary>
    /// <param name="animationId"></param>
    public void Cancel(string animationId)
    {
    }

    /// <summary>
    /// Cancels every animation, not only one id.
    /// </summary>
    public void CancelAll()
    {
    }

    /// <summary>
    /// Processes the animations.
    /// </summary>
    public void ProcessAnimations()
    {
    }

    /// <summary>
    /// Represents an animation object.
    /// </summary>
    private class Animation
    {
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
    }
  }
}
