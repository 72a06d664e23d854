using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FenleLio.Framework;
using Pritatia.HullAssistant;
using Pritatia.PlugIn;
using Pritatia.WeightAndCost;

namespace Pritatia.Forms
{
    /// <summary>
    /// The foil assistant's inputs: one box per foil value, bulb and solid switches, and (when
    /// weight and cost is licensed) the stock materials of foil and bulb. Create closes with OK.
    /// </summary>
    public class FoilWizardForm : Form
    {
        private readonly PritatiaPlugInData _plugIn;
        private readonly Dictionary<string, Control> _inputs = new Dictionary<string, Control>();

        /// <summary>Stock material of the foil, or null.</summary>
        public IOrcaStockMaterial _material;

        /// <summary>Stock material of the bulb, or null.</summary>
        public IOrcaStockMaterial _bulbMaterial;

        public FoilWizardForm(PritatiaPlugInData plugIn, bool weightAndCostLicensed)
        {
            _plugIn = plugIn;
            // Rows follow the order of a fresh FoilAssistant's Parameters. A bool default becomes
            // a check box and any other value becomes a text box written in the current culture,
            // the same culture the Parameters getter parses with.
            InitializeComponent(new FoilAssistant().Parameters);
        }

        private void InitializeComponent(IDictionary<string, object> defaults)
        {
            SuspendLayout();
            int row = 0;
            foreach (KeyValuePair<string, object> pair in defaults)
            {
                Controls.Add(new Label { Text = pair.Key, Location = new Point(12, 15 + 26 * row), AutoSize = true });
                Control input;
                if (pair.Value is bool)
                    input = new CheckBox { Checked = (bool)pair.Value };
                else
                    input = new TextBox { Text = Convert.ToString(pair.Value, Globalization.CurrentCulture) };
                input.Name = "_input" + pair.Key;
                input.Location = new Point(130, 12 + 26 * row);
                input.Size = new Size(100, 20);
                _inputs[pair.Key] = input;
                Controls.Add(input);
                row++;
            }
            Button create = new Button { Text = "Create", Location = new Point(74, 20 + 26 * row) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(155, 20 + 26 * row), DialogResult = DialogResult.Cancel };
            create.Click += (s, e) =>
            {
                if (Parameters != null)
                    DialogResult = DialogResult.OK;
            };
            cancel.Click += (s, e) => Hide();
            Controls.Add(create);
            Controls.Add(cancel);
            CancelButton = cancel;
            ClientSize = new Size(245, 55 + 26 * row);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Text = "MisaDex Foil Assistant";
            ResumeLayout(false);
        }

        /// <summary>The values on the form; null (after a message) when a box does not parse.</summary>
        public IDictionary<string, object> Parameters
        {
            get
            {
                Dictionary<string, object> values = new Dictionary<string, object>();
                foreach (KeyValuePair<string, Control> input in _inputs)
                {
                    CheckBox check = input.Value as CheckBox;
                    if (check != null)
                    {
                        values.Add(input.Key, check.Checked);
                        continue;
                    }
                    double number;
                    // Stops at the first box that fails to parse, so only that box is reported.
                    // Each read shows the message again.
                    if (!double.TryParse(input.Value.Text, NumberStyles.Float, Globalization.CurrentCulture, out number))
                    {
                        MessageBox.Show("Error trying to interpret the value of " + input.Key + ".", "Foil Assistant Input Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return null;
                    }
                    values.Add(input.Key, number);
                }
                return values;
            }
        }
    }
}
