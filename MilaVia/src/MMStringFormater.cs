using System.Collections.Generic;

namespace MilaVia.Classes
{
    /// <summary>
    /// One placeholder of a name pattern: its name, a description for the user and the callback
    /// that gives its text.
    /// </summary>
    public class MMStringFormater
    {
        /// <summary>
        /// parameter is the placeholder as written, e.g. "[%DateTime;yyyy%]", which a callback
        /// returns when it has no value; arguments are the parts after the name.
        /// </summary>
        public delegate string GetFormaterValue(string parameter, IList<object> arguments, object sender);

        private string name;
        private string description;
        private GetFormaterValue getValue;

        public string Name { get { return this.name; } }
        public string Description { get { return this.description; } }

        public MMStringFormater(string name, string description, GetFormaterValue getValue)
        {
            this.name = name;
            this.description = description;
            this.getValue = getValue;
        }

        public string GetValue(string parameter, IList<object> arguments, object sender)
        {
            return this.getValue(parameter, arguments, sender);
        }

        public override string ToString()
        {
            return "[%" + this.name + "%]  " + MMApplication.DoTranslate(this.description);
        }
    }
}
