/*
 * Carries the document and interactive flag that a command runs with, exposing them through
 * IRhinoCommandContext. Both are set once by the constructor, since their setters and fields are
 * private.
 */
using RMA.OpenNURBS;

namespace RMA.Rhino
{
    public class OrcaCommandContext : IRhinoCommandContext
    {
        private MRhinoDoc document;

        public MRhinoDoc m_doc
        {
            get { return document; }
            private set { document = value; }
        }

        private IRhinoCommandContext.COMMAND_STYLE commandStyle;

        public virtual IRhinoCommandContext.COMMAND_STYLE m_style
        {
            get
            {
                return commandStyle;
            }
            private set
            {
                commandStyle = value;
            }
        }

        private bool interactive = true;

        /// <summary>
        /// doc is stored as given, with no null check, and isInteractive replaces the field's
        /// initial true.
        /// </summary>
        public OrcaCommandContext(MRhinoDoc doc, bool isInteractive)
        {
            m_doc = doc;
            interactive = isInteractive;
        }

        /// <summary>
        /// Returns the flag passed to the constructor.
        /// </summary>
        public virtual bool IsInteractive()
        {
            return interactive;
        }
    }
}
