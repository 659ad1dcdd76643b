using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using MilaVia.Classes;
using MilaVia.Types;

namespace MilaVia.Dialogs
{
    /// <summary>
    /// A program's main window: a toolbar and a menu made from the form's [MMMainTool] and
    /// [MMMainMenu] methods, the client panel, a log view and a status bar.
    /// </summary>
    public class MMMainForm : MMForm
    {
        #region Fields

        /// <summary>
        /// The derived form's own controls go here.
        /// </summary>
        protected Panel clientPanel;

        private MMLogView logView;
        private ToolStrip toolStrip;
        private MenuStrip menuStrip;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusLabel;

        /// <summary>
        /// Each command's item and the method that enables and shows it (null: always on).
        /// </summary>
        private Dictionary<ToolStripItem, OnUpdateCommand> commands = new Dictionary<ToolStripItem, OnUpdateCommand>();

        private int updateCount = 0;
        private int lastCommandsUpdate = Environment.TickCount - 1000;

        #endregion

        public MMMainForm()
        {
            MMApplication.mainForm = this;

            this.clientPanel = new Panel();
            this.clientPanel.Dock = DockStyle.Fill;
            this.logView = new MMLogView();
            this.logView.Dock = DockStyle.Bottom;
            this.logView.Height = 80;
            this.logView.Visible = IsMainLogViewVisible();
            this.toolStrip = new ToolStrip();
            this.menuStrip = new MenuStrip();
            this.menuStrip.Visible = IsMainMenuVisible();
            this.statusStrip = new StatusStrip();
            this.statusStrip.AutoSize = false;
            this.statusStrip.Height = 26;
            this.statusLabel = new ToolStripStatusLabel();
            this.statusLabel.Spring = true;
            this.statusLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.statusStrip.Items.Add(this.statusLabel);

            // Docking goes from the last control added to the first, so the fill comes first.
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.logView);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.menuStrip);
            this.Controls.Add(this.statusStrip);
            this.MainMenuStrip = this.menuStrip;

            CreateCommands();

            AcceptDroppedFiles(this);
            AcceptDroppedFiles(this.clientPanel);
            this.clientPanel.ControlAdded += delegate(object sender, ControlEventArgs e) { AcceptDroppedFiles(e.Control); };

