using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

namespace Pritatia.Forms
{
	/// <summary>
	/// Form in which we display a list of properties to select.
	/// </summary>
	public class PropertyListForm : Form
	{
		#region Fields

		private Type                            _objectType;
		private Type							_propertyType;

		private PropertyDescriptorCollection	_selectedProperties;

		private int                             _maxSelectedProperties  = 0;
		private string                          _text  = "Select properties";
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor of the Property List Form.
		/// </summary>
		/// <param name="objectType">The object type which properties will be displayed. We consider only properties that are
		/// browsable.</param>
		/// <param name="propertyType">The type of properties to display. <b>null</b> if we want to display all properties
		/// of the given object type.</param>
		/// <param name="selectedProperties">A list of properties that must be checked when the list is displayed. Use <b>null</b>
		/// if we don't want to display any property by default.</param>
		/// <param name="text">The text to be diplyed above the list.</param>
		public PropertyListForm (Type objectType, Type propertyType, PropertyDescriptorCollection selectedProperties, string text)
		{
			_objectType                       = objectType;
			_propertyType                       = propertyType;
			_selectedProperties  = selectedProperties;

			// A null text keeps the default label text.
			if(text != null)
				_text = text;

			InitializeComponent();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the maximum number of properties to select.
		/// </summary>
		public int MaxSelectedProperties
		{
			get 
            {
                return _maxSelectedProperties; 
            }
			set 
            {
                // Negative values are clamped to zero, which turns the cap off.
                _maxSelectedProperties = Math.Max(0, value); 
            }
		}
		#endregion

		#region Event management
		/// <summary>
		/// Event handler for the Load event of the form. Get the browsable properties of the object type and display them
		/// in the checklistbox.
		/// Initially, the properties in selectedProperties are chosen.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">Event data.</param>
		private void PropertyListForm_Load(object sender, EventArgs e)
		{
			// Reloading clears previous items, so showing the form again rebuilds the list from
			// the constructor arguments, not from the last ticks.
			_lblText.Text = _text;
			_listProps.Items.Clear();

			if(null != _objectType)
			{
				// Only browsable properties are listed. A null object type leaves the list empty.
				foreach (PropertyDescriptor currentProperty in TypeDescriptor.GetProperties(_objectType, new Attribute[] {new BrowsableAttribute(true)}))
				{
					// If we must display all properties, or if the type of the current property
					// is the searched one

					if(null == _propertyType || currentProperty.PropertyType == _propertyType)
					{
						bool check = false;
						if(null != _selectedProperties)
						{
							PropertyDescriptor foundProp = _selectedProperties.Find(currentProperty.Name, false);

							if(null != foundProp)
							{
								// A matching name alone is not enough. The property must be
								// declared on the same component type, so a same-named property of
								// another class stays unticked.
								if(foundProp.ComponentType.Equals(currentProperty.ComponentType))
									check = true;
							}
						}

						// Items are stored as display names only. SelectedProperties maps them
						// back to descriptors by that name.
						_listProps.Items.Add(currentProperty.DisplayName, check);
					}
				}
			}
		}

		/// <summary>
		/// Gets the array of properties that are checked in the check list box.
		/// </summary>
		public PropertyDescriptor[] SelectedProperties
		{
			get
			{
				List<PropertyDescriptor> propertyList = new List<PropertyDescriptor>();

				// With no object type the result is an empty array, not null.
				if(null != _objectType)
				{
					// First fill a dictionary with all available properties. We need this
					// since it is not possible to find a property in the collection by looking
					// for a given DisplayName.
					Dictionary<string, PropertyDescriptor> propDict = new Dictionary<string, PropertyDescriptor>();
					// This lookup uses every property, browsable or not, so a checked display name
					// always resolves. Two properties sharing a display name make Add throw an
					// ArgumentException.
					foreach (PropertyDescriptor currentProperty in TypeDescriptor.GetProperties(_objectType))
					{
						propDict.Add(currentProperty.DisplayName, currentProperty);
					}

					// The list is sorted, so the result follows display-name order, not the order
					// of the type's properties.
					foreach(string currentListPropertyName in _listProps.CheckedItems)
					{
						PropertyDescriptor foundPropertyDescriptor;

						if(propDict.TryGetValue(currentListPropertyName, out foundPropertyDescriptor))
						{
							propertyList.Add(foundPropertyDescriptor);
						}
					}
				}

				return propertyList.ToArray();
			}
		}

		/// <summary>
		/// This method checks that no more properties than the limit are checked.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event data.</param>
		private void _listProps_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Zero means no cap. Unticking is never blocked.
			if(_maxSelectedProperties > 0 && e.NewValue == CheckState.Checked)
			{
				// ItemCheck fires before the state changes, so CheckedItems does not yet include
				// this item. Reaching the cap here means this tick would exceed it. Example: with
				// a cap of 3 and 3 ticked, a fourth is rejected.
				if(_listProps.CheckedItems.Count == _maxSelectedProperties)
				{
                    MessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Only {0} values may be selected.\nUncheck another value before checking this one.", _maxSelectedProperties), "MisaDex Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					// Overriding NewValue vetoes the tick, so the item stays unchecked after the
					// message.
					e.NewValue = CheckState.Unchecked;
				}
			}
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button _btnClose;
		private System.Windows.Forms.CheckedListBox _listProps;
		private System.Windows.Forms.Label _lblText;
		/// <summary>
		/// Required method for Designer support - do not modify.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyListForm));
            this._btnClose = new System.Windows.Forms.Button();
            this._lblText = new System.Windows.Forms.Label();
            this._listProps = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // _btnClose
            // 
            resources.ApplyResources(this._btnClose, "_btnClose");
            this._btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnClose.Name = "_btnClose";
            this._btnClose.UseVisualStyleBackColor = true;
            // 
            // _lblText
            // 
            resources.ApplyResources(this._lblText, "_lblText");
            this._lblText.Name = "_lblText";
            // 
            // _listProps
            // 
            resources.ApplyResources(this._listProps, "_listProps");
            this._listProps.CheckOnClick = true;
            this._listProps.FormattingEnabled = true;
            this._listProps.Name = "_listProps";
            this._listProps.Sorted = true;
            this._listProps.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._listProps_ItemCheck);
            // 
            // PropertyListForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._lblText);
            this.Controls.Add(this._listProps);
            this.Controls.Add(this._btnClose);
            this.Name = "PropertyListForm";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.PropertyListForm_Load);
            this.ResumeLayout(false);
        }
		#endregion
		#endregion //Event management
	}
}
