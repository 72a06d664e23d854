/*
 * A scene-graph node that holds render attributes, an optional transform, a tag and an observable
 * list of child render items. The parameterless constructor subscribes to the list's change
 * events. Every child added is hooked so that its UpdateScene is forwarded through this node,
 * every child removed is unhooked, and the node raises its own UpdateScene as well. Setting
 * DeferUpdates suppresses these notifications, and clearing it raises a single catch-up event.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

using FenleLio.Framework;
using FenleLio.Geometry;

namespace FenleLio.Graphics3d {
  public class RenderNode : IRenderNode {
    #region Constructors
    /// <summary>
    /// Every other constructor chains here, so the list is observed before any child is added.
    /// </summary>
    public RenderNode() {
      // Build a relationship between Children and the changed observers.
      _children.ObservableCollectionChanged += new EventHandler<ObservableCollectionChangedEventArgs>(_children_changed);
    }

    /// <summary>
    /// Raises once per new item, once per old item, and once more at the end for any action. For
    /// example, AddRange with two children and no deferral raises three events.
    /// </summary>
    private void _children_changed(object sender, ObservableCollectionChangedEventArgs e) {
      switch (e.Action) {
      // ObservableList reports single and range changes as Add, Remove and Replace.
      case ObservableCollectionChangedAction.Add:
      case ObservableCollectionChangedAction.Remove:
      case ObservableCollectionChangedAction.Replace:
      case ObservableCollectionChangedAction.UpdateRange:
      case ObservableCollectionChangedAction.AddRange:
      case ObservableCollectionChangedAction.RemoveRange:
      case ObservableCollectionChangedAction.ReplaceRange:
        if (e.NewItems != null) {
          foreach (Object newItem in e.NewItems) {
            IRenderBase tItem= (newItem as IRenderBase);
            tItem.UpdateScene += new UpdateSceneDelegate(tItem_UpdateScene);
            RaiseUpdateScene(this);
          }
        }
        if (e.OldItems != null) {
          foreach (Object oldItem in e.OldItems) {
            IRenderBase tItem = (oldItem as IRenderBase);
            // Unsubscribing with a fresh delegate works because delegates compare equal by target
            // and method.
            tItem.UpdateScene -= new UpdateSceneDelegate(tItem_UpdateScene);
            RaiseUpdateScene(this);
          }
        }
        break;
      }
      RaiseUpdateScene(this);
    }

    /// <summary>
    /// Forwards a child's notification upward, so a change deep in the tree reaches the root
    /// through each subscribed node.
    /// </summary>
    private void tItem_UpdateScene(object sender) {
      RaiseUpdateScene(sender);
    }

    public RenderNode(IRenderAttributes ra)
      : this(ra, null) {
    }

    public RenderNode(IRenderAttributes ra, Matrix4? transformation)
      : this() {
      _renderAttributes = ra;
      _transformation = transformation;
    }

    public RenderNode(IRenderAttributes ra, Matrix4? transformation, IRenderBase child)
      : this() {
      _renderAttributes = ra;
      _transformation = transformation;
      // Adding the child goes through _children_changed and hooks it. No one can be subscribed to
      // UpdateScene yet, so the raises there do nothing.
      _children.Add(child);
    }

    public RenderNode(IRenderAttributes ra, Matrix4? transformation, IEnumerable<IRenderBase> children)
      : this() {
      _renderAttributes = ra;
      _transformation = transformation;
      _children.AddRange(children);
    }

    public RenderNode(IRenderAttributes ra, Matrix4? transformation, IEnumerable<IRenderBase> children, Object tag)
      : this() {
      _renderAttributes = ra;
      _transformation = transformation;
      _children.AddRange(children);
      _tag = tag;
    }

    /// <summary>
    /// Chains through (ra, transformation), which chains to this(), so the child-list subscription
    /// is still set up.
    /// </summary>
    public RenderNode(IRenderAttributes ra, Matrix4? transformation, Object tag)
      :this(ra, transformation) {
      _tag = tag;
    } 
    #endregion

    #region Private members
    private IRenderAttributes _renderAttributes;
    private Object _tag;
    private Matrix4? _transformation;
    private ObservableList<IRenderBase> _children = new ObservableList<IRenderBase>();
    private bool _deferUpdates = false;
    #endregion
    #region IRenderNode, IRenderItem member functions.
    public Object Tag {
      get {
        return _tag;
      }
      set {
        _tag = value;
      }
    }
    public Matrix4? Transformation {
      get {
        return _transformation;
      }
      set {
        _transformation = value;
      }
    }

    public IRenderAttributes Attributes {
      get {
        return _renderAttributes;
      }
      set {
        _renderAttributes = value;
      }
    }

    /// <summary>
    /// Returns the live observable list, so Add and Remove by callers fire change events and keep
    /// the child hooks in step.
    /// </summary>
    public IList<IRenderBase> Children {
      get {
        return _children;
      }
    }

    #region Event processing
    public event UpdateSceneDelegate UpdateScene;
    protected void RaiseUpdateScene() {
      RaiseUpdateScene(this);
    }
    protected void RaiseUpdateScene(Object sender) {
      if ((UpdateScene != null) && !_deferUpdates) {
        // Always passes this node as the sender, whatever sender was given.
        UpdateScene(this);
      }
    }

    protected bool DeferUpdates {
      get {
        return _deferUpdates;
      }
      set {
        // Only the change from deferred to not deferred raises an event. Any other assignment just
        // stores the value.
        if (_deferUpdates && !value) { // Turning it off
          _deferUpdates = false;
          RaiseUpdateScene();
        }
        else {
          _deferUpdates = value;
        }
      }
    }

    #endregion
    #endregion

    #region IDisposable
    private bool _disposed;
    // Dispose(): try OnDispose() then _disposed = True
    // OnDispose(): virtual; override when you have special dispose behavior.
    // Not virtual (don't override): public.
    public void Dispose() {
      // OnDispose runs at most once, and any exception it throws is swallowed. The node is marked
      // disposed either way.
      if (!_disposed) {
        try {
          OnDispose();
        }
        catch (Exception) { }
        _disposed = true;
      }
    }

    // Empty by default, customize as necessary.
    public virtual void OnDispose() {
    }
    #endregion
  }
}
