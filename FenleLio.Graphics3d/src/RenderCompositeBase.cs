using System.Collections.Generic;
using OpenTK;
using FenleLio.Framework;
using FenleLio.Math;
using System;

namespace FenleLio.Graphics3d
{
    /// <summary>
    /// Base class for a composite render node.
    /// </summary>
    public abstract class RenderCompositeBase : IRenderComposite
    {
        // Used to store optional data set by the user.
        private object   _tag;

        // The 'un-resolved' transformation for this node.  In order to get the transformation relative to
        // the entire DAG, you must multiply this ModelMatrix by the Model matrices of all of the parents of
        // this node up to the top of the DAG graph.
        private Matrix4? _transformation;

        private bool _deferUpdates = false;

        private bool _disposed = false;

        // The default implementation of this abstract class is to have a list of children
        // (subclasses need not do this).
        protected ObservableList<PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>> _compositeChildren = new ObservableList<PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>>();

        /// <summary>
        /// Subscribing here means every child added later has its UpdateScene wired up and unwired
        /// as it comes and goes.
        /// </summary>
        public RenderCompositeBase()
        {
            _compositeChildren.ObservableCollectionChanged += _compositeChildren_CollectionChanged;
        }

        private void _compositeChildren_CollectionChanged(object sender, ObservableCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case ObservableCollectionChangedAction.Add:
                case ObservableCollectionChangedAction.Remove:
                case ObservableCollectionChangedAction.Clear:
                case ObservableCollectionChangedAction.Replace:
                    // Removes are handled through OldItems. Whether Clear supplies OldItems
                    // depends on ObservableList; if it does not, cleared children stay subscribed.
                    if ( null != e.NewItems )
                    {
                        foreach (var o in e.NewItems)
                        {
                            var pt = ( PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase> )o;
                            pt.Item3.UpdateScene += CompositeChild_UpdateScene;
                        }
                    }
                    if ( null != e.OldItems )
                    {
                        foreach (var o in e.OldItems)
                        {
                            var pt = ( PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase> )o;
                            pt.Item3.UpdateScene -= CompositeChild_UpdateScene;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A child's notice is re-raised with the child as sender and is suppressed while updates
        /// are deferred.
        /// </summary>
        private void CompositeChild_UpdateScene(object sender)
        {
            RaiseUpdateScene(sender);
        }
        public int ChildCount
        {
            get
            {
                return _compositeChildren.Count;
            }
        }

        /// <summary>
        /// Construct a RenderNode object with the specified data.
        /// </summary>
        /// <param name="tag"> optional user tag data</param>
        /// <param name="transformation">A transformation for the node</param>
        public RenderCompositeBase(object tag, Matrix4? transformation) : this()
        {
            _tag = tag;
            _transformation = transformation;
        }

        /// <summary>
        /// optional user tag data
        /// </summary>
        public virtual object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        /// <summary>
        /// Model transformation
        /// </summary>
        public virtual Matrix4? Transformation
        {
            get
            {
                return _transformation;
            }
            // Setting the transform raises no UpdateScene notice.
            set
            {
                _transformation = value;
            }
        }

        public event UpdateSceneDelegate UpdateScene;

        protected void RaiseUpdateScene()
        {
            RaiseUpdateScene(this);
        }

        /// <summary>
        /// Possible scheme for making deferrable updates and then
        /// notifying that they are actually complete.
        /// </summary>
        /// <param name="sender">the sender - usually this node</param>
        protected void RaiseUpdateScene(object sender)
        {
            if ( UpdateScene != null && !_deferUpdates )
            {
                UpdateScene(sender);
            }
        }

        protected bool DeferUpdates
        {
            get
            {
                return _deferUpdates;
            }
            set
            {
                // Turning deferral off after it was on raises a single UpdateScene on behalf of
                // this node.
                if ( _deferUpdates && !value )
                {
                    _deferUpdates = false;
                    RaiseUpdateScene();
                }
                else
                {
                    _deferUpdates = value;
                }
            }
        }

        /// <summary>
        /// Children of this node.
        /// </summary>
        public virtual IEnumerable<PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>> Children
        {
            get
            {
                return _compositeChildren;
            }
        }

        /// <summary>
        /// Called by a visitor before rendering children, if they want.
        /// A composite node can do whatever it likes with its attribute/transform here,
        /// perhaps :) 
        /// </summary>
        /// <param name="ras"></param>
        public virtual void PreRenderChildren( IRenderAttributes ras ) { }

        /// <summary>
        /// Called by a visitor after rendering children, if they want.
        /// A composite node can do whatever it likes with its attribute/transform here,
        /// perhaps :) 
        /// </summary>
        public virtual void PostRenderChildren() { }

        /// <summary>
        /// Runs OnDispose at most once. Exceptions it throws are swallowed, and the node counts as
        /// disposed anyway.
        /// </summary>
        public void Dispose()
        {
            if ( !_disposed )
            {
                try
                {
                    OnDispose();
                }
                catch ( Exception )
                {
                }
                _disposed = true;
            }
        }

        public virtual void OnDispose()
        {
        }

        /// <summary>
        /// Matches a child tuple by reference identity of its node, for use as a list-search
        /// predicate.
        /// </summary>
        protected class CompositeChildPredicate
        {
            public IRenderBase _rb;
            public CompositeChildPredicate(IRenderBase rb)
            {
                _rb = rb;
            }
            public bool MatchRenderBase( PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase> item )
            {
                return item.Item3 == _rb;
            }
        }
    }
}
