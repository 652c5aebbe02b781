using System;
using System.Collections.Generic;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Shared;
using Plugin.Connectivity;

namespace Wellevia.ClientApp.Core.Factory
{
	/// <summary>
	/// Holds the connectivity settings in a static field, so each new instance replaces the value
	/// seen by all instances.
	/// </summary>
	public sealed class KdaStoreItemFactory : IKdaStoreItemFactory
	{
		private Dictionary<LinkType, Func<NavLink, KdaSettings, KdaStoreItem>> linkTypes;

		private static IConnectivitySettings _connectivitySettings;
		private static IMvxLog _log;

		public KdaStoreItemFactory(IConnectivitySettings connectivitySettings)
		{
			_connectivitySettings = connectivitySettings;
		}
	}

}
