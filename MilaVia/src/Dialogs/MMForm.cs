using System;
using System.Windows.Forms;
using MilaVia.Classes;
using MilaVia.Types;

namespace MilaVia.Dialogs
{
    /// <summary>
    /// Base of the library's forms: the shared file dialogs, the error log, translation and the
    /// control update that follows a change.
    /// </summary>
    public class MMForm : Form
    {
        #region Shared file dialogs

        private static OpenFileDialog openFileDialog = null;
        private static SaveFileDialog saveFileDialog = null;

        /// <summary>
        /// One open dialog for all the forms, so it keeps its folder between uses.
        /// </summary>
        public static OpenFileDialog OpenFileDialog
        {
            get
            {
                if (openFileDialog == null)
                    openFileDialog = new OpenFileDialog();
                return openFileDialog;
            }
        }

        public static SaveFileDialog SaveFileDialog
        {
            get
            {
                if (saveFileDialog == null)
                    saveFileDialog = new SaveFileDialog();
                return saveFileDialog;
            }
        }

        #endregion

        #region Static helpers

        /// <summary>
        /// An MMOnError: the message goes into the log as an error.
        /// </summary>
        public static void AddErrorMessage(string caption, string errorMessage, object sender)
        {
            MMApplication.DoAddLogMessage(caption, errorMessage, MMLogMessageType.Error);
        }

        /// <summary>
        /// Puts the visible buttons of panel side by side, 6 pixels apart, in its middle.
        /// </summary>
        public static void AllignButtonsInCenter(Control panel)
        {
            int width = 0;
            foreach (Control control in panel.Controls)
            {
                if (control is Button && control.Visible)
                    width += control.Width + 6;
            }
            int left = (panel.ClientSize.Width - width + 6) / 2;
            foreach (Control control in panel.Controls)
            {
                if (control is Button && control.Visible)
                {
                    control.Left = left;
                    control.Top = (panel.ClientSize.Height - control.Height) / 2;
                    left += control.Width + 6;
                }
            }
        }

        #endregion

        public string Translate(string text)
        {
            return MMApplication.DoTranslate(text);
        }

        /// <summary>
        /// Brings the controls' state in line with the form's, through UpdateControls(sender, e).
        /// </summary>
        public void UpdateControls()
        {
            UpdateControls(this, EventArgs.Empty);
        }

        protected virtual void UpdateControls(object sender, EventArgs e)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UpdateControls();
        }
    }
}
