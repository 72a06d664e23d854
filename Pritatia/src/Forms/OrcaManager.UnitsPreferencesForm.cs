/*
 * Lets the user pick a units system and, for the RPINet system, choose one preferred unit per
 * dimension in a multi-column tree. UnitsTreeModel turns a UnitsManager's dimensions and units
 * into UnitBaseItem nodes and serves them to the TreeViewAdv through ITreeModel. For RPINet these
 * form a two-level dimension/unit tree; for any other system they form a flat list of units that
 * are already preferred. The form's node controls bind to item properties by name. Check-box
 * changes go back through the model, which keeps one selection per dimension, and SetPreference
 * reads the checked units back as "dimension.symbol" strings for the manager. Building a model
 * also switches the manager's current system name, which the Cancel handler restores.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using FenleLio.Framework;
using System.Drawing;
using FenleLio.Framework.Business;
using System.Collections;
using Pritatia.Utilities;
using Aga.Controls2.Tree;
using Aga.Controls2.Tree.NodeControls;

namespace Pritatia.Forms
{
    /// <summary>
    /// Hosts the nested item and model types; the form works on a UnitsManager passed in by the
    /// caller and builds a new tree model whenever the system combo changes.
    /// </summary>
    public class UnitsPreferencesForm : Form
    {
        /// <summary>
        /// Common node type for the tree. ThreshHold, Format and IsChecked all read and write
        /// through the wrapped UnitBasis, and return empty text or false when there is none, as for
        /// a DimensionItem.
        /// </summary>
        public abstract class UnitBaseItem
        {
            /// <summary>
            /// Text returned by ToString; the model also uses it as the dictionary key when looking
            /// up a node's children.
            /// </summary>
            private string _itemName = "";

            /// <summary>
            /// Null for a DimensionItem; every UnitBasisItem sets it in its constructor.
            /// </summary>
            private UnitBasis _unitBasis;

            private Image _icon;

            /// <summary>
            /// The DimensionItem above a unit in the RPINet tree, or null for top-level nodes;
            /// GetPath and UnitBasisItem.Name both depend on it.
            /// </summary>
            private UnitBaseItem _parent;

            private UnitsTreeModel _owner;

            public abstract string Symbol { get; set; }

            public abstract string ToSi { get; set; }

            public abstract string Name { get; set; }

            public UnitBasis UnitBasis
            {
                get
                {
                    return _unitBasis;
                }
                set
                {
                    _unitBasis = value;
                }
            }

            public string ItemName
            {
                get
                {
                    return _itemName;
                }
                set
                {
                    _itemName = value;
                }
            }

            public Image Icon
            {
                get
                {
                    return _icon;
                }
                set
                {
                    _icon = value;
                }
            }

            /// <summary>
            /// Shows the threshold only for a preferred unit, so rows for unchecked units show
            /// blank text.
            /// </summary>
            public string ThreshHold
            {
                get
                {
                    if (_unitBasis == null)
                    {
                        return "";
                    }
                    if (_unitBasis.Preference)
                    {
                        return _unitBasis.ThreshHold.ToString(Globalization.CurrentCulture);
                    }
                    return "";
                }
                set
                {
                    // Text that does not parse as a number in the culture from
                    // Globalization.CurrentCulture, or an item with no UnitBasis, leaves the
                    // threshold unchanged; in a culture with comma groups and dot decimals,
                    // "1,000.5" sets 1000.5.
                    if (_unitBasis != null && Double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, Globalization.CurrentCulture, out double result))
                    {
                        _unitBasis.ThreshHold = result;
                    }
                }
            }

            /// <summary>
            /// Like ThreshHold, hides the format string unless the unit is preferred; writes are
            /// dropped when no UnitBasis exists.
            /// </summary>
            public string Format
            {
                get
                {
                    if (_unitBasis == null)
                    {
                        return "";
                    }
                    if (_unitBasis.Preference)
                    {
                        return _unitBasis.Format;
                    }
                    return "";
                }
                set
                {
                    if (_unitBasis != null)
                    {
                        _unitBasis.Format = value;
                    }
                }
            }

            public UnitBaseItem Parent
            {
                get
                {
                    return _parent;
                }
                set
                {
                    _parent = value;
                }
            }

            /// <summary>
            /// Bound to the tree's check box through the IsChecked data property name; a
            /// DimensionItem always reads false and ignores writes, which keeps dimension nodes out
            /// of GetCurrentPreference.
            /// </summary>
            public bool IsChecked
            {
                get
                {
                    if (_unitBasis == null)
                    {
                        return false;
                    }
                    return _unitBasis.Preference;
                }
                set
                {
                    if (_unitBasis != null)
                    {
                        _unitBasis.Preference = value;
                    }
                }
            }

            public UnitsTreeModel Owner
            {
                get
                {
                    return _owner;
                }
                set
                {
                    _owner = value;
                }
            }

            public override string ToString()
            {
                return _itemName;
            }
        }

        /// <summary>
        /// Dimension node for the RPINet tree. It has no UnitBasis of its own and mirrors the
        /// Symbol and ToSi of whichever unit is selected under it, showing blank text until one is.
        /// </summary>
        public class DimensionItem : UnitBaseItem
        {
            private UnitBasisItem _selectedUnitBasisItem;
            /// <summary>
            /// Name comes from ItemName. This setter and the Symbol and ToSi setters discard their
            /// values, so nothing written through these properties changes a dimension.
            /// </summary>
            public override string Name
            {
                get
                {
                    return base.ItemName;
                }
                set
                {

                }
            }
            public override string Symbol
            {
                get
                {
                    if (_selectedUnitBasisItem == null)
                    {
                        return "";
                    }
                    return _selectedUnitBasisItem.Symbol;
                }
                set
                {

                }
            }
            public override string ToSi
            {
                get
                {
                    if (_selectedUnitBasisItem == null)
                    {
                        return "";
                    }
                    return _selectedUnitBasisItem.ToSi;
                }
                set
                {

                }
            }
            public UnitBasisItem SelectedUnitBasisItem
            {
                get
                {
                    return _selectedUnitBasisItem;
                }
                set
                {
                    _selectedUnitBasisItem = value;
                }
            }

            /// <summary>
            /// Only name and owner are set; Parent stays null, so dimensions are the top of every
            /// GetPath chain.
            /// </summary>
            public DimensionItem(string name, UnitsTreeModel owner)
            {
                base.ItemName = name;
                base.Owner = owner;
            }
        }

        /// <summary>
        /// Unit node wrapping one UnitBasis; Symbol and ToSi read and write that object directly.
        /// </summary>
        public class UnitBasisItem : UnitBaseItem
        {
            public override string Name
            {
                get
                {
                    // Top-level units in a non-RPINet list carry their dimension in the name, so
                    // DimensionName "Length" and UnitName "m" show as "Length[m]"; under a
                    // dimension node only "m" is shown.
                    if (base.Parent == null)
                        return base.UnitBasis.DimensionName + "[" + base.UnitBasis.UnitName + "]";
                    return base.UnitBasis.UnitName;
                }
                set
                {

                }
            }
            public UnitBasisItem(UnitBasis unitBasis, UnitBaseItem parent, UnitsTreeModel owner)
            {
                ItemName = unitBasis.UnitName;
                Parent = parent;
                Owner = owner;
                UnitBasis = unitBasis;
            }

            public override string Symbol
            {
                get
                {
                    return base.UnitBasis.Symbol;
                }
                set
                {
                    base.UnitBasis.Symbol = value;
                }
            }
            public override string ToSi
            {
                get
                {
                    // The conversion factor is shown as text in the culture from
                    // Globalization.CurrentCulture; the setter accepts the same format and ignores
                    // text it cannot parse.
                    return base.UnitBasis.ToSI.ToString(Globalization.CurrentCulture);
                }
                set
                {
                    if (Double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, Globalization.CurrentCulture, out double result))
                    {
                        base.UnitBasis.ToSI = result;
                    }
                }
            }
        }

        /// <summary>
        /// Adapts a UnitsManager to ITreeModel for one units system. All nodes are built up front
        /// in _items and handed to the tree through GetChildren. The dictionary is keyed by "ROOT"
        /// for dimension nodes, by dimension name for each dimension's units, or by the system name
        /// for the flat list.
        /// </summary>
        public class UnitsTreeModel : ITreeModel
        {
            private string _unitSystem = string.Empty;

            private UnitsManager _localUnits;

            /// <summary>
            /// GetChildren returns these same list instances, and SelectUnitBasisItem and
            /// GetCurrentPreference later walk them, so check changes made through the tree are
            /// seen here.
            /// </summary>
            private Dictionary<string, List<UnitBaseItem>> _items = new Dictionary<string, List<UnitBaseItem>>();

            public UnitsTreeModel(string unitSystem, UnitsManager localUnits)
            {
                _unitSystem = unitSystem;
                _localUnits = localUnits;
                // Changes the current system name on the shared manager as a side effect; the
                // form's Cancel handler sets it back to the name seen when the form opened.
                localUnits.SetCurrentSystemName(unitSystem);
                BuildItems(_items, unitSystem);
            }

            /// <summary>
            /// Rebuilds the items from scratch. For RPINet, each dimension gets a DimensionItem
            /// under "ROOT" and a list of all its units, and the first checked unit found becomes
            /// the dimension's selection. For any other system, only units already preferred are
            /// kept, in one flat list with no parents.
            /// </summary>
            private void BuildItems(Dictionary<string, List<UnitBaseItem>> items, string unitSystem)
            {
                items.Clear();
                if (unitSystem == StandardUnitSystem.RPINetUnitSystem.ToString())
                {
                    List<UnitBaseItem> dimensionItems = new List<UnitBaseItem>();
                    items.Add("ROOT", dimensionItems);
                    foreach (string dimension in _localUnits.Dimensions())
                    {
                        DimensionItem dimensionItem = new DimensionItem(dimension, this);
                        dimensionItems.Add(dimensionItem);
                        List<UnitBaseItem> units = new List<UnitBaseItem>();
                        foreach (UnitBasis unit in _localUnits.UnitsOfDimension(dimension, unitSystem))
                        {
                            // Each node wraps a new UnitBasis built from the manager's unit, so
                            // check changes go to that new object, and they reach the manager only
                            // as the strings SetPreference sends.
                            UnitBasisItem item = new UnitBasisItem(new UnitBasis(unit), dimensionItem, this);

                            units.Add(item);
                            // If several units of a dimension are already checked, only the first
                            // becomes SelectedUnitBasisItem; the others stay checked until a
                            // selection in that dimension clears them.
                            if (item.IsChecked && dimensionItem.SelectedUnitBasisItem == null)
                            {
                                dimensionItem.SelectedUnitBasisItem = item;
                            }
                        }
                        items.Add(dimension, units);
                    }
                }
                else
                {
                    List<UnitBaseItem> units = new List<UnitBaseItem>();
                    foreach (string dimension in _localUnits.Dimensions())
                    {
                        foreach (UnitBasis unitBasisByDimension in _localUnits.UnitsOfDimension(dimension, unitSystem))
                        {
                            if (!unitBasisByDimension.Preference)
                            {
                                continue;
                            }
                            UnitBasisItem item = new UnitBasisItem(new UnitBasis(unitBasisByDimension), null, this);
                            units.Add(item);
                        }
                    }
                    // Keyed by _unitSystem, which the constructor set to the same value as
                    // unitSystem.
                    items.Add(_unitSystem, units);
                }
            }
            /// <summary>
            /// Builds a root-first path by pushing the item and then each ancestor; Stack.ToArray
            /// returns them in pop order, so pushing a unit and then its dimension D gives the path
            /// [D, unit]. A null item gives the empty path.
            /// </summary>
            private TreePath GetPath(UnitBaseItem item)
            {
                if (item == null)
                {
                    return TreePath.Empty;
                }
                Stack<object> stack = new Stack<object>();
                for (; item != null; item = item.Parent)
                {
                    stack.Push(item);
                }
                return new TreePath(stack.ToArray());
            }

            /// <summary>
            /// Returns a list from _items. For RPINet that is the "ROOT" list for the empty path,
            /// or the list keyed by the last node's ItemName below it; for other systems it is the
            /// flat list. The missing-key branches build the top level lazily, but the constructor
            /// has already filled _items. Null is returned when no list matches, as for a unit
            /// node.
            /// </summary>
            public IEnumerable GetChildren(TreePath treePath)
            {
                List<UnitBaseItem> children = null;
                if (_unitSystem == StandardUnitSystem.RPINetUnitSystem.ToString())
                {
                    if (treePath.IsEmpty())
                    {
                        if (_items.ContainsKey("ROOT"))
                        {
                            children = _items["ROOT"];
                        }
                        else
                        {
                            children = new List<UnitBaseItem>();
                            _items.Add("ROOT", children);
                            foreach (string dimension in _localUnits.Dimensions())
                            {
                                children.Add(new DimensionItem(dimension, this));
                            }
                        }
                    }
                    else
                    {
                        // A DimensionItem's ItemName is its dimension name, the key BuildItems
                        // used for its units.
                        UnitBaseItem unitBaseItem = treePath.LastNode as UnitBaseItem;
                        if (unitBaseItem != null && _items.ContainsKey(unitBaseItem.ItemName))
                        {
                            children = _items[unitBaseItem.ItemName];
                        }
                    }
                }
                else if (treePath.IsEmpty())
                {
                    if (_items.ContainsKey(_unitSystem))
                    {
                        children = _items[_unitSystem];
                    }
                    else
                    {
                        children = new List<UnitBaseItem>();
                        _items.Add(_unitSystem, children);
                        foreach (string dimension in _localUnits.Dimensions())
                        {
                            foreach (UnitBasis unitBasisByDimension in _localUnits.UnitsOfDimension(dimension, _unitSystem))
                            {
                                if (!unitBasisByDimension.Preference)
                                {
                                    continue;
                                }
                                UnitBasisItem item = new UnitBasisItem(unitBasisByDimension, null, this);
                                children.Add(item);
                            }
                        }
                    }
                }
                return children;
            }
            /// <summary>
            /// Selects every unit in the basis's dimension whose symbol and unit name both match,
            /// going through SelectUnitBasisItem so that siblings are cleared. Outside RPINet, or
            /// when the dimension has no list, nothing changes. The result is true in every case.
            /// </summary>
            public bool SelectUnitBasis(UnitBasis basis)
            {

                if (_unitSystem == StandardUnitSystem.RPINetUnitSystem.ToString() && _items.ContainsKey(basis.DimensionName))
                {
                    foreach (UnitBasisItem item in _items[basis.DimensionName])
                    {
                        if (item.UnitBasis.Symbol == basis.Symbol && item.UnitBasis.UnitName == basis.UnitName)
                        {
                            SelectUnitBasisItem(item);
                        }
                    }
                }
                return true;
            }

            /// <summary>
            /// In RPINet the check boxes act as one-of-many per dimension: every other unit in the
            /// parent's list is unchecked, this one is checked and recorded as the dimension's
            /// selection. In other systems the check state simply flips. In the RPINet case the
            /// item needs a DimensionItem parent, since its name is read without a null test.
            /// </summary>
            public bool SelectUnitBasisItem(UnitBaseItem item)
            {
                if (_unitSystem == StandardUnitSystem.RPINetUnitSystem.ToString())
                {
                    List<UnitBaseItem> siblings = null;
                    DimensionItem dimensionItem = item.Parent as DimensionItem;
                    string itemName = dimensionItem.ItemName;
                    if (_items.ContainsKey(itemName))
                    {
                        siblings = _items[itemName];
                    }
                    foreach (UnitBaseItem sibling in siblings)
                    {
                        if (sibling != item)
                        {
                            sibling.IsChecked = false;
                        }
                    }
                    item.IsChecked = true;
                    dimensionItem.SelectedUnitBasisItem = item as UnitBasisItem;
                }
                else
                {
                    item.IsChecked = !item.IsChecked;
                }
                return true;
            }

            /// <summary>
            /// Collects "key.symbol" for every checked item in every list. The "ROOT" list holds
            /// dimension nodes, which never read as checked, so for RPINet each string pairs a
            /// dimension name with a unit symbol: a checked unit with symbol "m" in the "Length"
            /// list gives "Length.m".
            /// </summary>
            public IList<string> GetCurrentPreference()
            {
                IList<string> preferences = new List<string>();
                string itemName;
                foreach (KeyValuePair<string, List<UnitBaseItem>> dimensionUnitsItems in _items)
                {
                    string key = dimensionUnitsItems.Key;
                    List<UnitBaseItem> value = dimensionUnitsItems.Value;
                    foreach (UnitBaseItem item in value)
                    {
                        if (!item.IsChecked)
                        {
                            continue;
                        }
                        itemName = key + "." + item.Symbol;
                        preferences.Add(itemName);
                    }
                }
                return preferences;
            }
            /// <summary>
            /// Only unit nodes are leaves; dimension nodes can expand.
            /// </summary>
            public bool IsLeaf(TreePath treePath)
            {
                return treePath.LastNode is UnitBasisItem;
            }
            public bool OnDemandShowAsExpandable(TreePath treePath) => true;
            private EventHandler<TreeModelEventArgs> _nodesChanged;

            /// <summary>
            /// Add and remove use a compare-exchange loop: they combine or remove the handler on a
            /// snapshot of the field, and retry if another thread changed the field in between, so
            /// concurrent subscriptions are not lost. The other three events follow the same
            /// pattern.
            /// </summary>
            public event EventHandler<TreeModelEventArgs> NodesChanged
            {
                add
                {
                    EventHandler<TreeModelEventArgs> nodesChanged = _nodesChanged;
                    EventHandler<TreeModelEventArgs> h;
                    do
                    {
                        h = nodesChanged;
                        EventHandler<TreeModelEventArgs> newHandlers = (EventHandler<TreeModelEventArgs>)Delegate.Combine(h, value);
                        nodesChanged = System.Threading.Interlocked.CompareExchange(ref _nodesChanged, newHandlers, h);
                    }
                    while (nodesChanged != h);
                }
                remove
                {
                    EventHandler<TreeModelEventArgs> nodesChanged = _nodesChanged;
                    EventHandler<TreeModelEventArgs> h;
                    do
                    {
                        h = nodesChanged;
                        EventHandler<TreeModelEventArgs> newHandlers = (EventHandler<TreeModelEventArgs>)Delegate.Remove(h, value);
                        nodesChanged = System.Threading.Interlocked.CompareExchange(ref _nodesChanged, newHandlers, h);
                    }
                    while (nodesChanged != h);
                }
            }
            /// <summary>
            /// Raises NodesChanged with the path of the item's parent, which is empty for a
            /// top-level node, and with the item as the only changed node.
            /// </summary>
            internal void OnNodeChanged(UnitBaseItem item)
            {
                if (_nodesChanged != null)
                {
                    TreePath tp = GetPath(item.Parent);
                    _nodesChanged(this, new TreeModelEventArgs(tp, new object[1]
                    {
                        item
                    }));
                }
            }
            private EventHandler<TreeModelEventArgs> _nodesInserted;

            public event EventHandler<TreeModelEventArgs> NodesInserted
            {
                add
                {
                    EventHandler<TreeModelEventArgs> nodesInserted = _nodesInserted;
                    EventHandler<TreeModelEventArgs> h;
                    do
                    {
                        h = nodesInserted;
                        EventHandler<TreeModelEventArgs> newHandlers = (EventHandler<TreeModelEventArgs>)Delegate.Combine(h, value);
                        nodesInserted = System.Threading.Interlocked.CompareExchange(ref _nodesInserted, newHandlers, h);
                    }
                    while (nodesInserted != h);
                }
                remove
                {
                    EventHandler<TreeModelEventArgs> nodesInserted = _nodesInserted;
                    EventHandler<TreeModelEventArgs> h;
                    do
                    {
                        h = nodesInserted;
                        EventHandler<TreeModelEventArgs> newHandlers = (EventHandler<TreeModelEventArgs>)Delegate.Remove(h, value);
                        nodesInserted = System.Threading.Interlocked.CompareExchange(ref _nodesInserted, newHandlers, h);
                    }
                    while (nodesInserted != h);
                }
            }
            /// <summary>
            /// Forwards the given parent path and nodes to any NodesInserted subscribers.
            /// </summary>
            public void OnNodesInserted(TreePath parent, object[] nodesInserted)
            {
                _nodesInserted?.Invoke(this, new TreeModelEventArgs(parent, nodesInserted));
            }
            private EventHandler<TreeModelEventArgs> _nodesRemoved;

            public event EventHandler<TreeModelEventArgs> NodesRemoved
            {
                add
                {
                    EventHandler<TreeModelEventArgs> nodesRemoved = _nodesRemoved;
                    EventHandler<TreeModelEventArgs> h;
                    do
                    {
                        h = nodesRemoved;
                        EventHandler<TreeModelEventArgs> newHandlers = (EventHandler<TreeModelEventArgs>)Delegate.Combine(h, value);
                        nodesRemoved = System.Threading.Interlocked.CompareExchange(ref _nodesRemoved, newHandlers, h);
                    }
                    while (nodesRemoved != h);
                }
                remove
                {
                    EventHandler<TreeModelEventArgs> nodesRemoved = _nodesRemoved;
                    EventHandler<TreeModelEventArgs> h;
                    do
                    {
                        h = nodesRemoved;
                        EventHandler<TreeModelEventArgs> newHandlers = (EventHandler<TreeModelEventArgs>)Delegate.Remove(h, value);
                        nodesRemoved = System.Threading.Interlocked.CompareExchange(ref _nodesRemoved, newHandlers, h);
                    }
                    while (nodesRemoved != h);
                }
            }
            public void OnNodesRemoved(TreePath parent, object[] nodesRemoved)
            {
                _nodesRemoved?.Invoke(this, new TreeModelEventArgs(parent, nodesRemoved));
            }
            private EventHandler<TreePathEventArgs> _structureChanged;

            public event EventHandler<TreePathEventArgs> StructureChanged
            {
                add
                {
                    EventHandler<TreePathEventArgs> structureChanged = _structureChanged;
                    EventHandler<TreePathEventArgs> h;
                    do
                    {
                        h = structureChanged;
                        EventHandler<TreePathEventArgs> newHandlers = (EventHandler<TreePathEventArgs>)Delegate.Combine(h, value);
                        structureChanged = System.Threading.Interlocked.CompareExchange(ref _structureChanged, newHandlers, h);
                    }
                    while (structureChanged != h);
                }
                remove
                {
                    EventHandler<TreePathEventArgs> structureChanged = _structureChanged;
                    EventHandler<TreePathEventArgs> h;
                    do
                    {
                        h = structureChanged;
                        EventHandler<TreePathEventArgs> newHandlers = (EventHandler<TreePathEventArgs>)Delegate.Remove(h, value);
                        structureChanged = System.Threading.Interlocked.CompareExchange(ref _structureChanged, newHandlers, h);
                    }
                    while (structureChanged != h);
                }
            }
            /// <summary>
            /// Signals a structure change with default TreePathEventArgs, which makes the tree
            /// reread its nodes, such as after Copy From changes check states.
            /// </summary>
            public void OnStructureChanged()
            {
                if (_structureChanged != null)
                {
                    _structureChanged(this, new TreePathEventArgs());
                }
            }
        }

        /// <summary>
        /// Bold 8-point font in the tree's font family, used to draw the Symbol and To SI cells of
        /// dimension rows.
        /// </summary>
        private Font _dimensionFont;

        /// <summary>
        /// The manager passed in by the caller; each model built by this form changes its current
        /// system name.
        /// </summary>
        private UnitsManager _localUnits;

        /// <summary>
        /// The system name current when the form opened, which Cancel restores.
        /// </summary>
        private string _originalUnitSystem = string.Empty;

        private IContainer components;

        private NodeCheckBox _nodeCheckBox;

        private NodeStateIcon _nodeStateIcon;

        private NodeTextBox _nodeName;

        private TreeColumn _columnName;

        private TreeColumn _columnSymbol;

        private TreeColumn _columnToSi;

        private NodeTextBox _nodeSymbol;

        private NodeTextBox _nodeToSi;

        private GroupBox groupBox1;

        private ComboBox _cmbCopyFrom;

        private Button _btnCopyFrom;

        private Button button2;

        private ComboBox _cmbUnits;

        private Button button3;

        private Label label2;

        private Button button4;

        private TreeViewAdv _tree;

        /// <summary>
        /// The system list comes from the global OrcaManager units manager, not from source. Every
        /// name goes into the main combo, and every name except RPINet goes into Copy From, since
        /// RPINet is the copy target. The combo text must be set before InitializeTreeModel, which
        /// builds the model from it.
        /// </summary>
        public UnitsPreferencesForm(UnitsManager source)
        {
            InitializeComponent();

            _originalUnitSystem = source.GetCurrentSystemName();
            _localUnits = source;
            foreach (string unitSystem in OrcaManager.Instance.GetUnitsManager().SystemNames())
            {
                _cmbUnits.Items.Add(unitSystem);
                if (unitSystem != StandardUnitSystem.RPINetUnitSystem.ToString())
                {
                    _cmbCopyFrom.Items.Add(unitSystem);
                }
            }
            _cmbUnits.Text = _localUnits.GetCurrentSystemName();
            _cmbCopyFrom.SelectedIndex = 0;
            InitializeTreeModel();
            _dimensionFont = new System.Drawing.Font(_tree.Font.FontFamily, 8f, FontStyle.Bold);
            // Copy From is enabled only while RPINet is the chosen system.
            UpdateCopyFromControls();
        }

        /// <summary>
        /// Returns the same text as GetUnitSystem.
        /// </summary>
        public string GetUnitsPreference() => _cmbUnits.Text;

        /// <summary>
        /// Called once, from the constructor. The handlers are attached here and not again when the
        /// combo later replaces the model; attaching them a second time would run each handler
        /// twice.
        /// </summary>
        private void InitializeTreeModel()
        {
            _tree.Model = new UnitsTreeModel(_cmbUnits.Text, _localUnits);
            _nodeCheckBox.CheckStateChanged += CheckBox_CheckStateChanged;
            _nodeCheckBox.IsVisibleValueNeeded += CheckBox_IsVisibleValueNeeded;
            _nodeSymbol.DrawText += SymbolText_DrawText;
            _nodeToSi.DrawText += ToSiText_DrawText;
        }

        /// <summary>
        /// Hides check boxes on dimension rows, and on leaf rows directly under the tree's root,
        /// which are the flat non-RPINet units. As a result, check boxes appear only for units
        /// inside a dimension.
        /// </summary>
        private void CheckBox_IsVisibleValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            if (!e.Node.IsLeaf)
            {
                e.Value = false;
                return;
            }
            if (e.Node.Parent != null && e.Node.Parent.Parent == null)
            {
                e.Value = false;
            }
        }

        /// <summary>
        /// Forwards a toggled unit row to the model, so in RPINet checking one unit unchecks the
        /// others in its dimension; dimension rows are ignored because the cast to UnitBasisItem
        /// fails for them.
        /// </summary>
        private void CheckBox_CheckStateChanged(object sender, TreePathEventArgs e)
        {
            if (e.Path.LastNode != null)
            {
                UnitBaseItem unitBaseItem = e.Path.LastNode as UnitBasisItem;
                if (unitBaseItem != null)
                {
                    (_tree.Model as UnitsTreeModel).SelectUnitBasisItem(unitBaseItem);
                }
            }
        }

        /// <summary>
        /// Dimension rows show the selected unit's symbol in red bold, so they stand apart from
        /// unit rows.
        /// </summary>
        private void SymbolText_DrawText(object sender, DrawEventArgs e)
        {
            if (e.Node.Tag is DimensionItem)
            {
                e.TextColor = Color.Red;
                e.Font = _dimensionFont;
            }
        }

        /// <summary>
        /// Same styling as the Symbol column, applied to the To SI value of dimension rows.
        /// </summary>
        private void ToSiText_DrawText(object sender, DrawEventArgs e)
        {
            if (e.Node.Tag is DimensionItem)
            {
                e.TextColor = Color.Red;
                e.Font = _dimensionFont;
            }
        }

        private void UpdateCopyFromControls()
        {
            if (_cmbUnits.Text == StandardUnitSystem.RPINetUnitSystem.ToString())
            {
                _cmbCopyFrom.Enabled = true;
                _btnCopyFrom.Enabled = true;
            }
            else
            {
                _cmbCopyFrom.Enabled = false;
                _btnCopyFrom.Enabled = false;
            }
        }

        /// <summary>
        /// Replacing the model collapses the tree, so the names of expanded non-leaf nodes are
        /// recorded first, and nodes with the same ToString text are expanded again in the new
        /// model. Matching is by text only, so expansion carries over only when the old and new
        /// models share node names.
        /// </summary>
        private void _cmbUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<string> expandedNames = new List<string>();
            foreach (TreeNodeAdv allNode in _tree.AllNodes)
            {
                if (!allNode.IsLeaf && allNode.IsExpanded)
                {
                    expandedNames.Add(allNode.ToString());
                }
            }
            // The new model also switches _localUnits to the chosen system name.
            _tree.Model = new UnitsTreeModel(_cmbUnits.Text, _localUnits);
            foreach (TreeNodeAdv current in _tree.AllNodes)
            {
                if (current.IsLeaf)
                {
                    continue;
                }
                bool wasExpanded = false;
                foreach (string expandedName in expandedNames)
                {
                    if (expandedName == current.ToString())
                    {
                        wasExpanded = true;
                        break;
                    }
                }
                if (wasExpanded)
                {
                    current.Expand();
                }
            }
            UpdateCopyFromControls();
        }

        /// <summary>
        /// Only RPINet preferences are saved: the checked units are sent as "dimension.symbol"
        /// strings to SetCustomSystemUnits, and for any other system the call does nothing.
        /// </summary>
        public void SetPreference()
        {
            IList<string> preferences = new List<string>();
            if (_cmbUnits.Text == StandardUnitSystem.RPINetUnitSystem.ToString())
            {
                preferences = (_tree.Model as UnitsTreeModel).GetCurrentPreference();
                _localUnits.SetCustomSystemUnits(_cmbUnits.Text, preferences);
            }
        }

        public string GetUnitSystem()
        {
            return _cmbUnits.Text;
        }

        /// <summary>
        /// Undoes the system switches made while models were built during the form's life; the
        /// button's DialogResult.Cancel closes the form.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            _localUnits.SetCurrentSystemName(_originalUnitSystem);
        }

        /// <summary>
        /// Opens the help file in the Help folder next to the plug-in assembly at a fixed topic,
        /// then cancels the event so the form does not enter its own help mode.
        /// </summary>
        private void UnitsPreferencesForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            string helpFile =
string.Format(CultureInfo.InvariantCulture,
                "{0}/Help/Misadex.chm",
                       Path.GetDirectoryName(PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location)
);

            Help.ShowHelp(this, helpFile, HelpNavigator.TopicId, "1669");

            e.Cancel = true;
        }

        /// <summary>
        /// F1 opens the same help file and topic as the title-bar help button.
        /// </summary>
        private void UnitsPreferencesForm_HelpRequested(object sender, HelpEventArgs e)
        {
            string helpFile =
string.Format(CultureInfo.InvariantCulture,
                "{0}/Help/Misadex.chm",
                       Path.GetDirectoryName(PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location)
);

            Help.ShowHelp(this, helpFile, HelpNavigator.TopicId, "1669");
        }

        /// <summary>
        /// Calls SetCurrentSystemName on _localUnits with the source system before reading its units. Each preferred
        /// unit in the source is then matched by symbol and name and selected in the custom tree. A
        /// structure refresh follows so the tree redraws the new selections.
        /// </summary>
        private void _btnCopyFrom_Click(object sender, EventArgs e)
        {
            if (_tree.Model != null && _tree.Model is UnitsTreeModel)
            {
                UnitsTreeModel unitsTreeModel = _tree.Model as UnitsTreeModel;
                _localUnits.SetCurrentSystemName(_cmbCopyFrom.Text);
                foreach (string dimension in _localUnits.Dimensions())
                {
                    // Units that are not preferred in the source are skipped, so a dimension with
                    // no preferred source unit keeps its current selection.
                    foreach (UnitBasis unitBasisByDimension in _localUnits.UnitsOfDimension(dimension, _cmbCopyFrom.Text))
                    {
                        if (unitBasisByDimension.Preference)
                        {
                            unitsTreeModel.SelectUnitBasis(unitBasisByDimension);
                        }
                    }
                }
                unitsTreeModel.OnStructureChanged();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a Units System group holds the system combo, the OK and Cancel buttons,
        /// a hidden New button and the Copy From pair, above a three-column TreeViewAdv. Node
        /// controls bind by DataPropertyName to each item's IsChecked, Icon, Name, Symbol and ToSi
        /// properties, with text editing turned off. The OK and Cancel buttons close the form
        /// through their DialogResult values.
        /// </summary>
        private void InitializeComponent()
        {
            this._columnName = new TreeColumn();
            this._columnSymbol = new TreeColumn();
            this._columnToSi = new TreeColumn();
            this._nodeCheckBox = new NodeCheckBox();
            this._nodeStateIcon = new NodeStateIcon();
            this._nodeName = new NodeTextBox();
            this._nodeSymbol = new NodeTextBox();
            this._nodeToSi = new NodeTextBox();
            this.groupBox1 = new GroupBox();
            this._cmbCopyFrom = new ComboBox();
            this._btnCopyFrom = new Button();
            this.button2 = new Button();
            this._cmbUnits = new ComboBox();
            this.button3 = new Button();
            this.label2 = new Label();
            this.button4 = new Button();
            this._tree = new TreeViewAdv();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _columnName
            // 
            this._columnName.Header = "Name";
            this._columnName.SortOrder = SortOrder.None;
            this._columnName.TooltipText = null;
            this._columnName.Width = 200;
            // 
            // _columnSymbol
            // 
            this._columnSymbol.Header = "Symbol";
            this._columnSymbol.SortOrder = SortOrder.None;
            this._columnSymbol.TooltipText = null;
            this._columnSymbol.Width = 60;
            // 
            // _columnToSi
            // 
            this._columnToSi.Header = "To SI";
            this._columnToSi.SortOrder = SortOrder.None;
            this._columnToSi.TooltipText = null;
            this._columnToSi.Width = 100;
            // 
            // _nodeCheckBox
            // 
            this._nodeCheckBox.DataPropertyName = "IsChecked";
            this._nodeCheckBox.LeftMargin = 0;
            this._nodeCheckBox.ParentColumn = this._columnName;
            // 
            // _nodeStateIcon
            // 
            this._nodeStateIcon.DataPropertyName = "Icon";
            this._nodeStateIcon.LeftMargin = 1;
            this._nodeStateIcon.ParentColumn = this._columnName;
            // 
            // _nodeName
            // 
            this._nodeName.DataPropertyName = "Name";
            this._nodeName.EditEnabled = false;
            this._nodeName.IncrementalSearchEnabled = true;
            this._nodeName.LeftMargin = 3;
            this._nodeName.ParentColumn = this._columnName;
            this._nodeName.Trimming = StringTrimming.EllipsisCharacter;
            // 
            // _nodeSymbol
            // 
            this._nodeSymbol.DataPropertyName = "Symbol";
            this._nodeSymbol.EditEnabled = false;
            this._nodeSymbol.IncrementalSearchEnabled = true;
            this._nodeSymbol.LeftMargin = 3;
            this._nodeSymbol.ParentColumn = this._columnSymbol;
            this._nodeSymbol.Trimming = StringTrimming.EllipsisCharacter;
            // 
            // _nodeToSi
            // 
            this._nodeToSi.DataPropertyName = "ToSi";
            this._nodeToSi.EditEnabled = false;
            this._nodeToSi.IncrementalSearchEnabled = true;
            this._nodeToSi.LeftMargin = 3;
            this._nodeToSi.ParentColumn = this._columnToSi;
            this._nodeToSi.Trimming = StringTrimming.EllipsisCharacter;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._cmbCopyFrom);
            this.groupBox1.Controls.Add(this._btnCopyFrom);
            this.groupBox1.Controls.Add(this.button2);
            this.groupBox1.Controls.Add(this._cmbUnits);
            this.groupBox1.Controls.Add(this.button3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.button4);
            this.groupBox1.Location = new System.Drawing.Point(9, 9);
            this.groupBox1.Margin = new Padding(2);
            this.groupBox1.MinimumSize = new System.Drawing.Size(372, 68);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(387, 74);
            this.groupBox1.TabIndex = 15;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Units System";
            // 
            // _cmbCopyFrom
            // 
            this._cmbCopyFrom.Anchor = AnchorStyles.Right;
            this._cmbCopyFrom.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbCopyFrom.FormattingEnabled = true;
            this._cmbCopyFrom.Location = new System.Drawing.Point(280, 46);
            this._cmbCopyFrom.Name = "_cmbCopyFrom";
            this._cmbCopyFrom.Size = new System.Drawing.Size(101, 21);
            this._cmbCopyFrom.TabIndex = 7;
            // 
            // _btnCopyFrom
            // 
            this._btnCopyFrom.Anchor = AnchorStyles.None;
            this._btnCopyFrom.Location = new System.Drawing.Point(191, 44);
            this._btnCopyFrom.Name = "_btnCopyFrom";
            this._btnCopyFrom.Size = new System.Drawing.Size(75, 23);
            this._btnCopyFrom.TabIndex = 6;
            this._btnCopyFrom.Text = "Copy From";
            this._btnCopyFrom.UseVisualStyleBackColor = true;
            this._btnCopyFrom.Click += new EventHandler(this._btnCopyFrom_Click);
            // 
            // button2
            // 
            this.button2.Anchor = AnchorStyles.Left;
            this.button2.Location = new System.Drawing.Point(43, 43);
            this.button2.Margin = new Padding(2);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(56, 19);
            this.button2.TabIndex = 5;
            this.button2.Text = "New";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Visible = false;
            // 
            // _cmbUnits
            // 
            this._cmbUnits.Anchor = AnchorStyles.Left;
            this._cmbUnits.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbUnits.FormattingEnabled = true;
            this._cmbUnits.Location = new System.Drawing.Point(43, 19);
            this._cmbUnits.Margin = new Padding(2);
            this._cmbUnits.Name = "_cmbUnits";
            this._cmbUnits.Size = new System.Drawing.Size(101, 21);
            this._cmbUnits.TabIndex = 1;
            this._cmbUnits.SelectedIndexChanged += new EventHandler(this._cmbUnits_SelectedIndexChanged);
            // 
            // button3
            // 
            this.button3.Anchor = AnchorStyles.Right;
            this.button3.DialogResult = DialogResult.Cancel;
            this.button3.Location = new System.Drawing.Point(280, 17);
            this.button3.Margin = new Padding(2);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 4;
            this.button3.Text = "Cancel";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 21);
            this.label2.Margin = new Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Name";
            // 
            // button4
            // 
            this.button4.Anchor = AnchorStyles.None;
            this.button4.DialogResult = DialogResult.OK;
            this.button4.Location = new System.Drawing.Point(191, 17);
            this.button4.Margin = new Padding(2);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(75, 23);
            this.button4.TabIndex = 3;
            this.button4.Text = "OK";
            this.button4.UseVisualStyleBackColor = true;
            // 
            // _tree
            // 
            this._tree.AccessibleName = "";
            this._tree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._tree.AutoRowHeight = true;
            this._tree.BackColor = SystemColors.Window;
            this._tree.Columns.Add(this._columnName);
            this._tree.Columns.Add(this._columnSymbol);
            this._tree.Columns.Add(this._columnToSi);
            this._tree.DefaultToolTipProvider = null;
            this._tree.DragDropMarkColor = Color.Black;
            this._tree.FullRowSelect = true;
            this._tree.GridLineStyle = GridLineStyle.HorizontalAndVertical;
            this._tree.LineColor = SystemColors.ControlDark;
            this._tree.Location = new System.Drawing.Point(8, 88);
            this._tree.Model = null;
            this._tree.Name = "_tree";
            this._tree.NodeControls.Add(this._nodeCheckBox);
            this._tree.NodeControls.Add(this._nodeStateIcon);
            this._tree.NodeControls.Add(this._nodeName);
            this._tree.NodeControls.Add(this._nodeSymbol);
            this._tree.NodeControls.Add(this._nodeToSi);
            this._tree.SelectedNode = null;
            this._tree.Size = new System.Drawing.Size(391, 398);
            this._tree.TabIndex = 39;
            this._tree.UseColumns = true;
            // 
            // UnitsPreferencesForm
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(405, 496);
            this.Controls.Add(this._tree);
            this.Controls.Add(this.groupBox1);
            this.HelpButton = true;
            this.Margin = new Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(413, 186);
            this.Name = "UnitsPreferencesForm";
            this.ShowIcon = false;
            this.Text = "MisaDex Units Preferences";
            this.HelpButtonClicked += new CancelEventHandler(this.UnitsPreferencesForm_HelpButtonClicked);
            this.HelpRequested += new HelpEventHandler(this.UnitsPreferencesForm_HelpRequested);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
