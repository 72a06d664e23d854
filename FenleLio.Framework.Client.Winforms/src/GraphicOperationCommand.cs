/*
 * Starts a graphic operation on the view in the selected tab of the main window's active group
 * and, for geometry views, sets which kind of object a selection may pick. The constructor
 * registers an Operation argument and then a Filter argument. Once the command is initialized,
 * Execute reads their values and returns the view it changed, or null.
 */
namespace FenleLio.Framework.Client.Winforms
{
    using System;
    using System.Windows.Forms;
    using FenleLio.Framework;
    using FenleLio.Framework.Client.Winforms.Controls;
    using FenleLio.Graphics3d;
    
    public class GraphicOperationCommand : CommandBase
    {
        private EnumCommandArgument<FenleLio.Graphics3d.OperationType> _operationArg;
        private EnumCommandArgument<GraphicSelectionTypes> _selectionFilterArg;
        public GraphicOperationCommand()
        {
            _operationArg = new EnumCommandArgument<OperationType>("Operation", "Enter Graphic operation to start", OperationType.None);
            // The prompt lists every enum name, each preceded by a space, so two names A and B
            // give "Enter selection filter type ( A B)".
            string enumNames = "Enter selection filter type (";
            foreach (string s in Enum.GetNames(typeof(GraphicSelectionTypes)))
            {
                enumNames = enumNames + " " + s;
            }
            enumNames += ")";
            _selectionFilterArg = new EnumCommandArgument<GraphicSelectionTypes>("Filter", enumNames, GraphicSelectionTypes.Component);
            this.AddArgumentRange (new ICommandArgument[]{_operationArg, _selectionFilterArg});
            // Starts the current-argument position at Operation, the first argument added.
            _currentArgumentIndex = 0;
        }

        #region ICommand Members
        public override System.Object Execute()
        {
            if (!this.IsInitialized)
            {
                throw new System.InvalidOperationException("Cannot execute an uninitialized command.");
            }
            IGraphic3dMVPView view = null;
            if (_context.IsWindowsHost())
            {
                // The cast yields null when the active group's control is not a tab control; then
                // no view is touched and null is returned.
                Crownwood.Magic.Controls.TabControl tabCtrl = (_context as frmMain).TabbedGroups.ActiveLeaf.GroupControl as Crownwood.Magic.Controls.TabControl;
                if (tabCtrl != null)
                {
                    view = tabCtrl.SelectedTab.Control as IGraphic3dMVPView;
                    if (view != null)
                    {
                        // The operation is set on any 3D view, but the selection filter below is
                        // set only on geometry views.
                        view.Presenter.CurrentOp = _operationArg.Value;
                        if (view is ITaxonGeometryView)
                        {
                            ITaxonGeometryView actualView = view as ITaxonGeometryView;
                            Type selType = null;
                            // Each filter value is mapped to a type. Component maps to the
                            // data-object holder interface, Brep through Vertex map to their
                            // matching topology interfaces, and any value without a case maps to
                            // object.
                            switch (_selectionFilterArg.Value)
                            {
                                default:
                                    selType = typeof(object);
                                    break;
                                case GraphicSelectionTypes.Component:
                                    selType = typeof(FenleLio.Framework.IDataObjectHolder);
                                    break;
                                case GraphicSelectionTypes.Brep:
                                    selType = typeof(FenleLio.Geometry.Topology.IBrep);
                                    break;
                                case GraphicSelectionTypes.Region:
                                    selType = typeof(FenleLio.Geometry.Topology.IRegion);
                                    break;
                                case GraphicSelectionTypes.Shell:
                                    selType = typeof(FenleLio.Geometry.Topology.IShell);
                                    break;
                                case GraphicSelectionTypes.Face:
                                    selType = typeof(FenleLio.Geometry.Topology.IFace);
                                    break;
                                case GraphicSelectionTypes.Loop:
                                    selType = typeof(FenleLio.Geometry.Topology.ILoop);
                                    break;
                                case GraphicSelectionTypes.Edge:
                                    selType = typeof(FenleLio.Geometry.Topology.IEdge);
                                    break;
                                case GraphicSelectionTypes.Vertex:
                                    selType = typeof(FenleLio.Geometry.Topology.IVertex);
                                    break;
                            }
                            actualView.Presenter.SelectionFilter = selType;
                        }
                    }
                }
            }
            // Null when not in a Windows host, or when the selected tab holds no 3D view.
            return view;
        }
        #endregion
    }
}
