/*
 * Adds a clipping plane to a 3D view hosted in the main window's tabbed groups. The command
 * collects a normal vector and a distance. Execute then scans the tab pages of the active leaf and
 * takes the first page whose control is a 3D MVP view. If that view's presenter accepts clipping
 * planes, it receives a plane built from the two values. The view found is stored in a field and
 * returned.
 */
using System;
using Crownwood.Magic.Controls;
using FenleLio.Framework.Client.Winforms.Controls;
using Gfx3d = FenleLio.Graphics3d;
using Geo = FenleLio.Geometry;

namespace FenleLio.Framework.Client.Winforms
{
    public class InsertCuttingPlaneCommand : CommandBase
    {
        private Gfx3d.IGraphic3dMVPView _view;
        private FenleLio.Geometry.Client.Vector3dCommandArgument _cuttingPlaneNormalArg;
        private DoubleCommandArgument _pointLocationArg;

        public InsertCuttingPlaneCommand()
        {
            // The normal defaults to (1,0,0) and the distance to 0, which together give the plane
            // (-1,0,0,0) through the origin.
            _cuttingPlaneNormalArg =
                new FenleLio.Geometry.Client.Vector3dCommandArgument("Cutting Plane Normal",
                                                                            "Enter cutting plane normal", new Geo.Vector3d(1,0,0));
            _pointLocationArg = new DoubleCommandArgument("Distance",
                                                     "Enter distance from the origin in the direction of the normal", 0);
            _pointLocationArg.Attributes = new Attribute[] { new UnitAttribute(BaseDimension._time) };
            AddArgumentRange(new ICommandArgument[]
                                 {
                                     _cuttingPlaneNormalArg,
                                     _pointLocationArg
                                 });

            _currentArgumentIndex = 0;
        }

        public override object Execute()
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("Cannot execute an uninitialized command.");
            }
            if (_context.IsWindowsHost())
            {
                // Only the active leaf is searched and selection is not checked, so the first 3D
                // view in page order is used even when another tab is showing.
                foreach (TabPage tabPage in ((frmMain) _context).TabbedGroups.ActiveLeaf.TabPages)
                {
                    if (tabPage.Control is Gfx3d.IGraphic3dMVPView)
                    {
                        _view = tabPage.Control as Gfx3d.IGraphic3dMVPView;
                        break;
                    }
                }
                
                if (_view != null)
                {
                    // A view whose presenter cannot take clipping planes is left unchanged but is
                    // still returned.
                    if (_view.Presenter is Gfx3d.IClippingPlaneTarget)
                    {
                        // The plane is built from the negated normal, with the distance as its offset.
                        // For example, normal (1,0,0) with distance 5 gives the plane (-1,0,0,5), and
                        // normal (-1,0,0) with distance 5 gives (1,0,0,5).
                        Geo.IVector3d reverse = _cuttingPlaneNormalArg.Value.ScalarMultiply(-1);
                        ((Gfx3d.IClippingPlaneTarget)_view.Presenter).AddClippingPlane(
                            new Geo.Plane(reverse.X,reverse.Y,reverse.Z,
                            _pointLocationArg.Value));
                    }

                }
            }
            return _view;
        }
    }
}
