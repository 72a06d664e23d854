/*
 * Lets the user define a cutting plane as a principal plane, a side to view and a distance, and
 * serves as the argument provider for a command's "Cutting Plane Normal" and "Distance" arguments.
 * AcquireArguments loads both argument values into the form and shows it. Load maps those values
 * onto the radio buttons and the text box, and the OK handler turns the user's choices back into a
 * normal and a distance. The values reach the command only when the dialog returns OK, and Command
 * must be set before either argument member is used.
 */
namespace FenleLio.Framework.Client.Winforms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using FenleLio.Framework;
    using FenleLio.Geometry;

public class CuttingPlaneForm : System.Windows.Forms.Form, IArgumentProvider
{
    public CuttingPlaneForm() : base() 
    {
        //This call is required by the Windows Form Designer.
        InitializeComponent();

        //Add any initialization after the InitializeComponent() call
        _normal = new Vector3d();
        _distance = 0;
    }
    private ICommand _command;
    private IVector3d _normal;
    private double _distance;

    public IVector3d Normal
    {
        get
        {
            return _normal;
        }
        set
        {
            _normal.SetCanonical(value);
        }
    }

    public double Distance
    {
        get 
        {
            return _distance;
        }
        set 
        {
            _distance = value;
        }
    }

    private void CuttingPlaneForm_Load(object sender, System.EventArgs e)
    {
        // A plane button is checked only when the normal is exactly a unit axis of either sign.
        // For (0, -1, 0) Buttock is checked, while (0.6, 0.8, 0) leaves all three unchecked.
        if (Math.Abs(_normal.X) == 1.0 && Math.Abs(_normal.Y) == 0.0 && Math.Abs(_normal.Z) == 0.0)
        {
            _rbStation.Checked = true;
        }
        else if (Math.Abs(_normal.X) == 0.0 && Math.Abs(_normal.Y) == 1.0 && Math.Abs(_normal.Z) == 0.0)
        {
            _rbButtock.Checked = true;
        }
        else if (Math.Abs(_normal.X) == 0.0 && Math.Abs(_normal.Y) == 0.0 && Math.Abs(_normal.Z) == 1.0)
        {
            _rbWaterline.Checked = true;
        }

        // The side comes from the sign of the component sum. For (0, -1, 0) the sum is -1, so
        // Negative is checked, and a sum of exactly zero counts as Positive.
        if (_normal.X + _normal.Y + _normal.Z >= 0.0)
        {
            rbPositive.Checked = true;
        }
        else
        {
            rbNegative.Checked = true;
        }

        _txDistance.Text = _distance.ToString(FenleLio.Framework.Globalization.CurrentCulture);
    }

