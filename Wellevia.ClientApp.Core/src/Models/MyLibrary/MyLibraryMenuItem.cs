/*
 * A menu entry for the user library that binds a display name and a tab type to a command. All
 * state is set at construction or through private members.
 */
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.ViewModels.User;

namespace Wellevia.ClientApp.Core.Models.MyLibrary {
    public class MyLibraryMenuItem {
        public string Name { get; private set; }
        public IMvxCommand Command{ get; private set; }
        public bool IsEnabled { get; private set; }
        public bool IsActive { get; private set; }
        public UserTabType TabType { get; private set;}

        /// <summary>
        /// The constructor does not set IsEnabled or IsActive, so both start false.
        /// </summary>
        public MyLibraryMenuItem(string name, UserTabType tabType, IMvxCommand command) {
            this.Name = name;
            this.TabType = tabType;
            this.Command = command;
        }

        private void DisableMenuItem() {
            this.IsEnabled = false;
        }
        private void DeactivateMenuItem() {
            this.IsActive = false;
        }
    }
}
