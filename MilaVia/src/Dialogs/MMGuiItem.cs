using System;
using System.Windows.Forms;
using MilaVia.Classes;

namespace MilaVia.Dialogs
{
    /// <summary>
    /// One choice of an MMGuiItems list, shown as a radio button with its label and as a checked
    /// item of a menu.
    /// </summary>
    public class MMGuiItem
    {
        protected MMGuiItems parent;
        private string displayName;
        private bool enabled = true;
        private RadioButton radioButton;
        private Label radioButtonLabel;
        private ToolStripMenuItem menuItem;

        public MMGuiItem(MMGuiItems parent, string displayName)
        {
            this.parent = parent;
            this.displayName = displayName;
        }

        public string DisplayName
        {
            get { return this.displayName; }
        }

        /// <summary>
        /// The text the controls show.
        /// </summary>
        public virtual string GetDisplayName()
        {
            return MMApplication.DoTranslate(this.displayName);
        }

        public bool Enabled
        {
            get { return this.enabled; }
            set
            {
                this.enabled = value;
                if (this.radioButton != null)
                {
                    this.radioButton.Enabled = value;
                    this.radioButtonLabel.Enabled = value;
                }
                if (this.menuItem != null)
                    this.menuItem.Enabled = value;
            }
        }

        public RadioButton RadioButtonControl
        {
            get { return this.radioButton; }
        }

        public Control RadioButtonLabel
        {
            get { return this.radioButtonLabel; }
        }

        /// <summary>
        /// A radio button at (x, y) in parent with its label beside it, to the parent's right edge;
        /// itemHeight is the height they take.
        /// </summary>
        public virtual Control CreateRadioButton(Control parent, int x, int y, out int itemHeight)
        {
            this.radioButton = new RadioButton();
            this.radioButton.SetBounds(x, y, 16, 18);
            this.radioButton.CheckedChanged += new EventHandler(InternalStateChanged);
            parent.Controls.Add(this.radioButton);

            this.radioButtonLabel = new Label();
            this.radioButtonLabel.SetBounds(this.radioButton.Right + 2, y + 1, parent.ClientSize.Width - this.radioButton.Right - 8, 17);
            this.radioButtonLabel.AutoEllipsis = true;
            this.radioButtonLabel.Click += delegate { this.radioButton.Checked = true; };
            parent.Controls.Add(this.radioButtonLabel);

            itemHeight = this.radioButton.Height;
            return this.radioButton;
        }

        public ToolStripMenuItem CreateMenuItem()
        {
            this.menuItem = new ToolStripMenuItem();
            this.menuItem.Click += delegate { this.parent.Selected = this; };
            return this.menuItem;
        }

        /// <summary>
        /// A change of the item's controls: checking its radio button selects it; a change the
        /// item forwards while it is checked raises the list's change event.
        /// </summary>
        protected virtual void InternalStateChanged(object sender, EventArgs e)
        {
            if (this.parent.IsUpdating || !this.radioButton.Checked)
                return;
            if (this.parent.Selected == this)
                this.parent.DoChanged();
            else
                this.parent.Selected = this;
        }

        /// <summary>
        /// Shows the item's text, whether it is selected and whether it is enabled.
        /// </summary>
        public virtual void UpdateControls()
        {
            string text = GetDisplayName();
            bool selected = this.parent.Selected == this;
            if (this.radioButton != null)
            {
                this.radioButton.Checked = selected;
                this.radioButtonLabel.Text = text;
            }
            if (this.menuItem != null)
            {
                this.menuItem.Checked = selected;
                this.menuItem.Text = text;
            }
            Enabled = this.enabled;
        }
    }
}
