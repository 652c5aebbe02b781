// Stand-in for MvvmCross's Mac platform (not served): shows the view of a view model. The view
// class is found by name (MvxViewLookup), created, given the view model, and shown as the content
// of the main window (the app's NSWindow registered as "MainWindow", created when no window is
// open), in a window of its own ([MvxWindowPresentation]) or modally ([MvxModalPresentation]).
// Shown content is kept as a stack: closing the top view model shows the one below again.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Logging;
using MvvmCross.Platforms.Mac.Presenters.Attributes;
using MvvmCross.Platforms.Mac.Views;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Mac.Presenters
{
    public class MvxMacViewPresenter : IMvxMacViewPresenter
    {
        private readonly MvxViewLookup _views = new MvxViewLookup();
        private readonly List<NSViewController> _contentStack = new List<NSViewController>();
        private readonly List<(NSViewController Controller, NSWindow Window)> _windows = new List<(NSViewController, NSWindow)>();
        private readonly List<(NSViewController Controller, NSViewController Presenter)> _modals = new List<(NSViewController, NSViewController)>();
        private NSWindow _mainWindow;

        public MvxMacViewPresenter()
        {
        }

        public MvxMacViewPresenter(NSApplicationDelegate applicationDelegate)
        {
            ApplicationDelegate = applicationDelegate;
        }

        protected NSApplicationDelegate ApplicationDelegate { get; }

        public void AddViewAssemblies(IEnumerable<Assembly> assemblies)
        {
            _views.AddAssemblies(assemblies);
        }

        /// <summary>The window views are shown in: the app's main window, created (and shown) when missing.</summary>
        public virtual NSWindow MainWindow
        {
            get
            {
                if (_mainWindow == null)
                {
                    _mainWindow = CreateMainWindow();
                    _mainWindow.MakeKeyAndOrderFront(null);
                }
                return _mainWindow;
            }
        }

        public virtual Task<bool> Show(MvxViewModelRequest request)
        {
            var controller = CreateViewControllerFor(request);
            if (controller == null)
            {
                MvxLog.Instance.Error("Presenter: no view found for {0}", request.ViewModelType.Name);
                return Task.FromResult(false);
            }
            var attribute = controller.GetType().GetCustomAttributes(typeof(MvvmCross.Presenters.Attributes.MvxBasePresentationAttribute), true)
                .FirstOrDefault();
            MvxLog.Instance.Info("Presenter: showing {0} for {1}", controller.GetType().Name, request.ViewModelType.Name);
            switch (attribute)
            {
                case MvxWindowPresentationAttribute window:
                    ShowWindow(controller, window);
                    break;
                case MvxModalPresentationAttribute _ when _contentStack.Count > 0:
                    var presenter = _contentStack[_contentStack.Count - 1];
                    _modals.Add((controller, presenter));
                    presenter.PresentViewControllerAsModalWindow(controller);
                    break;
                default:
                    ShowContent(controller);
                    break;
            }
            return Task.FromResult(true);
        }

        public virtual Task<bool> Close(IMvxViewModel viewModel)
        {
            var modal = _modals.LastOrDefault(m => ViewModelOf(m.Controller) == viewModel);
            if (modal.Controller != null)
            {
                _modals.Remove(modal);
                modal.Presenter.DismissViewController(modal.Controller);
                return Task.FromResult(Destroy(modal.Controller));
            }
            var window = _windows.LastOrDefault(w => ViewModelOf(w.Controller) == viewModel);
            if (window.Controller != null)
            {
                _windows.Remove(window);
                window.Controller.ViewWillDisappear();
                window.Window.Close();
                window.Controller.ViewDidDisappear();
                return Task.FromResult(Destroy(window.Controller));
            }
            var content = _contentStack.LastOrDefault(c => ViewModelOf(c) == viewModel);
            if (content == null)
                return Task.FromResult(false);
            var wasShown = content == _contentStack[_contentStack.Count - 1];
            _contentStack.Remove(content);
            if (wasShown)
            {
                content.ViewWillDisappear();
                var below = _contentStack.LastOrDefault();
                if (below != null)
                {
                    below.ViewWillAppear();
                    MainWindow.ContentViewController = below;
                }
                content.ViewDidDisappear();
                below?.ViewDidAppear();
            }
            return Task.FromResult(Destroy(content));
        }

        public virtual async Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            if (hint is MvxClosePresentationHint close)
                return await Close(close.ViewModelToClose);
            MvxLog.Instance.Warn("Presenter: hint {0} not handled", hint?.GetType().Name);
            return false;
        }

        /// <summary>Creates the view (controller) for the request and gives it the view model.</summary>
        protected virtual NSViewController CreateViewControllerFor(MvxViewModelRequest request)
        {
            var viewType = _views.FindViewFor(request.ViewModelType);
            if (viewType == null)
                return null;
            var view = Construct(viewType);
            if (view is NSView plainView)
            {
                if (plainView is IMvxBindingContextOwner owner)
                    owner.BindingContext.DataContext = request.ViewModelInstance;
                view = new MvxViewController { View = plainView };
            }
            var controller = (NSViewController)view;
            if (controller is IMvxMacView macView)
            {
                macView.Request = request;
                macView.ViewModel = request.ViewModelInstance;
            }
            return controller;
        }

        /// <summary>
        /// The app's window that the main storyboard would create: the open window, or a new one, of
        /// the NSWindow subclass registered as "MainWindow"; without such a class the app's main
        /// (or key, or first) window, else a plain new window.
        /// </summary>
        protected virtual NSWindow CreateMainWindow()
        {
            var app = NSApplication.SharedApplication;
            var windowType = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == typeof(NSWindow).Assembly.GetName().Name))
                .SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException exception)
                    {
                        return exception.Types.Where(t => t != null).ToArray();
                    }
                })
                .FirstOrDefault(t => typeof(NSWindow).IsAssignableFrom(t) && !t.IsAbstract
                    && (t.GetCustomAttribute<RegisterAttribute>()?.Name ?? t.Name) == "MainWindow");
            if (windowType == null)
                return app.MainWindow ?? app.KeyWindow ?? app.Windows.FirstOrDefault() ?? new NSWindow();
            return app.Windows.FirstOrDefault(windowType.IsInstanceOfType) ?? (NSWindow)Construct(windowType);
        }

        /// <summary>Shows the controller as the main window's content, on top of the ones shown before.</summary>
        protected virtual void ShowContent(NSViewController controller)
        {
            var window = MainWindow;
            var previous = _contentStack.LastOrDefault();
            previous?.ViewWillDisappear();
            controller.LoadViewIfNeeded();
            // The view is in its window when it appears, as on the host.
            window.ContentViewController = controller;
            controller.ViewWillAppear();
            _contentStack.Add(controller);
            previous?.ViewDidDisappear();
            controller.ViewDidAppear();
        }

        private void ShowWindow(NSViewController controller, MvxWindowPresentationAttribute attribute)
        {
            var window = new NSWindow(new CGRect(0, 0, attribute.Width, attribute.Height),
                NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Resizable, NSBackingStore.Buffered, false)
            {
                Title = attribute.Title ?? controller.Title ?? string.Empty
            };
            _windows.Add((controller, window));
            controller.LoadViewIfNeeded();
            window.ContentViewController = controller;
            controller.ViewWillAppear();
            window.MakeKeyAndOrderFront(null);
            controller.ViewDidAppear();
        }

        private static IMvxViewModel ViewModelOf(NSViewController controller)
        {
            return (controller as IMvxMacView)?.ViewModel;
        }

        private static bool Destroy(NSViewController controller)
        {
            controller.Dispose();
            return true;
        }

        /// <summary>
        /// Creates the class (constructors public or not): parameterless; else from the nib named
        /// after the class (nib name, or nib name and bundle); else from a native handle, as a nib would.
        /// </summary>
        private static object Construct(Type type)
        {
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var candidates = new (Type[] Parameters, object[] Arguments)[]
            {
                (Type.EmptyTypes, new object[0]),
                (new[] { typeof(string) }, new object[] { type.Name }),
                (new[] { typeof(string), typeof(NSBundle) }, new object[] { type.Name, null }),
                (new[] { typeof(IntPtr) }, new object[] { IntPtr.Zero })
            };
            foreach (var (parameters, arguments) in candidates)
            {
                var constructor = type.GetConstructor(any, null, parameters, null);
                if (constructor != null)
                    return constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
            throw new MissingMethodException($"{type.FullName} has no constructor the presenter can call");
        }
    }
}
