using System;
using System.Collections.Generic;

namespace FenleLio.Framework.Client.Winforms.Controls
{
	/// <summary>
	/// The taxa selected in a <see cref="TaxonTreeControl"/> after its selection changed.
	/// </summary>
	public class TaxonTreeControlEventArgs : EventArgs
	{
		public TaxonTreeControlEventArgs(IEnumerable<ITaxon> selectedTaxons)
		{
			SelectedTaxons = selectedTaxons ?? new ITaxon[0];
		}

		public IEnumerable<ITaxon> SelectedTaxons { get; private set; }
	}
}
