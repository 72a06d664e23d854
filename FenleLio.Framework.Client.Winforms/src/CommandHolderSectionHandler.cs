/*
 * Reads a configuration section describing context menus, a main menu, toolbars and shortcut keys,
 * and turns it into Windows Forms menu and toolbar objects wired to command instances. Create
 * first loads the shared command dictionary from the "commands" section and the image lists from
 * the "resources" section. The builders then resolve each item's commandKey against that
 * dictionary and, for toolbars, each imageKey against the image map of the list the toolbar names.
 * Everything built goes into one ArrayList that mixes ContextMenuStrip, MenuStrip, ToolStrip and
 * ShortcutManager objects, so callers tell them apart by type. Failures inside the builders' try
 * blocks are published to the exception manager and building goes on; attribute parsing outside
 * those blocks throws out of Create.
 */
using Crownwood.Magic.Common;
using Crownwood.Magic.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using FenleLio.Framework;
using FenleLio.Framework.Client.Winforms.Controls;
using FenleLio.Framework.Utilities;

namespace FenleLio.Framework.Client.Winforms
{
	public class CommandHolderSectionHandler : IConfigurationSectionHandler
	{
        /// <summary>
        /// Filled by Create and returned as the section object; since it is a field, repeated
        /// Create calls on the same instance append to the same list.
        /// </summary>
        private ArrayList _commandHolders = null;
        /// <summary>
        /// Starts empty so that lookups still work, and simply find nothing, when no "commands"
        /// section exists.
        /// </summary>
        private IDictionary<string, ICommand> _commands = new Dictionary<string, ICommand>();
        /// <summary>
        /// Maps image keys to indexes in an image list; BuildToolBar replaces it with the map of
        /// the list it names, so buttons resolve against the list of the toolbar being built.
        /// </summary>
        private Hashtable _imageMap = null;
        /// <summary>
        /// Stays null until Create reads the "resources" section; while it is null, toolbars get no
        /// image list.
        /// </summary>
        private Hashtable _imageLists = null;
        private ExceptionManager _exceptionManager = null;

		public CommandHolderSectionHandler()
		{
            _commandHolders = new ArrayList();
            _imageMap = new Hashtable();
            _imageLists = null;
            _exceptionManager = ExceptionManager.Singleton;
		}

        public object Create(object parent, object configContext, XmlNode section)
        {
            //Read in the master command dictionary
            var commands = ConfigurationManager.GetSection("commands") as IDictionary<string, ICommand>;
            if (commands != null)
                _commands = commands;

            //Read in the master list of image lists
            _imageLists = (Hashtable)ConfigurationManager.GetSection("resources");

            //Read in the root node with menus
            XmlElement elContextMenus = (XmlElement)section.SelectSingleNode("contextMenus");
            if ((XmlElement)null != elContextMenus)
            {
                _commandHolders.AddRange(this.BuildContextMenusInvariantCulture(elContextMenus));
            }

            //Read in the root node of the main menu
            XmlElement elMainMenu = (XmlElement)section.SelectSingleNode("mainMenu");
            MenuStrip mainMenu = null;
            if ((XmlElement)null != elMainMenu)
            {
                mainMenu = new MenuStrip();
                // Built recursively from nested menuItem elements; the MenuStrip is kept in a
                // local so that shortcuts can be applied once the ShortcutManager exists.
                mainMenu.Items.AddRange(BuildMenu(elMainMenu));
                _commandHolders.Add(mainMenu);
            }

            XmlElement elToolBars = (XmlElement)section.SelectSingleNode("toolBars");
            if ((XmlElement)null != elToolBars)
            {
                // Each toolBar element becomes one entry; BuildToolBar returns null for a toolbar
                // with no items, and that null is added to the list as well.
                foreach (XmlElement elToolBar in elToolBars.SelectNodes("toolBar"))
                {
                    _commandHolders.Add(this.BuildToolBar(elToolBar));
                }
            }

