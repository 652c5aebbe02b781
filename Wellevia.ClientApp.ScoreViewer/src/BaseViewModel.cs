/*
 * Gives bound view models change notification: each property keeps its value in a private field
 * and sets it through SetProperty, which raises PropertyChanged under the calling property's name
 * only when the value differs. It also exposes an annotation service and a pen settings store as
 * read-only properties.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer
{
    public partial class BaseViewModel : INotifyPropertyChanged
    {
        private string title;
        private bool isBusy;
        public IAnnotationService InstrumentAnnotationService { get; }
        public IDataStore<PenSettingsDto> PenSettingsStore { get; }

        public bool IsBusy
        {
            get { return isBusy; }
            // SetProperty stores the value and notifies bindings of the change.
            set { SetProperty(ref isBusy, value); }
        }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }
          
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Uses the type's default equality, so setting Title to the same string twice notifies
        /// only once and returns false the second time; CallerMemberName supplies the property's
        /// name when none is passed.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
        {
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copies the handler first so an unsubscribe between the check and the call cannot
            // cause a null reference.
            var changed = PropertyChanged;
            changed?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
