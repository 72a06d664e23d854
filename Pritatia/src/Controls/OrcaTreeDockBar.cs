/*
 * Rhino dock bar that hosts a given control, with ID returning the same fixed Guid on every call.
 */
using System;
using System.Windows.Forms;
using RMA.UI;

namespace Pritatia.Controls
{
	public class OrcaTreeDockBar : MRhinoUiDockBar
	{
		public OrcaTreeDockBar() { }

		public OrcaTreeDockBar(Guid guid, string name, Control control)
			: base(guid, name, control) { }

		public static Guid ID()
		{
			return new Guid("{F4FFA772-E7ED-4751-A367-B7AF279D6C51}");
		}
	}
}
