/*
 * Contract for a taxonomy tree control, which is paired with an ITaxonomyTreePresenter through
 * Presenter; its notification methods take a parent node and the affected children, and it also
 * receives selection updates and context-menu requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FenleLio.Framework.Client.Controls
{
    public interface ITaxonomyTreeView
    {
        ITaxonomyTreePresenter Presenter { get; set; }
        void Reset();
        event EventHandler Disposed;
        void OnChildNodesAdded(object parent, IEnumerable affectedChildren);
        void OnChildNodesRemoved(object parent, IEnumerable affectedChildren);
        void OnStructureChanged(object parent);
        void OnNodesChanged(object parent, IEnumerable affectedChildren);
        void ResetSelectionSet(IEnumerable selectedNodes);
        void SelectNodes(IEnumerable changedNodes);
        void DeselectNodes(IEnumerable changedNodes);
        void DisplayContextMenu(IContext context, int x, int y);
    }
}
