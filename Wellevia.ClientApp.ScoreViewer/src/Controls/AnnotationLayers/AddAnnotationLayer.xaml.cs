/*
 * A name dialog for creating or renaming an annotation layer, driven by an
 * AddAnnotationLayerViewModel built in Init, which must run before either SetPresenter overload.
 * The name entry is bound one way to source, so setting its text from code also sets the view
 * model's Name. Mode records whether the dialog adds, renames or is hidden, and OpenIfNotModified
 * reads it so that a rename already on screen stays. The view model's close and success reach the
 * host through OnClose and OnLayerModified, with this control as sender.
 */
using System;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.DynamicSymbols;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddAnnotationLayer : ContentView
    {
        public event EventHandler<EventArgs> OnClose;
        public event EventHandler<EventArgs> OnLayerModified; 

        public AddAnnotationLayer()
        {
            InitializeComponent();
        }

        public AddAnnotationLayerViewModel ViewModel { get; private set; }

        public AddAnnotationLayerMode Mode { get; private set; }

        public void Init(ILayerManager layerManager)
        {
            ViewModel = new AddAnnotationLayerViewModel(layerManager);
            // Re-raises the view model's success with this control as sender instead of the view
            // model.
            ViewModel.OnModifiedSuccess += (sender, e) => OnLayerModified?.Invoke(this, e);
            ViewModel.Closed += Handle_ClosedTapped;
            BindingContext = ViewModel;
        }

        /// <summary>
        /// Prepares the dialog for a new layer.
        /// </summary>
        public void SetPresenter()
        {
            Mode = AddAnnotationLayerMode.Add;
            // Clearing the entry also clears the view model's Name through the binding; the dialog
            // stays hidden until OpenIfNotModified shows it.
            ViewModel.Layer = null;
            NameEntry.Text = string.Empty;
        }

        /// <summary>
        /// Prepares the dialog for renaming the given layer and shows it.
        /// </summary>
        public void SetPresenter(AnnotationLayer layer)
        {
            Mode = AddAnnotationLayerMode.Modify;
            ViewModel.Layer = layer;
            // Writes the layer's current name into the entry, which in turn seeds the view model's
            // Name.
            Layer = layer;
            IsVisible = true;
        }

        public void UnsetPresenter()
        {
            Mode = AddAnnotationLayerMode.PresenterHidden;
            IsVisible = false;
        }

        /// <summary>
        /// Shows the dialog unless a rename is already shown.
        /// </summary>
        public void OpenIfNotModified()
        {
            if (Mode != AddAnnotationLayerMode.Modify)
                IsVisible = true;
        }

        public AnnotationLayer Layer
        {
            // The layer must not be null, since its Name is read at once.
            set
            {
                NameEntry.Text = value.Name;
            }
        }

        void Handle_ClosedTapped(object sender, EventArgs e)
        {
            OnClose?.Invoke(this, e);
        }

        private Entry NameEntry;

        /// <summary>
        /// Builds the dialog the markup would hold: the layer name entry bound to the view
        /// model's name, the create/rename button and the close button.
        /// </summary>
        private void InitializeComponent()
        {
            NameEntry = new Entry { Placeholder = "Layer name" };
            NameEntry.SetBinding(Entry.TextProperty, nameof(AddAnnotationLayerViewModel.Name), BindingMode.OneWayToSource);
            var addButton = new Button();
            addButton.SetBinding(Button.TextProperty, nameof(AddAnnotationLayerViewModel.ButtonLabel));
            addButton.SetBinding(BackgroundColorProperty, nameof(AddAnnotationLayerViewModel.CreateLayerBtnColor));
            addButton.SetBinding(Button.CommandProperty, nameof(AddAnnotationLayerViewModel.AddOrUpdateLayer));
            var closeButton = new Button { Text = "Close" };
            closeButton.Clicked += Handle_ClosedTapped;
            Content = new StackLayout { Children = { NameEntry, addButton, closeButton } };
        }
    }
}
