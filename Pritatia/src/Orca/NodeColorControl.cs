/*
 * Draws a 13×13 color box in a tree view for each node whose Tag is a RhinoTreeNode, and opens a
 * color picker menu when that box is clicked. Draw chooses what to show. Layers always get a
 * swatch of their own color. Objects get an icon when their color source is layer, material or
 * parent, and a swatch for object color or any other source. A click that lands inside the box
 * builds a ColorPickerMenu. Its ColorPicked handler applies a color or a color source to every
 * selected node inside one undo record, redraws the active document, and then clears the menu and
 * clickedNode fields.
 */
using System.Drawing;
using System;
using System.Windows.Forms;
using OpenNURBSwrapper = RMA.OpenNURBS;
using Pritatia;
using Pritatia.Controls;
using RMA.OpenNURBS;
using Aga.Controls2.Tree;
using Aga.Controls2.Tree.NodeControls;

namespace Orca
{
	/// <summary>
	/// Tree node control that owns the color box column. The tree is reached through Parent and the
	/// Rhino document through RhinoTreeNode.GetDoc().
	/// </summary>
	class NodeColorControl : InteractiveControl
	{
        /// <summary>
        /// Icons shown instead of a swatch for the by-layer, by-parent and by-material color
        /// sources. The constructor loads them once and makes their white pixels transparent.
        /// </summary>
        Bitmap imgByLayer;
        Bitmap imgByParent;


        Bitmap imgByMaterial;
        /// <summary>
        /// The menu opened by the latest click. Each click replaces it, and the handler sets it
        /// back to null once a pick has been handled.
        /// </summary>
        ColorPickerMenu colorPickerMenu;
        /// <summary>
        /// Node under the click that opened the menu. Its color seeds the Rhino color dialog, and
        /// the handler returns early if it is null.
        /// </summary>
        private RhinoTreeNode clickedNode;

		public NodeColorControl()
		{
            imgByLayer = Pritatia.Properties.Resources.imageByLayer;
            // White becomes transparent so the icon's background shows the tree's own background.
            imgByLayer.MakeTransparent(Color.White);
            imgByParent = Pritatia.Properties.Resources.imageByParent;
            imgByParent.MakeTransparent(Color.White);
            imgByMaterial = Pritatia.Properties.Resources.imageByMaterial;
            imgByMaterial.MakeTransparent(Color.White);

            // This seems to move the color control closer to the checkboxes
            LeftMargin = 0;
            
        }

        /// <summary>
        /// Returns the same fixed size for every node, matching the 13×13 bitmap that GetColorImage
        /// builds.
        /// </summary>
        public override System.Drawing.Size MeasureSize(TreeNodeAdv node, DrawContext context)
        { 

            return new Size(13,13);
        }

        /// <summary>
        /// Builds a fresh 13×13 swatch from the node's RGB values, with alpha forced to 255 so the
        /// swatch is always opaque. DrawRectangle at (0,0,12,12) outlines pixels 0 through 12. The
        /// fill at (1,1,11,11) covers pixels 1 through 11, so a red node gives a black border
        /// around an 11×11 red square.
        /// </summary>
        private System.Drawing.Image GetColorImage(IOnColor c)
        {
            Color c2 = Color.FromArgb(255, c.Red(), c.Green(), c.Blue());
            Bitmap bm = new Bitmap(13, 13);
            Graphics g = Graphics.FromImage(bm);
            g.DrawRectangle(new Pen(Color.Black), new Rectangle(0, 0, 12, 12));
            g.FillRectangle(new SolidBrush(c2), new Rectangle(1, 1, 11, 11));
            return bm;
        }


