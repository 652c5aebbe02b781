using System.Collections.Generic;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.ViewModels.Instrument {
	internal partial class InstrumentModelComparer : IEqualityComparer<InstrumentModel>
	{
		/// <summary>
		/// Compares InstrumentModel instances for equality; the members are defined in the other
		/// partial part.
		/// </summary>
		public InstrumentModelComparer() {
		}
	}
}
