/*
 * Declares a callback type that reports an error caption, message and sender.
 */
namespace MilaVia.Types
{
    public delegate void MMOnError(string caption, string errorMessage, object sender);
}
