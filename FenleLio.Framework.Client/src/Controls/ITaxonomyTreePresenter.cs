using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace FenleLio.Framework.Client.Controls
{
    /// <summary>
    /// Interface for taxonomy presenter specifically needed by the TaxonomyTree
    /// </summary>
    public interface ITaxonomyTreePresenter : IDisposable
    {
        /// <summary>
        /// In the case of assets, testbenches and tasks are children (added by other
        /// control objects), but also assets have associated lists as children.
        /// Tests and UUT configs are also children (added by other control objects). 
        /// </summary>
        IEnumerable GetChildren(object treeNode);

        /// <summary>
        /// A node might be expandable if it has children, but if script has to be run
        /// to generate a list of possible children, it will have to answer whether it 
        /// is expandable or not.
        /// </summary>
        bool IsExpandable(object treeNode);

        /// <summary>
        /// The idea of this is to permit an extra icon that is built only when 
        /// needed - in the case of assets, it is the thumbnail of the image.
        /// This returns the icon for the node when it is expanded - for instance,
        /// folder icon will have a folder open, and then closed icon for when it is closed.
        /// </summary>
        Image GetImageExpanded(object treeNode);

        /// <summary>
        /// Alternate to above, with closed folder for the node.
        /// </summary>
        Image GetImageCollapsed(object treeNode);

        /// <summary>
        /// The control needs to be able to find where a node is among its
        /// siblings, to know where to draw it on screen. Returns -1 if the
        /// given node is not in the collection of child objects.
        /// </summary>
        int GetNodeIndex(IList treeObjects, object parent, object treeNode);

        /// <summary>
        /// Whether the node should permit editing of the name, of the node. Not all
        /// nodes will permit that in fact.
        /// </summary>
        bool IsNodeNameEditEnabled(object treeNode);

        /// <summary>
        /// The name of the given node, for display and editing.
        /// </summary>
        string GetNodeName(object treeNode);

        /// <summary>
        /// Allow control to set update the name of this node, when edited by user.
        /// </summary>
        void SetNodeName(object treeNode, string name);

        /// <summary>
        /// Control fetches the list of selected nodes - but it should be able to 
        /// ask whether each node is still in that list.
        /// </summary>
        bool IsNodeInSelectionSet(object treeNode);

        /// <summary>
        /// Occurs when a new set of selected nodes is established - it should then
        /// notify all the nodes that they are selected or not. This SHOULD NOT be
        /// the source of a SelectionAction being applied to the taxonomy - this
        /// is only the view catching up to what the taxonomy already has.
        /// </summary>
        void OnViewSelectionReset(IEnumerable treeNodes);

        /// <summary>
        /// Occurs when there is a delta in the selected set of nodes, so the 
        /// "removed" set are no longer selected, and the "added" are now selected.
        /// This SHOULD NOT be the source of a SelectionAction.
        /// </summary>
        void OnViewSelectionChanged(IEnumerable addedNodes, IEnumerable removedNodes);
         
        /// <summary>
        /// This is used for cases when a node should have data loaded by the presenter
        /// - currently the only example is that a UUT NXBE is not loaded until needed.
        /// </summary>
        bool LoadNodeData(object treeNode);

        /// <summary>
        /// Retrieve roots and look to find given node, and reassmble a chain that
        /// starts with a root, then descends to each child down the chain to the node.
        /// These nodes will likely already be hooked in so we want a copy so the client
        /// node is unchanged. If nothing matches subTree, returns just the given node.
        /// </summary>
        object[] GetPathOfSubtree(object treeNode);

        /// <summary>
        /// In order to allow some subclass of taxonomies to permit a derived version
        /// of the tree to offer to drag-drop the logical object, this mechanism lets
        /// the tree test whether a given node is the root of the selected subtree.
        /// </summary>
        bool IsLeafThisSubtree(object treeNode, object subTree);

        /// <summary>
        /// If this returns a non-null list, this is shown to the left of the node image
        /// - this allows things to be shown like test status or asset status.
        /// </summary>
        List<Image> GetNodeIconList(object treeNode);

        /// <summary>
        /// Control has a context menu and needs to get contextual services based on
        /// the selected item, so once we determine a node is selected in the Tree, 
        /// we ask our presenter provided also by derived class to show context menu,
        /// and at the right location.
        /// </summary>
        void DisplayContextMenu(object treeNode, int x, int y);
    }
}
