/*
 * Drives the main form end to end through its menu actions. Start writes the ratio, crop method
 * and output kind into the shared settings and resets the static name pattern before the form is
 * created, so each test starts from known values whatever an earlier test left. Dialogs the form
 * opens are answered by the handlers passed to Gui.Answer, in the order they open. Results are
 * checked through files on disk, the settings, static fields and the form's log text.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using MilaVia.Classes;
using Xunit;

namespace DorteRio.Tests
{
    /// <summary>
    /// Saving, copying and pasting, the wallpaper and the options.
    /// </summary>
    public class OutputTests
    {
        private const string section = "DorteRioMainForm";

        private static void Settings(string key, int value)
        {
            // Every call rewrites the INI file, because MMSettings saves after each change.
            MMApplication.GetSettings().SetIntValue(section, key, value);
        }

        private static DorteRioMainForm Start(RatioMode ratioMode, CropMethod cropMethod, params string[] args)
        {
            Settings("RatioMode", (int)ratioMode);
            Settings("CropMethod", (int)cropMethod);
            Settings("OutputFileFormatKind", (int)DorteRioMainForm.FileNameFormatKind.fnfk_the_same);
            // This is a static field, so it is reset here; otherwise a pattern stored by an
            // earlier test would carry over.
            DorteRioMainForm.DefaultOutputFileNameFormat = MMFileNameFormaters.FF_old_format;
            return Gui.Start(args);
        }

        /// <summary>
        /// An answer for the JPEG quality window: the quality typed, then OK.
        /// </summary>
        private static Action<Form> Quality(int quality)
        {
            return delegate(Form dialog)
            {
                foreach (Control control in dialog.Controls)
                    if (control is MilaVia.Dialogs.MMLabelNumericUpDownLabel)
                        ((MilaVia.Dialogs.MMLabelNumericUpDownLabel)control).Value = quality;
                // Value must be set before OK, because MMSaveImageFileDialog keeps the number only
                // when its window closes with OK.
                Gui.Click("OK")(dialog);
            };
        }

        [Fact]
        public void EachSaveOfASelectionWritesTheFrameWithItsBarsAndMovesOn()
        {
            string folder = Gui.NewFolder();
            string first = Gui.Picture(folder, "first.png", 60, 40);
            string second = Gui.Picture(folder, "second.png", 60, 40);
            string third = Gui.Picture(folder, "third.png", 60, 40);
            // The margin colour is stored as its ARGB integer.
            Settings("MariginColor", Color.Red.ToArgb());

            using (DorteRioMainForm form = Start(RatioMode.ratio_icon, CropMethod.expand_method, first, second, third))
            {
                string proposed = null;
                Gui.Answer(delegate { form.DoSave(form, EventArgs.Empty); }, delegate(Form dialog)
                {
                    // The second combo box of the save dialog holds the proposed file name.
                    proposed = Gui.ComboBoxes(dialog)[1].Text;
                    Gui.FileName(Path.Combine(folder, "out1"), 2, "Save")(dialog);
                });
                // The 60x40 picture expanded to a square frame gives 60x60, which the proposed
                // name carries.
                Assert.Equal("first_(60x60)", proposed);
                // A save with several pictures loaded moves on to the next one.
                Assert.Equal(second, form.PictureBox.LoadedImageFileName);
                using (Bitmap saved = new Bitmap(Path.Combine(folder, "out1.png")))
                {
                    Assert.Equal(new Size(32, 32), saved.Size);
                    // Expanding 40 to 60 adds 10-pixel bars above and below; scaled to 32, each
                    // bar is about 5 pixels, so (16,1) lies in the red top bar.
                    Assert.Equal(Color.Red.ToArgb(), saved.GetPixel(16, 1).ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), saved.GetPixel(30, 28).ToArgb());
                    Assert.Equal(Color.Yellow.ToArgb(), saved.GetPixel(2, 28).ToArgb());
                }

                // The handlers answer in order: the file dialog saves as out2 with type 1, then
                // the quality window gets 40.
                Gui.Answer(delegate { form.DoSave(form, EventArgs.Empty); }, Gui.FileName(Path.Combine(folder, "out2"), 1, "Save"), Quality(40));
                // The quality chosen in the window is expected to be stored under JpgQuality.
                Assert.Equal(40, MMApplication.GetSettings().GetIntValue(section, "JpgQuality", 0));
                Assert.True(File.Exists(Path.Combine(folder, "out2.jpg")));
                Assert.DoesNotContain("All selected pictures have been processed", Gui.LogText(form));

                Gui.Answer(delegate { form.DoSave(form, EventArgs.Empty); }, Gui.FileName(Path.Combine(folder, "out3"), 2, "Save"));
                // Only after the third and last picture is saved does the log report completion,
                // and the form returns to the first picture.
                Assert.EndsWith("Info: All selected pictures have been processed", Gui.LogText(form));
                Assert.Equal(first, form.PictureBox.LoadedImageFileName);
            }
        }
    
        [Fact]
        public void AnIconNeedsASquareFrameAndOpensAgain()
        {
            string folder = Gui.NewFolder();
            string picture = Gui.Picture(folder, "wide.png", 60, 40);
            string icon = Path.Combine(folder, "icon.ico");

            using (DorteRioMainForm form = Start(RatioMode.ratio_3_2, CropMethod.trunc_method, picture))
            {
                // OK is answered before and after the save dialog, which picks type 5; with a 3:2
                // frame no icon file may appear.
                Gui.Answer(delegate { form.DoSave(form, EventArgs.Empty); }, Gui.Click("OK"), Gui.FileName(icon, 5, "Save"), Gui.Click("OK"));
                Assert.False(File.Exists(icon));
                // The picture box itself writes no icon of a frame that is not square.
                form.PictureBox.SaveToFile(icon, ImageFormat.Icon, null);
                // SaveToFile works in the background, so messages are pumped until Busy clears
                // before the result is read.
                while (form.PictureBox.Busy)
                    Application.DoEvents();
                Assert.False(form.PictureBox.bLastActionOk);
                Assert.False(File.Exists(icon));

                // After switching to the second ratio, the save dialog is expected to preselect
                // type index 5 for an icon.
                StartTests.RadioButtons(form, "ratioGroupBox")[1].Checked = true;
                int typeIndex = -1;
                Gui.Answer(delegate { form.DoSave(form, EventArgs.Empty); }, delegate(Form dialog)
                {
                    typeIndex = Gui.ComboBoxes(dialog)[0].SelectedIndex;
                    Gui.FileName(icon, -1, "Save")(dialog);
                });
                Assert.Equal(5, typeIndex);

                // Opening the written icon as a command line argument checks that it is a readable
                // 32x32 picture.
                form.DoOnCmdLineArgs(new string[] { icon });
                Assert.Equal(icon, form.PictureBox.LoadedImageFileName);
                Assert.Equal("32x32", form.PictureBox.ImageResolution.ToString());
            }
        }

        [Fact]
        public void OutputKindChoosesTheTypeAndZeroInTheRegistryPicksThePlainDialog()
        {
            string folder = Gui.NewFolder();
            string picture = Gui.Picture(folder, "wide.jpg", 60, 40);
            // The registry key name is read from a non-public static property by reflection.
            string productName = (string)typeof(MMApplication).GetProperty("ProductName", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null, null);

            using (DorteRioMainForm form = Start(RatioMode.ratio_3_2, CropMethod.trunc_method, picture))
            {
                // With the set output kind, the preferred type "gif" is expected at type index 3.
                DorteRioMainForm.DefaultOutputFileNameFormatKind = DorteRioMainForm.FileNameFormatKind.fnfk_set;
                DorteRioMainForm.DefaultOutputExtension = "gif";
                int typeIndex = -1;
                Action<Form> cancelAndNoteType = delegate(Form dialog)
                {
                    typeIndex = Gui.ComboBoxes(dialog)[0].SelectedIndex;
                    Gui.Click("Cancel")(dialog);
                };
                Gui.Answer(delegate { form.DoSave(form, EventArgs.Empty); }, Gui.Click("OK"), cancelAndNoteType);
                Assert.Equal(3, typeIndex);

                DorteRioMainForm.DefaultOutputFileNameFormatKind = DorteRioMainForm.FileNameFormatKind.fnfk_last_used;
                DorteRioMainForm.LastTimeUsedFormat = "bmp";
                // With the last-used kind, "bmp" is expected at type index 0.
                Gui.Answer(delegate { form.DoSave(form, EventArgs.Empty); }, Gui.Click("OK"), cancelAndNoteType);
                Assert.Equal(0, typeIndex);

                // The chosen type changes the extension; the file under that name is kept unless
                // the user agrees.
                string existing = Gui.Picture(folder, "existing.jpg", 40, 60);
                // The handlers answer: OK, then the file dialog names existing.png with type 1,
                // then the quality window keeps 90, and Cancel refuses to overwrite existing.jpg.
                Gui.Answer(delegate { form.DoSave(form, EventArgs.Empty); }, Gui.Click("OK"), Gui.FileName(Path.Combine(folder, "existing.png"), 1, "Save"), Quality(90), Gui.Click("Cancel"));
                Assert.Contains("Error: Unable to overwrite exisiting file!", Gui.LogText(form));
                using (Bitmap kept = new Bitmap(existing))
                    Assert.Equal(new Size(40, 60), kept.Size);
            }

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\" + productName))
            {
                // A zero UseSaveExDlg value selects the plain save dialog, so no quality window is
                // answered below.
                key.SetValue("UseSaveExDlg", 0);
                try
                {
                    using (DorteRioMainForm form = Start(RatioMode.ratio_3_2, CropMethod.trunc_method, picture))
                        Gui.Answer(delegate { form.DoSave(form, EventArgs.Empty); }, Gui.Click("OK"), Gui.FileName(Path.Combine(folder, "plain"), 1, "Save"));
                }
                finally
                {
                    // Removed in finally so that later tests get the extended dialog even if this
                    // part fails.
                    key.DeleteValue("UseSaveExDlg");
                }
            }
            Assert.True(File.Exists(Path.Combine(folder, "plain.jpg")));
            // A choice made in the plain dialog still updates the last used format.
            Assert.Equal("jpg", DorteRioMainForm.LastTimeUsedFormat);
        }

        [Fact]
        public void CopyPutsTheFrameOnTheClipboardAndPasteKeepsTheFormWorking()
        {
            string folder = Gui.NewFolder();
            string picture = Gui.Picture(folder, "wide.png", 60, 40);

            using (DorteRioMainForm form = Start(RatioMode.ratio_icon, CropMethod.trunc_method, picture))
            {
                // Ctrl+C copies the current frame, and both the log and the clipboard must show
                // it.
                Gui.Press(form, Keys.Control | Keys.C);
                Assert.Contains("Info: Selection copied to clipboard", Gui.LogText(form));
                Assert.True(Clipboard.ContainsImage());

                // Mono's clipboard gives no picture back, so the pasted picture is the one shown.
                Gui.Press(form, Keys.Control | Keys.V);
                Assert.True(form.PictureBox.Loaded);
                Assert.DoesNotContain("Error", Gui.LogText(form));
            }

            // Without a frame there is nothing to copy, and the log says so.
            Settings("CustomResX", 9999);
            Settings("CustomResY", 10000);
            using (DorteRioMainForm form = Start(RatioMode.ratio_custom_res, CropMethod.trunc_method, picture))
            {
                Gui.Press(form, Keys.Control | Keys.C);
                Assert.Contains("Error: Copy image exception", Gui.LogText(form));
                Assert.DoesNotContain("Selection copied", Gui.LogText(form));
            }
        }
    
        [Fact]
        public void OnlyADesktopRatioSetsTheFrameAsWallpaperAtTheScreensSize()
        {
            string folder = Gui.NewFolder();
            string picture = Gui.Picture(folder, "wide.png", 60, 40);
            // The wallpaper file lives in the settings directory under a fixed name.
            string wallpaper = Path.Combine(MMApplication.GetSettingsDirectory(), "photo3x2_wallpaper.bmp");
            // Deleted first so that the existence checks below reflect only this run.
            File.Delete(wallpaper);

            using (DorteRioMainForm form = Start(RatioMode.ratio_3_2, CropMethod.trunc_method, picture))
            {
                form.DoSetWallpaper(form, EventArgs.Empty);
                // A 3:2 ratio is not a desktop ratio, so nothing is written.
                Assert.False(File.Exists(wallpaper));

                StartTests.RadioButtons(form, "ratioGroupBox")[2].Checked = true;
                form.DoSetWallpaper(form, EventArgs.Empty);
                Assert.Contains("Info: Selection set as desktop wallpaper", Gui.LogText(form));
                using (Bitmap saved = new Bitmap(wallpaper))
                    Assert.Equal(Screen.FromControl(form).Bounds.Size, saved.Size);
                using (RegistryKey desktop = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop"))
                    Assert.Equal("1", desktop.GetValue("WallpaperStyle"));
            }
        }

        [Fact]
        public void OptionsStoreTheOutputKindAndTheNamePatternThatSaveUses()
        {
            string folder = Gui.NewFolder();
            string picture = Gui.Picture(folder, "wide.png", 60, 40);

            using (DorteRioMainForm form = Start(RatioMode.ratio_3_2, CropMethod.trunc_method, picture))
            {
                Gui.Answer(delegate { form.DoOptions(form, EventArgs.Empty); }, delegate(Form options)
                {
                    Gui.Find<RadioButton>(options, "defaultOutputFormatSetRadioButton").Checked = true;
                    // Index 3 of the options combo box is expected to be "gif", the same position
                    // the save dialog used.
                    Gui.Find<ComboBox>(options, "defaultOutputFormatComboBox").SelectedIndex = 3;
                    Gui.Find<RadioButton>(options, "formatInputFileNameAndTimeStampRadioButton").Checked = true;
                    Gui.Click("OK")(options);
                });
                Assert.Equal(DorteRioMainForm.FileNameFormatKind.fnfk_set, DorteRioMainForm.DefaultOutputFileNameFormatKind);
                Assert.Equal("gif", DorteRioMainForm.DefaultOutputExtension);
                // The date pattern expands to the input name, an underscore and today's date as
                // yyyyMMdd, here "wide_" plus eight digits.
                Assert.Equal("wide_" + DateTime.Now.ToString("yyyyMMdd"), DorteRioMainForm.FileNameFormaters.FormatString(DorteRioMainForm.DefaultOutputFileNameFormat, null));

                Gui.Answer(delegate { form.DoOptions(form, EventArgs.Empty); }, delegate(Form options)
                {
                    // Posted with BeginInvoke so this handler returns first; the "..." click then
                    // opens the pattern editor modally, and OK on the options runs only after the
                    // editor has closed.
                    options.BeginInvoke((MethodInvoker)delegate
                    {
                        Gui.Click("...")(options);
                        Gui.Click("OK")(options);
                    });
                }, delegate(Form patternEditor)
                {
                    TextBox pattern = null;
                    ListBox placeholders = null;
                    foreach (Control control in patternEditor.Controls)
                    {
                        if (control is TextBox)
                            pattern = (TextBox)control;
                        if (control is ListBox)
                            placeholders = (ListBox)control;
                    }
                    pattern.Text = "x_";
                    // With the caret after "x_", the placeholder at index 5, expected to be
                    // out_width, is appended there.
                    pattern.SelectionStart = 2;
                    placeholders.SelectedIndex = 5;
                    Gui.Click("Insert")(patternEditor);
                    Gui.Click("OK")(patternEditor);
                });
                Assert.Equal("x_[%out_width%]", DorteRioMainForm.DefaultOutputFileNameFormat);

                string proposed = null;
                Gui.Answer(delegate { form.DoSave(form, EventArgs.Empty); }, Gui.Click("OK"), delegate(Form dialog)
                {
                    proposed = Gui.ComboBoxes(dialog)[1].Text;
                    Gui.Click("Cancel")(dialog);
                });
                // The new pattern reaches the save dialog: "x_" plus the 60-pixel output width of
                // the 3:2 frame.
                Assert.Equal("x_60", proposed);
            }
        }
    }
}
