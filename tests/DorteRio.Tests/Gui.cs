using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MilaVia.Classes;
using Xunit;

namespace DorteRio.Tests
{
    /// <summary>
    /// Starts the main form as the program does and answers the modal windows it opens.
    /// </summary>
    internal static class Gui
    {
        public static DorteRioMainForm Start(params string[] args)
        {
            DorteRioMainForm form = new DorteRioMainForm();
            typeof(MMApplication).GetField("commandLineArgs", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, args);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Runs action; each modal window it opens is handed, in turn, to the next answer, once it
        /// has been open for a tick of the timer. A window past the answers is cancelled and fails
        /// the test.
        /// </summary>
        public static void Answer(Action action, params Action<Form>[] answers)
        {
            Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
            List<Form> seen = new List<Form>();
            List<Form> answered = new List<Form>();
            string unexpected = null;
            bool answering = false;
            Timer timer = new Timer();
            timer.Interval = 300;
            timer.Tick += delegate
            {
                if (answering)
                    return;
                foreach (Form form in ToList(Application.OpenForms))
                {
                    if (!form.Modal || !form.Visible || answered.Contains(form))
                        continue;
                    if (!seen.Contains(form))
                    {
                        seen.Add(form);
                        continue;
                    }
                    answered.Add(form);
                    answering = true;
                    try
                    {
                        if (queue.Count > 0)
                        {
                            queue.Dequeue()(form);
                        }
                        else
                        {
                            unexpected = form.Text;
                            form.DialogResult = DialogResult.Cancel;
                        }
                    }
                    finally
                    {
                        answering = false;
                    }
                    return;
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            Assert.Empty(queue);
            Assert.Null(unexpected);
        }

        private static List<Form> ToList(FormCollection forms)
        {
            List<Form> list = new List<Form>();
            foreach (Form form in forms)
                list.Add(form);
            return list;
        }

        public static string LogText(DorteRioMainForm form)
        {
            List<string> lines = new List<string>();
            foreach (ListViewItem item in form.MMLogView.Items)
                lines.Add(item.SubItems[1].Text + ": " + item.SubItems[2].Text);
            return String.Join("\n", lines.ToArray());
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// A picture whose four quarters are red, green, blue and yellow, from the top left
        /// clockwise, so a turn or a flip shows.
        /// </summary>
        public static string Picture(string folder, string name, int width, int height)
        {
            string fileName = Path.Combine(folder, name);
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.FillRectangle(Brushes.Red, 0, 0, width / 2, height / 2);
                    graphics.FillRectangle(Brushes.Lime, width / 2, 0, width - width / 2, height / 2);
                    graphics.FillRectangle(Brushes.Blue, width / 2, height / 2, width - width / 2, height - height / 2);
                    graphics.FillRectangle(Brushes.Yellow, 0, height / 2, width / 2, height - height / 2);
                }
                bitmap.Save(fileName, Path.GetExtension(name) == ".jpg" ? ImageFormat.Jpeg : ImageFormat.Png);
            }
            return fileName;
        }

        /// <summary>
        /// Raises the key as the form gets it; the form previews its keys.
        /// </summary>
        public static void Press(Control control, Keys keys)
        {
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new KeyEventArgs(keys) });
        }

        private static List<Control> AllControls(Control parent)
        {
            List<Control> controls = new List<Control>();
            foreach (Control control in parent.Controls)
            {
                controls.Add(control);
                controls.AddRange(AllControls(control));
            }
            return controls;
        }

        /// <summary>
        /// An answer that clicks the window's button with that text.
        /// </summary>
        public static Action<Form> Click(string buttonText)
        {
            return delegate(Form dialog)
            {
                foreach (Control control in AllControls(dialog))
                    if (control is Button && control.Text == buttonText)
                    {
                        ((Button)control).PerformClick();
                        return;
                    }
                Assert.Fail("no button " + buttonText + " in " + dialog.Text);
            };
        }

        /// <summary>
        /// A file dialog's file type and file name boxes, in that order.
        /// </summary>
        public static List<ComboBox> ComboBoxes(Form dialog)
        {
            List<ComboBox> comboBoxes = new List<ComboBox>();
            foreach (Control control in AllControls(dialog))
                if (control.GetType() == typeof(ComboBox))
                    comboBoxes.Add((ComboBox)control);
            return comboBoxes;
        }

        /// <summary>
        /// An answer for a file dialog: the file name typed, and the file type chosen when one is
        /// given (its index in the filter), then the dialog's own button.
        /// </summary>
        public static Action<Form> FileName(string fileName, int typeIndex, string buttonText)
        {
            return delegate(Form dialog)
            {
                List<ComboBox> comboBoxes = ComboBoxes(dialog);
                if (typeIndex >= 0)
                    comboBoxes[0].SelectedIndex = typeIndex;
                comboBoxes[1].Text = fileName;
                Click(buttonText)(dialog);
            };
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dorterio_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
