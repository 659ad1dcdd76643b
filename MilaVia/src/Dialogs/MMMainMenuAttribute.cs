namespace MilaVia.Dialogs
{
    /// <summary>
    /// An item of the main form's menu. The text is its path, e.g. "File|{10}Open...", where
    /// {n} orders the items of a menu.
    /// </summary>
    public class MMMainMenuAttribute : MMCommandAttribute
    {
        public MMMainMenuAttribute(string path, string icon) : base(path, icon, null)
        {
        }

        public MMMainMenuAttribute(string path, string icon, string updateMethod) : base(path, icon, updateMethod)
        {
        }
    }
}
