using System;
using System.Collections.Generic;
using System.Drawing;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using static AppKit.NSLayoutAttribute;
using RectangleF = System.Drawing.RectangleF;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    public partial class ContextMenuViewController : BaseViewController
    {
        /// <summary>
        /// Never assigned in the shown code, so it stays null.
        /// </summary>
        private readonly Dictionary<Type, Type> _cellTypes;

        public ContextMenuViewController() : base(nameof(ContextMenuViewController))
        {
        }

        protected override void InitializeCustomViews()
        {
        }

        protected override void InitializeBindings()
        {
        }

        private void SetupView()
        {
        }

    }
}