            XmlElement elKeys = (XmlElement)section.SelectSingleNode("ShortcutKeys");
            ShortcutManager scm = null;
            if ((XmlElement)null != elKeys)
            {
                scm = new ShortcutManager();
                scm.ParseShortcuts(elKeys);
                _commandHolders.Add(scm);
            }
            // Shortcuts are assigned only when both the shortcut section and the main menu were
            // built; context menus and toolbars get no shortcut keys here.
            if (scm != null && mainMenu != null)
            {
                this.RecursiveAddMenuShortcut(scm, mainMenu.Items);
            }
            

            return _commandHolders;
        }

        //Add shortcuts to all the menu items
        private void RecursiveAddMenuShortcut(ShortcutManager scm, System.Collections.IEnumerable menuitems)
        {  
            foreach (object mit in menuitems)
            {
                ToolStripMenuItem myMenu = (ToolStripMenuItem)mit;
                // Shortcut display is switched off for each item and switched back on only for
                // command items whose command maps to a key other than Keys.None.
                myMenu.ShowShortcutKeys = false;
                if (mit as CmdMenuItem != null)
                {
                    Keys k = scm.GetShortcut(((ICommandHolder)(mit as CmdMenuItem))?.Command);
                    if (k != Keys.None)
                    {
                        ((CmdMenuItem)mit).ShortcutKeys = k;
                        ((CmdMenuItem)mit).ShowShortcutKeys = true;
                    }   
                }
                // Recursing into the drop-down items lets nested submenus receive shortcuts too.
                if (myMenu.HasDropDownItems)
                    this.RecursiveAddMenuShortcut(scm, myMenu.DropDownItems);
            }
        }

        private ResourceSectionHandler.MappedImageList BuildImageListInvariantCulture(XmlElement elImageList)
        {
            ImageList imageList = new ImageList();
            Hashtable imageMap = new Hashtable();
            imageList.TransparentColor = Color.Silver;
            int imageIndex  = 0;

            try
            {                
                string attribute = elImageList.GetAttribute("imageSize");
                if (attribute != string.Empty)
                {
                    string[] tmp = attribute.Split(',');
                    if (tmp.Length == 2)
                    {
                        int width = int.Parse(tmp[0], CultureInfo.InvariantCulture);
                        int height = int.Parse(tmp[1], CultureInfo.InvariantCulture);
                        imageList.ImageSize = new Size(width, height);
                    }
                }


				foreach (XmlElement elImage in elImageList.SelectNodes("image"))
				{
                    string key = elImage.GetAttribute("key");
                    if (key != string.Empty)
                    {
                        string assembly = elImage.GetAttribute("assembly");
                        string resource = elImage.GetAttribute("resource");
                        Stream stream = Assembly.Load(assembly).GetManifestResourceStream(resource);

                        //Bitmap or Icon file
                        if (resource.ToLower().IndexOf(".bmp") > 0)
                        {
                            Bitmap image = new Bitmap(stream);
                            imageList.Images.Add(image);
                        }
                        else if (resource.ToLower().IndexOf(".ico") > 0)
                        {
                            System.Drawing.Icon image = new Icon(stream);
                            imageList.Images.Add(image);
                        }
                        imageMap.Add(key, imageIndex++);
                    }
				}
            }
            catch (Exception e)
            {
                _exceptionManager.Publish(e);
            }

            return new ResourceSectionHandler.MappedImageList {imageList = imageList, imageMap = imageMap};
        }

