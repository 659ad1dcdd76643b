/*
 * Defines two enumerations, one for log message severity and one for supported file operations.
 */
namespace MilaVia.Types
{
    public enum MMLogMessageType
    {
        Unkown = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
        Error_Debug = 4
    }

    public enum MMFileOperationSupported
    {
        operation_OpenSave = 0,
        operation_Save = 1,
        operation_Open = 2,
    }
}
