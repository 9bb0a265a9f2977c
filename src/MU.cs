using System;

namespace PosServer
{
    public static class MU
    {
        /// <summary>
        /// An exception's full detail: type, message, stack trace and inner exceptions.
        /// </summary>
        public static string GED(Exception ex)
        {
            return ex.ToString();
        }
    }
}
