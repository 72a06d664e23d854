/*
 * Feeds a taxonomy tree view from a root taxon model, answering on demand for children, icons,
 * names, expandability and insertion positions, and keeps the view in step with model and
 * selection changes. The model comes either directly through Model or, when a Context exists, from
 * the context document's ProductModel entry point; replacing it unbinds the old tree and calls
 * View.Reset. Events are bound lazily: GetChildren subscribes each child it returns, structure-add
 * events subscribe new children, and remove events unsubscribe recursively. Selection flows both
 * ways between the view and Context.SelectionSet, and _ignoreSelectionSetChangedEvents suppresses
 * the echo while the presenter edits the set itself. Structure and property handlers lock a
 * private object so they run one at a time.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using FenleLio.Framework.Client;
using FenleLio.Framework.Client.Properties;
using FenleLio.Framework.Business;
using FenleLio.Framework.Data;

namespace FenleLio.Framework.Client.Controls
{
	public class TaxonomyTreePresenter : PresenterBase<ITaxonomyTreeView>, ITaxonomyTreePresenter
    {
        #region Fields
        /// <summary>
        /// When non-null, the model is read from this context's document and cannot be set
        /// directly.
        /// </summary>
        protected IContext _context;
        /// <summary>
        /// Cached root model. With a Context it is filled lazily from the document entry point;
        /// otherwise it is set through SetModel.
        /// </summary>
        protected IRootTaxon _model;
        /// <summary>
        /// When false, selection changes made in the view are not pushed into Context.SelectionSet.
        /// </summary>
        protected bool _shouldModifySelectionSet = true;
        /// <summary>
        /// The icons are static and shared by all instances; LoadImages fills only the fields that
        /// are still null.
        /// </summary>
        protected static Image _leaf;
        protected static Image _leafWithData;
        protected static Image _leafExpandableOpen;
        protected static Image _leafExpandableClosed;
        protected static Image _folderOpen;
        protected static Image _folderClosed;
        /// <summary>
        /// Lock object that serializes the structure-added, structure-removed and property
        /// handlers.
        /// </summary>
        private Object _treeStructureChange = new Object();
        /// <summary>
        /// Set while this presenter writes to the selection set, so OnSelectionSetChanged ignores
        /// the resulting events instead of replaying them into the view.
        /// </summary>
        protected bool _ignoreSelectionSetChangedEvents;
        #endregion

        #region Image Loading Helpers
        /// <summary>
        /// Uses the colour of the bottom-right pixel as the transparent colour, and returns the
        /// same bitmap instance it modified.
        /// </summary>
        protected static Image MakeTransparent(Bitmap bitmap)
        {
            bitmap.MakeTransparent(bitmap.GetPixel(
                bitmap.Size.Width - 1, bitmap.Size.Height - 1));
            return bitmap;
        }

        /// <summary>
        /// Every constructor calls this; later presenters reuse the bitmaps made by the first one,
        /// because only null fields are loaded.
        /// </summary>
        static void LoadImages()
        {
            if (null == _leaf)
            {
                _leaf = MakeTransparent(Resources.leaf);
            }

            if (null == _leafWithData)
            {
                _leafWithData = MakeTransparent(Resources.leafWithData);
            }

            if (null == _leafExpandableOpen)
            {
                _leafExpandableOpen = MakeTransparent(Resources.leafExpandableOpen);
            }

            if (null == _leafExpandableClosed)
            {
                _leafExpandableClosed = MakeTransparent(Resources.leafExpandableClosed);
            }

            if (null == _folderOpen)
            {
                _folderOpen = MakeTransparent(Resources.folderOpen);
            }

            if (null == _folderClosed)
            {
                _folderClosed = MakeTransparent(Resources.folderClosed);
            }
        }
        #endregion

        #region ctor
        /// <summary>
        /// With no model or view, both are attached later through Model or Context and View.
        /// </summary>
        public TaxonomyTreePresenter()
        {
            LoadImages();
        }

        /// <summary>
        /// Model is assigned before View, so SetModel skips View.Reset while View is still null;
        /// the View setter then binds the tree view.
        /// </summary>
        public TaxonomyTreePresenter(IRootTaxon model, ITaxonomyTreeView tree)
        {
            LoadImages();
            this.Model = model;
            this.View = tree;
        }

        /// <summary>
        /// Setting Context binds its events and loads the model from its document before the view
        /// is attached.
        /// </summary>
        public TaxonomyTreePresenter(IContext context, ITaxonomyTreeView tree)
        {
            LoadImages();
            this.Context = context;
            this.View = tree;
        }
        #endregion

        #region Dispose Methods
        /// <summary>
        /// Setting Context to null unsubscribes the context events. Setting View to null removes
        /// the Disposed handler and clears the view's Presenter back-reference.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                this.Context = null;
                this.Model = null;
                this.View = null;
            }
        }
        #endregion

        #region Model and Context Binding
        /// <summary>
        /// Returns null and clears the cache when there is no context or no document. Otherwise it
        /// returns the cached _model, reading the ProductModel entry point only when the cache is
        /// empty. An entry point that is not an IRootTaxon leaves the cache null, so the lookup
        /// repeats on the next call.
        /// </summary>
        protected IRootTaxon GetProductModelFromContextDocument()
        {
            //Set the model to the Context.Document's "ProductModel" entry point
            if (null == Context)
            {
                _model = null;
            }
            else if (null == Context.Document)
            {
                _model = null;
            }
            else if (null == _model)
            {
                IReferenceable referencedObj = (IReferenceable)Context.Document.GetEntryPoint("ProductModel");
                _model = referencedObj as IRootTaxon;
            }
            return _model;
        }

        /// <summary>
        /// Unbinds the whole old model tree, stores the new root and binds only that root, then
        /// resets the view so children are fetched and bound again through GetChildren. A null
        /// value is accepted, because BindModelEvents ignores objects that match none of its
        /// interfaces.
        /// </summary>
        protected void SetModel(IRootTaxon value)
        {
            //Unset old _model if it exists.
            if (null != _model)
            {
                RecursiveUnbindModelEvents(_model);
            }
            _model = value;

            //Set new _model
            BindModelEvents(_model);

            //Reset / refresh the tree
            if (null != View)
                View.Reset();
        }

        /// <summary>
        /// Swaps views symmetrically: the old view loses its Disposed handler and Presenter
        /// back-reference before base.View changes, then the new view gets both. Assigning the
        /// current view does nothing.
        /// </summary>
        public override ITaxonomyTreeView View
        {
            set
            {
                if (value != View)
                {
                    //Unlist old view
                    if (null != View)
                    {
                        UnbindViewEvents();
                        View.Presenter = null;
                    }

                    //Set new view
                    base.View = value;

                    //List new view
                    if (null != View)
                    {
                        View.Presenter = this;
                        BindViewEvents();
                    }
                }
            }
        }

        public IContext Context
        {
            get { return _context; }
            set
            {
                // The new context is stored before BindContextEvents and the model lookup, because
                // both read Context.
                if (value != _context)
                {
                    if (null != _context)
                    {
                        UnbindContextEvents();
                    }

                    //set context
                    _context = value;

                    BindContextEvents();

                    SetModel(GetProductModelFromContextDocument());
                }
            }
        }

        public IRootTaxon Model
        {
            get
            {
                // With a Context the getter always defers to the document lookup; without one it
                // returns the field.
                if (null != Context)
                {//If model should be taken from Context, retrieve it. (it may be != null while Context == null)
                    return GetProductModelFromContextDocument();
                }
                return _model;
            }
            set
            {
                // A model cannot be set while a Context supplies it. Setting the model it already
                // has is a no-op.
                if (null != Context)
                {
                    throw new NotSupportedException("Cannot set model if Context exists");
                }
                if (value != _model)
                {
                    SetModel(value);
                }
            }
        }

        /// <summary>
        /// The explicit casts require the context to implement INotifyPropertyChanged and its
        /// SelectionSet to implement ISelectionSet&lt;Object&gt;; otherwise they throw
        /// InvalidCastException.
        /// </summary>
        protected virtual void BindContextEvents()
        {
            if (null != Context)
            {
                ((INotifyPropertyChanged)Context).PropertyChanged += OnContextPropertyChanged;
                ((ISelectionSet<Object>)Context.SelectionSet).SelectionSetChanged += OnSelectionSetChanged;
            }
        }

        protected virtual void UnbindContextEvents()
        {
            if (null != Context)
            {
                ((INotifyPropertyChanged)Context).PropertyChanged -= OnContextPropertyChanged;
                ((ISelectionSet<Object>)Context.SelectionSet).SelectionSetChanged -= OnSelectionSetChanged;
            }
        }

        /// <summary>
        /// A new document invalidates the cached model. SetModel(null) unbinds the old tree and
        /// clears the cache, so the lookup that follows reads the new document's entry point
        /// instead of returning the stale root.
        /// </summary>
        protected virtual void OnContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ("Document" == e.PropertyName)
            {
                this.SetModel(null);
                this.SetModel(this.GetProductModelFromContextDocument());
            }
        }

        /// <summary>
        /// Mirrors changes in the context selection into the view. Content replaces the whole view
        /// selection, Add selects the changed items, Remove deselects them, and any other action is
        /// ignored.
        /// </summary>
        protected virtual void OnSelectionSetChanged(Object sender, SelectionSetChangedEventArgs<Object> e)
        {
            if (_ignoreSelectionSetChangedEvents) { return; }

            if (null == View) { return; }

            if (null != Context)
            {
                switch (e.Action)
                {
                    case SelectionSetChangedAction.Content:
                        {
                            View.ResetSelectionSet(Context.SelectionSet);
                            break;
                        }
                    case SelectionSetChangedAction.Add:
                        {
                            View.SelectNodes(e.ChangedItems);
                            break;
                        }
                    case SelectionSetChangedAction.Remove:
                        {
                            View.DeselectNodes(e.ChangedItems);
                            break;
                        }
                }
            }
        }
        #endregion

        #region View Event Binding / Processing
        /// <summary>
        /// When the view is disposed, the presenter detaches from it through the View setter.
        /// </summary>
        protected void OnViewDisposed(Object sender, EventArgs e)
        {
            View = null;
        }

        protected virtual void BindViewEvents()
        {
            if (null != View)
            {
                View.Disposed += OnViewDisposed;
            }
        }

        protected virtual void UnbindViewEvents()
        {
            if (null != View)
            {
                View.Disposed -= OnViewDisposed;
            }
        }
        #endregion

        #region Model Events Binding / Processing
        /// <summary>
        /// Walks the model starting at obj. A root contributes all its descendent taxa, a
        /// decomposable contributes its parts, and each child is unbound. For a leaf whose data
        /// moniker is absent or bound, and for any other data holder, the data object is unbound
        /// recursively as its own subtree. Leaves with an unbound moniker are skipped without
        /// reading their Data.
        /// </summary>
        protected virtual void RecursiveUnbindModelEvents(Object obj)
        {
            UnbindModelEvents(obj);
            List<Object> children = new List<object>();
            if (obj is IRootTaxon root)
            {
                foreach (ITaxon taxon in root.GetDescendents(false))
                {
                    children.Add(taxon);
                }
            }
            if(obj is IDecomposable dec)
            {
                foreach(IDecomposedPart part in dec)
                {
                    children.Add(part);
                }
            }
            foreach (Object child  in children)
            {
                UnbindModelEvents(child);
                //Leaf taxon: only follow data that is bound
                Object dataObj = null;
                if (child is ILeafTaxon leaf)
                {
                    if (null == leaf.DataMoniker || leaf.DataMoniker.IsBound)
                    {
                        dataObj = leaf.Data;
                    }
                }
                else if (child is IDataObjectHolder dataObjHolder)
                {
                    dataObj = dataObjHolder.Data;
                }
                if (dataObj is not null)
                {
                    RecursiveUnbindModelEvents(dataObj);
                }
                else
                {
                    UnbindModelEvents(child);
                }
            }
        }
        /// <summary>
        /// Unbind the given model object from the View.
        /// </summary>
        /// <param name="obj"></param>
        void UnbindModelEvents(Object obj)
        {
            // Each interface is tested separately, because one object can raise structure,
            // property and display-name events at once.
            var structureEvents = obj as IStructureChangedEvents;
            if(null != structureEvents)
            {
                structureEvents.StructureChangedProperty -= OnModelStructureChangedProperty;
                structureEvents.StructureChangedAdd -= OnStructureChangedAdd;
                structureEvents.StructureChangedRemove -= OnStructureChangedRemove;
            }

            if (obj is INotifyPropertyChanged propChange)
            {
                propChange.PropertyChanged -= PropChanged_PropertyChanged;
            }

            //Special binding for IDecomposedParts
            if (obj is IDecomposedPart dp)
            {
                dp.DisplayNameChanged -= dp_DisplayNameChanged;
            }
        }

        /// <summary>
        /// Binds events from children, and data children, of an IEnumerable to the View.
        /// </summary>
        /// <param name="children">An IEnumberable; enumerates children of model.</param>
        private void BindChildModelEvents(IEnumerable children)
        {
            foreach (Object child in children)
            {
                BindModelEvents(child);
                // A holder's Data is bound in addition to the holder itself, but only if that data
                // raises structure events.
                if (child is IDataObjectHolder dataObjHolder && dataObjHolder.Data is IStructureChangedEvents)
                {
                    BindModelEvents(dataObjHolder.Data);
                }
            }
        }

        private void BindModelEvents(Object obj)
        {
            var structureEvents = obj as IStructureChangedEvents;
            if(null != structureEvents)
            {
                // Each handler is removed before it is added. An object bound twice, for example
                // from GetChildren and again from a structure-add event, therefore keeps a single
                // subscription and notifies once per change.
                structureEvents.StructureChangedProperty -= OnModelStructureChangedProperty;
                structureEvents.StructureChangedAdd -= OnStructureChangedAdd;
                structureEvents.StructureChangedRemove -= OnStructureChangedRemove;

                structureEvents.StructureChangedProperty += OnModelStructureChangedProperty;
                structureEvents.StructureChangedAdd += OnStructureChangedAdd;
                structureEvents.StructureChangedRemove += OnStructureChangedRemove;
            }

			if (obj is INotifyPropertyChanged propChange)
			{
				propChange.PropertyChanged -= PropChanged_PropertyChanged;
				propChange.PropertyChanged += PropChanged_PropertyChanged;
			}

            if (obj is IDecomposedPart dp)
            {
                dp.DisplayNameChanged += dp_DisplayNameChanged;
            }
        }

        /// <summary>
        /// Turns a standard PropertyChanged notification into the structure-property path, with the
        /// sender as the signalling object, so Name and Data changes are handled in one place.
        /// </summary>
        private void PropChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnModelStructureChangedProperty(sender, new StructureChangedPropertyEventArgs(sender, e.PropertyName));
        }

        /// <summary>
        /// Only Name and Data are handled. A Name change refreshes the node under its parent (the
        /// taxon's Parent or the part's Owner, or null if neither applies); a Data change asks the
        /// view to rebuild that node's subtree. Other property names are ignored.
        /// </summary>
        protected virtual void OnModelStructureChangedProperty(Object sender, StructureChangedPropertyEventArgs e)
        {
            lock (_treeStructureChange)
            {
                if ("Name" == e.PropertyName)
                {
                    if (null == e.SignallingObject) { return; }

                    Object parent = null;
                    if (e.SignallingObject is ITaxon taxon)
                    {
                        parent = taxon.Parent;
                    }
                    else if (e.SignallingObject is IDecomposedPart dp)
                    {
                        parent = dp.Owner;
                    }
                    if (null != View)
                    {
                        View.OnNodesChanged(parent, new Object[] { e.SignallingObject });
                    }

                    return;
                }

                if ("Data" == e.PropertyName)
                {
                    if (null != View)
                    {
                        View.OnStructureChanged(e.SignallingObject);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// The new children, and any of their data that raises structure events, are subscribed
        /// before the view inserts their nodes under args.Parent.
        /// </summary>
        protected virtual void OnStructureChangedAdd(Object sender, StructureChangedEventArgs args)
        {
            lock (_treeStructureChange)
            {
                BindChildModelEvents(args.AffectedChildren);
                if (null != View)
                {
                    View.OnChildNodesAdded(args.Parent, args.AffectedChildren);
                }
            }
        }

        /// <summary>
        /// Each removed child, together with its reachable data, is unsubscribed recursively before
        /// the view drops the nodes.
        /// </summary>
        protected virtual void OnStructureChangedRemove(Object sender, StructureChangedEventArgs args)
        {
            lock (_treeStructureChange)
            {
                if (null != args && null != args.AffectedChildren)
                {
                    foreach (Object affected in args.AffectedChildren)
                    {
                        RecursiveUnbindModelEvents(affected);
                    }
                }
                if (null != View)
                {
                    View.OnChildNodesRemoved(args.Parent, args.AffectedChildren);
                }
            }
        }
        #endregion

        #region Decomposable Support
        /// <summary>
        /// Copies any sequence into the untyped list. A null sequence adds nothing, so callers can
        /// pass the result of an as-cast directly.
        /// </summary>
        protected void AddEnumerationToList<TEnumerable>(List<Object> list, IEnumerable<TEnumerable> enumerable)
        {
            if (null != enumerable)
            {
                foreach (TEnumerable item in enumerable)
                {
                    list.Add(item);
                }
            }
        }

        /// <summary>
        /// An IDecomposable enumerates its own parts. For any other object, DecomposableImpl
        /// discovers the part members, and only non-null parts are added.
        /// </summary>
        protected virtual void AddDecomposableToList(List<Object> list, Object obj)
        {
            if (obj is IDecomposable decomposable)
            {
                AddEnumerationToList<IDecomposedPart>(list, decomposable);
            }
            else
            {
                var memberInfos = DecomposableImpl.FindDecomposablePartMembers(obj);
                foreach (var mi in memberInfos)
                {
                    var part = DecomposableImpl.GetPartForObject(obj, mi);
                    if (null != part)
                        list.Add(part);
                }
            }
        }

        /// <summary>
        /// Refreshes only the renamed part's node under its owner; senders that are not parts are
        /// ignored.
        /// </summary>
        private void dp_DisplayNameChanged(object sender, EventArgs e)
        {
            var dp = sender as IDecomposedPart;
            if (null != View && null != dp)
            {
                View.OnNodesChanged(dp.Owner, new[] { dp });
            }
        }
        #endregion

        #region ITaxonomyTreePresenter Members
        //This method *may* have side effects.  Call only when necessary.
        public virtual IEnumerable GetChildren(Object treeNode)
        {
            // Binding here means only nodes the view has actually requested get subscribed; this
            // is the side effect warned about above.
            var list = GetChildrenNoEventBind(treeNode);

            BindChildModelEvents(list);
            return list;
        }

        /// <summary>
        /// A null node means the root level, whose children are the model's top-level items (none
        /// without a model). For any other node the list keeps a fixed order: the node's own taxa,
        /// then the taxa of its Data, then the node's parts, then the parts of its Data.
        /// GetNodeIndex relies on this same order.
        /// </summary>
        protected virtual List<Object> GetChildrenNoEventBind(Object treeNode)
        {
            List<Object> list = new List<object>();

            //If no tree node, we are at the root level.
            if (null == treeNode)
            {
                if (null != Model)
                {
                    foreach (Object obj in Model)
                    {
                        list.Add(obj);
                    }
                }
            }
            else
            {
                IDataObjectHolder node = treeNode as IDataObjectHolder;
                AddEnumerationToList<ITaxon>(list, treeNode as ITaxonomy);
                if (null != node)
                {
                    AddEnumerationToList<ITaxon>(list, node.Data as ITaxonomy);
                }

                AddDecomposableToList(list, treeNode);
                if (null != node)
                    AddDecomposableToList(list, node.Data);
            }

            return list;
        }

        /// <summary>
        /// Always reports success; this class loads no node data separately.
        /// </summary>
        public virtual Boolean LoadNodeData(object treeNode)
        {
            return true;
        }

        /// <summary>
        /// Checks run in order: null is never expandable, and a decomposable always is. A leaf
        /// taxon is expandable when its data is a root taxon or a decomposable, and a non-leaf
        /// taxon when it has a child. Failing these, a data holder is expandable when its data has
        /// decomposable part members.
        /// </summary>
        public virtual Boolean IsExpandable(object treeNode)
        {
            if (null == treeNode)
            {
                return false;
            }

            //Decomposable
            if (treeNode is IDecomposable)
            {
                return true;
            }

            var taxon_node = treeNode as ITaxon;
            if (null != taxon_node)
            {
                var leaf = taxon_node as ILeafTaxon;
                if (null != leaf)
                {
                    //If node is of root type, or decomposable type...
                    if (leaf.IsDataOfType(typeof(IRootTaxon)) || leaf.IsDataOfType(typeof(IDecomposable)))
                    {
                        return true;
                    }
                }
                else //Node may have children...
                {
                    if (TaxonomyHelper.HasChild(taxon_node))
                    {
                        return true;
                    }
                }
            }

            var dataholderNode = treeNode as IDataObjectHolder;
            if (null != dataholderNode && null != dataholderNode.Data)
            {
                var children = DecomposableImpl.FindDecomposablePartMembers(dataholderNode.Data);
                return (null != children) && (0 < children.Length);
            }

            return false;
        }

        /// <summary>
        /// Builds the path root-first by prepending each node while climbing through a taxon's
        /// Parent or a part's Owner. The climb stops at a null parent or at an object that is
        /// neither. Example: taxon T whose Parent is R, with R's Parent null, yields [R, T]. A null
        /// node yields a one-element array holding null.
        /// </summary>
        public virtual Object[] GetPathOfSubtree(Object treeNode)
        {
            List<Object> list = new List<object>();
            do
            {
                list.Insert(0, treeNode);

                var taxon = treeNode as ITaxon;
                var part = treeNode as IDecomposedPart;

                if (null != taxon)
                {
                    treeNode = taxon.Parent;
                }
                else if (null != part)
                {
                    treeNode = part.Owner;
                }
                else { treeNode = null; }
            } while (treeNode != null);
            return list.ToArray();
        }

        /// <summary>
        /// True only when treeNode is a leaf taxon whose Data is the very same object as subTree,
        /// since == on Object compares references.
        /// </summary>
        public virtual Boolean IsLeafThisSubtree(Object treeNode, Object subTree)
        {
            IDataObjectHolder leaf = treeNode as ILeafTaxon;
            return (null != leaf) && (leaf.Data == subTree);
        }

        /// <summary>
        /// Only mutable taxa can be renamed; decomposed parts and other nodes never can.
        /// </summary>
        public virtual Boolean IsNodeNameEditEnabled(object treeNode)
        {
            var node = treeNode as ITaxon;
            if (null == node) { return false; }
            if (MutabilityHelpers.IsImmutable(node)) { return false; }
            return true;
        }

        /// <summary>
        /// Non-taxa get no image. A leaf without data gets the plain leaf icon, a leaf holding a
        /// root taxon the closed expandable leaf, any other leaf with data the data leaf, and a
        /// non-leaf taxon the closed folder.
        /// </summary>
        public virtual Image GetImageCollapsed(Object treeNode)
        {
            var taxon = treeNode as ITaxon;
            if (null == taxon)
            {
                return null;
            }
            var leaf = taxon as ILeafTaxon;
            if (null != leaf)
            {
                if (!leaf.HasDataObject)
                {
                    return _leaf;
                }
                if (leaf.IsDataOfType(typeof(IRootTaxon)))
                {
                    return _leafExpandableClosed;
                }
                return _leafWithData;
            }
            return _folderClosed;
        }

        /// <summary>
        /// Mirrors GetImageCollapsed with the open variants, but an expanded leaf must have data: a
        /// null Data throws.
        /// </summary>
        public virtual Image GetImageExpanded(Object treeNode)
        {
            var taxon = treeNode as ITaxon;
            if (null == taxon)
            {
                return null;
            }
            var leaf = taxon as ILeafTaxon;
            if (null != leaf)
            {
                if (null == leaf.Data)
                {
                    throw new Exception("Leaf taxon is expanded in tree without data.");
                }
                if (leaf.IsDataOfType(typeof(IRootTaxon)))
                {
                    return _leafExpandableOpen;
                }
                return _leafWithData;
            }
            return _folderOpen;
        }

        /// <summary>
        /// Computes where treeNode should be inserted among those of the parent's children already
        /// listed in treeObjects.
        /// </summary>
        public virtual int GetNodeIndex(IList treeObjects, Object parent, Object treeNode)
        {
            //Find the position of treeNode among the parent's children
            int index = 0;
            // Uses the non-binding child list so that computing an index subscribes nothing. A
            // child matches if it is treeNode itself or a data holder whose Data is treeNode; with
            // no match, index ends at list.Count.
            var list = new List<Object>(GetChildrenNoEventBind(parent));
            while (index != list.Count)
            {
                IDataObjectHolder holder = list[index] as IDataObjectHolder;
                if (list[index] == treeNode || null != holder && holder.Data == treeNode)
                    break;
                index++;
            }
            // Looks left for the nearest earlier sibling present in treeObjects and returns the
            // slot after it; failing that, looks right, starting at treeNode, and returns that
            // sibling's slot. Otherwise, or with null treeObjects, the full-list index is
            // returned. Example: children [A,B,C,D], treeNode C, treeObjects [A,D]: B is absent
            // and A is at 0, so the result is 1.
            if (null != treeObjects)
            {
                //Try to find an object left of us
                for (int i = index - 1; -1 != i; i--)
                {
                    int otherObjIndex = treeObjects.IndexOf(list[i]);
                    if (-1 != otherObjIndex)
                    {
                        return otherObjIndex + 1;
                    }
                }
                //Try to find an object right of us
                for (int i = index; list.Count != i; i++)
                {
                    int otherObjIndex = treeObjects.IndexOf(list[i]);
                    if (-1 != otherObjIndex)
                    {
                        return otherObjIndex;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Taxa show their Name and parts their DisplayName; any other node has no name (null).
        /// </summary>
        public virtual String GetNodeName(object treeNode)
        {
            var taxon = treeNode as ITaxon;
            if (null != taxon)
            {
                return taxon.Name;
            }
            var part = treeNode as IDecomposedPart;
            if (null != part)
            {
                return part.DisplayName;
            }
            return null;
        }

        /// <summary>
        /// Immutable taxa are left unchanged, without any error.
        /// </summary>
        public virtual void SetNodeName(object treeNode, String name)
        {
            var taxon = treeNode as ITaxon;
            if (MutabilityHelpers.IsImmutable(taxon)) { return; }
            taxon.Name = name;
        }

        /// <summary>
        /// Without a context, no node counts as selected.
        /// </summary>
        public virtual Boolean IsNodeInSelectionSet(Object treeNode)
        {
            if (null == Context)
            {
                return false;
            }
            return Context.SelectionSet.Contains(treeNode);
        }

        /// <summary>
        /// Notifies Presenter that View's SelectionSet has been reset, so that
        /// Presenter can orchestrate an appropriate response, if it chooses.
        /// This function is also used internally whenever the tree's look must change,
        /// and the tree does not contain exactly one node. An example is clicking on
        /// a File menu item under "Object Modeler > File", while nodes A, B, and C are
        /// in the selection set.  This function is going to be called to notify the
        /// presenter that the A, B, C nodes are no longer in the selection set - none of them.
        /// See the mediator pattern.
        /// </summary>
        /// <param name="treeNodes">The new SelectionSet of the View</param>
        public virtual void OnViewSelectionReset(IEnumerable treeNodes)
        {
            //Check to see if we are allowed to modify the selection set:
            //if not, then we are done.
            if (null != Context && _shouldModifySelectionSet)
            {
                //Get the selection set
                var selection = Context.SelectionSet;
                if (null != selection)
                {
                    //Reset the selection set
                    _ignoreSelectionSetChangedEvents = true;
                    // The Converters.Shim result is cast to IEnumerable<object>, so it must
                    // implement that interface. The flag raised around this call keeps the
                    // resulting event from being replayed into the view.
                    selection.SetSelectionRange((IEnumerable<object>)Converters.Shim(treeNodes));
                    _ignoreSelectionSetChangedEvents = false;
                }
            }
        }

        /// <summary>
        /// Notifies Presenter that View's SelectionSet has been changed, so that
        /// Presenter can orchestrate an appropriate response, if it chooses.
        /// </summary>
        /// <param name="addedNodes">List of Nodes newly added to the selection set</param>
        /// <param name="removedNodes">List of Nodes newly removed from the selection set</param>
        public virtual void OnViewSelectionChanged(IEnumerable addedNodes, IEnumerable removedNodes)
        {
            //Check to see if we are allowed to modify the selection set:
            //if not, then we are done.
            if (null != Context && _shouldModifySelectionSet)
            {
                //Get the selection set
                var selection = Context.SelectionSet;
                if (null != selection)
                {
                    //Modify the selection set
                    _ignoreSelectionSetChangedEvents = true;
                    // Removals are applied before additions, so a node that appears in both lists
                    // is removed and then added again.
                    selection.RemoveRange((IEnumerable<object>)Converters.Shim(removedNodes));
                    selection.AddRange((IEnumerable<object>)Converters.Shim(addedNodes));
                    _ignoreSelectionSetChangedEvents = false;
                }
            }
        }

        /// <summary>
        /// Get a list of icons to be displayed for the tree node. Tree node property "Description"
        /// holds the tool tip, while a tree node's name is the String that comes after any icons.
        /// </summary>
        /// <param name="treeNode">The node for which we are to produce a list of icons.</param>
        /// <returns>The List of icons for the given node.</returns>
        public virtual List<Image> GetNodeIconList(Object treeNode)
        {
            // No extra icons are supplied here; subclasses may override this to provide them.
            return null;
        }
        #endregion

        #region ContextMenuController
        public void DisplayContextMenu(object treeNode, int x, int y)
        {
            // The menu is shown only when a context exists and its selection is not empty. The
            // context and the coordinates go to the view, and treeNode is not consulted.
            if (null != _context && _context.SelectionSet.IsEmpty == false)
            {
                this._view.DisplayContextMenu(_context, x, y);
            }   
        }
        #endregion

        #region Properties
        /// <summary>
        /// Turning this off stops view selection edits from reaching Context.SelectionSet; updates
        /// from the context to the view still happen.
        /// </summary>
        public bool ShouldModifySelectionSet
        {
            get { return _shouldModifySelectionSet; }
            set { _shouldModifySelectionSet = value; }
        }
        #endregion
    }
}
