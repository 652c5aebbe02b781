using System;
using System.IO;
using System.Threading;
using AppKit;
using Foundation;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac;
using Wellevia.Tests.Core;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Signs up with e-mail from the sign-up step of the running program, against the server stand-in.
    /// </summary>
    public class SignUpTests
    {
        [Fact]
        public void EmailSignUpCreatesTheAccountAndSignsIn()
        {
            var home = Path.Combine(Path.GetTempPath(), "wellevia-signup-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(home, "config")).FullName);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(home, "data")).FullName);
            foreach (var key in new[] { UserDefaultsKey.ApiUrl, UserDefaultsKey.IdentityServerUrl, UserDefaultsKey.PrintUrl, UserDefaultsKey.OneSignalUrl })
                NSUserDefaults.StandardUserDefaults.SetString(CoreTestServices.ApiUrl, key);

            ForgetEarlierRun();
            var main = new Thread(() => typeof(Setup).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] })) { IsBackground = true };
            main.Start();
            try
            {
                WaitFor(() => CurrentViewModel() as CustomLoginViewModel);
                OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                    .Navigate<FlowBSignUpStepViewModel, SignUpParams>(new SignUpParams { Flags = SignUpFlags.CanNavigateBack | SignUpFlags.CanSkip }));
                var step = WaitFor(() => CurrentViewModel() as FlowBSignUpStepViewModel);
                OnMainThread(() => step.SignupCommand.Execute(null));

                var signUp = WaitFor(() => CurrentViewModel() as EmailSignUpViewModel);
                OnMainThread(() =>
                {
                    signUp.Email = $"nora-{Guid.NewGuid():N}@example.com";
                    signUp.Password = "Cello4ever";
                    signUp.ConfirmPassword = "Cello4ever";
                    signUp.NextCommand.Execute(null);
                });
                WaitFor(() => signUp.CurrentStep == EmailSignUpStep.UserDetails ? signUp : null);
                // Accepting the terms runs the sign-up step of the form.
                OnMainThread(() =>
                {
                    signUp.Name = "Nora";
                    signUp.TermsAndConditions = true;
                });

                var profiles = Mvx.IoCProvider.Resolve<IUserProfileManager>();
                WaitFor(() => profiles.Profile?.FirstName == "Nora" ? profiles.Profile : null);
            }
            finally
            {
                OnMainThread(() => NSApplication.SharedApplication.Terminate(null));
                Assert.True(main.Join(TimeSpan.FromSeconds(20)));
                ForgetEarlierRun();
            }
        }

        /// <summary>
        /// The host keeps one application for the process: a run of the program that ended leaves
        /// its windows, delegate and container, which a new run must not find.
        /// </summary>
        private static void ForgetEarlierRun()
        {
            foreach (var window in NSApplication.SharedApplication.Windows)
                window.Close();
            NSApplication.SharedApplication.Delegate = null;
            new MvxIoCProvider();
        }

        private static void OnMainThread(Action action)
            => NSApplication.SharedApplication.BeginInvokeOnMainThread(action);

        private static object CurrentViewModel()
            => (NSApplication.SharedApplication.MainWindow?.ContentViewController as MvvmCross.Platforms.Mac.Views.IMvxMacView)?.ViewModel;

        private static T WaitFor<T>(Func<T> read) where T : class
        {
            for (var i = 0; i < 300; i++)
            {
                if (read() is T value)
                    return value;
                Thread.Sleep(100);
            }

            throw new TimeoutException($"{typeof(T).Name} was not reached; showing {CurrentViewModel()?.GetType().Name ?? "nothing"}");
        }
    }
}