            Application.Idle += new EventHandler(OnApplicationIdle);
        }

        protected override void Dispose(bool disposing)
        {
            Application.Idle -= new EventHandler(OnApplicationIdle);
            if (MMApplication.mainForm == this)
                MMApplication.mainForm = null;
            base.Dispose(disposing);
        }

        #region Commands

        /// <summary>
        /// A text button for each [MMMainTool] method, and a menu item for each [MMMainMenu] one
        /// when the menu is shown, in the order the methods are written.
        /// </summary>
        private void CreateCommands()
        {
            List<MethodInfo> methods = new List<MethodInfo>(GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance));
            methods.Sort(delegate(MethodInfo m1, MethodInfo m2) { return m1.MetadataToken.CompareTo(m2.MetadataToken); });

            foreach (MethodInfo method in methods)
            {
                foreach (MMCommandAttribute attribute in method.GetCustomAttributes(typeof(MMCommandAttribute), false))
                {
                    ToolStripItem item;
                    if (attribute is MMMainToolAttribute)
                    {
                        item = new ToolStripButton(Translate(attribute.Text));
                        item.DisplayStyle = ToolStripItemDisplayStyle.Text;
                        this.toolStrip.Items.Add(item);
                    }
                    else if (IsMainMenuVisible())
                    {
                        item = CreateMenuItem(attribute.Text);
                    }
                    else
                    {
                        continue;
                    }
                    item.Click += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), this, method);
                    this.commands[item] = null;
                    if (attribute.UpdateMethod != null)
                        this.commands[item] = (OnUpdateCommand)Delegate.CreateDelegate(typeof(OnUpdateCommand), this, attribute.UpdateMethod);
                }
            }
        }

        /// <summary>
        /// Finds or makes each menu of the path "File|{10}Open..."; an item goes after the items
        /// of its menu whose {n} is not larger.
        /// </summary>
        private ToolStripMenuItem CreateMenuItem(string path)
        {
            ToolStripItemCollection items = this.menuStrip.Items;
            ToolStripMenuItem item = null;
            foreach (string part in path.Split('|'))
            {
                Match match = Regex.Match(part, @"^(?:\{(\d+)\})?(.*)$");
                int order = match.Groups[1].Success ? Int32.Parse(match.Groups[1].Value) : 0;
                string text = match.Groups[2].Value;

                item = items[text] as ToolStripMenuItem;
                if (item == null)
                {
                    item = new ToolStripMenuItem(Translate(text));
                    item.Name = text;
                    item.Tag = order;
                    int index = 0;
                    while (index < items.Count && (int)items[index].Tag <= order)
                        index++;
                    items.Insert(index, item);
                }
                items = item.DropDownItems;
            }
            return item;
        }

        /// <summary>
        /// Each command is enabled and shown as its update method says; both are set before the
        /// call, so a method that sets only one leaves the other on. At most one update in 500 ms:
        /// on X11 an update that asks the clipboard brings new messages, and so another idle.
        /// </summary>
        private void OnApplicationIdle(object sender, EventArgs e)
        {
            if (Environment.TickCount - this.lastCommandsUpdate < 500)
                return;
            this.lastCommandsUpdate = Environment.TickCount;
            foreach (KeyValuePair<ToolStripItem, OnUpdateCommand> command in this.commands)
            {
                UpadateCommandStruct updateCommandStruct = new UpadateCommandStruct();
                updateCommandStruct.enabled = true;
                updateCommandStruct.visible = true;
                if (command.Value != null)
                    command.Value(ref updateCommandStruct);
                command.Key.Enabled = updateCommandStruct.enabled;
                command.Key.Visible = updateCommandStruct.visible;
            }
        }

        #endregion

        #region Log and status bar

        public MMLogView MMLogView
        {
            get { return this.logView; }
        }

        public void AddInfoMessage(string message, object sender)
        {
            this.logView.AddMessage(MMUtils.GetAsString(sender), message, MMLogMessageType.Info);
        }

        public void AddWarningMessage(string message, object sender)
        {
            this.logView.AddMessage(MMUtils.GetAsString(sender), message, MMLogMessageType.Warning);
        }

        public void AddErrorMessage(string message, object sender)
        {
            this.logView.AddMessage(MMUtils.GetAsString(sender), message, MMLogMessageType.Error);
        }

        /// <summary>
        /// The text at the left of the status bar; null clears it.
        /// </summary>
        public string StatusBarMessage
        {
            get { return this.statusLabel.Text; }
            set { this.statusLabel.Text = value; }
        }

        /// <summary>
        /// A control shown at the right of the status bar; none by default.
        /// </summary>
        protected virtual Control MainStatusRightControl
        {
            get { return null; }
        }

        #endregion

        #region Update nesting

        public bool IsBusy
        {
            get { return this.updateCount > 0; }
        }

        /// <summary>
        /// The first BeginUpdate calls OnBeginUpdate; the EndUpdate that ends the last calls
        /// OnEndUpdate, then UpdateControls.
        /// </summary>
        public void BeginUpdate()
        {
            this.updateCount++;
            if (this.updateCount == 1)
                OnBeginUpdate();
        }

        public void EndUpdate()
        {
            if (this.updateCount == 0)
                return;
            this.updateCount--;
            if (this.updateCount == 0)
            {
                OnEndUpdate();
                UpdateControls();
            }
        }

        protected virtual void OnBeginUpdate()
        {
        }

        protected virtual void OnEndUpdate()
        {
        }

        #endregion

        #region Settings

        /// <summary>
        /// The form's values are kept in a settings section named after its type.
        /// </summary>
        protected int GetIntValue(string key, int defaultValue)
        {
            return MMApplication.GetSettings().GetIntValue(GetType().Name, key, defaultValue);
        }

        protected void SetIntValue(string key, int value)
        {
            MMApplication.GetSettings().SetIntValue(GetType().Name, key, value);
        }

        protected Color GetColorValue(string key, Color defaultValue)
        {
            return Color.FromArgb(GetIntValue(key, defaultValue.ToArgb()));
        }

        protected void SetColorValue(string key, Color value)
        {
            SetIntValue(key, value.ToArgb());
        }

        /// <summary>
        /// A value under the current user's Software\product key, or defaultValue when it is
        /// missing.
        /// </summary>
        protected int GetRegistryValue(string name, int defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\" + MMApplication.ProductName))
            {
                if (key != null && key.GetValue(name) != null)
                    return Convert.ToInt32(key.GetValue(name));
            }
            return defaultValue;
        }

        #endregion

        #region Virtual hooks

        public virtual void DoExit(Object sender, EventArgs e)
        {
            Close();
        }

        public virtual void DoAbout(Object sender, EventArgs e)
        {
        }

        public virtual void CustomTranslate()
        {
        }

        /// <summary>
        /// Called once the form loads.
        /// </summary>
        public virtual void OnTranslate()
        {
            CustomTranslate();
        }

        protected virtual bool IsMainLogViewVisible()
        {
            return true;
        }

        protected virtual bool IsMainMenuVisible()
        {
            return true;
        }

        /// <summary>
        /// While true, files or folders dropped on the form go to DoOnDropFiles.
        /// </summary>
        protected virtual bool AllowDragAndDropFiles()
        {
            return false;
        }

        /// <summary>
        /// No translation ships, so no languages are offered whatever this answers.
        /// </summary>
        protected virtual bool AllowLanguagesMenu()
        {
            return false;
        }

        protected virtual void DoOnDropFiles(string[] files)
        {
        }

        /// <summary>
        /// Called with the program's arguments, as full paths, once the form is shown.
        /// </summary>
        public virtual void DoOnCmdLineArgs(string[] args)
        {
        }

        #endregion

        #region Form events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Control rightControl = MainStatusRightControl;
            if (rightControl != null)
            {
                ToolStripControlHost host = new ToolStripControlHost(rightControl);
                host.AutoSize = false;
                host.Size = rightControl.Size;
                host.Visible = rightControl.Visible;
                rightControl.VisibleChanged += delegate { host.Visible = rightControl.Visible; };
                this.statusStrip.Items.Add(host);
            }
            OnTranslate();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            string[] args = MMApplication.commandLineArgs;
            MMApplication.commandLineArgs = null;
            if (args != null && args.Length > 0)
                DoOnCmdLineArgs(Array.ConvertAll(args, Path.GetFullPath));
        }

        private void AcceptDroppedFiles(Control control)
        {
            control.AllowDrop = true;
            control.DragEnter += new DragEventHandler(OnFilesDragEnter);
            control.DragDrop += new DragEventHandler(OnFilesDragDrop);
        }

        private void OnFilesDragEnter(object sender, DragEventArgs e)
        {
            if (AllowDragAndDropFiles() && e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        private void OnFilesDragDrop(object sender, DragEventArgs e)
        {
            if (AllowDragAndDropFiles() && e.Data.GetDataPresent(DataFormats.FileDrop))
                DoOnDropFiles((string[])e.Data.GetData(DataFormats.FileDrop));
        }

        #endregion
    }
}
