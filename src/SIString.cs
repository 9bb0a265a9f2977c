using System;

namespace PosServer
{
    public static class SIString
    {
        /// <summary>
        /// The value as text; "" for null and DBNull.
        /// </summary>
        public static string TryStr(object value)
        {
            return value == null || value == DBNull.Value ? string.Empty : value.ToString();
        }
    }
}
