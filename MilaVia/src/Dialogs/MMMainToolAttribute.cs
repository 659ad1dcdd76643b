namespace MilaVia.Dialogs
{
    /// <summary>
    /// A button of the main form's toolbar.
    /// </summary>
    public class MMMainToolAttribute : MMCommandAttribute
    {
        public MMMainToolAttribute(string text, string icon) : base(text, icon, null)
        {
        }

        public MMMainToolAttribute(string text, string icon, string updateMethod) : base(text, icon, updateMethod)
        {
        }
    }
}
