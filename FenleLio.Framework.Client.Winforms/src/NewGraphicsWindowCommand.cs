/*
 * Opens a new tab in the main window's active tab group, holding a view control created by
 * reflection from a type name and an assembly name given as arguments. Each page is titled with
 * the given title plus a two-digit running number shared by all instances. When the control is a
 * 3D view whose presenter is a TaxonGeometryPresenter, that presenter receives the command's
 * context. The command also listens for page close requests and disposes the control of the page
 * it last created.
 */
using System;
using System.Windows.Forms;
using Crownwood.Magic.Controls;
using FenleLio.Framework.Client.Winforms.Controls;
using TabPage = Crownwood.Magic.Controls.TabPage;
using Gfx3d = FenleLio.Graphics3d;

namespace FenleLio.Framework.Client.Winforms
{
    public class NewGraphicsWindowCommand : CommandBase
    {
        private StringCommandArgument _titleArg;
        private StringCommandArgument _controlTypeArg;
        private StringCommandArgument _controlAssemblyArg;
        private TabGroupLeaf _tgl;
        private TabPage _tp;
        /// <summary>
        /// This counter is static and never reset, so numbering continues across all instances:
        /// Graphic Window 01, then Graphic Window 02, and so on.
        /// </summary>
        private static int _count=1;

        public NewGraphicsWindowCommand()
        {
            _titleArg = new StringCommandArgument("View Title",
                                                  "Enter title for graphic window", "Graphic Window");
            _controlTypeArg = new StringCommandArgument("View Control Type",
                                                  "Enter control type.", "FenleLio.Graphics3d.Winforms.TaxonGeometryView");
            _controlAssemblyArg = new StringCommandArgument("View Control Assembly",
                                                  "Enter assembly name", "FenleLio.Graphics3d.Winforms");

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
            if (_context.IsWindowsHost() && UseForms)
            {
                frmMain main = _context as frmMain;
                _tgl = main.TabbedGroups.ActiveLeaf;
                string title = string.Format("{0} {1:00}", _titleArg.Value, _count++);
                // CreateInstance finds the type by its full name in the named assembly, and the
                // direct cast throws if the result is not a Control.
                Control ctl = (Control)Activator.CreateInstance(_controlAssemblyArg.Value, _controlTypeArg.Value).Unwrap();
                Gfx3d.IGraphic3dMVPView g3dView = ctl as Gfx3d.IGraphic3dMVPView;
                if (g3dView != null)
                {
                    Gfx3d.Winforms.TaxonGeometryPresenter p = g3dView.Presenter as Gfx3d.Winforms.TaxonGeometryPresenter;
                    if (p != null) p.Context = _context;
                }
                _tp = new TabPage(title, ctl);

                // The handler is attached again on every call and compares only against the page
                // currently held in _tp.
                main.TabbedGroups.PageCloseRequest += TabbedGroups_PageCloseRequest;
                _tgl.TabPages.Add(_tp);
                _tp.Selected = true;
            }
            return _tp;
        }

        void TabbedGroups_PageCloseRequest(TabbedGroups tg, TGCloseRequestEventArgs e)
        {
            if (e.TabPage == _tp && _tp != null) _tp.Control.Dispose();
        }
    }
}
