/*
 * Shows an open-file dialog with a filter taken from its one argument and returns the chosen path.
 * An empty string comes back when the user cancels, or when the context is not a Windows host or
 * forms are off.
 */
using System;
using System.Windows.Forms;
using DialogResult = System.Windows.Forms.DialogResult;

namespace FenleLio.Framework.Client.Winforms
{
    public class OpenFileDialogCommand : CommandBase
    {
        public OpenFileDialogCommand()
        {
            _filterArg =
                new StringCommandArgument("Filter", "Enter the desired file filter, e.g. All Files (*.*)|*.*",
                                          "All Files (*.*)|*.*");
            AddArgument(_filterArg);
            _currentArgumentIndex = 0;
        }

        public override object Execute()
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("Cannot execute an uninitialized command.");
            }
            string fname = string.Empty;
            if (_context.IsWindowsHost() && UseForms)
            {
                OpenFileDialog dlg = new OpenFileDialog();
                // The filter must use the description|pattern pairs that OpenFileDialog expects; a
                // malformed string throws ArgumentException.
                dlg.Filter = _filterArg.Value;
                if (dlg.ShowDialog() != DialogResult.Cancel)
                    fname = dlg.FileName;
            }
            return fname;
        }

        private StringCommandArgument _filterArg;
    }
}
