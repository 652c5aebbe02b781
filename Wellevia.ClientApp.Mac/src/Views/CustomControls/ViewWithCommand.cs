using System;
using System.Windows.Input;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    /// <summary>
    /// View that runs a command on mouse down while it is enabled.
    /// </summary>
    [Register("ViewWithCommand")]
    public class ViewWithCommand : NSView
    {
        /// <summary>
        /// The image view that changes to its second image on each click.
        /// </summary>
        public NSImageView ImageViewToChange { get; set; }

        public ICommand Command
        {
            get => _touchCommand;
            set => _touchCommand = value;
        }
        
        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                StateEnabledChanged(_enabled);
            }
        }
        
        /// <summary>
        /// Whether the view shows as selected.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                NeedsDisplay = true;
            }
        }

        /// <summary>
        /// Whether what the view plays is stopped.
        /// </summary>
        public bool IsStopped
        {
            get => _isStopped;
            set
            {
                _isStopped = value;
                NeedsDisplay = true;
            }
        }

        /// <summary>
        /// The message published through the messenger on every mouse down while the view is
        /// enabled; whoever subscribed to its type receives it.
        /// </summary>
        public MvvmCross.Plugin.Messenger.MvxMessage Message { get; set; }

        /// <summary>
        /// Receives a new empty NSObject on every mouse down; a null Callback is skipped.
        /// </summary>
        public Action<object> Callback { set; get; } = null;

        private readonly System.Collections.Generic.List<Action<object>> _clickActions = new System.Collections.Generic.List<Action<object>>();
        private readonly System.Collections.Generic.List<Action> _mouseEnteredActions = new System.Collections.Generic.List<Action>();
        private readonly System.Collections.Generic.List<Action> _mouseExitedActions = new System.Collections.Generic.List<Action>();
        private NSTrackingArea _hoverTrackingArea;

        /// <summary>
        /// Runs the action with this view on every mouse down while the view is enabled.
        /// </summary>
        public void AddClickAction(Action<object> action)
        {
            _clickActions.Add(action);
        }

        /// <summary>
        /// Runs the action whenever the pointer enters the view.
        /// </summary>
        public void AddMouseEnteredAction(Action action)
        {
            _mouseEnteredActions.Add(action);
            TrackHover();
        }

        /// <summary>
        /// Runs the action whenever the pointer leaves the view.
        /// </summary>
        public void AddMouseExitedAction(Action action)
        {
            _mouseExitedActions.Add(action);
            TrackHover();
        }

        private void TrackHover()
        {
            if (_hoverTrackingArea != null)
                return;
            _hoverTrackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect, this, null);
            AddTrackingArea(_hoverTrackingArea);
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
            foreach (var action in _mouseEnteredActions.ToArray())
                action();
        }

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);
            foreach (var action in _mouseExitedActions.ToArray())
                action();
        }

        private bool _enabled;
        private bool _isSelected;
        private bool _isStopped;
            
        private ICommand _touchCommand;

        public ViewWithCommand()
        {
            Initialize();
        }

        public ViewWithCommand(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        protected ViewWithCommand(NSObjectFlag t) : base(t)
        {
            Initialize();
        }

        protected internal ViewWithCommand(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        public ViewWithCommand(CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

        /// <summary>
        /// Every constructor enables the view, so the command works until Enabled is set to false.
        /// </summary>
        private void Initialize()
        {
            _enabled = true;
        }
        
        protected virtual void StateEnabledChanged(bool currentValue)
        {}

        /// <summary>
        /// Applies the current enabled state again, as a change to it would.
        /// </summary>
        protected void UpdateState()
        {
            StateEnabledChanged(_enabled);
        }
            
        /// <summary>
        /// A click is ignored when the view is disabled, the command is null, or CanExecute returns
        /// false.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            if (_enabled && _touchCommand != null && _touchCommand.CanExecute(null))
            {
                _touchCommand.Execute(null);
                FocusRingType = NSFocusRingType.None;
            }
            if (_enabled)
                ImageViewToChange?.ChangeToSecondImage();
            var obj = new NSObject();
            if (Callback != null) Callback(obj);
            if (_enabled && Message != null)
                MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(Message);
            if (_enabled)
            {
                foreach (var action in _clickActions.ToArray())
                    action(this);
            }
        }
    }
}
