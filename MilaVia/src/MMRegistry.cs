namespace MilaVia.Classes
{
    /// <summary>
    /// Registry values live under the current user's key.
    /// </summary>
    public static class MMRegistry
    {
        /// <summary>
        /// The default that tells a missing value from any stored one.
        /// </summary>
        public const int MMKeyNotFound = -1;
    }
}