        public override void Draw(TreeNodeAdv nodeAdv, DrawContext context)
        {
            Image img=null;

                if (nodeAdv.Tag is RhinoTreeNode)
                {
                    RhinoTreeNode node = (RhinoTreeNode)nodeAdv.Tag;
                    if (node == null) return;
                    // The image is drawn unscaled at the top-left corner of this control's bounds.
                    Rectangle bounds = GetBounds(nodeAdv, context);

                    // Layers have no color source choice here, so they always show their own
                    // color.
                    if (node.IsRhinoLayer)
                        img = GetColorImage(node.Color);
                    else
                        switch (node.ColorSource)
                        {
                            case IOn.object_color_source.color_from_layer:
                                img = imgByLayer;
                                break;
                            // default shares the object-color branch, so any source not listed
                            // below falls back to a plain swatch.
                            default:
                            case IOn.object_color_source.color_from_object:
                                img = GetColorImage(node.Color);
                                break;
                            case IOn.object_color_source.color_from_material:
                                img = imgByMaterial;
                                break;
                            case IOn.object_color_source.color_from_parent:
                                img = imgByParent;
                                break;
                        }

                    context.Graphics.DrawImage(img, bounds.Location);
                }
                    
		}



        /// <summary>
        /// Builds and shows the picker for the clicked node. The picked value is applied through
        /// the ColorPicked handler after the menu closes, not inside this method.
        /// </summary>
        private void GetUIColorPicked(TreeNodeAdvMouseEventArgs args)
        {

            Color ColorPicked = Color.HotPink;
            
                RhinoTreeNode node = args.Node.Tag as RhinoTreeNode;
                if (node == null) return;
                IOnColor ionColor = node.Color;
                // The menu opens preset to the node's current color, made opaque.
                ColorPicked = Color.FromArgb(255, ionColor.Red(), ionColor.Green(), ionColor.Blue());

            object[] objvalues = null;
            string[] strNames = null;

            // Menu items for objects.
            if (!node.IsRhinoLayer)
            {
                strNames = new string[]
                    {
                        "From Layer", "From Parent"
                    };
                objvalues = new object[]
                    {
                        IOn.object_color_source.color_from_layer, IOn.object_color_source.color_from_parent
                    };

            }

            // create ColorPickerMenu with off Rhino Color・・・
            colorPickerMenu = new ColorPickerMenu(ColorPicked, strNames, objvalues);

                // Stored in a field so the handler, which runs later, can reach the node the menu
                // was opened for.
                this.clickedNode = node;

                // Handles three outcomes. A real Color is applied directly. Color.Empty opens the
                // Rhino color dialog. A color source value changes only the source and leaves each
                // node's color as it is.
                colorPickerMenu.ColorPicked += (c_sender, c_e) =>
                {
                    #region 新しい色が選択された時のイベント

                    // 色が選択された時の処理
                    if (clickedNode == null) return;

                    // 色が選択された
                    if (c_e.Value is Color)
                    {
                        ColorPicked = (Color)c_e.Value;
                        if (ColorPicked != System.Drawing.Color.Empty)
                        {
                            // Brackets all edits in one undo record, so a single undo reverts the
                            // change on every selected node.
                            Pritatia.Controls.RhinoTreeNode.GetDoc().BeginUndoRecord("");
                            // Applies to every selected node, not just the clicked one, and skips
                            // any selected node whose Tag is not a RhinoTreeNode.
                            var selectedNodes = new TreeNodeAdv[Parent.SelectedNodes.Count];
                            Parent.SelectedNodes.CopyTo(selectedNodes, 0);
                            for (int i = 0; i < selectedNodes.Length; i++)
                            {
                                TreeNodeAdv sel_node = selectedNodes[i];
                                if (sel_node.Tag is RhinoTreeNode)
                                {
                                    var treeNode = (RhinoTreeNode)sel_node.Tag;
                                    treeNode.SetColor(new OnColor(ColorPicked.R, ColorPicked.G, ColorPicked.B));
                                    // The source is switched to object color so the new color is
                                    // the one shown, rather than a layer or material color.
                                    treeNode.SetColorSource(IOn.object_color_source.color_from_object);
                                }
                            }
                            Pritatia.Controls.RhinoTreeNode.GetDoc().EndUndoRecord();
                            RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().Redraw();
                        }
                        else
                        {
                            // The dialog starts from the clicked node's color. If it returns
                            // false, nothing is changed and no undo record is opened.
                            OnColor ionc = new OnColor(clickedNode.Color);
                            if (RMA.Rhino.RhUtil.RhinoColorDialog(this.Parent, ref ionc))
                            {
                                Pritatia.Controls.RhinoTreeNode.GetDoc().BeginUndoRecord("");
                                var selectedNodes = new TreeNodeAdv[Parent.SelectedNodes.Count];
                                Parent.SelectedNodes.CopyTo(selectedNodes, 0);
                                for (int i = 0; i < selectedNodes.Length; i++)
                                {
                                    TreeNodeAdv sel_node = selectedNodes[i];
                                    if (sel_node.Tag is RhinoTreeNode)
                                    {
                                        var treeNode = (RhinoTreeNode)sel_node.Tag;
                                        treeNode.SetColor(ionc);
                                        treeNode.SetColorSource(IOn.object_color_source.color_from_object);
                                    }
                                }
                                Pritatia.Controls.RhinoTreeNode.GetDoc().EndUndoRecord();
                                RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().Redraw();
                            }
                        }
                    }
                    else if (c_e.Value is IOn.object_color_source)
                    {
                        // Only the color source changes here; each node keeps its stored color.
                        Pritatia.Controls.RhinoTreeNode.GetDoc().BeginUndoRecord("");
                        var selectedNodes = new TreeNodeAdv[Parent.SelectedNodes.Count];
                        Parent.SelectedNodes.CopyTo(selectedNodes, 0);
                        for (int i = 0; i < selectedNodes.Length; i++)
                        {
                            TreeNodeAdv sel_node = selectedNodes[i];
                            if (sel_node.Tag is RhinoTreeNode)
                            {
                                var treeNode = (RhinoTreeNode)sel_node.Tag;
                                treeNode.SetColorSource((IOn.object_color_source)c_e.Value);
                            }
                        }
                        Pritatia.Controls.RhinoTreeNode.GetDoc().EndUndoRecord();
                        RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().Redraw();

                    }
                    #endregion

                    //色選択ダイアログ用にメモリ開放
                    colorPickerMenu = null;
                    // Both fields are cleared after any outcome, so a later pick from a stale menu
                    // finds clickedNode null and does nothing.
                    clickedNode = null;
                };


            // The menu uses the tree's font so its text matches the tree.
            colorPickerMenu.Font = Parent.Font;

            // Shown at the mouse location taken from the event arguments.
            colorPickerMenu.Show(Parent, args.Location);
        }

