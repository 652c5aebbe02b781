/*
 * Event data carrying one flag, set at construction, that tells handlers whether discovery content
 * is available.
 */
using System;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class DiscoveryLoadedEventArgs : EventArgs
    {
        private readonly bool _discoveryAvailable;

        public DiscoveryLoadedEventArgs(bool discoveryAvailable)
        {
            _discoveryAvailable = discoveryAvailable;
        }

        public bool DiscoveryAvailable => _discoveryAvailable;
    }
}
