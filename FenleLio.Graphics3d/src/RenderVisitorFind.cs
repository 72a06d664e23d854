/*
 * Walks the render graph from the container's root node to collect matches in one of two modes.
 * FindByIRenderDraw records the attributes and matrix at each place where the given draw object
 * occurs, by reference. FindByTag records every node, composite or draw whose Tag equals the given
 * tag, with its attributes and matrix. The fields of the active mode are set just before
 * ProcessRenderGraph and cleared after it. A call that finds any of them already set throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FenleLio.Math;

using OpenTK;
 namespace FenleLio.Graphics3d
{
    /// <summary>
    /// Use this to search and return all found IRenderDraw objects.
    /// </summary>
    public class RenderVisitorFind
        : RenderGraphVisitor
    {
        public RenderVisitorFind(IGraphic3dMVPPresenter container)
            : base(RenderAttributes.GetDefaultAttributes())
        {
            _container = container;
        }
        /// <summary>
        /// Its RootNode is read again at each search, so later searches see the current graph.
        /// </summary>
        private IGraphic3dMVPPresenter _container;

        private List<PersistableTuple<IRenderAttributes, Matrix4>> _returnsByDraw;
        private IRenderDraw _desiredDraw;
        private List<PersistableTuple<IRenderBase, IRenderAttributes, Matrix4>> _returnsByTag;
        private Object _desiredTag;
        /// <summary>
        /// Fills the return List with all the IRenderDraw objects called and their graphcis attributes that occur in this ProcessRenderGraph.
        /// </summary>
        public IList<PersistableTuple<IRenderAttributes, Matrix4>> FindByIRenderDraw(IRenderDraw desiredDraw)
        {
            // Any field still set means a search is in progress on this instance, including a
            // nested call from within a walk.
            if ((null != _returnsByTag) || (null != _desiredTag) || (null != _returnsByDraw) || (null != _desiredDraw)) {
                throw new InvalidOperationException("You cannot use the same RenderVisitorFind object from 2 different threads");
            }
            List<PersistableTuple<IRenderAttributes, Matrix4>> retTotal = new List<PersistableTuple<IRenderAttributes, Matrix4>>();
            _returnsByDraw = retTotal;
            _desiredDraw = desiredDraw;
            ProcessRenderGraph(_container.RootNode);
            _returnsByDraw = null;
            _desiredDraw = null;
            return retTotal;
        }
        /// <summary>
        /// Fills the return List with all the IRenderObject objects with tag objects that Equals this desired tag.
        /// </summary>
        public PersistableTupleList<IRenderBase, IRenderAttributes, Matrix4> FindByTag(Object tag)
        {
            if ((null != _returnsByTag) || (null != _desiredTag) || (null != _returnsByDraw) || (null != _desiredDraw)) {
                throw new InvalidOperationException("You cannot use the same RenderVisitorFind object from 2 different threads");
            }
            PersistableTupleList<IRenderBase, IRenderAttributes, Matrix4> retTotal = new PersistableTupleList<IRenderBase, IRenderAttributes, Matrix4>();
            _returnsByTag = retTotal;
            _desiredTag = tag;
            ProcessRenderGraph(_container.RootNode);
            _returnsByTag = null;
            _desiredTag = null;
            return retTotal;
        }

        protected override void ProcessGeometry(IRenderDraw draw)
        {
            // In draw mode only the same instance matches, and the return keeps draws from also
            // being matched by tag. A draw reached along several paths gives one entry per path.
            if ((null != _returnsByDraw) && (null != _desiredDraw)) {
                if (object.ReferenceEquals(draw,_desiredDraw)) {
                    _returnsByDraw.Add(
                                        new PersistableTuple<IRenderAttributes, Matrix4>(
                                                                                PeekAttributes(),
                                                                                PeekMatrix()
                                                                                        )
                                      );
                }
                return;
            }
            ProcessTag(draw);

        }
        private void ProcessTag(IRenderBase obj) {
            // _desiredTag must be non-null, so FindByTag(null) returns an empty list.
            // FindByIRenderDraw(null) also falls through to here and finds nothing.
            if ((null != _returnsByTag) && (null != _desiredTag) && (Object.Equals(obj.Tag, _desiredTag))) {
                _returnsByTag.Add(
                                    new PersistableTuple<IRenderBase, IRenderAttributes, Matrix4>(
                                                                                            obj,
                                                                                            PeekAttributes(),
                                                                                            PeekMatrix()
                                                                                                    )
                                 );
            }
        }

        /// <summary>
        /// Composites and nodes are checked only by tag.
        /// </summary>
        protected override void ProcessComposite(IRenderComposite comp) {
            ProcessTag(comp);
        }

        protected override void ProcessNode(IRenderNode node) {
            ProcessTag(node);
        }
    }
}