    private void _btnOK_Click(object sender, System.EventArgs e)
    {
        // Distance text that does not parse, in the framework culture as Load wrote it, is
        // reported and keeps the dialog open, before the normal or the distance is written.
        double distance;
        if (!double.TryParse(_txDistance.Text, NumberStyles.Float | NumberStyles.AllowThousands, FenleLio.Framework.Globalization.CurrentCulture, out distance))
        {
            MessageBox.Show(this, "The distance must be a number.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            this.DialogResult = DialogResult.None;
            return;
        }
        // With no plane checked the normal keeps its loaded components, and is flipped only when
        // the side picked is not the one Load found for it.
        if (_rbStation.Checked)
        {
            _normal.SetCanonical(1d, 0d, 0d);
        }
        else if (_rbButtock.Checked)
        {
            _normal.SetCanonical(0d, 1d, 0d);
        }
        else if (_rbWaterline.Checked)
        {
            _normal.SetCanonical(0d, 0d, 1d);
        }
        // The normal is negated when the checked side disagrees with the sign of its component
        // sum. For Station with Negative, (1, 0, 0) sums to 1, the test is true and the normal
        // becomes (-1, 0, 0). Choosing Positive instead leaves it unchanged.
        if (rbNegative.Checked == (_normal.X + _normal.Y + _normal.Z >= 0.0))
        {
            _normal = _normal.ScalarMultiply(-1d);
        }
        _distance = distance;
    }

    public FenleLio.Framework.ArgumentValidationResultCollection AcquireArguments(out bool cancelCommand)
    {
        cancelCommand = false;
        // The dialog opens on the command's current values, and the distance cast requires the
        // argument to hold a boxed double.
        this.Normal = _command.GetArgument("Cutting Plane Normal").Value as IVector3d;
        this.Distance = (double)_command.GetArgument("Distance").Value;
        // Cancel, or closing the window, skips the write-back, so the command keeps its earlier
        // values and is asked to cancel.
        if (this.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            _command.GetArgument("Cutting Plane Normal").SetOrAddValue(this.Normal);
            _command.GetArgument("Distance").SetOrAddValue(this.Distance);
        }
        else
        {
            cancelCommand = true;
        }
        // Validation runs on both paths, so a cancelled run still returns the state of the
        // arguments.
        return _command.ValidateArguments();
    }

    #region IArgumentProvider Members
    public bool CanProvideCurrentArgument
    {
        get
        {
            string curArg = _command.CurrentArgument.Name;
            if (curArg == "Cutting Plane Normal" || curArg == "Distance")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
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
    }
    public bool IsForm 
    {
        get
        {
            return true;
        }
    }
    #endregion

    #region Windows Form Designer generated code
    protected override void Dispose(System.Boolean disposing)
    {
        if (disposing)
        {
            if (!(components == null))
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    //Required by the Windows Form Designer
    private System.ComponentModel.IContainer components;

    //NOTE: The following procedure is required by the Windows Form Designer
    //It can be modified using the Windows Form Designer.  
    //Do not modify it using the code editor.
    private System.Windows.Forms.RadioButton _rbStation;

    private System.Windows.Forms.RadioButton _rbWaterline;

    private System.Windows.Forms.RadioButton _rbButtock;

    private System.Windows.Forms.TextBox _txDistance;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button _btnCancel;
    private System.Windows.Forms.Button _btnOK;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.RadioButton rbPositive;
    private System.Windows.Forms.RadioButton rbNegative;
    /// <summary>
    /// The OK button carries DialogResult.OK, so a click closes the dialog with OK after its Click
    /// handler runs, unless the handler resets the result as it does for bad distance text.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent()
    {
        this._rbStation = new System.Windows.Forms.RadioButton();
        this._rbWaterline = new System.Windows.Forms.RadioButton();
        this._rbButtock = new System.Windows.Forms.RadioButton();
        this._txDistance = new System.Windows.Forms.TextBox();
        this.label1 = new System.Windows.Forms.Label();
        this._btnCancel = new System.Windows.Forms.Button();
        this._btnOK = new System.Windows.Forms.Button();
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this.groupBox2 = new System.Windows.Forms.GroupBox();
        this.rbPositive = new System.Windows.Forms.RadioButton();
        this.rbNegative = new System.Windows.Forms.RadioButton();
        this.groupBox1.SuspendLayout();
        this.groupBox2.SuspendLayout();
        this.SuspendLayout();
        // 
        // _rbStation
        // 
        this._rbStation.AutoSize = true;
        this._rbStation.Location = new System.Drawing.Point(25, 31);
        this._rbStation.Name = "_rbStation";
        this._rbStation.Size = new System.Drawing.Size(73, 21);
        this._rbStation.TabIndex = 0;
        this._rbStation.TabStop = true;
        this._rbStation.Text = "Station";
        this._rbStation.UseVisualStyleBackColor = true;
        // 
        // _rbWaterline
        // 
        this._rbWaterline.AutoSize = true;
        this._rbWaterline.Location = new System.Drawing.Point(25, 58);
        this._rbWaterline.Name = "_rbWaterline";
        this._rbWaterline.Size = new System.Drawing.Size(89, 21);
        this._rbWaterline.TabIndex = 1;
        this._rbWaterline.TabStop = true;
        this._rbWaterline.Text = "Waterline";
        this._rbWaterline.UseVisualStyleBackColor = true;
        // 
        // _rbButtock
        // 
        this._rbButtock.AutoSize = true;
        this._rbButtock.Location = new System.Drawing.Point(25, 85);
        this._rbButtock.Name = "_rbButtock";
        this._rbButtock.Size = new System.Drawing.Size(76, 21);
        this._rbButtock.TabIndex = 2;
        this._rbButtock.TabStop = true;
        this._rbButtock.Text = "Buttock";
        this._rbButtock.UseVisualStyleBackColor = true;
        // 
        // _txDistance
        // 
        this._txDistance.Location = new System.Drawing.Point(75, 145);
        this._txDistance.Name = "_txDistance";
        this._txDistance.Size = new System.Drawing.Size(123, 22);
        this._txDistance.TabIndex = 3;
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(9, 148);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(63, 17);
        this.label1.TabIndex = 4;
        this.label1.Text = "Distance";
        // 
        // _btnCancel
        // 
        this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this._btnCancel.Location = new System.Drawing.Point(236, 182);
        this._btnCancel.Name = "_btnCancel";
        this._btnCancel.Size = new System.Drawing.Size(65, 27);
        this._btnCancel.TabIndex = 40;
        this._btnCancel.Text = "Cancel";
        this._btnCancel.UseVisualStyleBackColor = true;
        // 
        // _btnOK
        // 
        this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        this._btnOK.Location = new System.Drawing.Point(307, 182);
        this._btnOK.Name = "_btnOK";
        this._btnOK.Size = new System.Drawing.Size(65, 27);
        this._btnOK.TabIndex = 39;
        this._btnOK.Text = "OK";
        this._btnOK.UseVisualStyleBackColor = true;
        this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
        // 
        // groupBox1
        // 
        this.groupBox1.Controls.Add(this._rbWaterline);
        this.groupBox1.Controls.Add(this._rbStation);
        this.groupBox1.Controls.Add(this._rbButtock);
        this.groupBox1.Location = new System.Drawing.Point(12, 12);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new System.Drawing.Size(186, 127);
        this.groupBox1.TabIndex = 41;
        this.groupBox1.TabStop = false;
        this.groupBox1.Text = "Select Principle Plane";
        // 
        // groupBox2
        // 
        this.groupBox2.Controls.Add(this.rbPositive);
        this.groupBox2.Controls.Add(this.rbNegative);
        this.groupBox2.Location = new System.Drawing.Point(204, 12);
        this.groupBox2.Name = "groupBox2";
        this.groupBox2.Size = new System.Drawing.Size(183, 127);
        this.groupBox2.TabIndex = 42;
        this.groupBox2.TabStop = false;
        this.groupBox2.Text = "Select Side to View";
        // 
        // rbPositive
        // 
        this.rbPositive.AutoSize = true;
        this.rbPositive.Location = new System.Drawing.Point(23, 31);
        this.rbPositive.Name = "rbPositive";
        this.rbPositive.Size = new System.Drawing.Size(138, 21);
        this.rbPositive.TabIndex = 3;
        this.rbPositive.TabStop = true;
        this.rbPositive.Text = "Positive Direction";
        this.rbPositive.UseVisualStyleBackColor = true;
        // 
        // rbNegative
        // 
        this.rbNegative.AutoSize = true;
        this.rbNegative.Location = new System.Drawing.Point(23, 58);
        this.rbNegative.Name = "rbNegative";
        this.rbNegative.Size = new System.Drawing.Size(145, 21);
        this.rbNegative.TabIndex = 4;
        this.rbNegative.TabStop = true;
        this.rbNegative.Text = "Negative Direction";
        this.rbNegative.UseVisualStyleBackColor = true;
        // 
        // CuttingPlaneForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(403, 224);
        this.Controls.Add(this.groupBox2);
        this.Controls.Add(this.groupBox1);
        this.Controls.Add(this._btnCancel);
        this.Controls.Add(this._btnOK);
        this.Controls.Add(this.label1);
        this.Controls.Add(this._txDistance);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "CuttingPlaneForm";
        this.Text = "Cutting Plane Definition";
        this.Load += new System.EventHandler(this.CuttingPlaneForm_Load);
        this.groupBox1.ResumeLayout(false);
        this.groupBox1.PerformLayout();
        this.groupBox2.ResumeLayout(false);
        this.groupBox2.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion


}
}
