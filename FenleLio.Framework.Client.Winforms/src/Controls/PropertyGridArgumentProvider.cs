/*
 * Modal dialog that lets a user fill in a command's remaining arguments through a property grid.
 * AcquireArguments builds a synthetic property bag from the arguments starting at the command's
 * current index, binds it to the grid and shows the form. Accept copies the bag values back into
 * the arguments and keeps the dialog open while any of those arguments fails validation; Cancel
 * resets them. A dictionary of helper controls, keyed by argument name, decides which control is
 * shown in the right-hand panel as grid selection changes. Command must be set before
 * AcquireArguments, and AcquireArguments must build the bag before the form becomes visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FenleLio.Framework;
using FenleLio.Framework.Client.Controls;

namespace FenleLio.Framework.Client.Winforms.Controls
{
    /// <summary>
    /// The default UI for providing command arguments while executing a command.
    /// </summary>
    public partial class PropertyGridArgumentProvider : Form, IArgumentProvider
    {
        /// <summary>
        /// Assigned through the Command property; almost every member dereferences it without a
        /// null check.
        /// </summary>
        private ICommand _command;
        /// <summary>
        /// Rebuilt on every CreateAndSelectPropertyBag call; its keys are argument names, which the
        /// grid also uses as item labels.
        /// </summary>
        private SyntheticPropertyBag _propertyBag;
        /// <summary>
        /// Maps argument name to the control shown in the right panel, or to null when the argument
        /// only needs a drop-down editor; these controls are disposed in OnClosed.
        /// </summary>
        private Dictionary<string, Control> _helperControls;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyGridArgumentProvider"/> class.
        /// </summary>
        public PropertyGridArgumentProvider()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Handles <see cref="Control.VisibleChanged" />.
        /// </summary>
        /// <param name="e">Ignored.</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Shows the helper for the first argument being acquired, since
            // SelectedGridItemChanged may not fire for it; this needs the dictionary built by
            // CreateAndSelectPropertyBag.
            this.LoadUIHandler(this._command.GetArgument(this._command.CurrentArgumentIndex).Name);
        }

        /// <summary>
        /// Gets a value indicating whether we perform the acquisition via modal message box.
        /// </summary>
        /// <value>Always <see langword="true" />.</value>
        public bool IsForm
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Properties of this instance used in acquisition.
        /// </summary>
        /// <value>The command.</value>
        public ICommand Command
        {
            get
            {
                return this._command;
            }

            set
            {
                this._command = value;
                // The title bar shows the command name, so assigning null throws here.
                this.Text = this._command.Name;
            }
        }

        /// <summary>
        /// Adds one property per argument from CurrentArgumentIndex onward and stops at the first
        /// argument that neither converts from a string nor has an editor. Example: arguments 0 to
        /// 3 with current index 1 and argument 2 unconvertible gives a bag holding only argument 1,
        /// so argument 3 is left out too.
        /// </summary>
        private void CreateAndSelectPropertyBag()
        {
            this._propertyBag = new SyntheticPropertyBag();
            this._helperControls = new Dictionary<string, Control>();

            IContext ctx = CommandMgr.Singleton.Context;
            // A single taxon tree is created per bag and shared by every Taxon argument; it starts
            // hidden and fills Panel2 when shown.
            TaxonomyTreeView treeView1 = new TaxonomyTreeView();
            treeView1.SelectionMode = Aga.Controls.Tree.TreeSelectionMode.Multi;

            ITaxonomyTreeView taxonomyTreeView = treeView1;
            TaxonomyTreePresenter presenter = new TaxonomyTreePresenter(ctx, taxonomyTreeView);
            presenter.ShouldModifySelectionSet = false;
            TaxonTreeControl taxonTreeControl1 = new TaxonTreeControl(treeView1);

            taxonTreeControl1.Parent = this._splitContainer.Panel2;
            taxonTreeControl1.Visible = false;
            taxonTreeControl1.Dock = DockStyle.Fill;
            // Selecting taxa in the tree writes them into whichever grid item is selected at that
            // moment.
            taxonTreeControl1.TreeSelectChanged += this.UpdateArgs;

            for (int i = this._command.CurrentArgumentIndex; i < this._command.ArgumentCount; i++)
            {
                ICommandArgument arg = this._command.GetArgument(i);

                // Merged attributes of the argument; the argument's own attributes override those
                // on its Value or Values property.
                IDictionary<Type, Attribute> attrs = GetAllArgumentAttributes(arg);

                if (attrs.ContainsKey(typeof(StringSemanticAttribute)))
                {
                    StringSemanticAttribute semantic = attrs[typeof(StringSemanticAttribute)] as StringSemanticAttribute;
                    EditorAttribute editor = null;
                    // FileName and DirectoryName get a drop-down UITypeEditor and a null helper,
                    // Taxon gets the shared tree, and Regex gets nothing extra. Dictionary.Add
                    // throws if two arguments share a name.
                    switch (semantic.Semantic)
                    {
                        case StringSemantic.FileName:
                            OpenFileDialog dialog = new OpenFileDialog();
                            this._helperControls.Add(arg.Name, null);
                            editor = new EditorAttribute(typeof(FileNameEditor), typeof(UITypeEditor));

                            break;
                        case StringSemantic.DirectoryName:
                            this._helperControls.Add(arg.Name, null);
                            FolderNameEditor fe = new FolderNameEditor();
                            editor = new EditorAttribute(typeof(FolderNameEditor), typeof(UITypeEditor));
                            break;

                        case StringSemantic.Regex:
                            break;

                        case StringSemantic.Taxon:
                            this._helperControls.Add(arg.Name, taxonTreeControl1);
                            break;
                    }

                    // Dictionary.Add throws if the merged attributes already hold an
                    // EditorAttribute.
                    if (editor != null)
                    {
                        attrs.Add(editor.GetType(), editor);
                    }
                }

                // This breaks out of the whole loop rather than skipping one argument, so every
                // later argument is also left out of the bag.
                if (!CanConvertArgumentFromString(arg) && !attrs.ContainsKey(typeof(EditorAttribute)))
                {
                    break;
                }

                if (!attrs.ContainsKey(typeof(CategoryAttribute)))
                {
                    // Arguments without their own category are grouped under one shared heading.
                    CategoryAttribute category = new CategoryAttribute("Command Arguments");
                    attrs.Add(category.GetType(), category);
                }

                if (!attrs.ContainsKey(typeof(TypeConverterAttribute)))
                {
                    // Doubles use UnitConverter. Collections use UnitizedCollectionConverter when
                    // their element type maps to DoubleConverter and CollectionConverter
                    // otherwise. Only the converter's type is recorded in the attribute.
                    TypeConverter tc = TypeDescriptor.GetConverter(arg.GetValueType());
                    if (tc.GetType() == typeof(DoubleConverter))
                    {
                        tc = new UnitConverter();
                    }

                    if (arg.IsCollection)
                    {
                        if (TypeDescriptor.GetConverter(arg.GetValueType()).GetType() == typeof(DoubleConverter))
                        {
                            tc = new UnitizedCollectionConverter();
                        }
                        else
                        {
                            tc = new CollectionConverter();
                        }
                    }

                    TypeConverterAttribute converter = new TypeConverterAttribute(tc.GetType());
                    attrs.Add(converter.GetType(), converter);
                }

                if (!attrs.ContainsKey(typeof(DescriptionAttribute)))
                {
                    DescriptionAttribute description = new DescriptionAttribute(arg.Prompt);
                    if (description != null)
                    {
                        attrs.Add(description.GetType(), description);
                    }
                }

                // ugly v ugly code. Because property order is part of type description it needs to be
                // added via override, and the only way to do that is to derive a new attribute with
                // properties. It should simply be in the PropertyDescriptor, which implements attributes,
                // plus there should be a de facto category display order.
                PropertyOrderAttribute propertyOrder = new PropertyOrderAttribute(i);
                // Uses the absolute argument index, so grid order follows command order even when
                // acquisition starts part way through.
                attrs.Add(propertyOrder.GetType(), propertyOrder);

                // Seed value for the grid: current value, then default, then an empty string for
                // strings.
                object v = GetValueForPropertyBag(arg);

                Attribute[] attributes = new Attribute[attrs.Count];
                int atributeCount = 0;
                foreach (Attribute a in attrs.Values)
                {
                    attributes[atributeCount++] = a;
                }

                // Each attribute type appears at most once because the array is filled from a
                // dictionary keyed by type.
                this._propertyBag.AddProperty(arg.Name, v, attributes);
            }

            this._propertyGrid.SelectedObject = this._propertyBag;
        }

        /// <summary>
        /// Copies the tree selection into the argument whose name matches the selected grid label,
        /// and does so immediately, before Accept. A collection with at least one taxon is reset
        /// and refilled; for example, three selected taxa give a reset followed by three adds. A
        /// non-collection takes a taxon only when exactly one is selected and it passes Validate.
        /// Any other selection leaves the bag unchanged.
        /// </summary>
        private void UpdateArgs(object sender, TaxonTreeControlEventArgs e)
        {
            if (e == null)
            {
                return;
            }

           ICommandArgument c = this._command.GetArgument(this._propertyGrid.SelectedGridItem.Label);
            if (c.IsCollection && e.SelectedTaxons.Count() > 0)
            {
                c.Reset();
                foreach (ITaxon t in e.SelectedTaxons)
                {
                    c.SetOrAddValue(t);
                }

                this._propertyBag[this._propertyGrid.SelectedGridItem.Label] = c.Values;
            }
            else if (e.SelectedTaxons.Count() == 1)
            {
                ITaxon t = e.SelectedTaxons.First();
                if (c.Validate(t).IsValid)
                {
                    this._propertyBag[this._propertyGrid.SelectedGridItem.Label] = t;
                }
            }

            // Update and Refresh redraw the grid so the new value appears at once.
            this._propertyGrid.Update();
            this._propertyGrid.Refresh();
        }

        /// <summary>
        /// A collection gets DefaultValues only when it has a default and no values, otherwise
        /// Values. A scalar gets Value, then a non-null Default, then an empty string for string
        /// types. Otherwise it gets null.
        /// </summary>
        private static object GetValueForPropertyBag(ICommandArgument argument)
        {
            object valueForPropertyBag = null;

            Type valueType = argument.GetValueType();

            if (argument.IsCollection)
            {
                if (argument.HasDefault && argument.Values.Count == 0)
                {
                    valueForPropertyBag = argument.DefaultValues;
                }
                else
                {
                    valueForPropertyBag = argument.Values;
                }
            }
            else
            {
                if (argument.Value == null)
                {
                    if (argument.HasDefault && argument.Default != null)
                    {
                        valueForPropertyBag = argument.Default;
                    }
                    else if (valueType == typeof(string))
                    {
                        valueForPropertyBag = string.Empty;
                    }
                }
                else
                {
                    valueForPropertyBag = argument.Value;
                }
            }

            return valueForPropertyBag;
        }

        /// <summary>
        /// Collections are written through SetCanonical and scalars through SetOrAddValue, then the
        /// whole command is validated.
        /// </summary>
        private void _acceptButton_Click(object sender, EventArgs e)
        {
            foreach (KeyValuePair<string, object> pair in this._propertyBag)
            {
                ICommandArgument ca = this._command.GetArgument(pair.Key);
                if (ca.IsCollection)
                {
                    ca.SetCanonical(pair.Value as ICollection, true);
                }
                else
                {
                    ca.SetOrAddValue(pair.Value);
                }
            }

            ArgumentValidationResultCollection validationResult = this._command.ValidateArguments();
            if (!validationResult.AreAllArgumentsValid)
            {
                foreach (ArgumentValidationResult arg in validationResult)
                {
                    // Only failures of arguments shown in this dialog block closing; the first one
                    // found is reported and the rest wait for the next Accept.
                    if (this._propertyBag.Contains(arg.ArgumentName) && !arg.IsValid)
                    {
                        string message = string.Format(
                            Globalization.CurrentCulture,
                            "Error in command argument '{0}'.\n\n{1}",
                            arg.ArgumentName,
                            arg.Message);
                        MessageBox.Show(this, message, "Command Argument Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // Overrides the button's OK result so ShowDialog does not return and the
                        // user can correct the value.
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                }
            }

            // Any validation failures in arguments outside the bag are left for AcquireArguments
            // to return after OK.
            this.Close();
        }

        private void _cancelButton_Click(object sender, System.EventArgs e)
        {
            // Only arguments shown in the bag are reset, including those UpdateArgs already
            // changed; earlier arguments keep their values.
            foreach (KeyValuePair<string, object> pair in this._propertyBag)
            {
                this._command.GetArgument(pair.Key).Reset();
            }

            this.Close();
        }

        /// <summary>
        /// Gets a value indicating whether the requested <see cref="ITaxon" /> value of the current
        /// argument can be provided by this instance.
        /// </summary>
        /// <value>
        /// 	<see langword="true" /> if <see cref="IArgumentProvider.CurrentArgument" /> provides a valid value for the requested
        ///     <see cref="ITaxon" /> value; otherwise, <see langword="false" />.
        /// </value>
        public bool CanProvideCurrentArgument
        {
            get
            {
                // With no command assigned, nothing can be provided.
                if (this._command == null)
                {
                    return false;
                }

                // Uses the same test that decides whether an argument is added to the bag.
                return CanConvertArgumentFromString(this._command.CurrentArgument);
            }
        }

        /// <summary>
        /// Collects attributes from the argument's Value and Values property descriptors, then
        /// overlays the argument's own Attributes. Keys are exact attribute types, so one instance
        /// per type survives. The same type on both Value and Values makes Add throw.
        /// </summary>
        private static IDictionary<Type, Attribute> GetAllArgumentAttributes(ICommandArgument argument)
        {
            Dictionary<Type, Attribute> taggedArgProperties = new Dictionary<Type, Attribute>();

            PropertyDescriptorCollection pdc1 = TypeDescriptor.GetProperties(argument);
            foreach (PropertyDescriptor pd in pdc1)
            {
                if (pd.Name == "Value" || pd.Name == "Values")
                {
                    foreach (Attribute a1 in pd.Attributes)
                    {
                        taggedArgProperties.Add(a1.GetType(), a1);
                    }
                }
            }

            foreach (Attribute a2 in argument.Attributes)
            {
                Type at = a2.GetType();
                if (taggedArgProperties.ContainsKey(at))
                {
                    // Removal before Add avoids a duplicate-key exception; among the argument's
                    // own attributes, the last one of a type wins.
                    taggedArgProperties.Remove(at); // the argument's own attribute takes priority
                }

                taggedArgProperties.Add(a2.GetType(), a2);
            }

            return taggedArgProperties;
        }

        private static bool CanConvertArgumentFromString(ICommandArgument argument)
        {
            // The value type's default converter, replaced below when the argument names its own
            // converter type.
            TypeConverter converter = TypeDescriptor.GetConverter(argument.GetValueType());

            bool isEditable = false;
            IDictionary<Type, Attribute> taggedArgProperties = GetAllArgumentAttributes(argument);

            if (taggedArgProperties.ContainsKey(typeof(TypeConverterAttribute)))
            {
                // The converter is created from its type name with the parameterless constructor,
                // so the name must resolve through Type.GetType.
                converter = (TypeConverter)Activator.CreateInstance(Type.GetType(((TypeConverterAttribute)taggedArgProperties[typeof(TypeConverterAttribute)]).ConverterTypeName));
            }

            if (taggedArgProperties.ContainsKey(typeof(StringSemanticAttribute)) || taggedArgProperties.ContainsKey(typeof(EditorAttribute)))
            {
                isEditable = true;
            }

            // Example: a non-string argument with an EditorAttribute but no value or default gets
            // a null seed, so it qualifies only if its converter accepts strings.
            return converter.CanConvertFrom(typeof(string))
                         || (isEditable && GetValueForPropertyBag(argument) != null);
        }

        /// <summary>
        /// Acquire values for the arguments of the current command, by prompting the user
        /// and utilizing mappings of type to the tag attribute to form dictionary.  Is also
        /// expected to validate arguments during or after acquisition, and cancel the command
        /// if validation fails after acquisition, or if it is not possible.
        /// </summary>
        /// <param name="cancelCommand">Mirrors <see cref="Command.CancelCommand" />.</param>
        /// <returns>
        /// The validation state of the command arguments after acquisition; empty if the
        /// acquisition was cancelled.
        /// </returns>
        public ArgumentValidationResultCollection AcquireArguments(out bool cancelCommand)
        {
            // Stays empty when the dialog is cancelled, which matches the documented return value.
            ArgumentValidationResultCollection arav = new ArgumentValidationResultCollection();
            cancelCommand = false;

            this.CreateAndSelectPropertyBag();
            // OK comes back only after Accept found no failing bag argument; Cancel, Escape or
            // closing the window all lead to cancelCommand.
            if (this.ShowDialog() == DialogResult.OK)
            {
                // Validated again here so that failures in arguments outside the bag also reach
                // the caller.
                arav = this._command.ValidateArguments();
            }
            else
            {
                cancelCommand = true;
            }

            return arav;
        }

        private void _propertyGrid_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
        {
            // Category rows also raise this event, and since their labels are not argument names
            // they hide every helper.
            this.LoadUIHandler(e.NewSelection.Label);
        }

        /// <summary>
        /// A label that is not a key hides all helpers. A key mapped to null returns at once and
        /// leaves current visibility as it is. A key with a control shows it, and because one tree
        /// serves every Taxon argument, moving between them keeps that tree visible.
        /// </summary>
        private void LoadUIHandler(string argumentLabel)
        {
            if (!this._helperControls.ContainsKey(argumentLabel))
            {
                foreach (Control c in this._helperControls.Values)
                {
                    if (c != null)
                    {
                        c.Visible = false;
                    }
                }

                return;
            }

            if (this._helperControls[argumentLabel] == null)
            {
                return;
            }

            Control toControl = this._helperControls[argumentLabel];

            toControl.Visible = true;
            toControl.Update();
        }

        /// <summary>
        /// Raises the <see cref="Form.Closed" /> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected override void OnClosed(EventArgs e)
        {
            // The shared tree is stored under every Taxon argument, so the same control can be
            // disposed more than once.
            foreach (KeyValuePair<string, Control> pair in this._helperControls)
            {
                if (pair.Value != null)
                {
                    pair.Value.Dispose();
                }
            }

            base.OnClosed(e);
        }
    }
}
