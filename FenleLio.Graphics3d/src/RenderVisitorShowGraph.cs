/*
 * Builds a text outline of the render graph, one line per level entered and indented two spaces
 * per depth. Each line shows type letters (N for node, G for draw, C for composite, combined when
 * an object is several, U when none), then the tag text or a placeholder. It adds [A] when the
 * level has its own attributes and [T] when it has its own transformation. For example, an
 * untagged draw one level deep with its own transformation reads "  G:(no tag)[T]".
 * StartChildLevel and EndChildLevel must pair up to keep _indent in step.
 */
using System;
using System.Linq;

using OpenTK;
using System.Text;
 namespace FenleLio.Graphics3d
{
    /// <summary>
    /// Use this to build an indented text outline of the render graph.
    /// </summary>
    public class RenderVisitorShowGraph
        : RenderGraphVisitor
    {
        private static RenderAttributes CreateRenderAttributes()
        {
            RenderAttributes ret = new RenderAttributes();
            ret.Visible = new RenderAttribute<bool>(true, true);
            return ret;

        }
        public RenderVisitorShowGraph()
            : base(CreateRenderAttributes())
        { }
        /// <summary>
        /// Never cleared, so walking again with the same instance appends a second outline.
        /// </summary>
        private StringBuilder _graph = new StringBuilder();
        private int _indent;
        public String Graph
        {
            get
            {
                return _graph.ToString();
            }
        }

        /// <summary>
        /// Use this to start looking at a branch of of the RenderGraph.
        /// </summary>

        protected override void StartChildLevel(Matrix4? thisTransformation, Matrix4 previousTransformation, IRenderAttributes thisRA, IRenderAttributes netRA, IRenderBase rb)
        {
            base.StartChildLevel(thisTransformation, previousTransformation, thisRA, netRA, rb);
            // The indentation comes before the text and is based on the depth before this level.
            _graph.Append(' ', _indent * 2);
            IRenderNode asNode = rb as IRenderNode;
            IRenderDraw asDraw = rb as IRenderDraw;
            IRenderComposite asComposite = rb as IRenderComposite;
            String typeString = "";
            if (null != asNode) {
                typeString += "N";
            }
            if (null != asDraw) {
                typeString += "G";
            }

            if (null != asComposite) {
                typeString += "C";
            }
            if (0 == typeString.Length) {
                typeString = "U";
            }
            // A null rb is written as U:(no object).
            String tagString = "(no object)";
            if (rb != null) {
                if (null != rb.Tag) {
                    tagString = rb.Tag.ToString();
                } else {
                    tagString = "(no tag)";
                }
            }
            _graph.AppendFormat("{0}:{1}", typeString, tagString);
            if (null != thisRA) {
                _graph.Append("[A]");
            }
            if (thisTransformation.HasValue && (thisTransformation.HasValue)) {
                _graph.Append("[T]");
            }
            _graph.AppendLine();
            // Children of this level are indented one step deeper, until EndChildLevel decrements
            // the depth.
            _indent++;
        }

        /// <summary>
        /// Use this to end the current branch of of the RenderGraph and move back up to your parent branch.
        /// </summary>
        protected override void EndChildLevel()
        {
            base.EndChildLevel();
            _indent--;
        }
    }
}
