/*
 * Adds a docked tool window to the main window's docking manager, holding a control created by
 * reflection from a type name and an assembly name. Titles must be unique among the existing
 * docking contents: a match throws ArgumentException before any control is made. The new content
 * is docked on the right and returned. The result is null when the context is not a Windows host
 * or forms are off.
 */
using System;
using System.Windows.Forms;
using Crownwood.Magic.Docking;
using DialogResult = System.Windows.Forms.DialogResult;
using FenleLio.Framework.Client.Winforms.Controls;

namespace FenleLio.Framework.Client.Winforms
{
    public class NewToolWindowCommand : CommandBase
    {
        private StringCommandArgument _titleArg;
        private StringCommandArgument _controlTypeArg;
        private StringCommandArgument _controlAssemblyArg;

        public NewToolWindowCommand()
        {
            _titleArg = new StringCommandArgument("Tool Title",
                                                  "Enter title for window", "Tool Window");
            _controlTypeArg = new StringCommandArgument("Control Type",
                                                  "Enter control type", "System.Windows.Forms.TreeView");

            _controlAssemblyArg = new StringCommandArgument("Control Assembly",
                                                  "Enter assembly name", "System.Windows.Forms, Version=1.0.5000.0");

            AddArgumentRange(new ICommandArgument[]
                                 {
                                     _titleArg, 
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
            Content content = null;
            if (_context.IsWindowsHost() && UseForms)
            {
                NewTreeViewWindowCommand command = new NewTreeViewWindowCommand();

                frmMain main = _context as frmMain;
                DockingManager dm = main.DockingManager;
                string title = string.Format("{0}", _titleArg.Value);
                // Titles are compared exactly and case-sensitively through string.Equals.
                foreach (Content c in dm.Contents)
                {
                    if (c.Title.Equals(title))
                    {
                        throw new ArgumentException("Tool Window " + title + " already exists", "title");
                    }
                }
                // CreateInstance finds the type by full name in the named assembly; the default
                // assembly name carries a version but no culture or key token.
                Control ctrl = (Control)Activator.CreateInstance(_controlAssemblyArg.Value, _controlTypeArg.Value).Unwrap();
                if (ctrl != null) 
                {
                    content = dm.Contents.Add(ctrl, title);
                    // Contents.Add registers the control under the title, and AddContentWithState
                    // then places it docked on the right edge.
                    dm.AddContentWithState(content, State.DockRight);
                }
            }
            return content;

        }
    }
}
