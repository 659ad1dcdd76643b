/*
 * Tests of the main form's start and close: restoring settings stored by an earlier run, the
 * controls and toolbar it shows, the About dialog, and refusing to close while busy. Settings are
 * written through MMApplication.GetSettings() before Gui.Start so that the new form reads them,
 * and the close test reads settings.ini back from disk to see what was stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MilaVia.Classes;
using Xunit;

namespace DorteRio.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheWindowAndRestoresTheLastSettings()
        {
            MMSettings settings = MMApplication.GetSettings();
            settings.SetIntValue("DorteRioMainForm", "CropMethod", (int)CropMethod.expand_method);
            settings.SetIntValue("DorteRioMainForm", "RatioMode", (int)RatioMode.ratio_custom);
            settings.SetIntValue("DorteRioMainForm", "CustomX", 16);
            settings.SetIntValue("DorteRioMainForm", "CustomY", 9);
            // The margin color is stored as its ARGB integer and compared the same way.
            settings.SetIntValue("DorteRioMainForm", "MariginColor", Color.Red.ToArgb());

            using (DorteRioMainForm form = Gui.Start())
            {
                Assert.Equal(CropMethod.expand_method, form.SelectedCropMethod.CropMethod);
                Assert.Equal(RatioMode.ratio_custom, form.SelectedRatioMode.RatioMode);
                Assert.Equal(16f, form.SelectedRatioMode.RatioX);
                Assert.Equal(9f, form.SelectedRatioMode.RatioY);
                Assert.Equal(Color.Red.ToArgb(), form.MariginColor.ToArgb());

                // The log separates entries with \n, so both lines must appear next to each other
                // in this order.
                Assert.Contains("Info: Application started\nInfo: Previous settings successfully restored", Gui.LogText(form));
                Assert.Equal(2, CountRadioButtons(Gui.Find<GroupBox>(form, "cropMethodGroupBox")));
                Assert.Equal(6, CountRadioButtons(Gui.Find<GroupBox>(form, "ratioGroupBox")));

                List<string> tools = new List<string>();
                // The exact type check skips controls derived from ToolStrip, such as MenuStrip
                // and StatusStrip, so only the toolbar's items are collected, in the order they
                // are shown.
                foreach (Control control in form.Controls)
                    if (control.GetType() == typeof(ToolStrip))
                        foreach (ToolStripItem item in ((ToolStrip)control).Items)
                            tools.Add(item.Text);
                Assert.Equal(new string[] { "Open...", "Save as...", "Copy", "Paste", "Set as wallpaper", "Options...", "About..." }, tools.ToArray());
            }
        }

        private static int CountRadioButtons(Control groupBox)
        {
            int count = 0;
            foreach (Control control in groupBox.Controls)
                if (control is RadioButton)
                    count++;
            return count;
        }

        [Fact]
        public void AboutOpensAndCloses()
        {
            using (DorteRioMainForm form = Gui.Start())
            {
                string aboutText = null;
                // The caption is kept before closing so that it can be checked after the dialog
                // has gone; closing it lets DoAbout return.
                Gui.Answer(delegate { form.DoAbout(form, EventArgs.Empty); }, delegate(Form about)
                {
                    aboutText = about.Text;
                    about.Close();
                });
                Assert.Contains("About", aboutText);
            }
        }

        internal static List<RadioButton> RadioButtons(Control form, string groupBoxName)
        {
            List<RadioButton> radioButtons = new List<RadioButton>();
            foreach (Control control in Gui.Find<GroupBox>(form, groupBoxName).Controls)
                if (control is RadioButton)
                    radioButtons.Add((RadioButton)control);
            return radioButtons;
        }

        [Fact]
        public void CloseIsRefusedWhileBusyAndStoresTheSettingsForTheNextStart()
        {
            // The form is not in a using block because the test closes and disposes it itself.
            DorteRioMainForm form = Gui.Start();
            RadioButtons(form, "cropMethodGroupBox")[0].Checked = true;
            // Button [0] is truncation and button [1] is the icon ratio, which the next start must
            // restore.
            RadioButtons(form, "ratioGroupBox")[1].Checked = true;

            // BeginUpdate marks the form busy, so Close is refused and the form stays visible;
            // after EndUpdate the same call closes and disposes it.
            form.BeginUpdate();
            form.Close();
            Assert.True(form.Visible);
            Assert.Contains("Warning: Application can't be closed while performing some work!", Gui.LogText(form));
            form.EndUpdate();
            form.Close();
            Assert.True(form.IsDisposed);

            // A new MMSettings reads the file written on close; the default of -1 makes a missing
            // key fail the check.
            MMSettings stored = new MMSettings(System.IO.Path.Combine(MMApplication.GetSettingsDirectory(), "settings.ini"));
            Assert.Equal((int)RatioMode.ratio_icon, stored.GetIntValue("DorteRioMainForm", "RatioMode", -1));
            using (DorteRioMainForm next = Gui.Start())
            {
                Assert.Equal(CropMethod.trunc_method, next.SelectedCropMethod.CropMethod);
                Assert.Equal(RatioMode.ratio_icon, next.SelectedRatioMode.RatioMode);
            }
        }
    }
}
