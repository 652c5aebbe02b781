using System;
using System.Collections.Generic;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The navigation within the score viewer: pages pushed over the score and popped back, each
    /// with its parameter; the host shows them as they are reported.
    /// </summary>
    public class NavigationService
    {
        private readonly Stack<NavigationParameter> _pages = new Stack<NavigationParameter>();

        public static NavigationService Instance { get; } = new NavigationService();

        public event EventHandler<NavigationParameter> Pushed;

        public event EventHandler<NavigationParameter> Popped;

        public int Depth => _pages.Count;

        public void Push(NavigationParameter parameter)
        {
            _pages.Push(parameter);
            Pushed?.Invoke(this, parameter);
        }

        /// <summary>
        /// Back from the page on top; the parameter goes to the page shown again.
        /// </summary>
        public void Pop(NavigationParameter parameter)
        {
            if (_pages.Count > 0)
                _pages.Pop();
            Popped?.Invoke(this, parameter);
        }
    }
}
