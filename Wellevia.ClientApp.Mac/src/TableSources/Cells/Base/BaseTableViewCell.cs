using System;
using System.Linq.Expressions;
using System.Windows.Input;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Converters;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Binding.Views;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Mac.Helpers.ValueConverters;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells.Base
{
    /// <summary>
    /// Base for table cells bound to a TModel. Setup happens on attach, not in a constructor.
    /// </summary>
    public abstract class BaseTableViewCell<TModel> : MvxTableCellView
    {
        private bool _bindingsSet;

        /// <summary>
        /// A clear layer background lets the table's own background show through the cell.
        /// </summary>
        void Initialize()
        {
            WantsLayer = true;
            Layer.BackgroundColor = NSColor.Clear.CGColor;
        }

        public override void ViewWillMoveToSuperview(NSView newSuperview)
        {
            base.ViewWillMoveToSuperview(newSuperview);

            // Detaching passes a null superview and is skipped. Every attach runs Initialize and
            // SetupCellView again.
            if (newSuperview != null)
            {
                Initialize();
                SetupCellView();
            }
        }

        /// <summary>
        /// The bindings are made once, when the cell is first in its row (so in its table); the source
        /// has set the data context by then.
        /// </summary>
        public override void ViewDidMoveToSuperview()
        {
            base.ViewDidMoveToSuperview();
            if (Superview != null && !_bindingsSet)
            {
                _bindingsSet = true;
                SetBindings();
            }
        }

        protected virtual void SetupCellView()
        {
        }

        /// <summary>The row's item, typed; null until the source sets the data context.</summary>
        protected TModel ViewModel => DataContext is TModel viewModel ? viewModel : default(TModel);

        /// <summary>The table this cell is shown in; null while the cell is not in a table.</summary>
        protected NSTableView TableHost
        {
            get
            {
                for (var view = Superview; view != null; view = view.Superview)
                {
                    if (view is NSTableView table)
                        return table;
                }
                return null;
            }
        }

        /// <summary>Makes the cell's bindings; subclasses add theirs after calling this.</summary>
        protected virtual void SetBindings()
        {
        }

        /// <summary>
        /// Binds the control's own value to the item's member: a command member runs on the
        /// control's click, a button takes it as its state, any other control its default value.
        /// </summary>
        protected void BindControl<TTarget>(TTarget control, Expression<Func<TModel, object>> sourceProperty, Func<IMvxValueConverter> converter = null)
            where TTarget : class
        {
            var description = new MvxFluentBindingDescription<TTarget, TModel>(this, control).To(sourceProperty);
            if (typeof(ICommand).IsAssignableFrom(SourceType(sourceProperty)))
            {
                if (control is ViewWithCommand || control is WelleviaTextField)
                    description.For(nameof(ViewWithCommand.Command));
                else if (control is NSControl)
                    description.For(MvxMacPropertyBinding.NSControl_Activated);
            }
            else if (control is NSButton)
                description.For(MvxMacPropertyBinding.NSButton_State);
            if (converter != null)
                description.WithConversion(converter());
            description.Apply();
        }

        /// <summary>The view shows while the member is true, or while it is false when inverted.</summary>
        protected void BindVisibility<TTarget>(TTarget view, Expression<Func<TModel, object>> sourceProperty, bool inverted = false)
            where TTarget : NSView
        {
            new MvxFluentBindingDescription<TTarget, TModel>(this, view)
                .For(inverted ? MvxMacPropertyBinding.NSView_Hidden : MvxMacPropertyBinding.NSView_Visible)
                .To(sourceProperty)
                .Apply();
        }

        /// <summary>The image named by the member (an icon name, or an image path).</summary>
        protected void BindImage<TTarget>(TTarget view, Expression<Func<TModel, object>> sourceProperty, Func<IMvxValueConverter> converter = null)
            where TTarget : NSView
        {
            new MvxFluentBindingDescription<TTarget, TModel>(this, view)
                .For(MvxMacPropertyBinding.NSImageView_Image)
                .To(sourceProperty)
                .WithConversion(converter != null ? converter() : new StringToImageValueConverter())
                .Apply();
        }

        /// <summary>The image loaded from the member's URI, the default image while there is none.</summary>
        protected void BindImage<TTarget>(TTarget view, Expression<Func<TModel, object>> sourceProperty, string defaultImagePath)
            where TTarget : NSView
        {
            BindImage(view, sourceProperty, () => new UriToImageValueConverter(defaultImagePath));
        }

        /// <summary>
        /// The cached image view loads the member's URL; it is sized to the given width and height.
        /// </summary>
        protected void BindCachedImage(MvxCachedImageView view, Expression<Func<TModel, object>> sourceProperty, Tuple<int, int> size)
        {
            view.SetFrameSize(new CoreGraphics.CGSize(size.Item1, size.Item2));
            new MvxFluentBindingDescription<MvxCachedImageView, TModel>(this, view)
                .For(nameof(MvxCachedImageView.ImagePath))
                .To(sourceProperty)
                .Apply();
        }

        /// <summary>The text field shows the member's text as the attributed string the factory makes of it.</summary>
        protected void BindAttributedText(NSTextField field, Expression<Func<TModel, object>> sourceProperty, Func<string, NSAttributedString> attributed)
        {
            new MvxFluentBindingDescription<NSTextField, TModel>(this, field)
                .For(nameof(NSTextField.AttributedStringValue))
                .To(sourceProperty)
                .WithConversion(new AttributedTextConverter(attributed))
                .Apply();
        }

        private static Type SourceType(Expression<Func<TModel, object>> sourceProperty)
        {
            var body = sourceProperty.Body;
            while (body is UnaryExpression unary && body.NodeType == ExpressionType.Convert)
                body = unary.Operand;
            return body.Type;
        }

        private class AttributedTextConverter : MvxValueConverter<string, NSAttributedString>
        {
            private readonly Func<string, NSAttributedString> _attributed;

            public AttributedTextConverter(Func<string, NSAttributedString> attributed)
            {
                _attributed = attributed;
            }

            protected override NSAttributedString Convert(string value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return _attributed(value ?? string.Empty);
            }
        }

        #region OnDataContextChanged
        public void OnDataContextChanged()
        {
        }
        #endregion OnDataContextChanged
    }
}
