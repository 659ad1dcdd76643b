/*
 * Tests of opening pictures, stepping through the queue, choosing ratio and crop method, moving
 * the frame, and rotating and flipping before saving. Each test creates its pictures in a new
 * folder through Gui, starts a DorteRioMainForm with files or a folder as arguments, and then
 * drives it by keys, buttons, menus, spin boxes and direct handler calls. Ratio and crop method
 * are written to MMApplication's settings before the start, so the form reads them as it comes up.
 * Results are read back through the form's PictureBox, its status label and the log text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MilaVia.Classes;
using Xunit;

namespace DorteRio.Tests
{
    /// <summary>
    /// Opening pictures, going through them, the ratio and crop method, the frame, rotating and
    /// flipping.
    /// </summary>
    public class PictureTests
    {
        /// <summary>
        /// The pictures of the folder in the order the program queues them.
        /// </summary>
        private static List<string> Queue(string folder)
        {
            List<string> files = new List<string>();
            // Every file is listed, text files included, in the order GetFiles returns them;
            // callers that need only pictures remove the rest, as the wrap test does with .txt.
            foreach (FileInfo file in new DirectoryInfo(folder).GetFiles())
                files.Add(file.FullName);
            return files;
        }

        /// <summary>
        /// Both modes are written to the DorteRioMainForm settings before Gui.Start so that the
        /// form reads them when it starts; writing them after the start would leave the form on the
        /// earlier values. Each value is stored as its enum value cast to int.
        /// </summary>
        private static DorteRioMainForm StartWithRatio(RatioMode ratioMode, CropMethod cropMethod, params string[] args)
        {
            MMApplication.GetSettings().SetIntValue("DorteRioMainForm", "RatioMode", (int)ratioMode);
            MMApplication.GetSettings().SetIntValue("DorteRioMainForm", "CropMethod", (int)cropMethod);
            return Gui.Start(args);
        }

        [Fact]
        public void OpenDialogShowsOnePictureAndSeveralFilesFormAQueue()
        {
            string folder = Gui.NewFolder();
            string first = Gui.Picture(folder, "first.png", 60, 40);
            string second = Gui.Picture(folder, "second.jpg", 40, 60);
            string broken = Path.Combine(folder, "broken.png");
            File.WriteAllText(broken, "no picture");

            // Started without a file, Ctrl+O opens the dialog, and the answer picks the portrait
            // 40x60 picture; the label shows its size, and under 3:2 truncation the frame is 40
            // wide, the picture's own width.
            using (DorteRioMainForm form = StartWithRatio(RatioMode.ratio_3_2, CropMethod.trunc_method))
            {
                Gui.Answer(delegate { Gui.Press(form, Keys.Control | Keys.O); }, Gui.FileName(second, -1, "Open"));
                Assert.Equal(second, form.PictureBox.LoadedImageFileName);
                Assert.Equal("Image size: 40x60", Gui.Find<Label>(form, "imageSizeLabel").Text);
                Assert.Equal(40f, form.PictureBox.DesiredResolution.x);
            }

            // The broken file still counts as a queue entry, so the postfix shows three files, not
            // two.
            using (DorteRioMainForm form = Gui.Start(first, broken, second))
            {
                Assert.Equal(first, form.PictureBox.LoadedImageFileName);
                Assert.Equal("/ 3", form.RightStatusLabel.Postfix);
                // Stepping onto the broken file unloads the view and logs the error instead of
                // stopping; the next step still reaches the third entry.
                form.DoNextFile(form, EventArgs.Empty);
                Assert.False(form.PictureBox.Loaded);
                Assert.Contains("Error: Unable to load '" + broken + "'", Gui.LogText(form));
                form.DoNextFile(form, EventArgs.Empty);
                Assert.Equal(second, form.PictureBox.LoadedImageFileName);
                // CurrentFileIndex counts from one, so the third argument gives 3.
                Assert.Equal(3, form.CurrentFileIndex);
            }

            // A folder only builds the queue; its first picture is a key away.
            string otherFolder = Gui.NewFolder();
            Gui.Picture(otherFolder, "a.png", 30, 20);
            Gui.Picture(otherFolder, "b.png", 30, 20);
            using (DorteRioMainForm form = Gui.Start(otherFolder))
            {
                // Nothing is loaded yet, but both pictures are already counted; Home then loads
                // the first in queue order.
                Assert.False(form.PictureBox.Loaded);
                Assert.Equal("/ 2", form.RightStatusLabel.Postfix);
                Gui.Press(form, Keys.Home);
                Assert.Equal(Queue(otherFolder)[0], form.PictureBox.LoadedImageFileName);
            }
        }

        [Fact]
        public void KeysAndSpinnerGoThroughTheFolderAndWrap()
        {
            string folder = Gui.NewFolder();
            Gui.Picture(folder, "a.png", 30, 20);
            Gui.Picture(folder, "b.png", 30, 20);
            Gui.Picture(folder, "c.png", 30, 20);
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "no picture");
            // Queue lists notes.txt too; removing it leaves the three pictures the program queues,
            // so files[i] matches the expected order.
            List<string> files = Queue(folder);
            files.RemoveAll(delegate(string file) { return file.EndsWith(".txt"); });

            using (DorteRioMainForm form = Gui.Start(files[1]))
            {
                // Keys.Next is Page Down and Keys.Back is Backspace. From the middle file, two
                // steps forward go past the end and wrap to the first; one step back from the
                // first wraps to the last.
                Gui.Press(form, Keys.Next);
                Assert.Equal(files[2], form.PictureBox.LoadedImageFileName);
                Assert.Equal("/ 3", form.RightStatusLabel.Postfix);
                Gui.Press(form, Keys.Next);
                Assert.Equal(files[0], form.PictureBox.LoadedImageFileName);
                Gui.Press(form, Keys.Back);
                Assert.Equal(files[2], form.PictureBox.LoadedImageFileName);
                Gui.Press(form, Keys.Home);
                Assert.Equal(files[0], form.PictureBox.LoadedImageFileName);
                Gui.Press(form, Keys.End);
                Assert.Equal(files[2], form.PictureBox.LoadedImageFileName);
                // Setting the spinner loads a file by its one-based position: 2 gives files[1],
                // and 4, one past the three files, wraps round to files[0].
                form.RightStatusLabel.Value = 2;
                Assert.Equal(files[1], form.PictureBox.LoadedImageFileName);
                form.RightStatusLabel.Value = 4;
                Assert.Equal(files[0], form.PictureBox.LoadedImageFileName);
            }

            // Started with a relative path, the next file is still the one after it in its folder.
            string relative = new Uri(Environment.CurrentDirectory + "/").MakeRelativeUri(new Uri(files[1])).ToString();
            using (DorteRioMainForm form = Gui.Start(relative))
            {
                Gui.Press(form, Keys.Next);
                Assert.Equal(files[2], form.PictureBox.LoadedImageFileName);
                Assert.Equal(3, form.CurrentFileIndex);
            }
        }

        [Fact]
        public void AfterOpeningTheFirstFileOfAnotherFolderTheNextIsItsSecond()
        {
            string folder = Gui.NewFolder();
            for (int i = 0; i < 3; i++)
                Gui.Picture(folder, "a" + i + ".png", 30, 20);
            string otherFolder = Gui.NewFolder();
            for (int i = 0; i < 4; i++)
                Gui.Picture(otherFolder, "b" + i + ".png", 30, 20);
            List<string> files = Queue(folder);
            List<string> otherFiles = Queue(otherFolder);

            using (DorteRioMainForm form = Gui.Start(files[1]))
            {
                Gui.Press(form, Keys.Next);
                // Index 3 shows that the first folder's queue is in use before the switch.
                Assert.Equal(3, form.CurrentFileIndex);
                // Opening a file from another folder replaces the queue with that folder's four
                // pictures, so Next goes to otherFiles[1] and not back into the first folder.
                form.DoOnCmdLineArgs(new string[] { otherFiles[0] });
                Gui.Press(form, Keys.Next);
                Assert.Equal(otherFiles[1], form.PictureBox.LoadedImageFileName);
            }
        }

        [Fact]
        public void RatioAndCropMethodFromRadioButtonsAndMenusRecomputeTheFrame()
        {
            string folder = Gui.NewFolder();
            string picture = Gui.Picture(folder, "wide.png", 60, 40);

            using (DorteRioMainForm form = StartWithRatio(RatioMode.ratio_3_2, CropMethod.trunc_method, picture))
            {
                List<RadioButton> ratioButtons = StartTests.RadioButtons(form, "ratioGroupBox");
                // The fourth ratio button is enabled only when more than one screen is attached.
                Assert.Equal(Screen.AllScreens.Length > 1, ratioButtons[3].Enabled);
                // The second button is the icon ratio; on the 60x40 picture under truncation the
                // frame becomes 40 wide, the picture's height, and the output width is 32.
                ratioButtons[1].Checked = true;
                Assert.Equal(RatioMode.ratio_icon, form.SelectedRatioMode.RatioMode);
                Assert.Equal(40f, form.PictureBox.DesiredResolution.x);
                Assert.Equal(32f, form.PictureBox.OutputRes.x);

                ToolStripMenuItem cropMenu = (ToolStripMenuItem)form.PictureBox.ContextMenuStrip.Items["cropMethodMenuItem"];
                // Choosing expand from the context menu also checks the matching radio button, so
                // menu and group box stay in step. Expanding the 60x40 picture to a square frame
                // makes it 60 high, and 60 − 40 = 20 rows of margin go on top.
                cropMenu.DropDownItems[1].PerformClick();
                Assert.Equal(CropMethod.expand_method, form.SelectedCropMethod.CropMethod);
                Assert.True(StartTests.RadioButtons(form, "cropMethodGroupBox")[1].Checked);
                Assert.Equal(60f, form.PictureBox.DesiredResolution.y);
                Assert.Equal(20, form.PictureBox.TopMarigin);

                // The fifth button is the custom ratio, set by the first two NumericUpDown
                // controls in the group box. A 2:1 ratio on the 40-high picture gives a frame 80
                // wide, and 80 − 60 = 20 columns of margin on the left.
                ratioButtons[4].Checked = true;
                List<NumericUpDown> spinBoxes = new List<NumericUpDown>();
                foreach (Control control in Gui.Find<GroupBox>(form, "ratioGroupBox").Controls)
                    if (control is NumericUpDown)
                        spinBoxes.Add((NumericUpDown)control);
                spinBoxes[0].Value = 2;
                spinBoxes[1].Value = 1;
                Assert.Equal(80f, form.PictureBox.DesiredResolution.x);
                Assert.Equal(20, form.PictureBox.LeftMarigin);

                // The sixth button is the custom resolution, set by the third and fourth spin
                // boxes; 9999x10000 is refused, and an error is logged.
                ratioButtons[5].Checked = true;
                spinBoxes[2].Value = 9999;
                spinBoxes[3].Value = 10000;
                Assert.Contains("Error: Resolution 9999x10000 is not supported", Gui.LogText(form));
            }

            // A ratio set before its spin boxes exist is taken by them.
            CustomRatio customRatio = new CustomRatio(new MMImageRatios(), "Custom ratio");
            // The value is set before CreateRadioButton builds the controls; the assertion checks
            // that building them keeps 500 and does not overwrite it.
            customRatio.SetRatioX(500);
            int itemHeight;
            customRatio.CreateRadioButton(new GroupBox(), 10, 16, out itemHeight);
            Assert.Equal(500f, customRatio.RatioX);
        }

        [Fact]
        public void FrameMovesByButtonsKeysWheelAndMouseAndKeepsItsPlaceOnTheNextPicture()
        {
            string folder = Gui.NewFolder();
            string first = Gui.Picture(folder, "first.png", 60, 40);
            string second = Gui.Picture(folder, "second.png", 60, 40);

            using (DorteRioMainForm form = StartWithRatio(RatioMode.ratio_icon, CropMethod.trunc_method, first, second))
            {
                // Under the icon ratio the 40-wide square frame can slide 60 − 40 = 20 columns
                // across the 60x40 picture, so MaxFromLeft is 20.
                Assert.Equal(20, form.PictureBox.MaxFromLeft);
                // The button and Ctrl+Right each move the frame one column right, giving 2; the
                // left button then takes it back to 1.
                Gui.Find<Button>(form, "moveRightButton").PerformClick();
                Gui.Press(form, Keys.Control | Keys.Right);
                Assert.Equal(2, form.PictureBox.FromLeft);
                Gui.Find<Button>(form, "moveLeftButton").PerformClick();
                Assert.Equal(1, form.PictureBox.FromLeft);

                // OnMouseWheel is protected, so it is called through reflection; a delta of 120 is
                // one wheel notch and moves the frame one column left, from 1 to 0.
                typeof(Control).GetMethod("OnMouseWheel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(form.PictureBox, new object[] { new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120) });
                Assert.Equal(0, form.PictureBox.FromLeft);

                // Dragging from the middle of the occupied rectangle by its full width asks for
                // more than the frame can move, so the position stops at MaxFromLeft, 20.
                Rectangle occupied = form.PictureBox.OccupiedRec;
                Point inside = new Point(occupied.X + occupied.Width / 2, occupied.Y + occupied.Height / 2);
                form.PictureBox.DoMouseDown(form.PictureBox, new MouseEventArgs(MouseButtons.Left, 1, inside.X, inside.Y, 0));
                form.PictureBox.DoMouseMove(form.PictureBox, new MouseEventArgs(MouseButtons.Left, 0, inside.X + occupied.Width, inside.Y, 0));
                form.PictureBox.DoMouseUp(form.PictureBox, new MouseEventArgs(MouseButtons.Left, 1, inside.X + occupied.Width, inside.Y, 0));
                Assert.Equal(20, form.PictureBox.FromLeft);

                // One step left gives 19; the next picture has the same 60x40 size, so the frame
                // keeps that position.
                Gui.Find<Button>(form, "moveLeftButton").PerformClick();
                form.DoNextFile(form, EventArgs.Empty);
                Assert.Equal(second, form.PictureBox.LoadedImageFileName);
                Assert.Equal(19, form.PictureBox.FromLeft);
            }

            // A stored resolution that is too large leaves the picture without a frame.
            MMApplication.GetSettings().SetIntValue("DorteRioMainForm", "CustomResX", 9999);
            MMApplication.GetSettings().SetIntValue("DorteRioMainForm", "CustomResY", 10000);
            using (DorteRioMainForm form = StartWithRatio(RatioMode.ratio_custom_res, CropMethod.trunc_method, first))
            {
                Assert.Contains("Error: Resolution 9999x10000 is not supported", Gui.LogText(form));
                typeof(Control).GetMethod("OnMouseWheel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(form.PictureBox, new object[] { new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120) });
                Assert.Equal(0, form.PictureBox.FromTop);
            }
        }
    
        /// <summary>
        /// Saves the frame as PNG under fileName, confirming that the frame is the whole picture.
        /// </summary>
        internal static void SaveWholePicture(DorteRioMainForm form, string fileName)
        {
            Gui.Answer(delegate { form.DoSave(form, EventArgs.Empty); }, Gui.Click("OK"), Gui.FileName(fileName, 2, "Save"));
        }

        private static void AssertSameQuarters(Image expected, string fileName)
        {
            // The saved file and the preview are compared by size and by one pixel 5 pixels in
            // from each corner, one per quarter, so a turn or flip applied differently in the
            // saved file changes at least one sample whenever the quarters differ.
            using (Bitmap saved = new Bitmap(fileName))
            using (Bitmap shown = new Bitmap(expected))
            {
                Assert.Equal(shown.Size, saved.Size);
                foreach (Point point in new Point[] { new Point(5, 5), new Point(shown.Width - 5, 5), new Point(5, shown.Height - 5), new Point(shown.Width - 5, shown.Height - 5) })
                    Assert.Equal(shown.GetPixel(point.X, point.Y).ToArgb(), saved.GetPixel(point.X, point.Y).ToArgb());
            }
        }

        [Fact]
        public void SavedPictureMatchesThePreviewAfterRotatingAndFlippingInEitherOrder()
        {
            string folder = Gui.NewFolder();
            string picture = Gui.Picture(folder, "picture.png", 60, 40);
            // CustomX 2 and CustomY 3 make the custom ratio 2:3 for the ratio_custom start below.
            MMApplication.GetSettings().SetIntValue("DorteRioMainForm", "CustomX", 2);
            MMApplication.GetSettings().SetIntValue("DorteRioMainForm", "CustomY", 3);

            // Without a picture there is nothing to flip.
            using (DorteRioMainForm form = Gui.Start())
            {
                // Alt+Space flips; with nothing loaded it must leave the form without a picture
                // rather than fail.
                Gui.Press(form, Keys.Alt | Keys.Space);
                Assert.False(form.PictureBox.Loaded);
            }

            using (DorteRioMainForm form = StartWithRatio(RatioMode.ratio_custom, CropMethod.trunc_method, picture))
            {
                Button rotateButton = Gui.Find<Button>(form, "rotateButton");
                Button mirrorButton = Gui.Find<Button>(form, "mirrorButton");
                // Rotating comes first and flipping second here; saving twice checks that the
                // first save does not change the state that the second save sees.
                rotateButton.PerformClick();
                Gui.Press(form, Keys.Alt | Keys.Space);
                Assert.Equal("Image orientation: 90 degrees right", rotateButton.Text);
                Assert.Equal("Flipped horizontally: Yes", mirrorButton.Text);
                SaveWholePicture(form, Path.Combine(folder, "rotated_flipped1.png"));
                SaveWholePicture(form, Path.Combine(folder, "rotated_flipped2.png"));
                AssertSameQuarters(form.PictureBox.PreviewImage, Path.Combine(folder, "rotated_flipped1.png"));
                AssertSameQuarters(form.PictureBox.PreviewImage, Path.Combine(folder, "rotated_flipped2.png"));

                // The second flip undoes the first, and three Ctrl+Space presses add 270 degrees
                // to the 90 already set, so both return to the original. Flip then comes before
                // rotate, the opposite order, and the save must again match the preview.
                mirrorButton.PerformClick();
                for (int i = 0; i < 3; i++)
                    Gui.Press(form, Keys.Control | Keys.Space);
                Assert.Equal("Image orientation: original", rotateButton.Text);
                mirrorButton.PerformClick();
                rotateButton.PerformClick();
                SaveWholePicture(form, Path.Combine(folder, "flipped_rotated.png"));
                AssertSameQuarters(form.PictureBox.PreviewImage, Path.Combine(folder, "flipped_rotated.png"));
            }
        }
    }
}
