/*
 * Creates a tree view and docks it on the right of the main window as a tool window with a unique
 * title. When an image list name is given, the list and its name-to-index map are fetched from the
 * resources configuration section. A sample top node with one leaf child is then added. Expand and
 * collapse handlers switch each node between the open and closed folder images. The map is held in
 * a static field that those static handlers read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Crownwood.Magic.Docking;
using DialogResult = System.Windows.Forms.DialogResult;
using FenleLio.Framework.Client.Winforms.Controls;
using System.Configuration;
using System.Collections;


namespace FenleLio.Framework.Client.Winforms
{
    using ResourceSection_MappedImageList = ResourceSectionHandler.MappedImageList;

    public class NewTreeViewWindowCommand : CommandBase
    {
        private TreeView _treeView;
        /// <summary>
        /// Because this is static, the handlers of every tree view made by any instance read the
        /// map loaded most recently.
        /// </summary>
        private static ResourceSection_MappedImageList _iml;
        private StringCommandArgument _titleArg;
        private StringCommandArgument _imageListArg;

        public NewTreeViewWindowCommand()
        {
            _titleArg = new StringCommandArgument("Treeview Title",
                                                  "Enter title for window", "Tool Window");
            _imageListArg = new StringCommandArgument("Image List",
                                                  "Enter image list name", "");
            AddArgumentRange(new ICommandArgument[]
                                 {
                                     _titleArg,
                                     _imageListArg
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

                frmMain main = _context as frmMain;
                DockingManager dm = main.DockingManager;
                string title = string.Format("{0}", _titleArg.Value);
                foreach (Content c in dm.Contents)
                {
                    if (c.Title.Equals(title))
                    {
                        throw new ArgumentException("Tool Window " + title + " already exists", "title");
                    }
                }
                _treeView = new TreeView();
                string imageName = _imageListArg.Value;
                // An empty name skips the image list, the sample nodes and the handlers, leaving
                // an empty tree.
                if (imageName != string.Empty)
                {
                    // The resources section must return a Hashtable keyed by image list name, or
                    // the cast fails; an unknown name leaves _iml null.
                    _iml = (ResourceSection_MappedImageList) 
                        ((Hashtable) ConfigurationManager.GetSection("resources"))[imageName];
                    _treeView.ImageList = _iml.imageList;
                    // The map must contain the keys closed folder and leaf; a missing key returns
                    // null, and unboxing that null to int throws.
                    TreeNode tn = new TreeNode("top", (int)_iml.imageMap["closed folder"], (int)_iml.imageMap["closed folder"]);
                    tn.Nodes.Add(new TreeNode("leaf", (int)_iml.imageMap["leaf"], (int)_iml.imageMap["leaf"]));
                    _treeView.Nodes.Add(tn);
                    _treeView.BeforeExpand += _treeView_BeforeExpand;
                    _treeView.BeforeCollapse += _treeView_BeforeCollapse;
                }

                content = dm.Contents.Add(_treeView, title);
                dm.AddContentWithState(content, State.DockRight);
            }
            return content;
        }

        private static void _treeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // The icon is switched just before the node expands, so it shows the open folder image
            // while open.
            e.Node.ImageIndex = (int)_iml.imageMap["open folder"];
            e.Node.SelectedImageIndex = (int)_iml.imageMap["open folder"];
        }

        private static void _treeView_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            e.Node.ImageIndex = (int)_iml.imageMap["closed folder"];
            e.Node.SelectedImageIndex = (int)_iml.imageMap["closed folder"];
        }
    }
}
