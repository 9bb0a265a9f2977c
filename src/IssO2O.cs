using System.Runtime.InteropServices;
using System.Text;

namespace PosServer
{
    /// <summary>
    /// The native dongle library. InitPos checks the dongle and licence for a product on the
    /// database that the connection with session id spid uses; 0 is success.
    /// </summary>
    public static class IssO2O
    {
        public static int spdid;
        public static bool InitSucess;

        [DllImport("IssO2O.dll", CharSet = CharSet.Ansi)]
        public static extern int InitPos(string prodType, string appName, string dataSource,
            string dbName, string uid, string pwd, int spid);

        /// <summary>
        /// Fills info with the dongle's tab-separated fields, the dongle number first.
        /// </summary>
        [DllImport("IssO2O.dll", CharSet = CharSet.Ansi)]
        public static extern bool GetDongleInfo(string ip, string dbName, StringBuilder info, int len);
    }
}
