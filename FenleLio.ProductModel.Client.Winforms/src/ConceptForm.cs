/*
 * Provides a modal dialog that lets the user edit a concept's name, title, author, description,
 * mass, center of mass and six inertia terms for a command. AcquireArguments copies each
 * argument's default into the form's fields, then calls ShowDialog, which raises Load. Load binds
 * the text boxes to those fields and fills them. The OK click writes the text boxes back into the
 * fields. After OK, AcquireArguments stores each field as the matching argument value. Command
 * must be set first, because every argument lookup goes through it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FenleLio.Geometry;
using FenleLio.Framework;
using FenleLio.Framework.Client.Winforms;
using FenleLio.ProductModel;
using Binding = FenleLio.Framework.Client.Winforms.Binding;

namespace FenleLio.ProductModel.Client.Winforms
{
    /// <summary>
    /// Form for inputting attributes of a taxon.
    /// </summary>
    public class ConceptForm : Form
        , IArgumentProvider
    {
        /// <summary>
        /// The command whose named arguments are read and written. It stays null until Command is
        /// set, so AcquireArguments and CanProvideCurrentArgument fail on a null reference before
        /// that.
        /// </summary>
        ICommand _command;

        /// <summary>
        /// Backing field for name.
        /// </summary>
        private string _name;

        /// <summary>
        /// Backing field for title.
        /// </summary>
        private string _title;

        /// <summary>
        /// Backing field for author.
        /// </summary>
        private string _author;

        /// <summary>
        /// Backing field for description.
        /// </summary>
        private string _description;

        /// <summary>
        /// Backing field for mass matrix.
        /// </summary>
        private MassMatrix _massMatrix;


        /// <summary>
        /// Backing field for location of center of mass.
        /// </summary>
        private Point3d _centerOfMass;

        /// <summary>
        /// Gives every field a non-null value so the bindings created in Load have sources even if
        /// the form is shown without AcquireArguments.
        /// </summary>
        public ConceptForm()
        {
            InitializeComponent();
            // InitializeComponent assigns Name = "TaxonInfoForm", and inside this class that
            // resolves to the Name property below, which hides the one inherited from Control.
            // Resetting _name after the call clears that value.
            _name = string.Empty;
            _title = string.Empty;
            _author = string.Empty;
            _description = string.Empty;
            _massMatrix = new MassMatrix();
            _centerOfMass = new Point3d();
        }

        #region Properties
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }
        public string Author
        {
            get
            {
                return _author;
            }
            set
            {
                _author = value;
            }
        }
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }
        /// <summary>
        /// Load binds to whichever MassMatrix instance this returns at that moment. Replacing it
        /// after Load leaves the text boxes tied to the old instance.
        /// </summary>
        public MassMatrix Mass
        {
            get
            {
                return _massMatrix;
            }
            set
            {
                _massMatrix = value;
            }
        }
        #endregion

        /// <summary>
        /// Runs through the Load event wired in InitializeComponent. It fires during ShowDialog in
        /// AcquireArguments, so the argument defaults copied in beforehand are what the bindings
        /// pick up. Every binding is attached before any value is read.
        /// </summary>
        private void TaxonInfoForm_Load(object sender, EventArgs e)
        {
            // Each binding pairs a text box's Text with a member of a data source: this form's
            // string properties, the MassMatrix from Mass (Mass, Ixx through Iyz), or the point
            // held in _centerOfMass (X, Y, Z).
            _txtNameBinding = new Binding("Text", this, "Name", true, DataSourceUpdateMode.OnPropertyChanged);
            _txtTitleBinding = new Binding("Text", this, "Title", true, DataSourceUpdateMode.OnPropertyChanged);
            _txtAuthorBinding = new Binding("Text", this, "Author", true, DataSourceUpdateMode.OnPropertyChanged);
            _txtDescriptionBinding = new Binding("Text", this, "Description", true, DataSourceUpdateMode.OnPropertyChanged);
            _txtMassBinding = new Binding("Text", Mass, "Mass", true, DataSourceUpdateMode.OnPropertyChanged);
            _txtCGxBinding = new Binding("Text", _centerOfMass, "X", true, DataSourceUpdateMode.OnPropertyChanged);
            _txtCGyBinding = new Binding("Text", _centerOfMass, "Y", true, DataSourceUpdateMode.OnPropertyChanged);
            _txtCGzBinding = new Binding("Text", _centerOfMass, "Z", true, DataSourceUpdateMode.OnPropertyChanged);
            _txtIxxBinding = new Binding("Text", Mass, "Ixx", true, DataSourceUpdateMode.OnPropertyChanged);
            _txtIyyBinding = new Binding("Text", Mass, "Iyy", true, DataSourceUpdateMode.OnPropertyChanged);
            _txtIzzBinding = new Binding("Text", Mass, "Izz", true, DataSourceUpdateMode.OnPropertyChanged);
            _txtIxyBinding = new Binding("Text", Mass, "Ixy", true, DataSourceUpdateMode.OnPropertyChanged);
            _txtIxzBinding = new Binding("Text", Mass, "Ixz", true, DataSourceUpdateMode.OnPropertyChanged);
            _txtIyzBinding = new Binding("Text", Mass, "Iyz", true, DataSourceUpdateMode.OnPropertyChanged);
            _txtName.DataBindings.Add(_txtNameBinding);
            _txtTitle.DataBindings.Add(_txtTitleBinding);
            _txtAuthor.DataBindings.Add(_txtAuthorBinding);
            _txtDescription.DataBindings.Add(_txtDescriptionBinding);
            _txtMass.DataBindings.Add(_txtMassBinding);
            _txtCGx.DataBindings.Add(_txtCGxBinding);
            _txtCGy.DataBindings.Add(_txtCGyBinding);
            _txtCGz.DataBindings.Add(_txtCGzBinding);
            _txtIxx.DataBindings.Add(_txtIxxBinding);
            _txtIyy.DataBindings.Add(_txtIyyBinding);
            _txtIzz.DataBindings.Add(_txtIzzBinding);
            _txtIxy.DataBindings.Add(_txtIxyBinding);
            _txtIxz.DataBindings.Add(_txtIxzBinding);
            _txtIyz.DataBindings.Add(_txtIyzBinding);

            // Each binding is read only after all are attached, so each text box shows its
            // source's current value.
            _txtNameBinding.ReadValue();
            _txtTitleBinding.ReadValue();
            _txtAuthorBinding.ReadValue();
            _txtDescriptionBinding.ReadValue();
            _txtMassBinding.ReadValue();
            _txtCGxBinding.ReadValue();
            _txtCGyBinding.ReadValue();
            _txtCGzBinding.ReadValue();
            _txtIxxBinding.ReadValue();
            _txtIyyBinding.ReadValue();
            _txtIzzBinding.ReadValue();
            _txtIxyBinding.ReadValue();
            _txtIxzBinding.ReadValue();
            _txtIyzBinding.ReadValue();
        }
        /// <summary>
        /// Kept as fields so the OK handler can call WriteValue on the same bindings that Load
        /// created.
        /// </summary>
        Binding _txtNameBinding;
        Binding _txtTitleBinding;
        Binding _txtAuthorBinding;
        Binding _txtDescriptionBinding;
        Binding _txtMassBinding;
        Binding _txtCGxBinding;
        Binding _txtCGyBinding;
        Binding _txtCGzBinding;
        Binding _txtIxxBinding;
        Binding _txtIyyBinding;
        Binding _txtIzzBinding;
        Binding _txtIxyBinding;
        Binding _txtIxzBinding;
        Binding _txtIyzBinding;

        /// <summary>
        /// Writes every binding back in the same order Load read them, so the fields hold the
        /// edited text before the dialog closes. Setting DialogResult to OK makes the ShowDialog
        /// call in AcquireArguments return OK.
        /// </summary>
        private void _btnOK_Click(object sender, EventArgs e)
        {
            _txtNameBinding.WriteValue();
            _txtTitleBinding.WriteValue();
            _txtAuthorBinding.WriteValue();
            _txtDescriptionBinding.WriteValue();
            _txtMassBinding.WriteValue();
            _txtCGxBinding.WriteValue();
            _txtCGyBinding.WriteValue();
            _txtCGzBinding.WriteValue();
            _txtIxxBinding.WriteValue();
            _txtIyyBinding.WriteValue();
            _txtIzzBinding.WriteValue();
            _txtIxyBinding.WriteValue();
            _txtIxzBinding.WriteValue();
            _txtIyzBinding.WriteValue();
            DialogResult = DialogResult.OK;
            Close();
        }
        #region IArgumentProvider Members

        /// <summary>
        /// Fills the form from argument defaults, shows it modally, and on OK copies the fields
        /// into the arguments through SetOrAddValue. Example: if the "Mass" default is a boxed 2.5,
        /// Mass.Mass becomes 2.5 and the text box shows it, and after OK whatever value the binding
        /// wrote back is stored. A boxed int default makes the (double) unboxing cast throw
        /// InvalidCastException.
        /// </summary>
        public ArgumentValidationResultCollection AcquireArguments(out bool cancelCommand)
        {
            cancelCommand = false;
            // "as string" yields null when the default is not a string, so Name can become null
            // here.
            Name = _command.GetArgument("Concept Name").Default as string;
            Title = _command.GetArgument("Title").Default as string;
            Author = _command.GetArgument("Author").Default as string;
            Description = _command.GetArgument("Description").Default as string;
            Mass.Mass = (double)_command.GetArgument("Mass").Default;
            // Replaces the point before ShowDialog, so Load binds X, Y and Z to this value. The
            // cast throws if Default holds another type.
            _centerOfMass = (Point3d)_command.GetArgument("Center of Mass").Default;
            Mass.Ixx = (double)_command.GetArgument("Ixx").Default;
            Mass.Iyy = (double)_command.GetArgument("Iyy").Default;
            Mass.Izz = (double)_command.GetArgument("Izz").Default;
            Mass.Ixy = (double)_command.GetArgument("Ixy").Default;
            Mass.Ixz = (double)_command.GetArgument("Ixz").Default;
            Mass.Iyz = (double)_command.GetArgument("Iyz").Default;
            // Blocks until the dialog closes. Load, and with it the binding setup, happens inside
            // this call.
            if (this.ShowDialog() == DialogResult.OK)
            {
                // Reads the properties rather than the text boxes, relying on the OK handler's
                // WriteValue calls having already copied the edits in.
                _command.GetArgument("Concept Name").SetOrAddValue(Name);
                _command.GetArgument("Title").SetOrAddValue(Title);
                _command.GetArgument("Author").SetOrAddValue(Author);
                _command.GetArgument("Description").SetOrAddValue(Description);
                _command.GetArgument("Mass").SetOrAddValue(Mass.Mass);
                _command.GetArgument("Center of Mass").SetOrAddValue(_centerOfMass);
                _command.GetArgument("Ixx").SetOrAddValue(Mass.Ixx);
                _command.GetArgument("Iyy").SetOrAddValue(Mass.Iyy);
                _command.GetArgument("Izz").SetOrAddValue(Mass.Izz);
                _command.GetArgument("Ixy").SetOrAddValue(Mass.Ixy);
                _command.GetArgument("Ixz").SetOrAddValue(Mass.Ixz);
                _command.GetArgument("Iyz").SetOrAddValue(Mass.Iyz);
            }
            else
            {
                // On Cancel or any other close, no argument is touched and the caller is told to
                // cancel.
                cancelCommand = true;
            } // end if-else
            // Validation runs in both branches, so even a cancelled call returns the command's
            // current validation result.
            return _command.ValidateArguments();
        } // end method
        /// <summary>
        /// Answers true only for the twelve argument names that AcquireArguments reads and writes.
        /// Any other current argument is left to another provider.
        /// </summary>
        public bool CanProvideCurrentArgument
        {
            get
            {
                switch (_command.CurrentArgument.Name)
                {
                    case "Concept Name":
                    case "Title":
                    case "Author":
                    case "Description":
                    case "Mass":
                    case "Center of Mass":
                    case "Ixx":
                    case "Ixy":
                    case "Ixz":
                    case "Iyy":
                    case "Iyz":
                    case "Izz":
                        return true;
                    default:
                        return false;
                } // end switch
            }
        } // end property CanProvideCurrentArgument
        public ICommand Command
        {
            get
            {
                return _command;
            }
            set
            {
                _command = value;
            }
        } // end property Command
        /// <summary>
        /// Always true, because the arguments come from a modal dialog.
        /// </summary>
        public bool IsForm
        {
            get { return true; }
        } // end property

        #endregion

        #region Windows Form Members
        private IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be
        /// disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            // Called whether or not disposing is true, so the base Form always releases its own
            // resources.
            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds two tab pages: one for name, title, author and description, and one for mass,
        /// center of mass and inertia. It also wires the OK click and the Load handler. The inertia
        /// text boxes and their labels are placed on the tab page itself, positioned over the empty
        /// "Mass Inertia" group box. The X, Y and Z labels likewise sit on the tab page beside the
        /// center-of-mass group box.
        /// </summary>
        void InitializeComponent()
        {
            _btnCancel = new Button();
            _btnOK = new Button();
            _tpMass = new TabPage();
            label5 = new Label();
            headerGroupBox3 = new GroupBox();
            _txtCGz = new TextBox();
            _txtCGy = new TextBox();
            _txtCGx = new TextBox();
            label6 = new Label();
            label7 = new Label();
            label8 = new Label();
            headerGroupBox4 = new GroupBox();
            label11 = new Label();
            label10 = new Label();
            label9 = new Label();
            label14 = new Label();
            label13 = new Label();
            label12 = new Label();
            _txtMass = new TextBox();
            _txtIzz = new TextBox();
            _txtIxy = new TextBox();
            _txtIxx = new TextBox();
            _txtIyy = new TextBox();
            _txtIxz = new TextBox();
            _txtIyz = new TextBox();
            _tpInformation = new TabPage();
            headerGroupBox2 = new GroupBox();
            label1 = new Label();
            _txtName = new TextBox();
            headerGroupBox1 = new GroupBox();
            _label3 = new Label();
            _txtTitle = new TextBox();
            label3 = new Label();
            _txtAuthor = new TextBox();
            label4 = new Label();
            _txtDescription = new TextBox();
            _tabControl = new TabControl();
            _tpMass.SuspendLayout();
            headerGroupBox3.SuspendLayout();
            _tpInformation.SuspendLayout();
            headerGroupBox2.SuspendLayout();
            headerGroupBox1.SuspendLayout();
            _tabControl.SuspendLayout();
            SuspendLayout();
            // 
            // cancel button
            // 
            _btnCancel.DialogResult = DialogResult.Cancel;
            _btnCancel.Location = new System.Drawing.Point( 227, 261 );
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Size = new System.Drawing.Size( 65, 27 );
            _btnCancel.TabIndex = 40;
            _btnCancel.Text = "Cancel";
            _btnCancel.UseVisualStyleBackColor = true;
            // 
            // ok button
            // 
            _btnOK.DialogResult = DialogResult.OK;
            _btnOK.Location = new System.Drawing.Point( 298, 261 );
            _btnOK.Name = "_btnOK";
            _btnOK.Size = new System.Drawing.Size( 65, 27 );
            _btnOK.TabIndex = 39;
            _btnOK.Text = "OK";
            _btnOK.UseVisualStyleBackColor = true;
            _btnOK.Click += new EventHandler(_btnOK_Click);
            // 
            // _tpMass
            // 
            _tpMass.Controls.Add(_txtIyz);
            _tpMass.Controls.Add(_txtIxz);
            _tpMass.Controls.Add(_txtIyy);
            _tpMass.Controls.Add(_txtIxx);
            _tpMass.Controls.Add(_txtIxy);
            _tpMass.Controls.Add(_txtIzz);
            _tpMass.Controls.Add(_txtMass);
            _tpMass.Controls.Add(label12);
            _tpMass.Controls.Add(label13);
            _tpMass.Controls.Add(label14);
            _tpMass.Controls.Add(label9);
            _tpMass.Controls.Add(label10);
            _tpMass.Controls.Add(label11);
            _tpMass.Controls.Add(headerGroupBox4);
            _tpMass.Controls.Add(label8);
            _tpMass.Controls.Add(label7);
            _tpMass.Controls.Add(label6);
            _tpMass.Controls.Add(headerGroupBox3);
            _tpMass.Controls.Add(label5);
            _tpMass.Location = new System.Drawing.Point( 4, 25 );
            _tpMass.Name = "_tpMass";
            _tpMass.Padding = new Padding( 3 );
            _tpMass.Size = new System.Drawing.Size( 347, 214 );
            _tpMass.TabIndex = 2;
            _tpMass.Text = "Mass";
            _tpMass.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point( 6, 9 );
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size( 41, 17 );
            label5.TabIndex = 0;
            label5.Text = "Mass";
            // 
            // headerGroupBox3
            // 
            headerGroupBox3.Controls.Add(_txtCGx);
            headerGroupBox3.Controls.Add(_txtCGy);
            headerGroupBox3.Controls.Add(_txtCGz);
            headerGroupBox3.Location = new System.Drawing.Point( 6, 34 );
            headerGroupBox3.Name = "headerGroupBox3";
            headerGroupBox3.Size = new System.Drawing.Size( 164, 178 );
            headerGroupBox3.TabIndex = 41;
            headerGroupBox3.TabStop = false;
            headerGroupBox3.Text = "Center of Mass";
            // 
            // _txtCGz
            // 
            _txtCGz.Location = new System.Drawing.Point( 51, 77 );
            _txtCGz.Name = "_txtCGz";
            _txtCGz.Size = new System.Drawing.Size( 107, 22 );
            _txtCGz.TabIndex = 3;
            // 
            // _txtCGy
            // 
            _txtCGy.Location = new System.Drawing.Point( 51, 49 );
            _txtCGy.Name = "_txtCGy";
            _txtCGy.Size = new System.Drawing.Size( 107, 22 );
            _txtCGy.TabIndex = 2;
            // 
            // _txtCGx
            // 
            _txtCGx.Location = new System.Drawing.Point( 51, 21 );
            _txtCGx.Name = "_txtCGx";
            _txtCGx.Size = new System.Drawing.Size( 107, 22 );
            _txtCGx.TabIndex = 1;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point( 21, 58 );
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size( 17, 17 );
            label6.TabIndex = 42;
            label6.Text = "X";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point( 21, 86 );
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size( 17, 17 );
            label7.TabIndex = 43;
            label7.Text = "Y";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point( 21, 114 );
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size( 17, 17 );
            label8.TabIndex = 44;
            label8.Text = "Z";
            // 
            // headerGroupBox4
            // 
            headerGroupBox4.Location = new System.Drawing.Point( 176, 34 );
            headerGroupBox4.Name = "headerGroupBox4";
            headerGroupBox4.Size = new System.Drawing.Size( 164, 178 );
            headerGroupBox4.TabIndex = 45;
            headerGroupBox4.TabStop = false;
            headerGroupBox4.Text = "Mass Inertia";
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point( 191, 133 );
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size( 24, 17 );
            label11.TabIndex = 46;
            label11.Text = "Ixy";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point( 191, 158 );
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size( 24, 17 );
            label10.TabIndex = 47;
            label10.Text = "Ixz";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point( 191, 183 );
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size( 25, 17 );
            label9.TabIndex = 48;
            label9.Text = "Iyz";
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new System.Drawing.Point( 191, 58 );
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size( 23, 17 );
            label14.TabIndex = 49;
            label14.Text = "Ixx";
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new System.Drawing.Point( 191, 83 );
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size( 25, 17 );
            label13.TabIndex = 50;
            label13.Text = "Iyy";
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Location = new System.Drawing.Point( 191, 108 );
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size( 25, 17 );
            label12.TabIndex = 51;
            label12.Text = "Izz";
            // 
            // _txtMass
            // 
            _txtMass.Location = new System.Drawing.Point( 62, 6 );
            _txtMass.Name = "_txtMass";
            _txtMass.Size = new System.Drawing.Size( 123, 22 );
            _txtMass.TabIndex = 0;
            // 
            // _txtIzz
            // 
            _txtIzz.Location = new System.Drawing.Point( 222, 105 );
            _txtIzz.Name = "_txtIzz";
            _txtIzz.Size = new System.Drawing.Size( 107, 22 );
            _txtIzz.TabIndex = 6;
            // 
            // _txtIxy
            // 
            _txtIxy.Location = new System.Drawing.Point( 222, 130 );
            _txtIxy.Name = "_txtIxy";
            _txtIxy.Size = new System.Drawing.Size( 107, 22 );
            _txtIxy.TabIndex = 7;
            // 
            // _txtIxx
            // 
            _txtIxx.Location = new System.Drawing.Point( 222, 55 );
            _txtIxx.Name = "_txtIxx";
            _txtIxx.Size = new System.Drawing.Size( 107, 22 );
            _txtIxx.TabIndex = 4;
            // 
            // _txtIyy
            // 
            _txtIyy.Location = new System.Drawing.Point( 222, 80 );
            _txtIyy.Name = "_txtIyy";
            _txtIyy.Size = new System.Drawing.Size( 107, 22 );
            _txtIyy.TabIndex = 5;
            // 
            // _txtIxz
            // 
            _txtIxz.Location = new System.Drawing.Point( 222, 155 );
            _txtIxz.Name = "_txtIxz";
            _txtIxz.Size = new System.Drawing.Size( 107, 22 );
            _txtIxz.TabIndex = 8;
            // 
            // _txtIyz
            // 
            _txtIyz.Location = new System.Drawing.Point( 222, 180 );
            _txtIyz.Name = "_txtIyz";
            _txtIyz.Size = new System.Drawing.Size( 107, 22 );
            _txtIyz.TabIndex = 9;
            // 
            // _tpInformation
            // 
            _tpInformation.Controls.Add(headerGroupBox1);
            _tpInformation.Controls.Add(headerGroupBox2);
            _tpInformation.Location = new System.Drawing.Point( 4, 25 );
            _tpInformation.Name = "_tpInformation";
            _tpInformation.Padding = new Padding( 3 );
            _tpInformation.Size = new System.Drawing.Size( 347, 214 );
            _tpInformation.TabIndex = 0;
            _tpInformation.Text = "Taxonomy Information";
            _tpInformation.UseVisualStyleBackColor = true;
            // 
            // headerGroupBox2
            // 
            headerGroupBox2.Controls.Add(_txtName);
            headerGroupBox2.Controls.Add(label1);
            headerGroupBox2.Location = new System.Drawing.Point( 6, 6 );
            headerGroupBox2.Name = "headerGroupBox2";
            headerGroupBox2.Size = new System.Drawing.Size( 335, 70 );
            headerGroupBox2.TabIndex = 40;
            headerGroupBox2.TabStop = false;
            headerGroupBox2.Text = "Taxon Information";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point( 6, 33 );
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size( 45, 17 );
            label1.TabIndex = 35;
            label1.Text = "Name";
            // 
            // _txtName
            // 
            _txtName.Location = new System.Drawing.Point( 91, 30 );
            _txtName.Name = "_txtName";
            _txtName.Size = new System.Drawing.Size( 229, 22 );
            _txtName.TabIndex = 1;
            // 
            // headerGroupBox1
            // 
            headerGroupBox1.Controls.Add(_txtDescription);
            headerGroupBox1.Controls.Add(label4);
            headerGroupBox1.Controls.Add(_txtAuthor);
            headerGroupBox1.Controls.Add(label3);
            headerGroupBox1.Controls.Add(_txtTitle);
            headerGroupBox1.Controls.Add(_label3);
            headerGroupBox1.Location = new System.Drawing.Point( 6, 82 );
            headerGroupBox1.Name = "headerGroupBox1";
            headerGroupBox1.Size = new System.Drawing.Size( 335, 126 );
            headerGroupBox1.TabIndex = 39;
            headerGroupBox1.TabStop = false;
            headerGroupBox1.Text = "General Information";
            // 
            // _label3
            // 
            _label3.AutoSize = true;
            _label3.Location = new System.Drawing.Point( 6, 24 );
            _label3.Name = "_label3";
            _label3.Size = new System.Drawing.Size( 35, 17 );
            _label3.TabIndex = 33;
            _label3.Text = "Title";
            // 
            // _txtTitle
            // 
            _txtTitle.Location = new System.Drawing.Point( 91, 21 );
            _txtTitle.Name = "_txtTitle";
            _txtTitle.Size = new System.Drawing.Size( 229, 22 );
            _txtTitle.TabIndex = 0;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point( 6, 52 );
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size( 50, 17 );
            label3.TabIndex = 41;
            label3.Text = "Author";
            // 
            // _txtAuthor
            // 
            _txtAuthor.Location = new System.Drawing.Point( 91, 49 );
            _txtAuthor.Name = "_txtAuthor";
            _txtAuthor.Size = new System.Drawing.Size( 229, 22 );
            _txtAuthor.TabIndex = 3;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point( 6, 80 );
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size( 79, 17 );
            label4.TabIndex = 43;
            label4.Text = "Description";
            // 
            // _txtDescription
            // 
            _txtDescription.Location = new System.Drawing.Point( 91, 77 );
            _txtDescription.Name = "_txtDescription";
            _txtDescription.Size = new System.Drawing.Size( 229, 22 );
            _txtDescription.TabIndex = 4;
            // 
            // _tabControl
            // 
            _tabControl.Controls.Add(_tpInformation);
            _tabControl.Controls.Add(_tpMass);
            _tabControl.Location = new System.Drawing.Point( 12, 12 );
            _tabControl.Name = "_tabControl";
            _tabControl.SelectedIndex = 0;
            _tabControl.Size = new System.Drawing.Size( 355, 243 );
            _tabControl.TabIndex = 0;
            // 
            // TaxonInfoForm
            // 
            AcceptButton = _btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF( 8F, 16F );
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _btnCancel;
            ClientSize = new System.Drawing.Size( 379, 298 );
            Controls.Add(_btnCancel);
            Controls.Add(_btnOK);
            Controls.Add(_tabControl);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "TaxonInfoForm";
            Text = "Information";
            Load += new EventHandler( TaxonInfoForm_Load );
            _tpMass.ResumeLayout( false );
            _tpMass.PerformLayout();
            headerGroupBox3.ResumeLayout( false );
            headerGroupBox3.PerformLayout();
            _tpInformation.ResumeLayout( false );
            headerGroupBox2.ResumeLayout( false );
            headerGroupBox2.PerformLayout();
            headerGroupBox1.ResumeLayout( false );
            headerGroupBox1.PerformLayout();
            _tabControl.ResumeLayout( false );
            ResumeLayout( false );
        }

        /// <summary>
        /// Controls created in InitializeComponent. The text boxes among them are the targets of
        /// the bindings set up in Load.
        /// </summary>
        private Button _btnCancel;
        private Button _btnOK;
        private TabPage _tpMass;
        private TextBox _txtIyz;
        private TextBox _txtIxz;
        private TextBox _txtIyy;
        private TextBox _txtIxx;
        private TextBox _txtIxy;
        private TextBox _txtIzz;
        private TextBox _txtMass;
        private Label label12;
        private Label label13;
        private Label label14;
        private Label label9;
        private Label label10;
        private Label label11;
        private GroupBox headerGroupBox4;
        private Label label8;
        private Label label7;
        private Label label6;
        private GroupBox headerGroupBox3;
        private TextBox _txtCGx;
        private TextBox _txtCGy;
        private TextBox _txtCGz;
        private Label label5;
        private TabPage _tpInformation;
        private GroupBox headerGroupBox1;
        private TextBox _txtDescription;
        private Label label4;
        private TextBox _txtAuthor;
        private Label label3;
        private TextBox _txtTitle;
        private Label _label3;
        private GroupBox headerGroupBox2;
        private TextBox _txtName;
        private Label label1;
        private TabControl _tabControl;

        #endregion
    }
}
