namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Class for communicating to user a given choice to request of them.  An array
    /// of these is a group of choices to choose among, with each containing that for which
    /// a choice will be made and the cursory information about which the user will base choice.
    /// 
    /// Should be subclassed to provide whatever other information is necessary to take
    /// corresponding action.
    /// </summary>
    public class ChoiceDescription
    {
        /// <summary>
        /// Short text that should be identifiable as a particular entity changeable by choice.
        /// </summary>
        private string _label;

        /// <summary>
        /// Long form text describing the choice listed.  Could include descriptions
        /// of relevant objects, indication of current value or other useful, "non-action"
        /// related information.
        /// </summary>
        private string _helpMessage;

        /// <summary>
        /// Takes a label only; the help message is empty rather than null, so callers may use
        /// HelpMessage without a null check.
        /// </summary>
        public ChoiceDescription(string label)
        {
            _label = label;
            _helpMessage = string.Empty;
        }

        /// <summary>
        /// The help message is stored as given and is not replaced when null.
        /// </summary>
        public ChoiceDescription(string label, string helpMessage)
        {
            _label = label;
            _helpMessage = helpMessage;
        }

        public string Label
        {
            get { return _label; }
        }

        public string HelpMessage
        {
            get { return _helpMessage; }
        }
    }
}
