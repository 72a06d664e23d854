/*
 * A WinForms panel that displays one IRenderAttributes object. Setting RenderAttributes, or
 * constructing the panel (which passes null), runs SetRA, which copies the visibility, two
 * primitive-type flag sets and eight colors into the widgets. Each color button keeps its
 * attribute in Tag. All eight color buttons share one click handler: it opens the shared
 * ColorDialog, sets Value on the attribute in Tag, then repaints the button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleLio.Math;

namespace FenleLio.Graphics3d.Winforms
{
    public class RenderAttributesControl : UserControl
    {
        /// <summary>
        /// The attributes object currently shown; it is only assigned inside SetRA, so the property
        /// and the widgets stay in step.
        /// </summary>
        private IRenderAttributes? _ra;
        private System.ComponentModel.IContainer? components = null;
        private CheckBox _visible;
        private Label _lblPrimitive;
        private CheckedListBox _primitiveType;
        private CheckedListBox _perVertexColor;
        private Label label1;
        private Label label2;
        private Button _editDefColor;
        private Button _editTriangleEdgeColor;
        private Label label3;
        private Button _editEdgeColor;
        private Label label4;
        private Button _editBoundingEdgeColor;
        private Label label5;
        private Button _editFeatureColor;
        private Label label6;
        private Button _editHighlightColor;
        private Label label7;
        private Button _editNormalColor;
        private Label label8;
        private Button _editPointColor;
        private Label label9;
        private Label label10;
        private Button _editFaceMaterial;
        private Label label11;
        private Button _editCustomMaterial;
        private Label label12;
        private ComboBox _lineWidth;
        private Button _editAllColors;
        private Label label13;
        private ComboBox _pointSize;
        private Label label14;
        /// <summary>
        /// One dialog is shared by every color button, so its Color carries over from one click to
        /// the next.
        /// </summary>
        private ColorDialog _cd = new ColorDialog();

        public RenderAttributesControl()
        {
            // InitializeComponent must come first, because SetRA writes into the widgets it
            // creates; SetRA(null) then starts the panel in its undefined state.
            InitializeComponent();
            SetRA(null);
        }

        public IRenderAttributes? RenderAttributes
        {
            get => _ra; 
            set => SetRA(value);
        }

        /// <summary>
        /// Loads every widget from ra; a null ra shows the panel as undefined: indeterminate check
        /// state, no checked primitive types and "None" on every color button.
        /// </summary>
        private void SetRA(IRenderAttributes? ra)
        {
            _ra = ra;
            // Visible is nullable, so an unset value shows as the third, indeterminate state of
            // the three-state check box.
            if (_ra?.Visible != null)
                _visible.Checked = _ra.Visible.Value;
            else
                _visible.CheckState = CheckState.Indeterminate;
            SetPrimitiveType(_ra?.Primitive, _primitiveType);
            SetPrimitiveType(_ra?.PerVertexColor, _perVertexColor);

            // The "Default Color" button is loaded with DefaultColor.
            SetColorButton(_ra?.DefaultColor, _editDefColor);
            SetColorButton(_ra?.TriangleEdgeColor, _editTriangleEdgeColor);
            SetColorButton(_ra?.EdgeColor, _editEdgeColor);
            SetColorButton(_ra?.BoundingEdgeColor, _editBoundingEdgeColor);
            SetColorButton(_ra?.FeatureColor, _editFeatureColor);
            SetColorButton(_ra?.HighlightColor, _editHighlightColor);
            SetColorButton(_ra?.NormalColor, _editNormalColor);
            SetColorButton(_ra?.PointColor, _editPointColor);
        }

        /// <summary>
        /// Rebuilds the list from every PrimitiveType value, checking each flag present in raPT;
        /// with no attribute every entry is added indeterminate.
        /// </summary>
        private void SetPrimitiveType(IRenderAttribute<PrimitiveType>? raPT, CheckedListBox clb)
        {
            // Clearing first keeps repeated SetRA calls from adding each enum value again.
            clb.Items.Clear();
            foreach(PrimitiveType pt in Enum.GetValues(typeof(PrimitiveType)))
            {
                if (raPT is not null)
                    clb.Items.Add(pt, (raPT!.Value & pt) != 0);
                else
                    clb.Items.Add(pt, CheckState.Indeterminate);
            }
        }

        private void SetColorButton(IRenderAttribute<Color>? raColor, Button btn)
        {
            // The button keeps its attribute in Tag so the click handler can find which attribute
            // to edit.
            btn.Tag = raColor;
            // The empty text lets the fill color alone show the value.
            if (raColor is not null)
            {
                btn.Text = string.Empty;
                btn.BackColor = raColor.Value;
            }
            else
            {
                btn.Text = "None";
                btn.BackColor = SystemColors.Control;
            }
        }

        /// <summary>
        /// Reads the attribute from the sender's Tag, so the same handler works for any color
        /// button that stores one.
        /// </summary>
        void _editDefColor_Click(object? sender, EventArgs e)
        {
            // The cast relies on the click coming from a Button; InitializeComponent wires all
            // eight color buttons to this handler.
            Button btn = (Button)sender!;
            IRenderAttribute<Color>? ra = btn.Tag as IRenderAttribute<Color>;
            // With no attribute, the dialog opens on whatever color it last returned.
            if (ra is not null)
                _cd.Color = ra.Value;
            // Cancelling leaves both the attribute and the button unchanged.
            if (DialogResult.OK == _cd.ShowDialog())
            {
                // When the button had no attribute, the chosen color goes into a new one that only
                // this button's Tag holds; nothing in IRenderAttributes receives it.
                ra ??= new RenderAttribute<Color>();
                ra.Value = _cd.Color;
                // Storing the attribute back through SetColorButton keeps a newly created one in
                // Tag, so later clicks open on its color and the button stops showing None.
                SetColorButton(ra, btn);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // disposing is true only on an explicit Dispose, so owned components are released
            // there and not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every widget at fixed pixel positions, with the Layout calls batching placement
        /// into one pass. ThreeState on the Visible box is what lets SetRA show Indeterminate. The
        /// two material buttons and their labels start disabled. Line width and point size are
        /// drop-down lists of fixed strings from 1.0 to 8.0.
        /// </summary>
        private void InitializeComponent()
        {
            this._visible = new CheckBox();
            this._lblPrimitive = new Label();
            this._primitiveType = new CheckedListBox();
            this._perVertexColor = new CheckedListBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this._editDefColor = new Button();
            this._editTriangleEdgeColor = new Button();
            this.label3 = new Label();
            this._editEdgeColor = new Button();
            this.label4 = new Label();
            this._editBoundingEdgeColor = new Button();
            this.label5 = new Label();
            this._editFeatureColor = new Button();
            this.label6 = new Label();
            this._editHighlightColor = new Button();
            this.label7 = new Label();
            this._editNormalColor = new Button();
            this.label8 = new Label();
            this._editPointColor = new Button();
            this.label9 = new Label();
            this.label10 = new Label();
            this._editFaceMaterial = new Button();
            this.label11 = new Label();
            this._editCustomMaterial = new Button();
            this.label12 = new Label();
            this._lineWidth = new ComboBox();
            this._editAllColors = new Button();
            this.label13 = new Label();
            this._pointSize = new ComboBox();
            this.label14 = new Label();
            this.SuspendLayout();
            // 
            // _visible
            // 
            this._visible.AutoSize = true;
            this._visible.Location = new Point(8, 8);
            this._visible.Name = "_visible";
            this._visible.Size = new Size(56, 17);
            this._visible.TabIndex = 0;
            this._visible.Text = "Visible";
            this._visible.ThreeState = true;
            this._visible.UseVisualStyleBackColor = true;
            // 
            // _lblPrimitive
            // 
            this._lblPrimitive.AutoSize = true;
            this._lblPrimitive.Location = new Point(8, 32);
            this._lblPrimitive.Name = "_lblPrimitive";
            this._lblPrimitive.Size = new Size(46, 13);
            this._lblPrimitive.TabIndex = 1;
            this._lblPrimitive.Text = "Primitive";
            // 
            // _primitiveType
            // 
            this._primitiveType.FormattingEnabled = true;
            this._primitiveType.Location = new Point(8, 48);
            this._primitiveType.Name = "_primitiveType";
            this._primitiveType.Size = new Size(176, 79);
            this._primitiveType.TabIndex = 2;
            // 
            // _perVertexColor
            // 
            this._perVertexColor.FormattingEnabled = true;
            this._perVertexColor.Location = new Point(8, 152);
            this._perVertexColor.Name = "_perVertexColor";
            this._perVertexColor.Size = new Size(176, 79);
            this._perVertexColor.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(8, 136);
            this.label1.Name = "label1";
            this.label1.Size = new Size(95, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Per vertex coloring";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(224, 96);
            this.label2.Name = "label2";
            this.label2.Size = new Size(68, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Default Color";
            // 
            // _editDefColor
            // 
            this._editDefColor.Location = new Point(336, 96);
            this._editDefColor.Name = "_editDefColor";
            this._editDefColor.Size = new Size(64, 24);
            this._editDefColor.TabIndex = 6;
            this._editDefColor.UseVisualStyleBackColor = true;
            this._editDefColor.Click += new EventHandler(this._editDefColor_Click);
            // 
            // _editTriangleEdgeColor
            // 
            this._editTriangleEdgeColor.Location = new Point(336, 120);
            this._editTriangleEdgeColor.Name = "_editTriangleEdgeColor";
            this._editTriangleEdgeColor.Size = new Size(64, 24);
            this._editTriangleEdgeColor.TabIndex = 8;
            this._editTriangleEdgeColor.UseVisualStyleBackColor = true;
            this._editTriangleEdgeColor.Click += new EventHandler(this._editDefColor_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(224, 120);
            this.label3.Name = "label3";
            this.label3.Size = new Size(100, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Triangle Edge Color";
            // 
            // _editEdgeColor
            // 
            this._editEdgeColor.Location = new Point(336, 144);
            this._editEdgeColor.Name = "_editEdgeColor";
            this._editEdgeColor.Size = new Size(64, 24);
            this._editEdgeColor.TabIndex = 10;
            this._editEdgeColor.UseVisualStyleBackColor = true;
            this._editEdgeColor.Click += new EventHandler(this._editDefColor_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(224, 144);
            this.label4.Name = "label4";
            this.label4.Size = new Size(59, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Edge Color";
            // 
            // _editBoundingEdgeColor
            // 
            this._editBoundingEdgeColor.Location = new Point(336, 168);
            this._editBoundingEdgeColor.Name = "_editBoundingEdgeColor";
            this._editBoundingEdgeColor.Size = new Size(64, 24);
            this._editBoundingEdgeColor.TabIndex = 12;
            this._editBoundingEdgeColor.UseVisualStyleBackColor = true;
            this._editBoundingEdgeColor.Click += new EventHandler(this._editDefColor_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(224, 168);
            this.label5.Name = "label5";
            this.label5.Size = new Size(107, 13);
            this.label5.TabIndex = 11;
            this.label5.Text = "Bounding Edge Color";
            // 
            // _editFeatureColor
            // 
            this._editFeatureColor.Location = new Point(336, 192);
            this._editFeatureColor.Name = "_editFeatureColor";
            this._editFeatureColor.Size = new Size(64, 24);
            this._editFeatureColor.TabIndex = 14;
            this._editFeatureColor.UseVisualStyleBackColor = true;
            this._editFeatureColor.Click += new EventHandler(this._editDefColor_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(224, 192);
            this.label6.Name = "label6";
            this.label6.Size = new Size(70, 13);
            this.label6.TabIndex = 13;
            this.label6.Text = "Feature Color";
            // 
            // _editHighlightColor
            // 
            this._editHighlightColor.Location = new Point(336, 216);
            this._editHighlightColor.Name = "_editHighlightColor";
            this._editHighlightColor.Size = new Size(64, 24);
            this._editHighlightColor.TabIndex = 16;
            this._editHighlightColor.UseVisualStyleBackColor = true;
            this._editHighlightColor.Click += new EventHandler(this._editDefColor_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(224, 216);
            this.label7.Name = "label7";
            this.label7.Size = new Size(75, 13);
            this.label7.TabIndex = 15;
            this.label7.Text = "Highlight Color";
            // 
            // _editNormalColor
            // 
            this._editNormalColor.Location = new Point(336, 240);
            this._editNormalColor.Name = "_editNormalColor";
            this._editNormalColor.Size = new Size(64, 24);
            this._editNormalColor.TabIndex = 18;
            this._editNormalColor.UseVisualStyleBackColor = true;
            this._editNormalColor.Click += new EventHandler(this._editDefColor_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(224, 240);
            this.label8.Name = "label8";
            this.label8.Size = new Size(67, 13);
            this.label8.TabIndex = 17;
            this.label8.Text = "Normal Color";
            // 
            // _editPointColor
            // 
            this._editPointColor.Location = new Point(336, 264);
            this._editPointColor.Name = "_editPointColor";
            this._editPointColor.Size = new Size(64, 24);
            this._editPointColor.TabIndex = 20;
            this._editPointColor.UseVisualStyleBackColor = true;
            this._editPointColor.Click += new EventHandler(this._editDefColor_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(224, 264);
            this.label9.Name = "label9";
            this.label9.Size = new Size(58, 13);
            this.label9.TabIndex = 19;
            this.label9.Text = "Point Color";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(8, 240);
            this.label10.Name = "label10";
            this.label10.Size = new Size(58, 13);
            this.label10.TabIndex = 21;
            this.label10.Text = "Line Width";
            // 
            // _editFaceMaterial
            // 
            this._editFaceMaterial.Enabled = false;
            this._editFaceMaterial.Location = new Point(336, 8);
            this._editFaceMaterial.Name = "_editFaceMaterial";
            this._editFaceMaterial.Size = new Size(64, 24);
            this._editFaceMaterial.TabIndex = 23;
            this._editFaceMaterial.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Enabled = false;
            this.label11.Location = new Point(224, 8);
            this.label11.Name = "label11";
            this.label11.Size = new Size(71, 13);
            this.label11.TabIndex = 22;
            this.label11.Text = "Face Material";
            // 
            // _editCustomMaterial
            // 
            this._editCustomMaterial.Enabled = false;
            this._editCustomMaterial.Location = new Point(336, 32);
            this._editCustomMaterial.Name = "_editCustomMaterial";
            this._editCustomMaterial.Size = new Size(64, 24);
            this._editCustomMaterial.TabIndex = 25;
            this._editCustomMaterial.UseVisualStyleBackColor = true;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Enabled = false;
            this.label12.Location = new Point(224, 32);
            this.label12.Name = "label12";
            this.label12.Size = new Size(82, 13);
            this.label12.TabIndex = 24;
            this.label12.Text = "Custom Material";
            // 
            // _lineWidth
            // 
            this._lineWidth.DropDownStyle = ComboBoxStyle.DropDownList;
            this._lineWidth.FormattingEnabled = true;
            this._lineWidth.Items.AddRange(new object[] {
            "1.0",
            "2.0",
            "3.0",
            "4.0",
            "5.0",
            "6.0",
            "7.0",
            "8.0"});
            this._lineWidth.Location = new Point(96, 240);
            this._lineWidth.Name = "_lineWidth";
            this._lineWidth.Size = new Size(56, 21);
            this._lineWidth.TabIndex = 26;
            // 
            // _editAllColors
            // 
            this._editAllColors.Location = new Point(336, 64);
            this._editAllColors.Name = "_editAllColors";
            this._editAllColors.Size = new Size(64, 24);
            this._editAllColors.TabIndex = 28;
            this._editAllColors.Text = "Set";
            this._editAllColors.UseVisualStyleBackColor = true;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new Point(224, 64);
            this.label13.Name = "label13";
            this.label13.Size = new Size(69, 13);
            this.label13.TabIndex = 27;
            this.label13.Text = "Set All Colors";
            // 
            // _pointSize
            // 
            this._pointSize.DropDownStyle = ComboBoxStyle.DropDownList;
            this._pointSize.FormattingEnabled = true;
            this._pointSize.Items.AddRange(new object[] {
            "1.0",
            "2.0",
            "3.0",
            "4.0",
            "5.0",
            "6.0",
            "7.0",
            "8.0"});
            this._pointSize.Location = new Point(96, 264);
            this._pointSize.Name = "_pointSize";
            this._pointSize.Size = new Size(56, 21);
            this._pointSize.TabIndex = 30;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new Point(8, 264);
            this.label14.Name = "label14";
            this.label14.Size = new Size(54, 13);
            this.label14.TabIndex = 29;
            this.label14.Text = "Point Size";
            // 
            // RenderAttributesControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._pointSize);
            this.Controls.Add(this.label14);
            this.Controls.Add(this._editAllColors);
            this.Controls.Add(this.label13);
            this.Controls.Add(this._lineWidth);
            this.Controls.Add(this._editCustomMaterial);
            this.Controls.Add(this.label12);
            this.Controls.Add(this._editFaceMaterial);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label10);
            this.Controls.Add(this._editPointColor);
            this.Controls.Add(this.label9);
            this.Controls.Add(this._editNormalColor);
            this.Controls.Add(this.label8);
            this.Controls.Add(this._editHighlightColor);
            this.Controls.Add(this.label7);
            this.Controls.Add(this._editFeatureColor);
            this.Controls.Add(this.label6);
            this.Controls.Add(this._editBoundingEdgeColor);
            this.Controls.Add(this.label5);
            this.Controls.Add(this._editEdgeColor);
            this.Controls.Add(this.label4);
            this.Controls.Add(this._editTriangleEdgeColor);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._editDefColor);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._perVertexColor);
            this.Controls.Add(this._primitiveType);
            this.Controls.Add(this._lblPrimitive);
            this.Controls.Add(this._visible);
            this.Name = "RenderAttributesControl";
            this.Size = new Size(432, 305);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