        private IDictionary<Type, UIMenu> BuildContextMenus(XmlAttribute elContextMenus)
        {
            if (elContextMenus == null)
            {
                throw new System.ArgumentNullException("Null argument passed in");
            }

            Dictionary<Type, UIMenu> conMenus = new Dictionary<Type, UIMenu>();

            string xpath = @"contextMenu";
            XmlNodeList elContextMenuses = elContextMenus.SelectNodes(xpath);

            xpath = @"menuItem";
            foreach (XmlElement elContextMenu in elContextMenuses)
            {
                UIMenu menu = new UIMenu("", null, null);

                string typeName = elContextMenu.GetAttribute("refObjectType");
                string assemblyName = elContextMenu.GetAttribute("refObjectAssembly");

                if (typeName != null && typeName != string.Empty && assemblyName != null && assemblyName != string.Empty)
                {
                    //Get the type object for the menu
                    Type menuType = Type.GetType(string.Format("{0},{1}", typeName, assemblyName));
                    if ((Type)null != menuType)
                    {
                        conMenus.Add(menuType, menu);

                        foreach (XmlElement elMenuItem in elContextMenu.SelectNodes(xpath))
                        {
                            string menuItemText = elMenuItem.GetAttribute("text");
                            string commandKey = elMenuItem.GetAttribute("commandKey");

                            try
                            {
                                //get the type object for the UIMenuItem we are going to create
                                if (commandKey != string.Empty && _commands.ContainsKey(commandKey))
                                {
                                    //Get our icommand instance
                                    ICommand command = _commands[commandKey];
                                    //Add the UIMenu Item
                                    menu.Add(new UIMenuItem(menuItemText, menu, command, "", true, true, false));
                                }
                                else
                                {
                                    Debug.WriteLine(string.Format("Can't find command for menu: command key={0} text={1}", commandKey, menuItemText));
                                }
                            }
                            catch (Exception eInner)
                            {
                                _exceptionManager.Publish(eInner);
                            }
                        }
                    }
                }
            }
            return conMenus;
        }

        /// <summary>
        /// Builds one ContextMenuStrip per contextMenu element, in document order, so the array
        /// length equals the element count. When the target type resolves, it is stored in Tag;
        /// otherwise the menu is still built, with no Tag.
        /// </summary>
        private ContextMenuStrip[] BuildContextMenusInvariantCulture(XmlElement elContextMenus)
        {
            if (elContextMenus == null)
            {
                throw new ArgumentNullException("Null argument passed in");
            }

            string xpath = @"contextMenu";
            XmlNodeList elContextMenuses = elContextMenus.SelectNodes(xpath);
            ContextMenuStrip[] contextMenus = new ContextMenuStrip[elContextMenuses.Count];

            int i = 0;
            xpath = @"menuItem";
            foreach (XmlElement elContextMenu in elContextMenuses)
            {
                ContextMenuStrip menu = new ContextMenuStrip();
                contextMenus[i] = menu;

                string typeName = elContextMenu.GetAttribute("refObjectType");
                string assemblyName = elContextMenu.GetAttribute("refObjectAssembly");

                if (typeName != null && typeName != string.Empty && assemblyName != null && assemblyName != string.Empty)
                {
                    //Get the type object for the menu
                    Type menuType = Type.GetType(string.Format("{0},{1}", typeName, assemblyName));
                    if ((Type)null != menuType)
                    {
                        contextMenus[i].Tag = menuType;         // need to make sure we don't "dispose" a tag
                    }
                }

                foreach(XmlElement elMenuItem in elContextMenu.SelectNodes(xpath))
                {
                    CmdMenuItem newMenuItem = new CmdMenuItem(elMenuItem.GetAttribute("text"));

                    // mergeOrder, enabled and eventType are parsed outside the try, so a malformed
                    // value throws out of Create; eventType is matched to ButtonEventTypes
                    // ignoring case.
                    string mergeOrder = elMenuItem.GetAttribute("mergeOrder");
                    if(mergeOrder != string.Empty)
                    {
                        newMenuItem.MergeIndex = int.Parse(mergeOrder, CultureInfo.InvariantCulture);
                    }

                    string enabled = elMenuItem.GetAttribute("enabled");
                    if(enabled != string.Empty)
                    {
                        newMenuItem.Enabled = bool.Parse(enabled);
                    }

                    string eventType = elMenuItem.GetAttribute("eventType");
                    if(eventType != string.Empty)
                    {
                        newMenuItem.EventType = (ButtonEventTypes)Enum.Parse(typeof(ButtonEventTypes), eventType, true);
                    }

                    string commandKey = elMenuItem.GetAttribute("commandKey");
                    try
                    {
                        // An item whose commandKey is missing or unknown is still added to the
                        // menu, only without a command, after a debug message.
                        if(commandKey != string.Empty && this._commands.ContainsKey(commandKey))
                        {
                            ICommandHolder cmdHolder = (ICommandHolder)newMenuItem;
                            if (cmdHolder != null)
                            {
                                cmdHolder.Command = _commands[commandKey];
                            }
                        }
                        else
                        {
                            Debug.WriteLine(string.Format("Can't find command for menu: command key={0} text={1}", commandKey, elContextMenu.OuterXml));
                        }
                        // Because Add sits inside the try, an exception while assigning the
                        // command leaves the item out of the menu.
                        contextMenus[i].Items.Add(newMenuItem);
                    }
                    catch(Exception eInner)
                    {
                        _exceptionManager.Publish(eInner);
                    }
                }
                i++;
            }
            return contextMenus;
        }

