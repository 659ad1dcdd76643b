/*
 * Combines a filling TextBox with a 28-pixel "..." button docked right. Text and TextChanged pass
 * through to the inner box, and the button's clicks come out as ButtonClick with this control as
 * sender.
 */
using System;
using System.Windows.Forms;

namespace MilaVia.Dialogs
{
    /// <summary>
    /// A text box with a "..." button at its right; the button raises ButtonClick.
    /// </summary>
    public class MMTextBox3DotsButton : UserControl
    {
        private TextBox textBox;
        private Button button;

        public event EventHandler ButtonClick;

        public MMTextBox3DotsButton()
        {
            this.textBox = new TextBox();
            this.textBox.Dock = DockStyle.Fill;
            // Raising the user control's own TextChanged lets callers watch typing without
            // reaching the inner box.
            this.textBox.TextChanged += delegate(object sender, EventArgs e) { OnTextChanged(e); };
            this.button = new Button();
            this.button.Text = "...";
            this.button.Dock = DockStyle.Right;
            this.button.Width = 28;
            this.button.Click += delegate(object sender, EventArgs e)
            {
                if (ButtonClick != null)
                    ButtonClick(this, e);
            };
            this.Controls.Add(this.textBox);
            // Added after the text box so that docking places the button on the right edge before
            // the box fills the rest.
            this.Controls.Add(this.button);
            this.Height = this.textBox.Height;
        }

        public override string Text
        {
            get { return this.textBox.Text; }
            set { this.textBox.Text = value; }
        }
    }
}
