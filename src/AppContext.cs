namespace PosServer
{
    /// <summary>
    /// Program-wide settings and helpers.
    /// </summary>
    public static class AppContext
    {
        /// <summary>
        /// True writes the registration website's replies to the log; set at start from the local INI.
        /// </summary>
        public static bool IsDebug;

        public static string DESDecrypt(string text)
        {
            return DESEncrypt.Decrypt(text);
        }
    }
}
