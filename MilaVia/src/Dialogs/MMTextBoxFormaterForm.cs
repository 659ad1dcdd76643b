/*
 * Shows a pattern text box, a list of the given formaters and an Insert button. EditFormat loads a
 * pattern into the box, shows the dialog, and hands back the edited text only when OK closes it.
 */
using System;
using System.Windows.Forms;
using MilaVia.Classes;

namespace MilaVia.Dialogs
{
    /// <summary>
    /// Edits a name pattern: the placeholders are listed with their descriptions, and a double
    /// click or Insert puts the chosen one, as [%name%], at the caret.
    /// </summary>
    public class MMTextBoxFormaterForm : MMDialog
    {
        private TextBox formatTextBox;
        private ListBox formatersListBox;
        private Button insertButton;

        public MMTextBoxFormaterForm(MMStringFormaters formaters)
        {
            this.Text = Translate("Name pattern");
            this.ClientSize = new System.Drawing.Size(420, 300);

            this.formatTextBox = new TextBox();
            this.formatTextBox.SetBounds(12, 12, 396, 20);
            this.formatersListBox = new ListBox();
            this.formatersListBox.SetBounds(12, 40, 396, 180);
            this.formatersListBox.Items.AddRange(formaters.ToArray());
            this.formatersListBox.DoubleClick += new EventHandler(InsertFormater);
            this.insertButton = new Button();
            this.insertButton.SetBounds(12, 226, 100, 24);
            this.insertButton.Text = Translate("Insert");
            this.insertButton.Click += new EventHandler(InsertFormater);

            this.Controls.Add(this.formatTextBox);
            this.Controls.Add(this.formatersListBox);
            this.Controls.Add(this.insertButton);
        }

        private void InsertFormater(object sender, EventArgs e)
        {
            // With nothing selected the cast yields null and the click does nothing.
            MMStringFormater formater = this.formatersListBox.SelectedItem as MMStringFormater;
            if (formater != null)
            {
                // SelectedText replaces the selection or inserts at the caret: with "x_" and the
                // caret at 2, choosing out_width gives "x_[%out_width%]".
                this.formatTextBox.SelectedText = "[%" + formater.Name + "%]";
                // Clicking Insert moves focus to the button; giving it back keeps the caret where
                // the next insertion goes.
                this.formatTextBox.Focus();
            }
        }

        /// <summary>
        /// True on OK, with format set to the edited pattern.
        /// </summary>
        public static bool EditFormat(ref string format, MMStringFormaters formaters)
        {
            using (MMTextBoxFormaterForm form = new MMTextBoxFormaterForm(formaters))
            {
                form.formatTextBox.Text = format;
                if (form.ShowDialog() != DialogResult.OK)
                    return false;
                // Read before the using block disposes the form; on Cancel, format keeps the
                // caller's value.
                format = form.formatTextBox.Text;
                return true;
            }
        }
    }
}
