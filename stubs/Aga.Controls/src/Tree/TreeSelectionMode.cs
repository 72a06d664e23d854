// A small stand-in for Aga.Controls.Tree.TreeSelectionMode, written from the project's calls
// (TreeSelectionMode.Multi set on the taxonomy tree views).
namespace Aga.Controls.Tree
{
	/// <summary>
	/// How many nodes a <see cref="TreeViewAdv"/> lets the user select.
	/// </summary>
	public enum TreeSelectionMode
	{
		/// <summary>One node at a time.</summary>
		Single,
		/// <summary>Several nodes, added with Ctrl+click and Shift+click.</summary>
		Multi
	}
}
