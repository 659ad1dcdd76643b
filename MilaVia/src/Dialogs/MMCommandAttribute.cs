using System;

namespace MilaVia.Dialogs
{
    /// <summary>
    /// Marks a form's method, an EventHandler, as a command. UpdateMethod names the form's
    /// OnUpdateCommand method that enables and shows it; without one it is always on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public abstract class MMCommandAttribute : Attribute
    {
        private string text;
        private string icon;
        private string updateMethod;

        protected MMCommandAttribute(string text, string icon, string updateMethod)
        {
            this.text = text;
            this.icon = icon;
            this.updateMethod = updateMethod;
        }

        public string Text { get { return this.text; } }
        public string Icon { get { return this.icon; } }
        public string UpdateMethod { get { return this.updateMethod; } }
    }
}