        /// <summary>
        /// Recursive: each menuItem element's own menuItem children are built first and become its
        /// sub-items, so the nesting depth of the XML sets the depth of the menu. Items are stored
        /// in document order in an array sized to the element count.
        /// </summary>
        private ToolStripMenuItem[] BuildMenu(XmlElement elMenu)
        {
            string xpath = @"menuItem";
            XmlNodeList elMenuItems = elMenu.SelectNodes(xpath);
            ToolStripMenuItem[] items = new ToolStripMenuItem[elMenuItems.Count];
            int i = 0;
            foreach(XmlElement elMenuItem in elMenuItems)
            {
                string mtext = elMenuItem.GetAttribute("text");
                // Called with the item's own element, so only its direct menuItem children are
                // collected at this level; a leaf element yields an empty array.
                ToolStripMenuItem[] subitems = BuildMenu(elMenuItem);
                CmdMenuItem newMenu = new CmdMenuItem(mtext, subitems);
                string mergeOrder = elMenuItem.GetAttribute("mergeOrder");
                if(mergeOrder != string.Empty)
                {
                    newMenu.MergeIndex = int.Parse(mergeOrder, CultureInfo.InvariantCulture);
                }

                string enabled = elMenuItem.GetAttribute("enabled");
                if(enabled != string.Empty)
                {
                    newMenu.Enabled = bool.Parse(enabled);
                }

                string eventType = elMenuItem.GetAttribute("eventType");
                if(eventType != string.Empty)
                {
                    newMenu.EventType = (ButtonEventTypes)Enum.Parse(typeof(ButtonEventTypes), eventType, true);
                }

                string commandKey = elMenuItem.GetAttribute("commandKey");
                try
                {
                    if(commandKey != string.Empty && this._commands.ContainsKey(commandKey))
                    {
                        ICommandHolder cmdHolder = (ICommandHolder)newMenu;
                        if (cmdHolder != null)
                        {
                            cmdHolder.Command = _commands[commandKey];
                        }
                    }
                    else
                    {
                        Debug.WriteLine(string.Format("Can't find command for menu: command key={0} text={1}", commandKey, elMenuItem.OuterXml));
                    }
                    items[i++] = newMenu;
                }
                catch(Exception eInner)
                {
                    _exceptionManager.Publish(eInner);
                }
            }
            return items;
        }

