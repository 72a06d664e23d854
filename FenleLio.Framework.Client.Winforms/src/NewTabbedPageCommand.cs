/*
 * Opens a new tab in the active tab group showing a control created by reflection, and loads a
 * file into it when the control is a picture or rich text control. The file name comes from the
 * optional argument if it holds one. Otherwise it comes from an open-file dialog, and the choice
 * is written back into that argument. Cancelling the dialog abandons the page and returns null. A
 * loaded page is titled with the file name, other pages with the caption plus a two-digit counter.
 * A close handler offers to save an edited rich text page and disposes the page's control unless
 * the close is cancelled.
 */
using System;
using System.Windows.Forms;
using Crownwood.Magic.Controls;
using DialogResult = System.Windows.Forms.DialogResult;
using TabPage = Crownwood.Magic.Controls.TabPage;
using FenleLio.Framework.Client.Winforms.Controls;

namespace FenleLio.Framework.Client.Winforms
{
    public class NewTabbedPageCommand : CommandBase
    {
        public NewTabbedPageCommand()
        {
            // _count is static, so constructing any instance restarts the numbering at 1 for all
            // of them.
            _count = 1;
            _windowCaptionArg = new StringCommandArgument("Window Caption",
                                                          "Enter window caption", "Page");
            _controlTypeArg = new StringCommandArgument("Control Type",
                                                        "Enter control type.", "System.Windows.Forms.RichTextBox");
            _controlAssemblyArg = new StringCommandArgument("Control Assembly",
                                                            "Enter assembly name",
                                                            "System.Windows.Forms, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // This argument is not added to the argument list, so the user is never prompted for
            // it. It is filled by SetValue once a file is chosen, and later runs of the same
            // instance then reuse that file without showing a dialog.
            _optionalArgument = new StringCommandArgument("", "");
            AddArgumentRange(new ICommandArgument[]
                                 {
                                     _windowCaptionArg,
                                     _controlTypeArg,
                                     _controlAssemblyArg
                                 });
            _currentArgumentIndex = 0;
        }

        public override object Execute()
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("Cannot execute an uninitialized command.");
            }
            object result = null;
            if (_context.IsWindowsHost() && UseForms)
            {
                frmMain main = _context as frmMain;
                _tgl = main.TabbedGroups.ActiveLeaf;
                // With the default caption and a count of 1 this gives Page 01, and the count
                // moves on to 2.
                string captionToUse = string.Format("{0} {1:00}", _windowCaptionArg.Value, _count++);
                Control ctrl =
                    (Control) Activator.CreateInstance(_controlAssemblyArg.Value, _controlTypeArg.Value).Unwrap();
                _tp = new TabPage(captionToUse, ctrl);
                // This is an exact type match, so classes derived from PictureBox are not handled
                // here; ScrollablePictureBox is tested separately with is, which also accepts
                // derived types.
                if (ctrl.GetType().Equals(typeof(PictureBox)))
                {
                    PictureBox _picture = ctrl as PictureBox;
                    _picture.SizeMode = PictureBoxSizeMode.CenterImage;
                    string nameOfPicture = string.Empty;
                    if (!string.IsNullOrEmpty(_optionalArgument.Value))
                    {
                        nameOfPicture = _optionalArgument.Value;
                    }
                    if (nameOfPicture == string.Empty)
                    {
                        _ofd = new OpenFileDialog();
                        _ofd.Filter = "Image files (*.bmp;*.jpg;*.gif;*.wmf;*.png)|*.bmp;*.jpg;*.gif;*.wmf;*.png";
                        DialogResult result2 = _ofd.ShowDialog();
                        if (result2 != DialogResult.Cancel)
                        {
                            nameOfPicture = _ofd.FileName;
                            _ofd.Dispose();
                            _optionalArgument.SetValue(nameOfPicture);
                        }
                        else
                        {
                            _ofd.Dispose();
                            // On cancel, _tp is cleared and no page is added, so the close handler
                            // cannot match an earlier page.
                            _tp = null;
                            return null;
                        }
                    }
                    // Image.FromFile keeps the file open for as long as the image exists.
                    _picture.Image = System.Drawing.Image.FromFile(nameOfPicture);
                    // If the name has no backslash, LastIndexOf gives -1 and Substring(0) keeps
                    // the whole name; C:\img\a.png gives the title a.png.
                    int indexSlash = nameOfPicture.LastIndexOf(@"\");
                    _tp.Title = nameOfPicture.Substring(indexSlash + 1);
                }

                if (ctrl is ScrollablePictureBox)
                {
                    ScrollablePictureBox _picture = ctrl as ScrollablePictureBox;
                    string nameOfPicture = string.Empty;
                    if (!string.IsNullOrEmpty(_optionalArgument.Value))
                    {
                        nameOfPicture = _optionalArgument.Value;
                    }
                    if (nameOfPicture == string.Empty)
                    {
                        _ofd = new OpenFileDialog();
                        _ofd.Filter = "Image files (*.bmp;*.jpg;*.gif;*.wmf;*.png)|*.bmp;*.jpg;*.gif;*.wmf;*.png";
                        DialogResult result2 = _ofd.ShowDialog();
                        if (result2 != DialogResult.Cancel)
                        {
                            nameOfPicture = _ofd.FileName;
                            _ofd.Dispose();
                            _optionalArgument.SetValue(nameOfPicture);
                        }
                        else
                        {
                            _ofd.Dispose();
                            _tp = null;
                            return null;
                        }
                    }
                    _picture.Filename =  nameOfPicture;
                    int indexSlash = nameOfPicture.LastIndexOf(@"\");
                    _tp.Title = nameOfPicture.Substring(indexSlash + 1);
                }

                if (ctrl.GetType().Equals(typeof (RichTextBox)))
                {
                    _rtb = ctrl as RichTextBox;
                    string nameOfFile = string.Empty;
                    if (!string.IsNullOrEmpty(_optionalArgument.Value))
                    {
                        nameOfFile = _optionalArgument.Value;
                    }
                    if (nameOfFile == string.Empty)
                    {
                        _ofd = new OpenFileDialog();
                        _ofd.Filter = "Text files(*.txt;*.rtf)|*.txt;*.rtf";
                        DialogResult result2 = _ofd.ShowDialog();
                        if (result2 != DialogResult.Cancel)
                        {
                            nameOfFile = _ofd.FileName;
                            _ofd.Dispose();
                            _optionalArgument.SetValue(nameOfFile);
                        }
                        else
                        {
                            _ofd.Dispose();
                            _tp = null;
                            return null;
                        }
                    }
                    // The extension test is case-sensitive, so a file ending in .RTF is read as
                    // plain text; LoadFile with only a path expects rich text format.
                    if (System.IO.Path.GetExtension(nameOfFile) == ".rtf")
                    {
                        _rtb.LoadFile(nameOfFile);
                    }
                    else
                    {
                        _rtb.LoadFile(nameOfFile, RichTextBoxStreamType.PlainText);
                    }
                    int indexSlash = nameOfFile.LastIndexOf(@"\");
                    _tp.Title = nameOfFile.Substring(indexSlash + 1);
                }
                // The handler is subscribed on every call; it acts only on the page currently held
                // in _tp and the rich text box in _rtb.
                main.TabbedGroups.PageCloseRequest += TabbedGroups_PageCloseRequest;
                _tgl.TabPages.Add(_tp);
                _tp.Selected = true;
                result = _tp;
            }
            else
                result = "New tabbed page is not available in non-windowed applications.";
            return result;
        }

        void TabbedGroups_PageCloseRequest(TabbedGroups tg, TGCloseRequestEventArgs e)
        {
            // The save prompt appears only for the page this instance last created, only when a
            // rich text box was loaded, and only when that box has undo history, which is used as
            // the sign of unsaved edits.
            if (e.TabPage == _tp && _rtb != null && _rtb.CanUndo)
            {
                DialogResult result = MessageBox.Show(null, "Do you want to save changes before closing",
                                                      "Save Changes", MessageBoxButtons.YesNoCancel);
                switch (result)
                {
                    // Choosing Cancel keeps the page open by setting e.Cancel.
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                    case DialogResult.No:
                        break;
                    case DialogResult.Yes:
                        _sfd = new SaveFileDialog();
                        _sfd.Filter = "Text files(*.txt;*.rtf)|*.txt;*.rtf";
                        if (_sfd.ShowDialog() != DialogResult.Cancel)
                        {
                            // SaveFile with only a path writes rich text format, even when the
                            // chosen name ends in .txt.
                            _rtb.SaveFile(_sfd.FileName);
                            _sfd.Dispose();
                        }
                        else
                        {
                            _sfd.Dispose();
                            // Cancelling the save dialog also cancels the close, so the edits are
                            // not dropped without a save.
                            e.Cancel = true;
                        }
                        break;
                }
            }
            // Disposal runs after the prompt, so a cancelled close leaves the control alive; pages
            // without a rich text box come straight here.
            if (e.TabPage == _tp && !e.Cancel && _tp.Control != null)
                _tp.Control.Dispose();
        }

        private OpenFileDialog _ofd;
        private SaveFileDialog _sfd;
        private static int _count;
        private StringCommandArgument _windowCaptionArg;
        private StringCommandArgument _controlTypeArg;
        private StringCommandArgument _controlAssemblyArg;
        private StringCommandArgument _optionalArgument;
        private TabGroupLeaf _tgl;
        private TabPage _tp;
        /// <summary>
        /// Set only when the created control is exactly a RichTextBox, and read by the close
        /// handler.
        /// </summary>
        private RichTextBox _rtb;
    }
}
