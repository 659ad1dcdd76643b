using System;
using System.Collections.Generic;
using System.IO;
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
            typeof(MMApplication).GetField("commandLineArgs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, args);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Runs action; each modal window it opens is handed, in turn, to the next answer.
        /// </summary>
        public static void Answer(Action action, params Action<Form>[] answers)
        {
            Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
            List<Form> answered = new List<Form>();
            EventHandler idle = delegate
            {
                foreach (Form form in new List<Form>(Application.OpenForms.Count > 0 ? ToList(Application.OpenForms) : new List<Form>()))
                {
                    if (form.Modal && form.Visible && !answered.Contains(form) && queue.Count > 0)
                    {
                        answered.Add(form);
                        queue.Dequeue()(form);
                        return;
                    }
                }
            };
            Application.Idle += idle;
            try
            {
                action();
            }
            finally
            {
                Application.Idle -= idle;
            }
            Assert.Empty(queue);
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

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dorterio_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