        /// <summary>
        /// Builds one ToolStrip from a toolBar element, taking its text, an optional image list,
        /// the dock side and the buttons; it returns null when no buttons were produced.
        /// </summary>
        private ToolStrip BuildToolBar(XmlElement elToolBar)
        {
            ToolStrip tb = new ToolStrip();
            tb.AutoSize = true;
            tb.Text = elToolBar.GetAttribute("text");
            
            XmlAttribute imageListKey = elToolBar.Attributes.GetNamedItem("imageListKey") as XmlAttribute;
            if(imageListKey != null)
            {
                string key = imageListKey.Value;
                if(_imageLists != null)
                {
                    // Also switches the shared _imageMap to this list's map, which
                    // BuildToolBarButton reads for imageKey lookups; an imageListKey absent from
                    // the resources throws here, outside the try.
                    tb.ImageList = ((ResourceSectionHandler.MappedImageList)this._imageLists[key]).imageList;
                    this._imageMap = ((ResourceSectionHandler.MappedImageList)this._imageLists[key]).imageMap;
                }
            }

            XmlAttribute dock = elToolBar.Attributes.GetNamedItem("dock") as XmlAttribute;
            // Only "left" docks the toolbar on the left; "top" and any other value dock it at the
            // top, and without a dock attribute the ToolStrip keeps its default docking.
            if(dock != null)switch(dock.Value)
                            {
                                case "top":
                                    tb.Dock = DockStyle.Top;
                                    break;
                                case "left":
                                    tb.Dock = DockStyle.Left;
                                    break;
                                default:
                                    tb.Dock = DockStyle.Top;
                                    break;
                            }
            
            try
            {
                XmlElement elToolBarButtons = (XmlElement)elToolBar.SelectSingleNode("toolBarButtons");
                if(null != elToolBarButtons)
                {
                    foreach(XmlElement elToolBarButton in elToolBarButtons.SelectNodes("toolBarButton"))
                    {
                        tb.Items.Add(this.BuildToolBarButton(elToolBarButton));
                    }
                }
            }
            catch(Exception e)
            {
                _exceptionManager.Publish(e);
            }
            // A toolbar that ended up with no items is returned as null.
            if (tb.Items.Count > 0)
                return tb;
            return null;
        }

        /// <summary>
        /// Returns a ToolStripSeparator when the element has neither an image nor text. Otherwise
        /// it returns a CmdToolBarButton showing the image, or the text when there is no image,
        /// with an optional command, tooltip and enabled state, plus a drop-down built from nested
        /// menuItem elements.
        /// </summary>
        private ToolStripItem BuildToolBarButton(XmlElement elToolBarButton)
        {
            int imageIndex = -1;

            string toolTip = elToolBarButton.GetAttribute("toolTip");
            string text = elToolBarButton.GetAttribute("text");
            string imageKey = elToolBarButton.GetAttribute("imageKey");
            string commandKey = elToolBarButton.GetAttribute("commandKey");
            string enabled = elToolBarButton.GetAttribute("enabled");
            
            CmdToolBarButton tb = new CmdToolBarButton();
            try
            {
                if(imageKey != string.Empty)
                {
                    // Uses the map set by the last BuildToolBar call. An unknown key gives null
                    // from the Hashtable, and unboxing that null to int throws; the catch
                    // publishes the error and the partly set button is still returned.
                    imageIndex = (int)_imageMap[imageKey];
                }

                // Example: with imageKey and text both empty, imageIndex stays -1 and a separator
                // is returned; text "Save" with no imageKey gives a text-only button.
                if(imageIndex < 0 && text == string.Empty)
                {
                    return new ToolStripSeparator();
                }

                if(commandKey != string.Empty && this._commands.ContainsKey(commandKey) && tb != null)
                {
                    ((ICommandHolder)tb).Command = _commands[commandKey];
                }

                tb.ToolTipText = toolTip;              
                // Text is set only when there is no image, so image buttons show just the icon and
                // rely on the tooltip.
                if (imageIndex < 0)
                    tb.Text = text;
                tb.ImageIndex = imageIndex;
                if(enabled != string.Empty)
                {
                    tb.Enabled = bool.Parse(enabled);
                }

                // Nested menuItem elements under the button become its drop-down entries, built
                // the same way as main menu items.
                ToolStripItem[] subitems = BuildMenu(elToolBarButton);
                tb.DropDownItems.AddRange(subitems);
            }
            catch(Exception e)
            {
                _exceptionManager.Publish(e);
            }
            return tb;
        }
    }
}
