/*
 * Supplies the shared frame of modal dialogs: OK and Cancel sit in a 40-pixel panel docked to the
 * bottom, and each button's DialogResult closes a modal dialog with that result. AcceptButton and
 * CancelButton map Enter and Escape to the two buttons, and derived dialogs place their own
 * controls above the panel.
 */
using System.Windows.Forms;

namespace MilaVia.Dialogs
{
    /// <summary>
    /// A fixed dialog with OK and Cancel in a panel along its bottom.
    /// </summary>
    public class MMDialog : MMForm
    {
        protected Panel bottomPanel;
        protected Button okButton;
        protected Button cancelButton;

        public MMDialog()
        {
            this.okButton = new Button();
            this.okButton.Text = Translate("OK");
            this.okButton.DialogResult = DialogResult.OK;

            this.cancelButton = new Button();
            this.cancelButton.Text = Translate("Cancel");
            this.cancelButton.DialogResult = DialogResult.Cancel;

            this.bottomPanel = new Panel();
            this.bottomPanel.Dock = DockStyle.Bottom;
            this.bottomPanel.Height = 40;
            this.bottomPanel.Controls.Add(this.okButton);
            this.bottomPanel.Controls.Add(this.cancelButton);
            this.Controls.Add(this.bottomPanel);

            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // Centring waits for load, after a derived constructor has set ClientSize, so the
            // docked panel already has its final width.
            AllignButtonsInCenter(this.bottomPanel);
        }
    }
}
