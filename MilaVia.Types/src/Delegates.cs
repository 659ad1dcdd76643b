namespace MilaVia.Types
{
    /// <summary>
    /// Called when file needs execution
    /// </summary>
    public delegate void OnProcessFile(string fileName);

    /// <summary>
    /// Called when menu is to be updated
    /// </summary>
    public delegate void OnUpdateCommand(ref UpadateCommandStruct updateCommandStruct);

    /// <summary>
    /// Passed by ref, so a handler's changes reach the caller. The default value has both fields
    /// false.
    /// </summary>
    public struct UpadateCommandStruct
    {
        public bool enabled;
        public bool visible;
    }
}
