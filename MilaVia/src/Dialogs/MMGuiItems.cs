using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MilaVia.Dialogs
{
    /// <summary>
    /// A list of choices of which one is selected, shown as radio buttons and as a menu.
    /// Changed is raised when a choice is made or the selected item forwards a change.
    /// </summary>
    public class MMGuiItems : List<MMGuiItem>
    {
        private MMGuiItem selected = null;
        private bool bUpdating = false;

        public event EventHandler Changed;

        public MMGuiItems()
        {
        }

        public MMGuiItem Selected
        {
            get { return this.selected; }
            set
            {
                this.selected = value;
                UpdateControls();
                DoChanged();
            }
        }

        /// <summary>
        /// True while the items set their own controls, whose events are then not choices.
        /// </summary>
        public bool IsUpdating
        {
            get { return this.bUpdating; }
        }

        public void DoChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        public void UpdateControls()
        {
            this.bUpdating = true;
            try
            {
                foreach (MMGuiItem item in this)
                    item.UpdateControls();
            }
            finally
            {
                this.bUpdating = false;
            }
        }

        /// <summary>
        /// The items' radio buttons one below the other in parent, from (x, y).
        /// </summary>
        public void CreateRadioButtons(Control parent, int x, int y)
        {
            foreach (MMGuiItem item in this)
            {
                int itemHeight;
                item.CreateRadioButton(parent, x, y, out itemHeight);
                y += itemHeight + 4;
            }
            UpdateControls();
        }

        public void CreateMenuItems(ToolStripMenuItem menu)
        {
            foreach (MMGuiItem item in this)
                menu.DropDownItems.Add(item.CreateMenuItem());
            UpdateControls();
        }
    }
}
