using MvvmCross;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.Services.Rendering;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking.Transforms {
    internal partial class TouchManipulationProcessor {
        /// <summary>
        /// Distance in pixels for the minimal-delta check before a pending long press is cancelled.
        /// </summary>
        private const float TouchEpsilon = 10f;
        /// <summary>
        /// Time in milliseconds a single finger must stay down before a long press is reported.
        /// </summary>
        private const int LongPressDelay = 500;
        private const int DoubleTapDelay = 200;
        /// <summary>
        /// The zoom of one unit of magnification or of the wheel (the lasso scales its selection by it too).
        /// </summary>
        internal const float MouseScaleFactor = 0.05f;

        private readonly string _tag;
        private readonly object _padLock;
        private readonly IScreenInfo _screenInfo;
        private readonly IContentBoundsService _contentBoundsService;
        private readonly IPageLayoutManager _pageLayoutManager;
        private readonly TouchManipulationManager _touchManager;
        private SKSize _canvasInfo;
        private CancellationTokenSource _fCts;
        /// <summary>
        /// Finger count can be changed from the long press task, so it is volatile; releases
        /// decrement it from any positive count, so it returns to 0 once all fingers are lifted.
        /// </summary>
        private volatile int _fingerCount = 0;
        private bool _twofingersInvoked;
        private CancellationTokenSource _mouseZoomCancellationSource;
        private CancellationTokenSource _longPressCancellationSource;
        private bool _panDiscarded;
        private Stopwatch _paneVelocityStopwatch;
        /// <summary>
        /// Tracks pointers by Id. Events for ids not in this dictionary are dropped, and the
        /// dictionary is cleared whenever every finger is lifted.
        /// </summary>
        private Dictionary<long, TouchManipulationInfo> _touchDictionary;

        /// <summary>
        /// Detection of single tap
        /// </summary>
        private int _tapCount = 0;
        /// <summary>
        /// Tap handling waits on this task before it decides between a single and a double tap.
        /// </summary>
        private Task _doubleTapTask;

        /// <summary>
        /// Indicates that the fingers have be removed from the devices
        /// </summary>
        public event EventHandler FingersReleased;

        /// <summary>
        /// Indicates that a two-fingers touch has happened
        /// </summary>
        public event EventHandler<TouchManipulationArea> TwoFingerManipulationStarted;

        /// <summary>
        /// Indicates that the user has double tapped the screen with two fingers
        /// </summary>
        public event EventHandler TwoFingersDoubleTapped;

        /// <summary>
        /// Indicates that user performed long press
        /// </summary>
        public event EventHandler<TouchLongPressedEventArgs> LongPressed;

        /// <summary>
        /// Indicates that the user has taped the screen with single finger
        /// </summary>
        public event EventHandler<TouchTappedEventArgs> Tapped;

        /// <summary>
        /// Indicates that the user has double taped the screen with single finger
        /// </summary>
        public event EventHandler<TouchTappedEventArgs> DoubleTapped;

        /// <summary>
        /// Indicates that the user has panned the screen containing the content
        /// </summary>
        public event EventHandler<TouchPannedEventArgs> Panned;

        /// <summary>
        /// Indicates that the user has swiped the screen containing the content
        /// </summary>
        public event EventHandler<TouchSwipeEventArgs> Swiped;

        /// <summary>
        /// Indicates that user made mouse scroll
        /// </summary>
        public event EventHandler<MouseScrollEventArgs> MouseScrolled;

        /// <summary>
        /// Indicates that user released finger after long touch
        /// </summary>
        public event EventHandler LongTouchReleased;

        /// <summary>
        /// Indicates that the matrix changed
        /// </summary>
        public event Action<SKMatrix> MatrixChanged;

        public SKMatrix Matrix { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }

        public bool IsZooming { [MethodImpl(MethodImplOptions.NoInlining)]set; get; }
        public bool IsDragging { [MethodImpl(MethodImplOptions.NoInlining)]internal set; get; }

        public bool ScrollStarted { [MethodImpl(MethodImplOptions.NoInlining)]internal set; get; }
        public SKMatrix ScaleRotateMatrix { [MethodImpl(MethodImplOptions.NoInlining)]private set; get; }

        public SKMatrix SelectedAreaKdaMatrix { [MethodImpl(MethodImplOptions.NoInlining)]internal set; get; }

        /// <summary>
        /// Services are resolved from the MvvmCross container at construction, so they must be
        /// registered before this processor is created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TouchManipulationProcessor() {
            _tag = GetType().Name;
            _padLock = new object();
            _touchDictionary = new Dictionary<long, TouchManipulationInfo>();
            _screenInfo = Mvx.IoCProvider.Resolve<IScreenInfo>();
            _contentBoundsService = Mvx.IoCProvider.Resolve<IContentBoundsService>();
            _pageLayoutManager = Mvx.IoCProvider.Resolve<IPageLayoutManager>();
            ResetMatrix();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCanvasInfo(SKSize canvasInfo) {
            _canvasInfo = canvasInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetScoreRect(SKRect rect) {
            // Maps canvas coordinates onto the score rectangle. A canvas width of 1000 and a
            // rectangle width of 500 gives scale 0.5, then the result is shifted to the
            // rectangle's top-left corner. SetCanvasInfo must be called first or the division uses
            // a zero size.
            Matrix = SKMatrix.MakeScale(rect.Width / _canvasInfo.Width, rect.Height / _canvasInfo.Height);
            Matrix = Matrix.PostConcat(SKMatrix.MakeTranslation(rect.Left, rect.Top));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetMatrix() {
            Matrix = SKMatrix.MakeIdentity();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessTouchEvent(SKPoint location, TouchActionEventArgs oldArgs, TouchManipulationArea manipulationArea) {
            long id = oldArgs.Id;
            TouchManipulationInfo info;
            // The Id must already be in the dictionary; events from untracked pointers are dropped
            // before any counter changes.
            if (!_touchDictionary.TryGetValue(id, out info))
                return;

            switch (oldArgs.Type) {
                case TouchActionType.Wheel:
                    lock(_padLock) {
                        float scaleDelta = oldArgs.ScaleDelta;
                        // The wheel reports a multiplicative factor, so values above 1 zoom in and
                        // values up to 1 zoom out.
                        bool scaleUp = scaleDelta > 1.0f; 
                        MouseManipulate(info.ManipulationOrigin, scaleUp, manipulationArea, scaleDelta);
                    }
                    break;
                case TouchActionType.Pressed:
                    _fingerCount++;

                    // The first finger starts the tap count at 1. A new press while the count is
                    // still non-zero counts as the second tap of a double tap.
                    if (_fingerCount == 1) {
                        if (0 == _tapCount) {
                            _fCts = new CancellationTokenSource();
                            _tapCount = 1;
                        } else
                            _tapCount = 2;
                        // A new touch may be a tap again: the flag held only the touch under way when it was set.
                        PreventShortTouchDetection = false;
                    }

                    // if there are 2 fingers, let's make sure other fingers are not present.Sometimes
                    // there were cases when 3rd or 4th finger is present even when _fingerCount is 2.                    
                    if (_fingerCount == 2) {
                        StopPanWatch();
                        // Stray third or fourth pointers can still be in the dictionary when the
                        // count is 2, so all entries go to the two-finger handler.
                        if (_touchDictionary.Count > 2) {
                            var dictInfos = _touchDictionary.Values.ToArray();
                            TwoFingersProcess(dictInfos, manipulationArea);
                        }

                        // A second finger never starts a long press or the pan stopwatch.
                        break;
                    }

                    if (_fingerCount == 1) {
                        _panDiscarded = false;
                        _paneVelocityStopwatch = new Stopwatch();
                        _paneVelocityStopwatch.Start();
                        // Both points start at the press location so the first move measures from
                        // here.
                        info.PreviousPoint = info.NewPoint = location;
                        _longPressCancellationSource = new CancellationTokenSource();
                        // Each press's timer holds its own source, so it never cancels a later press's.
                        var longPressCancellationSource = _longPressCancellationSource;
                        // The long press timer runs off the UI thread. Cancelling its token ends
                        // the delay with an exception, so no long press event follows.
                        System.Threading.Tasks.Task.Factory.StartNew(async () =>
                        {
                            await System.Threading.Tasks.Task.Delay(LongPressDelay, longPressCancellationSource.Token);
                            // The long press is abandoned if the tap was cleared or a drag, zoom
                            // or two-finger gesture began during the wait.
                            if (0 == _tapCount || _twofingersInvoked || IsDragging || IsZooming)
                            {
                                longPressCancellationSource.Cancel();
                                return;
                            }

                            TouchManipulationInfo[] infos = new[] { RetrieveOnlyFingerInfo() };
                            ProcessInfoForLongPressEvents(infos, manipulationArea);

                        }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);                        
                    }

                    break;
                case TouchActionType.Moved:
                    // this is an event fired continuously as long as the user is down on the screen
                    // we should not receive Move events unless we know about the element down            
                    if (_fingerCount == 1 && !_twofingersInvoked) {
                        // A drag that is already running, or a long press that was cancelled or
                        // never started, turns this single-finger move into a discarded pan.
                        if(IsDragging || _longPressCancellationSource == null || _longPressCancellationSource.IsCancellationRequested) {
                            _panDiscarded = true;
                            StopPanWatch();
                        }

                        if(_panDiscarded) {
                            if(IsDragging) {
                                MatrixChanged?.Invoke(Matrix);
                            }

                            if(null != _longPressCancellationSource && !_longPressCancellationSource.IsCancellationRequested && MathHelpers.HasMinimalDelta(info.PreviousPoint, location, TouchEpsilon)) {
                                _longPressCancellationSource.Cancel();
                            }
                            // A discarded pan drops all tracking and ends the gesture, so later
                            // moves and the release of these ids are ignored and the next press
                            // starts a new one-finger gesture.
                            _touchDictionary.Clear();
                            _fingerCount = 0;
                            ResetMatrix();
                            break;
                        }
                        
                        // Points are shifted before the pan is processed so it sees the latest
                        // change.
                        info.PreviousPoint = info.NewPoint;
                        info.NewPoint = location;

						// we only have 1 touch to track, so only update the center pt. We don't pinch rotate
						TouchManipulationInfo[] infos = new[] { RetrieveOnlyFingerInfo() };
						ProcessInfoForPan(infos, manipulationArea, oldArgs.Type);
						ProcessInfoForTap(infos, manipulationArea);
					}

                    // Two-finger moves are processed only while both pointers are still tracked.
                    if (_fingerCount == 2 && _touchDictionary.Count >= 2) {
                        info.PreviousPoint = info.NewPoint;
                        info.NewPoint = location;
                        var dictInfos = _touchDictionary.Values.ToArray();
                        TwoFingersProcess(dictInfos, manipulationArea);
                    }

                    break;
                case TouchActionType.Over:
                    break;
                case TouchActionType.Cancelled:
                case TouchActionType.Exited:
                case TouchActionType.Released:

                    // Lifting the only finger ends the gesture; the matrix is published and then
                    // reset.
                    if(_fingerCount == 1) {
                        _fingerCount--;
                        StopPanWatch();
                        // A quick drag, timed by the pan's stopwatch, is a swipe: what it panned goes
                        // back, and the swipe turns the page or leaves it where it was.
                        var milliseconds = Math.Max(_paneVelocityStopwatch.Elapsed.TotalMilliseconds, 1);
                        var pan = new TouchPannedEventArgs(info.ManipulationOrigin, new Point(location.X, location.Y),
                            (location.X - info.ManipulationOrigin.X) / milliseconds, (location.Y - info.ManipulationOrigin.Y) / milliseconds);
                        if (oldArgs.Type == TouchActionType.Released && pan.IsSwipe) {
                            if (!PreventScrolling)
                                MatrixChanged?.Invoke(SKMatrix.MakeTranslation((float)(info.ManipulationOrigin.X - info.NewPointF.X), (float)(info.ManipulationOrigin.Y - info.NewPointF.Y)));
                            InvokeSwipeEvent(pan.Direction);
                        }

                        //fire LongTouchReleased event if user was performing longtouch and released screen after that
                        if(oldArgs.Type == TouchActionType.Released && _firedNotReleasedLongTouch) {
                            LongTouchReleased?.Invoke(this, EventArgs.Empty);
                            _firedNotReleasedLongTouch = false;
                        }

                        if(0 == _fingerCount) {
                            // A finger lifted where it went down is a tap, reported once the double
                            // tap time has passed without a second tap.
                            if (oldArgs.Type == TouchActionType.Released && _tapCount == 1 && !PreventShortTouchDetection) {
                                TouchManipulationInfo.OnlyTapPoint = oldArgs.Location;
                                _doubleTapTask = Task.Delay(DoubleTapDelay);
                                _doubleTapTask.ContinueWith(OnTapTaskCompleted);
                            } else
                            _tapCount = 0;
                            FingersReleased?.Invoke(this, EventArgs.Empty);
                            // The final matrix is published and copied under the lock so a wheel
                            // zoom cannot change it halfway.
                            lock(_padLock) {
                                MatrixChanged?.Invoke(Matrix);
                                SelectedAreaKdaMatrix = new SKMatrix(Matrix.Values);
                            }
                            _touchDictionary.Clear();
                            ResetMatrix();
                        }
                        break;
                    }

                    // if both fingers (2) are released let's update the standard matrix, cause we cannot rotate
                    // (otherwise zoomed image will be blurry and look bad, "rotation" of the images don't hold any real value
                    // given to reading/viewing music scores)
                    if(_fingerCount >= 2) {
                        // Lifting a finger while two or more are down ends the pinch and keeps the rest tracked.
                        _fingerCount--;
                        IsZooming = false;
                        // the pinch is completed, so we should update the standard matrix and clear the scale/rotation
                        ScaleRotateMatrix = SKMatrix.MakeIdentity();
                        MatrixChanged?.Invoke(Matrix);
                    } else if (0 == _fingerCount) {
						_tapCount = 0;                        
                        FingersReleased?.Invoke(this, EventArgs.Empty);
						lock(_padLock) {
                            MatrixChanged?.Invoke(Matrix);
                            SelectedAreaKdaMatrix = new SKMatrix(Matrix.Values);
                        }
                        _touchDictionary.Clear();
                        ResetMatrix();
                    }
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearTouchDictionary() {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetZoomInFullWidth(bool handleResize = false) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Translate(float x, float y) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InvokeSwipeEvent(FlingDirection direction) {
            // No event is raised for FlingDirection.None or when there are no subscribers.
            if (null != Swiped && FlingDirection.None != direction)
                Swiped(this, new TouchSwipeEventArgs(direction));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopPanWatch() {
            _paneVelocityStopwatch?.Stop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MouseManipulate(SKPoint pivot, bool scaleUp, TouchManipulationArea manipulationArea, float scaleDelta) {
            bool invokeMouseEvent;
            invokeMouseEvent = true;
            lock(_padLock) {
                ScrollStarted = false;
                // The wheel factor is applied around the pointer, so the point under the cursor
                // stays in place.
                ScaleRotateMatrix = SKMatrix.MakeScale(scaleDelta, scaleDelta, pivot.X, pivot.Y);
                CheckBounds();
                MatrixChanged?.Invoke(Matrix);
                SelectedAreaKdaMatrix = new SKMatrix(Matrix.Values);
            }
            if (invokeMouseEvent) {
                MouseScrolled?.Invoke(this, new MouseScrollEventArgs(scaleUp ? FlingDirection.Up : FlingDirection.Down));
            }
            // Each wheel step replaces the pending settle timer; disposing the old source cancels
            // nothing, but its continuation is bound to the old token.
            _mouseZoomCancellationSource?.Dispose();
            _mouseZoomCancellationSource = new CancellationTokenSource();
            _fCts = _mouseZoomCancellationSource;
            CancellationToken token = _fCts.Token;
            // About 750 ms after the last wheel step the matrix is published again, so the final
            // state is reported once scrolling stops.
            System.Threading.Tasks.Task.Delay(750, token).ContinueWith(t => {
                if(!t.IsCanceled) {
                    MatrixChanged?.Invoke(Matrix);
                    this.SelectedAreaKdaMatrix = new SKMatrix(Matrix.Values);
                }
            }, token);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckBounds() {
            // When the matrix scale is below 0.99, the pending scale is dropped instead of
            // applied; the view keeps the score from being zoomed out past its base size.
            if (Matrix.Values[0] < 0.99 || Matrix.ScaleY < 0.99) {
                ScrollStarted = false;
                ScaleRotateMatrix = SKMatrix.MakeIdentity();
                return;
            }

            // A pinch factor between 0.95 and 0.99 is applied around the screen centre, using only
            // the X factor for both axes.
            if (ScaleRotateMatrix.Values[0] < 0.95 || ScaleRotateMatrix.ScaleY < 0.95) {
                ScrollStarted = false;
                var scaleDelta = 1 - ScaleRotateMatrix.Values[0];
                var ScaleRotateMatrix1 = SKMatrix.MakeScale(1 - scaleDelta, 1 - scaleDelta, (float)_screenInfo.Width / 2, (float)_screenInfo.Height / 2);
                Matrix = Matrix.PreConcat(ScaleRotateMatrix1);
                ScaleRotateMatrix = SKMatrix.MakeIdentity();
                ScrollStarted = false;
                return;
            }

            // Any other step is applied around its pivot; the content is then kept in view.
            Matrix = Matrix.PostConcat(ScaleRotateMatrix);
            ScaleRotateMatrix = SKMatrix.MakeIdentity();

            // The content corners are mapped through the pending scale and the current matrix to
            // get their on-screen position.
            var mygestures = ScaleRotateMatrix.PreConcat(Matrix);
            var rtop = mygestures.MapPoint(_contentBoundsService.Left, _contentBoundsService.Top);
            var rbottom = mygestures.MapPoint(_contentBoundsService.Right, _contentBoundsService.Bottom);

            var isHeighterThanScreen = (rbottom.Y > (float)_screenInfo.Height && rtop.Y < 0);
            var isWidthThanScreen = (rbottom.X > (float)_screenInfo.Width && rtop.X < 0);

            // If the content overflows both axes, or neither, no repositioning is needed and the
            // pending scale is dropped.
            if ((isHeighterThanScreen && isWidthThanScreen) || (!isHeighterThanScreen && !isWidthThanScreen)) {
                ScaleRotateMatrix = SKMatrix.MakeIdentity();
                ScrollStarted = false;
                this.SelectedAreaKdaMatrix = new SKMatrix(Matrix.Values);
                return;
            }

            SKMatrix translateMatrix;
            if (isHeighterThanScreen) {
                // Step size is the fraction of the screen height gained by the scale. For example,
                // a scale of 1.25 gives (1.25-1)/1.25 = 0.2, so each step moves 20% of the screen
                // height.
                var delta = (ScaleRotateMatrix.ScaleY - 1f) / ScaleRotateMatrix.ScaleY;
                if (Matrix.PreConcat(SKMatrix.MakeTranslation(0, -((float)_screenInfo.Height * delta))).Values[0] < Matrix.Values[0] &&
                    Matrix.PreConcat(SKMatrix.MakeTranslation(0, -((float)_screenInfo.Height * delta))).ScaleY < Matrix.ScaleY) return;
                // The content is stepped up until its top edge reaches the screen top or its
                // bottom edge no longer runs past the screen.
                while (rtop.Y > 0 && rbottom.Y > (float)_screenInfo.Height) {
                    translateMatrix = SKMatrix.MakeTranslation(0, -((float)_screenInfo.Height * delta));
                    Matrix = Matrix.PreConcat(translateMatrix);
                    var mygestures2 = ScaleRotateMatrix.PreConcat(Matrix);
                    rtop = mygestures2.MapPoint(_contentBoundsService.Left, _contentBoundsService.Top);
                    rbottom = mygestures2.MapPoint(_contentBoundsService.Right, _contentBoundsService.Bottom);
                }
                while (rtop.Y < 0 && rbottom.Y < (float)_screenInfo.Height) {
                    translateMatrix = SKMatrix.MakeTranslation(0, (float)_screenInfo.Height + rtop.Y);
                    Matrix = Matrix.PostConcat(translateMatrix);
                    var mygestures1 = ScaleRotateMatrix.PreConcat(Matrix);

                    rtop = mygestures1.MapPoint(_contentBoundsService.Left, _contentBoundsService.Top);
                    rbottom = mygestures1.MapPoint(_contentBoundsService.Right, _contentBoundsService.Bottom);
                }
            } else {
                // The horizontal branch also scales its step by the screen height, not the width.
                var delta = (ScaleRotateMatrix.Values[0] - 1f) / ScaleRotateMatrix.Values[0];
                if (Matrix.PreConcat(SKMatrix.MakeTranslation(-((float)_screenInfo.Height * delta), 0)).Values[0] < Matrix.Values[0] &&
                    Matrix.PreConcat(SKMatrix.MakeTranslation(-((float)_screenInfo.Height * delta), 0)).ScaleY < Matrix.ScaleY) return;
                while (rtop.X > 0 && rbottom.X > (float)_screenInfo.Width) {
                    translateMatrix = SKMatrix.MakeTranslation(-((float)_screenInfo.Height * delta), 0);
                    Matrix = Matrix.PreConcat(translateMatrix);
                    var mygestures2 = ScaleRotateMatrix.PreConcat(Matrix);
                    rtop = mygestures2.MapPoint(_contentBoundsService.Left, _contentBoundsService.Top);
                    rbottom = mygestures2.MapPoint(_contentBoundsService.Right, _contentBoundsService.Bottom);
                }
                while (rtop.X < 0 && rbottom.X < (float)_screenInfo.Width) {
                    translateMatrix = SKMatrix.MakeTranslation((float)_screenInfo.Height + rtop.X, 0);
                    Matrix = Matrix.PostConcat(translateMatrix);
                    var mygestures1 = ScaleRotateMatrix.PreConcat(Matrix);
                    rtop = mygestures1.MapPoint(_contentBoundsService.Left, _contentBoundsService.Top);
                    rbottom = mygestures1.MapPoint(_contentBoundsService.Right, _contentBoundsService.Bottom);
                }
            }
            ScaleRotateMatrix = SKMatrix.MakeIdentity();var currentWidth = rbottom.X - rtop.X;var currentHeight = rbottom.Y - rtop.Y;

            // Values below 0.99 mean an edge lies outside the screen. For example, a left edge at
            // x = -10 gives a ratio below 0 and the method stops here.
            double ratioXL_Min = rtop.X / (float)_screenInfo.Width;
            double ratioYL_Min = rtop.Y / (float)_screenInfo.Height;
            double ratioXR_Max = (float)_screenInfo.Width / rbottom.X;
            double ratioYR_Max = (float)_screenInfo.Height / rbottom.Y;
            //Check if there is any scaling performed.
            if (ratioXL_Min < 0.99 || ratioYL_Min < 0.99 || ratioXR_Max < 0.99 || ratioYR_Max < 0.99) {
                ScrollStarted = false;
                ScaleRotateMatrix = SKMatrix.MakeIdentity();
                return;
            }

            // Render KDA larger than viewport width
            // Update translation matrix
            // to center viewport
            if (currentWidth > (float)_screenInfo.Width) {
                if (rtop.X > 0) {
                    var translateMatrixL = SKMatrix.MakeTranslation(-rtop.X, 0);
                    Matrix = Matrix.PreConcat(translateMatrixL);
                }
                if (rbottom.X < (float)_screenInfo.Width) {
                    var translateMatrixR = SKMatrix.MakeTranslation((float)_screenInfo.Width - rbottom.X, 0);
                    Matrix = Matrix.PreConcat(translateMatrixR);
                }
            }

            // Render KDA taller than viewport height
            // Update translation matrix
            // to center viewport            
            if (currentHeight > (float)_screenInfo.Height) {
                if (rtop.Y > 0) {
                    var translateMatrixT = SKMatrix.MakeTranslation(0, -rtop.Y);
                    Matrix = Matrix.PreConcat(translateMatrixT);

                }
                if (rbottom.Y < (float)_screenInfo.Height) {
                    var translateMatrixB = SKMatrix.MakeTranslation(0, ((float)_screenInfo.Height) - rbottom.Y);
                    Matrix = Matrix.PreConcat(translateMatrixB);

                }
            }
            ScaleRotateMatrix = SKMatrix.MakeIdentity();
            this.SelectedAreaKdaMatrix = new SKMatrix(Matrix.Values);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Manipulate(TouchManipulationArea manipulationArea)
        {
            // The lock keeps wheel zoom and touch updates from changing the matrices at the same
            // time.
            lock (_padLock)
            {
                if (!IsDragging)
                {
                    ScrollStarted = false;
                    var mygestures = ScaleRotateMatrix.PreConcat(Matrix);
                    var rtop = mygestures.MapPoint(_contentBoundsService.Left, _contentBoundsService.Top);
                    var rbottom = mygestures.MapPoint(_contentBoundsService.Right, _contentBoundsService.Bottom);
                    double ratioXL_Min;
                    double ratioYL_Min;
                    double ratioXR_Max;
                    double ratioYR_Max;

                    ratioXL_Min = rtop.X / (float)_screenInfo.Width;
                    ratioYL_Min = rtop.Y / (float)_screenInfo.Height;
                    ratioXR_Max = (float)_screenInfo.Width / rbottom.X;
                    ratioYR_Max = (float)_screenInfo.Height / rbottom.Y;
                    if (ratioXL_Min < 0.99 || ratioYL_Min < 0.99 || ratioXR_Max < 0.99 || ratioYR_Max < 0.99)
                    {
                        ScrollStarted = false;
                        ScaleRotateMatrix = SKMatrix.MakeIdentity();
                        return;
                    }

                    var currentWidth = rbottom.X - rtop.X;
                    var currentHeight = rbottom.Y - rtop.Y;
                    var InitialMatrix = Matrix.PreConcat(ScaleRotateMatrix);

                    var isHeighterThanScreen = (currentHeight > (float)_screenInfo.Height);
                    var isWidthThanScreen = (currentWidth > (float)_screenInfo.Width);

                    if (!isHeighterThanScreen && !isWidthThanScreen)
                    {
                        this.SelectedAreaKdaMatrix = new SKMatrix(Matrix.Values);
                        return;
                    }

                    SKMatrix translateMatrix;
                    if (isHeighterThanScreen)
                    {
                        while (rtop.Y > 0 && rbottom.Y > (float)_screenInfo.Height)
                        {
                            // The step is a fixed 5 pixels; a step that would push the top edge
                            // below the screen top is not taken.
                            translateMatrix = SKMatrix.MakeTranslation(0, -5);

                            var resMatrix = ScaleRotateMatrix.PreConcat(SKMatrix.Concat(translateMatrix, InitialMatrix));
                            var restop = resMatrix.MapPoint(_contentBoundsService.Left, _contentBoundsService.Top);
                            if (restop.Y > 0)
                                break;
                            // Steps change only the local copy; Matrix itself is never updated by
                            // this method.
                            InitialMatrix = SKMatrix.Concat(translateMatrix, InitialMatrix);
                            var mygestures2 = ScaleRotateMatrix.PreConcat(InitialMatrix);
                            rtop = mygestures2.MapPoint(_contentBoundsService.Left, _contentBoundsService.Top);
                            rbottom = mygestures2.MapPoint(_contentBoundsService.Right, _contentBoundsService.Bottom);
                        }
                        while (rtop.Y < 0 && rbottom.Y < (float)_screenInfo.Height)
                        {
                            translateMatrix = SKMatrix.MakeTranslation(0, 5);
                            var resMatrix = ScaleRotateMatrix.PreConcat(SKMatrix.Concat(translateMatrix, InitialMatrix));
                            var resRBottom = resMatrix.MapPoint(_contentBoundsService.Right, _contentBoundsService.Bottom);
                            if (resRBottom.Y > 0)
                                break;
                            InitialMatrix = SKMatrix.Concat(translateMatrix, InitialMatrix);
                            var mygestures1 = ScaleRotateMatrix.PreConcat(InitialMatrix);
                            rtop = mygestures1.MapPoint(_contentBoundsService.Left, _contentBoundsService.Top);
                            rbottom = mygestures1.MapPoint(_contentBoundsService.Right, _contentBoundsService.Bottom);
                        }
                    }
                    else
                    {
                        while (rtop.X > 0 && rbottom.X > (float)_screenInfo.Width)
                        {
                            translateMatrix = SKMatrix.MakeTranslation(-5, 0);
                            var resMatrix = ScaleRotateMatrix.PreConcat(SKMatrix.Concat(translateMatrix, InitialMatrix));
                            var restop = resMatrix.MapPoint(_contentBoundsService.Left, _contentBoundsService.Top);
                            if (restop.X > 0)
                                break;
                            InitialMatrix = SKMatrix.Concat(translateMatrix, InitialMatrix);
                            var mygestures2 = ScaleRotateMatrix.PreConcat(InitialMatrix);
                            rtop = mygestures2.MapPoint(_contentBoundsService.Left, _contentBoundsService.Top);
                            rbottom = mygestures2.MapPoint(_contentBoundsService.Right, _contentBoundsService.Bottom);
                        }
                        while (rtop.X < 0 && rbottom.X < (float)_screenInfo.Width)
                        {
                            translateMatrix = SKMatrix.MakeTranslation(5, 0);
                            var resMatrix = ScaleRotateMatrix.PreConcat(SKMatrix.Concat(translateMatrix, InitialMatrix));
                            var resRBottom = resMatrix.MapPoint(_contentBoundsService.Right, _contentBoundsService.Bottom);
                            if (resRBottom.X > 0)
                                break;
                            InitialMatrix = SKMatrix.Concat(translateMatrix, InitialMatrix);
                            var mygestures1 = ScaleRotateMatrix.PreConcat(InitialMatrix);
                            rtop = mygestures1.MapPoint(_contentBoundsService.Left, _contentBoundsService.Top);
                            rbottom = mygestures1.MapPoint(_contentBoundsService.Right, _contentBoundsService.Bottom);
                        }
                    }
                    ScaleRotateMatrix = SKMatrix.MakeIdentity();
                }
            }
            this.SelectedAreaKdaMatrix = new SKMatrix(Matrix.Values);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TwoFingersProcess(TouchManipulationInfo[] infos, TouchManipulationArea manipulationArea) {
            // Both the second-finger press and two-finger moves lead only to double tap detection.
            ProcessInfoForDoubleTap(manipulationArea);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDoubleTapTaskCompleted(Task t) {
            // Clearing the tap count here keeps OnTapTaskCompleted from also reporting a single
            // tap.
            if(t.IsCompleted && DoubleTapped != null) {
                _tapCount = 0;
                DoubleTapped.Invoke(this, new TouchTappedEventArgs(TouchManipulationInfo.DoubleTapStart));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void OnTapTaskCompleted(Task a) {
            if(a.IsCompleted) {
                // The double tap window must finish before a single tap is reported, so a second
                // tap can change the count first.
                await _doubleTapTask.ConfigureAwait(false);
                if(_tapCount == 1) {
                    // Tapped is raised on the UI thread and is called without a null check.
                    Device.BeginInvokeOnMainThread(() => {
                        Tapped.Invoke(this, new TouchTappedEventArgs(TouchManipulationInfo.OnlyTapPoint));
                        _tapCount = 0;
                    });
                } else if (_tapCount == 2) {
                    // we are starting zooming with 2 fingers process so we need to cancel _longPressTask that may be running
                    if(null != _longPressCancellationSource && !_longPressCancellationSource.IsCancellationRequested)
                        _longPressCancellationSource.Cancel();
                }
            }
        }

        /// <summary>
        /// Set once a long press was reported, until the finger that made it is lifted.
        /// </summary>
        private bool _firedNotReleasedLongTouch;

        /// <summary>
        /// Where the single-finger pan started.
        /// </summary>
        private SKPoint _panOrigin;

        /// <summary>
        /// Every touch of the view, as the touch effect reports it, before it is read as a gesture.
        /// A handler that acts on the touch (drawing, for one) marks it handled, and it then moves
        /// nothing.
        /// </summary>
        public event EventHandler<TouchActionEventArgs> TouchEffectAction;

        /// <summary>
        /// A long press, raised on the thread that detected it.
        /// </summary>
        public event EventHandler<TouchLongPressedEventArgs> LongTouchEffectAction;

        /// <summary>
        /// Set while a touch is under way, that touch is not reported as a tap; the next press clears it.
        /// </summary>
        public bool PreventShortTouchDetection { get; set; }

        /// <summary>
        /// While set, single-finger moves do not pan.
        /// </summary>
        public bool PreventScrolling { get; set; }

        /// <summary>
        /// Whether a single finger is panning the content now.
        /// </summary>
        public bool Panning => _fingerCount == 1 && ScrollStarted;

        /// <summary>
        /// The handler of the view's touch effect: the touch goes to TouchEffectAction first and,
        /// unless a handler took it, is read as a gesture at its location in pixels.
        /// </summary>
        public void OnTouchAction(object sender, TouchActionEventArgs args)
        {
            TouchEffectAction?.Invoke(sender, args);

            var scale = _screenInfo.Scale > 0 ? _screenInfo.Scale : 1;
            var location = new SKPoint((float)(args.Location.X * scale), (float)(args.Location.Y * scale));
            if (args.Type == TouchActionType.Pressed && !_touchDictionary.ContainsKey(args.Id))
                _touchDictionary[args.Id] = new TouchManipulationInfo(location);

            if (args.Handled)
            {
                if (args.Type == TouchActionType.Released || args.Type == TouchActionType.Cancelled)
                    _touchDictionary.Remove(args.Id);
                return;
            }

            // Swipes turn the page; the magnification and the wheel zoom around the pointer.
            switch (args.Type)
            {
                case TouchActionType.SwipeLeft: InvokeSwipeEvent(FlingDirection.Left); return;
                case TouchActionType.SwipeRight: InvokeSwipeEvent(FlingDirection.Right); return;
                case TouchActionType.SwipeUp: InvokeSwipeEvent(FlingDirection.Up); return;
                case TouchActionType.SwipeDown: InvokeSwipeEvent(FlingDirection.Down); return;
                case TouchActionType.MouseScaleUp:
                case TouchActionType.MouseScaleDown:
                    MouseManipulate(location, args.Type == TouchActionType.MouseScaleUp, TouchManipulationArea.All, 1 + args.ScaleDelta * MouseScaleFactor);
                    return;
                case TouchActionType.MouseScrolledUp:
                case TouchActionType.MouseScrolledDown:
                    MouseManipulate(location, args.Type == TouchActionType.MouseScrolledUp, TouchManipulationArea.All, 1 + args.ScrollDelta * MouseScaleFactor);
                    return;
            }

            ProcessTouchEvent(location, args, TouchManipulationArea.All);
        }

        /// <summary>
        /// The view was resized: the gesture state starts again from the new size.
        /// </summary>
        public void SizeChanged()
        {
            _canvasInfo = new SKSize((float)(_screenInfo.Width * _screenInfo.Scale), (float)(_screenInfo.Height * _screenInfo.Scale));
            ResetMatrix();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MouseManipulate(Point pivot, bool scaleUp, TouchManipulationArea manipulationArea, float scaleDelta) {
            MouseManipulate(new SKPoint((float)pivot.X, (float)pivot.Y), scaleUp, manipulationArea, scaleDelta);
        }

        /// <summary>
        /// The info of the one finger down.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TouchManipulationInfo RetrieveOnlyFingerInfo() {
            return _touchDictionary.Values.First();
        }

        /// <summary>
        /// The finger stayed down: a long press is reported where it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessInfoForLongPressEvents(TouchManipulationInfo[] infos, TouchManipulationArea manipulationArea) {
            _firedNotReleasedLongTouch = true;
            var args = new TouchLongPressedEventArgs(infos[0].NewPointF);
            LongPressed?.Invoke(this, args);
            LongTouchEffectAction?.Invoke(this, args);
        }

        /// <summary>
        /// A single finger moved: the content follows it (unless scrolling is off), and the matrix
        /// change is published. The first move starts the pan.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessInfoForPan(TouchManipulationInfo[] infos, TouchManipulationArea manipulationArea, TouchActionType type) {
            var info = infos[0];
            if (!ScrollStarted) {
                ScrollStarted = true;
                _panOrigin = info.PreviousPoint;
            }
            if (PreventScrolling)
                return;
            lock (_padLock) {
                Matrix = Matrix.PostConcat(SKMatrix.MakeTranslation(info.DiffX, info.DiffY));
                MatrixChanged?.Invoke(Matrix);
            }
            var seconds = Math.Max(_paneVelocityStopwatch?.Elapsed.TotalSeconds ?? 0, 0.001);
            var origin = new Point(_panOrigin.X, _panOrigin.Y);
            Panned?.Invoke(this, new TouchPannedEventArgs(origin, info.NewPointF,
                (info.NewPointF.X - origin.X) / seconds / 1000, (info.NewPointF.Y - origin.Y) / seconds / 1000));
        }

        /// <summary>
        /// A finger that moves past the touch tolerance makes no tap.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessInfoForTap(TouchManipulationInfo[] infos, TouchManipulationArea manipulationArea) {
            var info = infos[0];
            var origin = new SKPoint((float)info.ManipulationOrigin.X, (float)info.ManipulationOrigin.Y);
            if (MathHelpers.HasMinimalDelta(origin, info.NewPoint, TouchEpsilon))
                _tapCount = 0;
        }

        /// <summary>
        /// Two fingers are down: the two-finger manipulation starts once, and a second two-finger
        /// tap within the double tap time is reported.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessInfoForDoubleTap(TouchManipulationArea manipulationArea) {
            _longPressCancellationSource?.Cancel();
            if (_twofingersInvoked)
                return;
            _twofingersInvoked = true;
            TwoFingerManipulationStarted?.Invoke(this, manipulationArea);
            if (_tapCount == 2)
                TwoFingersDoubleTapped?.Invoke(this, EventArgs.Empty);
            Task.Delay(DoubleTapDelay).ContinueWith(_ => _twofingersInvoked = false);
        }
    }
}
