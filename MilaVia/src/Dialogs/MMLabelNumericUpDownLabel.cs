/*
 * Wraps a NumericUpDown between two auto-sized labels, passes its range and value straight
 * through, and re-raises its ValueChanged from the user control.
 */
using System;
using System.Windows.Forms;

namespace MilaVia.Dialogs
{
    /// <summary>
    /// A number box between a prefix and a postfix label, e.g. "Picture [3] / 12".
    /// </summary>
    public class MMLabelNumericUpDownLabel : UserControl
    {
        private Label prefixLabel;
        private NumericUpDown numericUpDown;
        private Label postfixLabel;

        public event EventHandler ValueChanged;

        public MMLabelNumericUpDownLabel()
        {
            this.numericUpDown = new NumericUpDown();
            this.numericUpDown.Dock = DockStyle.Fill;
            this.numericUpDown.TextAlign = HorizontalAlignment.Center;
            // Subscribers get this control, not the inner box, as sender; with no subscribers the
            // change is simply dropped.
            this.numericUpDown.ValueChanged += delegate(object sender, EventArgs e)
            {
                if (ValueChanged != null)
                    ValueChanged(this, e);
            };
            this.prefixLabel = NewLabel(DockStyle.Left);
            this.postfixLabel = NewLabel(DockStyle.Right);

            // The fill box is added first because docking lays out later-added controls first, so
            // the labels take the left and right edges and the box gets what remains.
            this.Controls.Add(this.numericUpDown);
            this.Controls.Add(this.prefixLabel);
            this.Controls.Add(this.postfixLabel);
            // The control is as tall as one number box, and the docked labels stretch to that
            // height.
            this.Height = this.numericUpDown.Height;
            this.Width = 130;
        }

        private static Label NewLabel(DockStyle dock)
        {
            Label label = new Label();
            label.Dock = dock;
            label.AutoSize = true;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            return label;
        }

        public string Prefix
        {
            get { return this.prefixLabel.Text; }
            set { this.prefixLabel.Text = value; }
        }

        public string Postfix
        {
            get { return this.postfixLabel.Text; }
            set { this.postfixLabel.Text = value; }
        }

        public decimal Minimum
        {
            get { return this.numericUpDown.Minimum; }
            set { this.numericUpDown.Minimum = value; }
        }

        public decimal Maximum
        {
            get { return this.numericUpDown.Maximum; }
            set { this.numericUpDown.Maximum = value; }
        }

        public decimal Value
        {
            get { return this.numericUpDown.Value; }
            // NumericUpDown rejects a value outside Minimum..Maximum with an exception, so callers
            // set the range before the value.
            set { this.numericUpDown.Value = value; }
        }
    }
}
