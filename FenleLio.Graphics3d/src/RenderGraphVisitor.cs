using System.Collections.Generic;
using FenleLio.Framework;
using OpenTK;
using System;

namespace FenleLio.Graphics3d
{
    /// <summary>
    /// Abstract base class for a RenderGraph visitor.
    /// </summary>
    public abstract class RenderGraphVisitor
    {

        // Next default RenderAttributes.
        private IRenderAttributes _defAttr;

        // The counter of rendered nodes.
        private int _renderCount = 0;

        // Current machinery to traverse the graph in descending order to apply changes to node attributes.
        private Stack<IRenderAttributes> _renderAttributesStack = new Stack<IRenderAttributes>();

        // Current machinery to traverse the graph in descending order to apply changes to matrices.
        private Stack<Matrix4> _modelMatrixStack = new Stack<Matrix4>();

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RenderGraphVisitor() { }

        /// <summary>
        /// Constructor with default attributes.
        /// </summary>
        /// <param name="defRenderAttr">The defautl attributes.</param>
        public RenderGraphVisitor(IRenderAttributes defRenderAttr)
        {
            _defAttr = defRenderAttr;
        }

        public IRenderAttributes DefaultAttributes
        {
            get
            {
                return _defAttr;
            }
            set
            {
                _defAttr = value;
            }
        }

        /// <summary>
        /// Process a render graph, given a starting node.
        /// </summary>
        /// <param name="renderBase"></param>
        /// <returns></returns>
        public int ProcessRenderGraph(IRenderBase renderBase)
        {
            int nrendered = -1;
            try
            {
                PrepareWalkRenderGraph();
                RecursiveProcessGraph(renderBase);
                nrendered = CleanupWalkRenderGraph();
            }
            catch (Exception e)
            {
                nrendered = -1;
                Framework.Utilities.Debug.WriteLine(e.ToString());
            }
            return nrendered;
        }

        /// <summary>
        /// Process a render graph, given a starting node.
        /// </summary>
        /// <param name="renderBase"></param>
        protected virtual void RecursiveProcessGraph(IRenderBase renderBase)
        {
            _renderCount++;

            IRenderNode nb = renderBase as IRenderNode;
            IRenderDraw db = renderBase as IRenderDraw;
            IRenderComposite cb = renderBase as IRenderComposite;

            if (nb != null)
            {
                ProcessNode(nb);
            }

            if ( cb != null )
            {
                ProcessComposite( cb );
            }

            // Now get our current right-to-left composite matrix, and
            // concatenate this node's model transformation.

            Matrix4 m4Prev = PeekMatrix();

            Matrix4? m4Cur = renderBase.Transformation;
            if ( m4Cur != null )
            {
                // The transform is pushed before attributes and children, so everything below this
                // node inherits it. It is popped at the end only if it was pushed.
                PushMultMatrix( m4Cur.Value );
            }

            // Get the node's attributes.
            bool poped = false;
            IRenderAttributes attrTopAndPush = null;
            IRenderAttributes attrCur = null;
            if ( nb != null )
            {
                attrCur = nb.Attributes;
                if ( attrCur != null )
                {
                    attrTopAndPush = PushAttributes( attrCur );
                    poped = true;
                }
            }

            // No attributes in the child? Get those of the parent, or
            // the 'default', if you will.
            if ( attrTopAndPush == null )
            {
                attrTopAndPush = PeekAttributes();
            }

            StartChildLevel( m4Cur, m4Prev, attrCur, attrTopAndPush, renderBase );

            // Drawing happens only when the merged attributes say visible and name a primitive.
            if ( db != null && attrTopAndPush != null && attrTopAndPush.Visible != null && attrTopAndPush.Visible.Value &&
                 attrTopAndPush.Primitive != null )
            {
                ProcessGeometry( db );
            }

            if ( cb != null )
            {
                cb.PreRenderChildren( attrTopAndPush );
                // Each child's tuple transform and attributes wrap only that child. They are
                // pushed and popped around it, so siblings do not see each other's state.
                foreach ( var item in cb.Children )
                {
                    m4Prev = PeekMatrix();
                    if ( item.Item1 != null )
                    {
                        if ( item.Item1 != null )
                        {
                            PushMultMatrix( item.Item1.Value );
                        }
                    }
                    IRenderAttributes pushed = null;
                    if ( item.Item2 != null )
                    {
                        pushed = PushAttributes( item.Item2 );
                    }
                    // renderBase is null here to mark the tuple level, not a node.
                    StartChildLevel( item.Item1, m4Prev, item.Item2, pushed, null );
                    RecursiveProcessGraph( item.Item3 );
                    EndChildLevel();
                    if ( item.Item2 != null )
                    {
                        PopAttributes();
                    }
                    if ( item.Item1 != null )
                    {
                        if ( item.Item1 != null )
                        {
                            PopMatrix();
                        }
                    }

                }
                cb.PostRenderChildren();
            }

            if ( nb != null )
            {
                var children = nb.Children;
                if ( children != null )
                {
                    foreach ( var rb in children )
                    {
                        RecursiveProcessGraph( rb );
                    }
                }
                // IF we pushed to the stack, we need to restore the current state.
                if ( poped )
                {
                    PopAttributes();
                }
            }

            if ( m4Cur != null )
            {
                PopMatrix();
            }

            // This closes the StartChildLevel call made for this node, which keeps start and end
            // calls paired.
            EndChildLevel();
        }

