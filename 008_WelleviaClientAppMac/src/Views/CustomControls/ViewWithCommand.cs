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
        public ICommand Command
        {
            set => _touchCommand = value;
        }
        
        public bool Enabled
        {
            set
            {
                _enabled = value;
                StateEnabledChanged(_enabled);
            }
        }
        
        private bool _enabled;
            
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
        }
    }
}
