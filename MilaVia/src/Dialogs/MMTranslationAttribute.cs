using System;

namespace MilaVia.Dialogs
{
    /// <summary>
    /// Tells whether the text of a form's control is to be translated.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class MMTranslationAttribute : Attribute
    {
        private bool translate;

        public MMTranslationAttribute(bool translate)
        {
            this.translate = translate;
        }

        public bool Translate { get { return this.translate; } }
    }
}