        protected virtual void StartChildLevel(Matrix4? thisTransformation, Matrix4 previousTransformation, IRenderAttributes thisRA, IRenderAttributes netRA, IRenderBase renderBase) {}
        protected virtual void ProcessGeometry(IRenderDraw draw) {}
        protected virtual void ProcessNode(IRenderNode node) {}
        protected virtual void ProcessComposite(IRenderComposite comp) { }
        protected virtual void EndChildLevel() {}

        // Initialize rendergraph walking.
        public virtual void PrepareWalkRenderGraph()
        {
            _renderCount = 0;
            _renderAttributesStack.Clear();
            _modelMatrixStack.Clear();
            // These seed the stacks so PeekMatrix never runs empty. A null _defAttr is pushed as
            // is, so an unset child attribute can come out null.
            PushAttributes(_defAttr);
            PushMatrix(Matrix4.Identity);
        }

        // Finish rendergraph walking
        public virtual int CleanupWalkRenderGraph()
        {
            return _renderCount;
        }

        /// <summary>
        /// Push render attributes onto the current attributes stack.
        /// </summary>
        /// <param name="childRAs">The new RenderAttriubtes to push.</param>
        /// <returns>The merged Render attributes after the push is finished.</returns>
        protected virtual IRenderAttributes PushAttributes(IRenderAttributes childRAs)
        {
            // The derived behavior is to combine current parent attributes with the child
            // being pushed.
            if ( _renderAttributesStack.Count > 0 )
            {
                childRAs = new RenderAttributes(_renderAttributesStack.Peek(), childRAs);
            }
            _renderAttributesStack.Push( childRAs );
            return childRAs;
        }

        /// <summary>
        /// Pop current render attributes off the current attributes tack.
        /// </summary>
        /// <returns>A copy of the current attributes before they are popped.</returns>
        protected virtual IRenderAttributes PopAttributes()
        {
            if ( _renderAttributesStack.Count > 0 )
            {
                return _renderAttributesStack.Pop();
            }
            return null;
        }

        /// <summary>
        /// Peek at the current attrubutes on the attribute stack.
        /// </summary>
        /// <returns></returns>
        public IRenderAttributes PeekAttributes()
        {
            if ( _renderAttributesStack.Count == 0 )
            {
                return null;
            }
            return _renderAttributesStack.Peek();
        }

        /// <summary>
        /// Push a model matrix onto the model matrix stack.
        /// </summary>
        /// <param name="m4">The matrix to push.</param>
        protected virtual void PushMatrix( Matrix4 m4 )
        {
            _modelMatrixStack.Push(m4);
        }

        /// <summary>
        /// Push the specified matrix onto the render model matrix stack,
        /// combining it with the existing matrix (so as to be able to produce
        /// a child's model matrix in the most efficeint manner).
        /// </summary>
        /// <param name="m4">The matrix to push.</param>
        protected virtual void PushMultMatrix( Matrix4 m4 )
        {
            // Child transform times parent. Under OpenTK's row-vector convention this applies the
            // child transform first and then the parent's.
            PushMatrix(m4 * _modelMatrixStack.Peek());
        }

        /// <summary>
        /// Pop a model matrix off the model matrix stack.
        /// </summary>
        protected virtual void PopMatrix()
        {
            _modelMatrixStack.Pop();
        }

        /// <summary>
        /// Peek at the render model matrix on top of the model matrix stack.
        /// </summary>
        /// <returns></returns>
        public Matrix4 PeekMatrix()
        {
            return _modelMatrixStack.Peek();
        }
    }

}