        /// <summary>
        /// Opens the picker only for a plain left click, with no modifier keys, on an editable node
        /// that is already selected, and only when the click falls inside the color box.
        /// </summary>
        public override void MouseDown(TreeNodeAdvMouseEventArgs args)
        {
            if (args.Node.Tag is RhinoTreeNode)
            {
                if (args.Button == MouseButtons.Left && args.ModifierKeys == Keys.None)
                {
                    if (IsEditEnabled(args.Node) && args.Node.IsSelected)
                    {
                        DrawContext context = new DrawContext();
                        // A DrawContext carrying the control bounds lets GetBounds work out the
                        // box rectangle for hit testing.
                        context.Bounds = args.ControlBounds;

                        var rect = GetBounds(args.Node, context);

                        // clicked on the color picker box, it is at the left of the node, its size is 13
                        if (rect.Contains(args.ViewLocation))
                        {
                            GetUIColorPicked(args);

                            // Marks the click as handled so it is not processed further.
                            args.Handled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same hit test as MouseDown, but it needs only a left button and an editable node;
        /// modifier keys and selection state are not checked.
        /// </summary>
        public override void PostInputMouseDown(TreeNodeAdvMouseEventArgs args)
        {
            if (args.Button == MouseButtons.Left && args.Node.Tag is RhinoTreeNode)
            {
                if (IsEditEnabled(args.Node))
                {
                    DrawContext context = new DrawContext();
                    context.Bounds = args.ControlBounds;
                    var rect = GetBounds(args.Node, context);

                    // clicked on the color picker box, it is at the left of the node
                    if (rect.Contains(args.ViewLocation))
                    {
                        GetUIColorPicked(args);
                        args.Handled = true;
                    }
                }
            }
        }

        public override void MouseDoubleClick(TreeNodeAdvMouseEventArgs args)
        {
            // Every double click on this control is marked handled and is not passed on.
            args.Handled = true;
        }
    }



}
