using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MilaVia.Types;
using MilaVia.Dialogs;

namespace MilaVia.Classes
{
    /// <summary>
    /// The program's start and its shared services: the main form, the settings, the log and the
    /// translation. No translation data ships, so texts come back as written.
    /// </summary>
    public static class MMApplication
    {
        #region Fields

        /// <summary>
        /// Set by the MMMainForm constructor, so the form is known while it is still being built.
        /// </summary>
        internal static MMMainForm mainForm = null;

        /// <summary>
        /// The program's command-line arguments, handed to the main form once it is shown.
        /// </summary>
        internal static string[] commandLineArgs = null;

        private static MMSettings settings = null;

        #endregion

        #region Start

        /// <summary>
        /// Runs the message loop on the main form; its DoOnCmdLineArgs gets args once it is shown.
        /// </summary>
        public static void Run(MMMainForm form, string[] args)
        {
            commandLineArgs = args;
            Application.Run(form);
        }

        public static MMMainForm GetMainForm()
        {
            return mainForm;
        }

        #endregion

        #region Settings

        /// <summary>
        /// The name of the program's assembly; it names its settings folder and registry key.
        /// </summary>
        internal static string ProductName
        {
            get
            {
                Assembly entryAssembly = Assembly.GetEntryAssembly();
                return entryAssembly != null ? entryAssembly.GetName().Name : "MilaVia";
            }
        }

        /// <summary>
        /// The folder of the program's own files under the user's application data, created on
        /// first use.
        /// </summary>
        public static string GetSettingsDirectory()
        {
            string directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProductName);
            Directory.CreateDirectory(directory);
            return directory;
        }

        public static MMSettings GetSettings()
        {
            if (settings == null)
            {
                settings = new MMSettings(Path.Combine(GetSettingsDirectory(), "settings.ini"));
            }
            return settings;
        }

        #endregion

        #region Log and translation

        /// <summary>
        /// Writes into the main form's log view, or to the error stream when there is none.
        /// </summary>
        public static void DoAddLogMessage(string source, string message, MMLogMessageType messageType)
        {
            if (mainForm != null && !mainForm.IsDisposed)
            {
                mainForm.MMLogView.AddMessage(source, message, messageType);
            }
            else
            {
                Console.Error.WriteLine(messageType.ToString() + ": " + message);
            }
        }

        public static string DoTranslate(string text)
        {
            return text;
        }

        public static string FormatT(string format, params object[] args)
        {
            return String.Format(DoTranslate(format), args);
        }

        #endregion
    }
}
