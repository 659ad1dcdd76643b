using System;

namespace MilaVia.Classes
{
    /// <summary>
    /// A kind of file known by its extensions; the first one is the one a saved file gets.
    /// Extensions are kept without the dot.
    /// </summary>
    public class MMFileFormat
    {
        private string description;
        private string[] extensions;

        public MMFileFormat(string description, params string[] extensions)
        {
            this.description = description;
            this.extensions = extensions;
        }

        public string Extension { get { return this.extensions[0]; } }

        /// <summary>
        /// The pattern of a file dialog's filter, e.g. "*.jpg;*.jpeg".
        /// </summary>
        public string Pattern
        {
            get { return "*." + String.Join(";*.", this.extensions); }
        }

        /// <summary>
        /// True for any of the extensions, with or without the dot, in any case.
        /// </summary>
        public bool HasExtension(string extension)
        {
            if (String.IsNullOrEmpty(extension))
                return false;
            extension = extension.TrimStart('.');
            foreach (string ownExtension in this.extensions)
            {
                if (String.Compare(ownExtension, extension, StringComparison.OrdinalIgnoreCase) == 0)
                    return true;
            }
            return false;
        }

        public override string ToString()
        {
            return MMApplication.DoTranslate(this.description) + " (" + Pattern + ")";
        }
    }
}
