using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using MilaVia.Classes;

namespace MilaVia.Dialogs
{
    /// <summary>
    /// The about box: the program's name and version, and links to write or visit.
    /// </summary>
    public class MMAboutDialog : MMDialog
    {
        public MMAboutDialog(string email, string www, string productName, string description)
        {
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            this.Text = Translate("About") + " " + productName;
            this.ClientSize = new Size(320, 170);
            this.cancelButton.Visible = false;

            int top = 12;
            AddLabel(new Label(), productName, ref top).Font = new Font(this.Font, FontStyle.Bold);
            if (entryAssembly != null)
                AddLabel(new Label(), Translate("Version") + " " + entryAssembly.GetName().Version, ref top);
            if (!String.IsNullOrEmpty(description))
                AddLabel(new Label(), description, ref top);
            if (!String.IsNullOrEmpty(email))
                AddLabel(new LinkLabel(), email, ref top).Tag = "mailto:" + email;
            if (!String.IsNullOrEmpty(www))
                AddLabel(new LinkLabel(), www, ref top).Tag = www;
        }

        private Label AddLabel(Label label, string text, ref int top)
        {
            label.SetBounds(12, top, this.ClientSize.Width - 24, 20);
            label.Text = text;
            if (label is LinkLabel)
                ((LinkLabel)label).LinkClicked += delegate { LaunchWWW(label.Tag.ToString()); };
            this.Controls.Add(label);
            top += 24;
            return label;
        }

        /// <summary>
        /// Shows the about box over owner, or over the main form when owner is null.
        /// </summary>
        public static void ShowAbout(IWin32Window owner, string email, string www, string productName, string description)
        {
            using (MMAboutDialog dialog = new MMAboutDialog(email, www, productName, description))
            {
                dialog.ShowDialog(owner != null ? owner : MMApplication.GetMainForm());
            }
        }

        /// <summary>
        /// Opens the address with the system's handler; a failure goes into the log.
        /// </summary>
        public static void LaunchWWW(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception e)
            {
                AddErrorMessage("LaunchWWW", e.Message, null);
            }
        }
    }
}
