using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using Foundation;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Core.Models.MyLibrary;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Mac;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.MyLibrary;
using Wellevia.Tests.Core;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Runs the program from its own Main, on a thread of its own, against the server stand-in, in
    /// a fresh home; drives it on its main thread and ends it when disposed.
    /// </summary>
    public sealed class MacApp : IDisposable
    {
        private readonly Thread _main;
        private readonly string _home;
        private Exception _ended;

        /// <param name="beforeStart">Runs in the fresh home before the program starts (such as an install's settings).</param>
        public MacApp(Action beforeStart = null)
        {
            _home = Path.Combine(Path.GetTempPath(), "wellevia-app-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(_home, "config")).FullName);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(_home, "data")).FullName);
            foreach (var key in new[] { UserDefaultsKey.ApiUrl, UserDefaultsKey.IdentityServerUrl, UserDefaultsKey.PrintUrl, UserDefaultsKey.OneSignalUrl })
                NSUserDefaults.StandardUserDefaults.SetString(CoreTestServices.ApiUrl, key);
            beforeStart?.Invoke();

            _main = new Thread(() =>
            {
                try
                {
                    typeof(Setup).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
                }
                catch (Exception e)
                {
                    _ended = e;
                }
            }) { IsBackground = true };
            _main.Start();
        }

        public MainWindow Window => NSApplication.SharedApplication.MainWindow as MainWindow;

        /// <summary>The screen the main window shows.</summary>
        public NSViewController Screen => NSApplication.SharedApplication.MainWindow?.ContentViewController;

        public object CurrentViewModel => (Screen as IMvxMacView)?.ViewModel;

        /// <summary>The log the app wrote so far (each step and each screen the presenter shows).</summary>
        public string Log => string.Join("\n", Directory.GetFiles(Path.Combine(_home, "data"), "*.txt", System.IO.SearchOption.AllDirectories)
            .Select(file =>
            {
                using var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                return reader.ReadToEnd();
            }));

        /// <summary>Runs the action on the app's main thread, as a click or a key would, and waits for it.</summary>
        public void OnMainThread(Action action)
        {
            Exception error = null;
            using var done = new ManualResetEventSlim();
            NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            for (var waited = 0; !done.Wait(100); waited += 100)
            {
                if (_ended != null)
                    throw new InvalidOperationException("The app ended", _ended);
                if (waited > 30000)
                    throw new TimeoutException("The app's main thread did not come free");
            }
            if (error != null)
                throw new AggregateException(error);
        }

        /// <summary>Reads what the probe gives on the app's main thread.</summary>
        public T Read<T>(Func<T> probe)
        {
            var result = default(T);
            OnMainThread(() => { result = probe(); });
            return result;
        }

        /// <summary>Waits until the probe, run on the main thread, gives a value.</summary>
        public T WaitFor<T>(Func<T> probe, string what) where T : class
        {
            for (var i = 0; i < 300; i++)
            {
                if (_ended != null)
                    throw new InvalidOperationException("The app ended", _ended);
                var value = Read(probe);
                if (value != null)
                    return value;
                Thread.Sleep(100);
            }
            throw new TimeoutException($"{what} did not come; showing {CurrentViewModel?.GetType().Name ?? "nothing"}");
        }

        public bool WaitUntil(Func<bool> condition, string what) => WaitFor(() => condition() ? (object)true : null, what) != null;

        public T WaitForViewModel<T>() where T : class => WaitFor(() => CurrentViewModel as T, typeof(T).Name);

        /// <summary>Types the text into the field as keys would: its value, then its Changed event (and its delegate's).</summary>
        public void Type(NSTextField field, string text) => OnMainThread(() =>
        {
            field.StringValue = text;
            Raise(field, nameof(NSTextField.Changed));
            (field.Delegate as NSTextFieldDelegate)?.Changed(NSNotification.FromName("NSControlTextDidChangeNotification", field));
        });

        /// <summary>Ends the editing of the field as the Return key would: its EditingEnded event (and its delegate's).</summary>
        public void PressReturn(NSTextField field) => OnMainThread(() =>
        {
            Raise(field, nameof(NSTextField.EditingEnded));
            (field.Delegate as NSTextFieldDelegate)?.EditingEnded(NSNotification.FromName("NSControlTextDidEndEditingNotification", field));
        });

        private static void Raise(NSTextField field, string name) =>
            (typeof(NSTextField).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(field) as EventHandler)?.Invoke(field, EventArgs.Empty);

        /// <summary>A view's outlet or field, read as the screen holds it (on the main thread).</summary>
        public T Part<T>(object owner, string name) where T : class => Read(() =>
        {
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, any | BindingFlags.DeclaredOnly);
                if (property?.CanRead == true)
                    return property.GetValue(owner) as T;
                var field = type.GetField(name, any | BindingFlags.DeclaredOnly);
                if (field != null)
                    return field.GetValue(owner) as T;
            }
            throw new MissingMemberException(owner.GetType().Name, name);
        });

        /// <summary>Clicks the view as the mouse would: a control performs its click, any other view gets a mouse down.</summary>
        public void Click(NSView view) => OnMainThread(() =>
        {
            if (view is NSControl control)
                control.PerformClick(null);
            else
                view.MouseDown(null);
        });

        /// <summary>Picks the entry of the context menu the screen shows.</summary>
        public string[] MenuEntries()
        {
            WaitForViewModel<ContextMenuViewModel>();
            var entries = Part<NSTableView>(Screen, "tblView");
            return Read(() => Enumerable.Range(0, (int)entries.RowCount).Select(i => ((NSTextField)entries.GetView(0, i, false)).StringValue).ToArray());
        }

        public void Pick(string title)
        {
            WaitForViewModel<ContextMenuViewModel>();
            var entries = Part<NSTableView>(Screen, "tblView");
            var row = Read(() => Enumerable.Range(0, (int)entries.RowCount).First(i => ((NSTextField)entries.GetView(0, i, false)).StringValue == title));
            OnMainThread(() => entries.SelectRow(row, false));
        }

        /// <summary>Signs in from the sign-in screen (as Anna, unless another user is named) and waits for the discover screen.</summary>
        public MainViewModel SignIn(string email = "anna@example.com", string password = "violin123")
        {
            var login = WaitForViewModel<CustomLoginViewModel>();
            OnMainThread(() =>
            {
                login.Email = email;
                login.Password = password;
                login.LoginCommand.Execute(null);
            });
            return WaitForViewModel<MainViewModel>();
        }

        /// <summary>Clicks the You tab and waits for the signed-in user's library.</summary>
        public MyLibraryViewModel OpenYou()
        {
            Click(Window.BtnTabYou);
            var you = WaitForViewModel<MyLibraryViewModel>();
            WaitUntil(() => you.IsRegistered, "the signed-in user's library");
            return you;
        }

        /// <summary>Opens the You screen's menu entry of that tab type.</summary>
        public T OpenFromYouMenu<T>(UserTabType tabType) where T : class
        {
            OpenYou();
            var menu = Part<NSTableView>(Screen, "tblMenuItems");
            WaitUntil(() => menu.RowCount > 0, "the library menu");
            var source = Read(() => (LibraryItemsTableSource<MyLibraryMenuItem, MyLibraryMenuItemView>)menu.Source);
            var row = Read(() => Enumerable.Range(0, (int)menu.RowCount).Single(i => ((MyLibraryMenuItem)source.GetItemAt(i)).TabType == tabType));
            Click(Part<ViewWithCommand>(Read(() => menu.GetView(0, row, true)), "viewCommand"));
            return WaitForViewModel<T>();
        }

        public void Dispose()
        {
            try
            {
                NSApplication.SharedApplication.BeginInvokeOnMainThread(() => NSApplication.SharedApplication.Terminate(null));
                if (!_main.Join(TimeSpan.FromSeconds(20)))
                    throw new TimeoutException("The app did not end");
            }
            finally
            {
                // The next run starts as a new process would: no windows, no app delegate, no region
                // read from a culture a test set.
                CultureInfo.CurrentCulture.ClearCachedData();
                foreach (var window in NSApplication.SharedApplication.Windows)
                    window.Close();
                NSApplication.SharedApplication.Delegate = null;
                // What the ended app still has in flight (answers it awaits from the server, queued
                // work) runs out before the next app starts, as it would with its process.
                ServerLog.WaitUntilQuiet();
            }
        }
    }
}
