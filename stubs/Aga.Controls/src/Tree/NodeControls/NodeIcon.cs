// A small stand-in for Aga.Controls.Tree.NodeControls.NodeIcon, written for the project's tree
// views (the node's image, e.g. open or closed folder).
using System.Drawing;

namespace Aga.Controls.Tree.NodeControls
{
	/// <summary>
	/// The image of a node: a value that is an <see cref="Image"/>. It is asked for again when the
	/// node expands or collapses, so handlers may answer by <see cref="TreeNodeAdv.IsExpanded"/>.
	/// </summary>
	public class NodeIcon : BindableControl
	{
		internal Image GetIcon(TreeNodeAdv node)
		{
			return GetValue(node) as Image;
		}
	}
}
