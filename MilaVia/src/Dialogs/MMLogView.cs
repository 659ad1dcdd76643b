using System;
using System.Drawing;
using System.Windows.Forms;
using MilaVia.Classes;
using MilaVia.Types;

namespace MilaVia.Dialogs
{
    /// <summary>
    /// The main form's log: one line a message, with its time and kind; warnings and errors in
    /// colour.
    /// </summary>
    public class MMLogView : ListView
    {
        public MMLogView()
        {
            this.View = View.Details;
            this.FullRowSelect = true;
            this.HideSelection = false;
            this.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.Columns.Add(MMApplication.DoTranslate("Time"), 70);
            this.Columns.Add(MMApplication.DoTranslate("Type"), 60);
            this.Columns.Add(MMApplication.DoTranslate("Message"), 800);
        }

        /// <summary>
        /// Adds the message at the end and scrolls to it.
        /// </summary>
        public void AddMessage(string source, string message, MMLogMessageType messageType)
        {
            ListViewItem item = new ListViewItem(DateTime.Now.ToLongTimeString());
            item.SubItems.Add(MMApplication.DoTranslate(messageType.ToString()));
            item.SubItems.Add(message);
            item.ToolTipText = source;
            if (messageType == MMLogMessageType.Warning)
                item.ForeColor = Color.DarkOrange;
            else if (messageType == MMLogMessageType.Error || messageType == MMLogMessageType.Error_Debug)
                item.ForeColor = Color.Red;
            this.Items.Add(item);
            item.EnsureVisible();
        }
    }
}
