using System;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The navigation within the score viewer: pages pushed over the score and popped back, each
    /// with its parameter; the host shows them as they are reported.
    /// </summary>
    public class NavigationService
    {
        public static NavigationService Instance { get; } = new NavigationService();

        public event EventHandler<NavigationParameter> Pushed;

        public event EventHandler<NavigationParameter> Popped;

        public void Push(NavigationParameter parameter)
        {
            Pushed?.Invoke(this, parameter);
        }

        /// <summary>
        /// Back from the page on top; the parameter goes to the page shown again.
        /// </summary>
        public void Pop(NavigationParameter parameter)
        {
            Popped?.Invoke(this, parameter);
        }
    }
}
