/*
 * Pairs a button label and an authentication mode with an async command built from the given
 * delegate.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Security;

namespace Wellevia.ClientApp.Core.Models.Cms {

    public class LoginButtonItem {
        public string Label { get; private set; }
        public AuthenticationMode AuthenticationMode { get; set; }
        public IMvxAsyncCommand ButtonCommand { get; private set; }

        public LoginButtonItem(string btnLabel, AuthenticationMode authenticationMode, Func<Task> command) {
            this.Label = btnLabel;
            this.AuthenticationMode = authenticationMode;
            // The delegate is wrapped once, with MvvmCross defaults, so a second execution is not
            // run concurrently while the first task is still running.
            this.ButtonCommand = new MvxAsyncCommand(command);
        }
    }
}
