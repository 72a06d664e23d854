namespace FenleLio.Framework.Client.Controls
{
    /// <summary>
    /// Interface to the script edit portion of the views. 
    /// In particular, this has all the stuff needed specifically 
    /// to paste templates into the text.
    /// This is abstracted by this interface to make it easier to 
    /// write that logic in a platform-independent way.
    /// This interface is used by the script edit presenter.
    /// </summary>
    public interface IScriptEditorView
    {
        /// <summary>
        /// Searches for all the controls that need to be initialized, 
        /// sets them, and then initializes them.
        /// </summary>
        void InitializeControls();

        /// <summary>
        /// Retrieve the presenter that has been assigned to this view.
        /// </summary>
        ScriptEditorViewPresenter Presenter { get;  }

        /// <summary>
        /// Language is in the sense used by FastColoredTextBox
        /// </summary>
        string Language { get; }

        /// <summary>
        /// The width of the line number margin. The embedded PC editors have it, but hide it by default.
        /// </summary>
        int LineNumberMarginWidth { get; }

        /// <summary>
        /// Path for file that has the text. We need to set it after loading the editor, 
        /// but the dev has to set it for Inline editors (if they need templates)
        /// </summary>
        string FilePath { get; set; }

    }
}
