/*
 * Holds one public integer constant, read through the class name.
 */
namespace MilaVia.Types
{
    public class BaseClass
    {
        public const int dayOfTheDays = 6;

    }
}
