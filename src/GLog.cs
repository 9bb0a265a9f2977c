using System;
using System.IO;

namespace PosServer
{
    public static class GLog
    {
        static readonly object _lock = new object();

        /// <summary>
        /// Appends a dated line to PosServer.log beside the exe.
        /// </summary>
        public static void WriteLog2(string msg)
        {
            lock (_lock)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PosServer.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + msg + Environment.NewLine);
            }
        }
    }
}
