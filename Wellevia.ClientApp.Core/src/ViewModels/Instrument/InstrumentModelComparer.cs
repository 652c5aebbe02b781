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

		/// <summary>
		/// Two entries are equal when they carry the same id; a copy made with the copy
		/// constructor keeps the id of its origin.
		/// </summary>
		public bool Equals(InstrumentModel x, InstrumentModel y) {
			if (ReferenceEquals(x, y))
				return true;
			if (x == null || y == null)
				return false;
			return x.Id == y.Id;
		}

		public int GetHashCode(InstrumentModel obj) => obj.Id.GetHashCode();
	}
}
