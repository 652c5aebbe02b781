/*
 * Tracks the vertical scroll offset of the score content and moves it between page-turn anchor
 * offsets. A move sets CurrentDeltaYOffset to its target first, then AnimateTranslation runs a
 * frame loop on a background task that invokes BoundsComputedCallback each frame until the
 * distance is covered or a newer move cancels it. In Fit mode a layout change queues a snap
 * request, which OnBoundsComputed later runs against the anchors, keeping the min and max flags in
 * step with the snapped offset. Reset puts the offsets back to zero and the anchors to a single
 * zero anchor, and stops any running animation.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.Extensions;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Constants;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public partial class ContentBoundsService : IContentBoundsService
    {
        private const float MinVerticalOffset = 0f;
        /// <summary>
        /// Combined with the viewport height to size each frame's step; AnimateTranslation traces
        /// an example.
        /// </summary>
        private const int AnimatedScrollSpeedPerViewportInMilliseconds = 800;
        /// <summary>
        /// Delay between animation frames, a little over 60 frames per second.
        /// </summary>
        private const int MillisecondsPerFrame = 16;

        private const double FullWidthSectionHeightRelativeToScreen = 0.75;
        private const double FullWidthMinimalLimit = 0;

        private readonly IUserSettingsService _userSettingsService;

        /// <summary>
        /// When true, HandleWindowSizeChange leaves the offset alone.
        /// </summary>
        private bool _isViewPortGrowingInHeight;
        /// <summary>
        /// HandleWindowSizeChange compares the current translation with this value to choose
        /// between the max and the min offset.
        /// </summary>
        private float _destinationTopOffset = 0;
        private int _animationDirection;
        /// <summary>
        /// Token source of the running scroll animation. A new move or Reset cancels and disposes
        /// it, which stops the older frame loop.
        /// </summary>
        private CancellationTokenSource _pageScrollAnimationnnCTS;

        /// <summary>
        /// Snap requests waiting for the next OnBoundsComputed. The queue is created on first use
        /// and drained there in first-in, first-out order.
        /// </summary>
        private ConcurrentQueue<Action<float[]>> _onAnchorsCalculatedQueue;
        private LayoutMode _layoutModeForFullWidth;
        private double _meaninglessPageSectionRatioInFullWidth;
        /// <summary>
        /// Offsets the content can rest on. The move methods and InitAnimatedAnchors read them, and
        /// Reset sets them to a single zero anchor.
        /// </summary>
        private float[] _pageTurnOffsetAnchors;
        /// <summary>
        /// The one or two anchors that InitAnimatedAnchors picks around the target of the latest
        /// move.
        /// </summary>
        private HalfPageTurnAnimatedAnchor[] _visiblePageTurnAnchor;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ContentBoundsService(IUserSettingsService userSettingsService)
        {
            _userSettingsService = userSettingsService;
        }

        /// <summary>
        /// The offset the content is at or moving to. The move methods set it before the animation
        /// starts, so readers see the target at once.
        /// </summary>
        public float CurrentDeltaYOffset { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public HalfPageTurnAnimatedAnchor[] VisiblePageTurnAnchor { [MethodImpl(MethodImplOptions.NoInlining)] get { return _visiblePageTurnAnchor; } }

        public float CanvasRectHeightWithoutMargins { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public bool IsDisplayingMinOffset { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }
        public bool IsDisplayingMaxOffset { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }
        /// <summary>
        /// Largest offset. MoveToMaxOffset jumps to it, and SnapToAnchorByIndex compares against it
        /// to set IsDisplayingMaxOffset.
        /// </summary>
        public float MaxDeltaYOffset { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }

        /// <summary>
        /// Invoked once when bounds are computed, and twice per frame during an animation, then
        /// from a thread-pool thread.
        /// </summary>
        public Action BoundsComputedCallback
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsAnimating { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public float Left { get; private set; }
        public float Top { get; private set; }
        public float Right { get; private set; }
        public float Bottom { get; private set; }

        public void SetContentBounds(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDeltaYOffset(float dy, float customMaxDeltaYOffset, LayoutMode layoutMode)
        {
            // Modes other than Fill (full width) and Fit (the original page) take the caller's
            // maximum as is. Fill does nothing here, and Fit queues a snap for when the anchors are
            // recalculated.
            if (layoutMode != LayoutMode.Fill && layoutMode != LayoutMode.Fit)
            {
                // Assigned before OnBoundsComputed drains the queue, so any snap queued by an
                // earlier Fit call sets IsDisplayingMaxOffset against this new maximum.
                MaxDeltaYOffset = customMaxDeltaYOffset;
                IsDisplayingMaxOffset = (MaxDeltaYOffset - CurrentDeltaYOffset).IsEqualTo(0);
                OnBoundsComputed(_pageTurnOffsetAnchors, layoutMode);
            }
            else if (layoutMode == LayoutMode.Fit)
            {
                // Queues a snap to the anchor closest to the current offset. It runs when
                // OnBoundsComputed next drains the queue, using the anchors passed at that time.
                SetDeltaYOffset(CurrentDeltaYOffset, layoutMode);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleWindowSizeChange(float currentTranslation)
        {
            // When the viewport is not growing, the offset jumps to an end without animation. A
            // translation below the destination picks the max; an equal or larger one picks the
            // min.
            if (!_isViewPortGrowingInHeight)
            {
                if (currentTranslation < _destinationTopOffset)
                {
                    MoveToMaxOffset();
                }
                else
                {
                    MoveToMinOffset();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveToCurrentOffset(float currentTranslation)
        {
            AnimateTranslation(currentTranslation, CurrentDeltaYOffset);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveToPrevOffset(float currentTranslation, IRenderingService renderingService)
        {
            // Steps one anchor back from the current offset. The min and max flags are not updated
            // on this path.
            float anchor = _pageTurnOffsetAnchors.PreviousOrDefault(CurrentDeltaYOffset);

            CurrentDeltaYOffset = anchor;

            AnimateTranslation(currentTranslation, CurrentDeltaYOffset, renderingService);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveToNextOffset(float currentTranslation, IRenderingService renderingService)
        {
            // Steps one anchor forward, staying put at the last anchor. The min and max flags are
            // not updated here either.
            float nextTranslation = _pageTurnOffsetAnchors.NextOrCurrent(CurrentDeltaYOffset);

            CurrentDeltaYOffset = nextTranslation;

            AnimateTranslation(currentTranslation, CurrentDeltaYOffset, renderingService);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveToMinOffset()
        {
            // Jumps without animating and without cancelling a running animation. The flags are
            // set directly rather than compared.
            CurrentDeltaYOffset = MinVerticalOffset;

            IsDisplayingMinOffset = true;
            IsDisplayingMaxOffset = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveToMaxOffset()
        {
            CurrentDeltaYOffset = MaxDeltaYOffset;

            IsDisplayingMinOffset = false;
            IsDisplayingMaxOffset = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            MaxDeltaYOffset = 0;
            CurrentDeltaYOffset = 0;

            // Keeps one zero anchor so that later anchor lookups still find an index.
            _pageTurnOffsetAnchors = new float[] { MinVerticalOffset };
            _visiblePageTurnAnchor = new HalfPageTurnAnimatedAnchor[0];

            // Cancels the running animation. Unlike AnimateTranslation, this does not pause the
            // renderer.
            if (_pageScrollAnimationnnCTS != null)
            {
                _pageScrollAnimationnnCTS.Cancel();
                _pageScrollAnimationnnCTS.Dispose();
                _pageScrollAnimationnnCTS = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDeltaYOffset(float dy, LayoutMode layoutMode)
        {
            if (_onAnchorsCalculatedQueue == null)
            {
                _onAnchorsCalculatedQueue = new ConcurrentQueue<Action<float[]>>();
            }

            // The lambda captures dy and the mode. Each snap uses the anchors passed in when the
            // queue is drained, not those present when it was queued.
            _onAnchorsCalculatedQueue.Enqueue(updatedAnchors =>
            {
                int anchorIndex;

                if (layoutMode == LayoutMode.Fill)
                {
                    // Fill snaps to the last anchor at or above dy, e.g. anchors {0, 500,
                    // 1000} with dy 700 gives index 1. If none qualifies, the default tuple gives
                    // index 0.
                    anchorIndex = updatedAnchors
                        .Select((anchor, index) => (anchor, index))
                        .Where(anchorIndexTuple => anchorIndexTuple.anchor <= dy)
                        .LastOrDefault().index;

                }
                else
                {
                    anchorIndex = dy.ClosestIndexFrom(updatedAnchors);
                }

                SnapToAnchorByIndex(updatedAnchors, anchorIndex);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SnapToAnchorByIndex(float[] offsetAnchors, int anchorIndex)
        {
            // anchorIndex must lie within the array. The flags use plain comparisons: an anchor of
            // 0 sets IsDisplayingMinOffset, and an anchor equal to MaxDeltaYOffset sets
            // IsDisplayingMaxOffset.
            float newDeltaYOffset = offsetAnchors[anchorIndex];

            CurrentDeltaYOffset = newDeltaYOffset;

            IsDisplayingMinOffset = newDeltaYOffset <= MinVerticalOffset;
            IsDisplayingMaxOffset = newDeltaYOffset >= MaxDeltaYOffset;
        }

        /// <summary>
        /// Hands the anchors to the snap requests that waited for them, then tells the owner that
        /// the bounds are known.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBoundsComputed(float[] offsetAnchors, LayoutMode layoutMode)
        {
            // The null check covers the case where no snap was ever queued. Draining before the
            // callback lets the owner see the snapped offset.
            while (_onAnchorsCalculatedQueue != null && _onAnchorsCalculatedQueue.TryDequeue(out var snap))
            {
                snap(offsetAnchors);
            }

            BoundsComputedCallback?.Invoke();
        }

        /// <summary>
        /// The first anchor at or after the offset; the last anchor when the offset is past all.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int NextAnchorIndex(float offset)
        {
            // With anchors {0, 500, 1000}: offset 250 gives 1, offset 500 gives 1, and offset 1200
            // matches none and gives 2.
            var index = Array.FindIndex(_pageTurnOffsetAnchors, anchor => anchor >= offset || anchor.IsEqualTo(offset));
            return index < 0 ? _pageTurnOffsetAnchors.Length - 1 : index;
        }

        /// <summary>
        /// The last anchor before the offset; -1 when none is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int PrevAnchorIndex(float offset)
        {
            // With anchors {0, 500, 1000}: offset 250 gives 0, offset 500 also gives 0 because the
            // equal anchor is excluded, and offset 0 gives -1.
            return Array.FindLastIndex(_pageTurnOffsetAnchors, anchor => anchor < offset && !anchor.IsEqualTo(offset));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitAnimatedAnchors(float newDeltaYOffset)
        {
            // Traced with anchors {0, 500, 1000}. Target 0 gives prev -1 and next 0, so a single
            // anchor at 0. Target 250 gives prev 0 and next 1, the standard pair 0 and 500. Target
            // 1000 gives prev 1 and next 2, the pair 500 and 1000. Target 1200 gives prev 2 and
            // next 2, a single anchor at 1200.
            int nextVisibleAnchorIndex = NextAnchorIndex(newDeltaYOffset);
            int prevVisibleAnchorIndex = PrevAnchorIndex(newDeltaYOffset);

            //Turn back

            //Show content from the bottom part of the image, because we are scrolling up
            if (prevVisibleAnchorIndex == -1)
            {
                if (nextVisibleAnchorIndex == 0)
                {
                    //Scrolling to very beginning of the content where the 1st page is visible
                    _visiblePageTurnAnchor = new[]
                    {
                        new HalfPageTurnAnimatedAnchor(newDeltaYOffset, 1)
                    };
                }
                else
                {
                    //Scrolling inside the content
                    _visiblePageTurnAnchor = new[]
                    {
                        new HalfPageTurnAnimatedAnchor(newDeltaYOffset, 0),
                        new HalfPageTurnAnimatedAnchor(_pageTurnOffsetAnchors[nextVisibleAnchorIndex], 1)
                    };
                }
                return;
            }

            // scrolling Down
            
            if (nextVisibleAnchorIndex == _pageTurnOffsetAnchors.Length - 1)
            {
                // We are scrolling to the last page

                if (prevVisibleAnchorIndex == _pageTurnOffsetAnchors.Length - 1)
                {
                    //Scrolling at the end of the content where the last `1st` page is visible
                    _visiblePageTurnAnchor = new[]
                    {
                        new HalfPageTurnAnimatedAnchor(newDeltaYOffset, 1)
                    };
                }
                else
                {
                    // Scrolling to the second last `2nd` page
                    _visiblePageTurnAnchor = new[]
                    {
                        new HalfPageTurnAnimatedAnchor(_pageTurnOffsetAnchors[prevVisibleAnchorIndex], 0),
                        new HalfPageTurnAnimatedAnchor(newDeltaYOffset, 1)
                    };
                }
                    return;
            }

            //Standard case - show content from the bottom part of the image, because we are scrolling Down

            _visiblePageTurnAnchor = new[]
            {
                new HalfPageTurnAnimatedAnchor(_pageTurnOffsetAnchors[prevVisibleAnchorIndex], 0),
                new HalfPageTurnAnimatedAnchor(_pageTurnOffsetAnchors[nextVisibleAnchorIndex], 1)
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AnimateTranslation(float currentTranslation, float newOffset, IRenderingService renderingService = null)
        {
            // Only a replaced animation pauses the renderer. The new task resumes rendering when
            // it starts, unless it is already cancelled by then.
            if (_pageScrollAnimationnnCTS != null)
            {
                _pageScrollAnimationnnCTS.Cancel();
                _pageScrollAnimationnnCTS.Dispose();
                renderingService?.PauseRendering();
            }

            // The token is captured here, so a later move cancels this task's delays and not those
            // of the task that replaces it.
            _pageScrollAnimationnnCTS = new CancellationTokenSource();
            var cancellationToken = _pageScrollAnimationnnCTS.Token;

            // Anchors are chosen synchronously on the caller's thread, before the frame loop
            // starts.
            InitAnimatedAnchors(newOffset);

            Task.Run(async () =>
            {
                // The step is distance / viewport height * 800 / 16, so the frame count is about
                // height / 50 whatever the distance. A move of 500 on a 1000 viewport steps 25 per
                // frame over 20 frames of 16 ms. A zero height or zero distance runs no frames: 0
                // times infinity is NaN, and 0 < 0 is false.
                var deltaOffsetPerFrame = ((double)Math.Abs(currentTranslation - newOffset)) / CanvasRectHeightWithoutMargins * AnimatedScrollSpeedPerViewportInMilliseconds / MillisecondsPerFrame;

                if (!cancellationToken.IsCancellationRequested)
                {
                    // Request the renderer at the beginning of each MoveOffset task.
                    renderingService?.ResumeRendering();

                    // The translation decreases when the target offset is smaller.
                    var isScrollingDown = currentTranslation > newOffset;

                    for (var animationFrames = 0d;
                        animationFrames * deltaOffsetPerFrame < Math.Abs(currentTranslation - newOffset) && !cancellationToken.IsCancellationRequested;
                        animationFrames++)
                    {
                        // Cancellation surfaces as an exception from Task.Delay or
                        // ThrowIfCancellationRequested and ends the task; nothing here awaits it.
                        await Task.Delay(MillisecondsPerFrame, cancellationToken);
                        cancellationToken.ThrowIfCancellationRequested();
                        // Invoked before and after the local translation steps, so twice per
                        // frame, on a thread-pool thread.
                        BoundsComputedCallback?.Invoke();
                        currentTranslation = isScrollingDown ? (float)(currentTranslation - deltaOffsetPerFrame) : (float)(currentTranslation + deltaOffsetPerFrame);
                        BoundsComputedCallback?.Invoke();
                    }
                }
            }, cancellationToken);
        }
    }
}
