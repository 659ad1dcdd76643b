/*
 * Tests the main form's command plumbing and the shared item group. A form subclass counts its
 * begin and end hooks and declares one tool whose update method refuses it, and a two-item group
 * is bound to radio buttons and menu items at once.
 */
using System;
using System.Windows.Forms;
using MilaVia.Dialogs;
using MilaVia.Types;
using Xunit;

namespace DorteRio.Tests
{
    public class DialogsTests
    {
        private class CommandForm : MMMainForm
        {
            public int beginCount = 0;
            public int endCount = 0;

            [MMMainTool("Allowed", "a")]
            public void DoAllowed(object sender, EventArgs e)
            {
            }

            /// <summary>
            /// The third argument names the update method below, which the test expects to disable
            /// this tool.
            /// </summary>
            [MMMainTool("Refused", "r", "CanDoRefused")]
            public void DoRefused(object sender, EventArgs e)
            {
            }

            public void CanDoRefused(ref UpadateCommandStruct updateCommandStruct)
            {
                updateCommandStruct.enabled = false;
            }

            protected override void OnBeginUpdate()
            {
                this.beginCount++;
            }

            protected override void OnEndUpdate()
            {
                this.endCount++;
            }
        }

        private static ToolStripItem FindTool(Form form, string text)
        {
            foreach (Control control in form.Controls)
            {
                // MenuStrip and StatusStrip derive from ToolStrip, so they are excluded to search
                // only the toolbar.
                if (control is ToolStrip && !(control is MenuStrip) && !(control is StatusStrip))
                    foreach (ToolStripItem item in ((ToolStrip)control).Items)
                        if (item.Text == text)
                            return item;
            }
            return null;
        }

        [Fact]
        public void ToolbarTakesTheUpdateMethodsAnswer()
        {
            using (CommandForm form = new CommandForm())
            {
                // The assertions expect the tool states to be set once the application goes idle.
                Application.RaiseIdle(EventArgs.Empty);
                Assert.True(FindTool(form, "Allowed").Enabled);
                Assert.False(FindTool(form, "Refused").Enabled);
            }
        }

        [Fact]
        public void NestedUpdatesBeginAndEndOnce()
        {
            using (CommandForm form = new CommandForm())
            {
                form.BeginUpdate();
                form.BeginUpdate();
                // Two begins need two ends: after one end the form is still busy, and the third
                // end, with nothing open, must not run the end hook again.
                form.EndUpdate();
                Assert.True(form.IsBusy);
                form.EndUpdate();
                form.EndUpdate();
                Assert.False(form.IsBusy);
                Assert.Equal(1, form.beginCount);
                Assert.Equal(1, form.endCount);
            }
        }

        [Fact]
        public void ChoosingAnItemRaisesChangeAndChecksItEverywhere()
        {
            MMGuiItems items = new MMGuiItems();
            items.Add(new MMGuiItem(items, "First"));
            items.Add(new MMGuiItem(items, "Second"));
            GroupBox groupBox = new GroupBox();
            ToolStripMenuItem menu = new ToolStripMenuItem();
            items.CreateRadioButtons(groupBox, 0, 0);
            items.CreateMenuItems(menu);
            int changes = 0;
            items.Changed += delegate { changes++; };

            // Checking the radio button alone must move the selection and the menu check mark.
            items[1].RadioButtonControl.Checked = true;
            Assert.Same(items[1], items.Selected);
            Assert.True(((ToolStripMenuItem)menu.DropDownItems[1]).Checked);

            menu.DropDownItems[0].PerformClick();
            Assert.Same(items[0], items.Selected);
            Assert.True(items[0].RadioButtonControl.Checked);
            Assert.False(items[1].RadioButtonControl.Checked);
            // One change per choice: once from the radio button and once from the menu click.
            Assert.Equal(2, changes);
        }
    }
}
