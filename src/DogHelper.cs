/*
 * Opens a connection to the shop database, reads that session's id into IssO2O.spdid and passes it
 * to InitPos while the connection is still open. The dongle is then read through GetDongleInfo. A
 * non-zero InitPos result, an exception, or a reply with fewer than three tab-separated fields all
 * keep the default number. Only InitPos failures and exceptions are logged. InitSucess is set only
 * after InitPos returns 0.
 */
using System;
using System.Data.SqlClient;
using System.Text;

namespace PosServer
{
    public static class DogHelper
    {
        /// <summary>
        /// The dongle number of the shop's database, or 00000000 when none can be read.
        /// </summary>
        public static string GetDogNo(string prodType, string dataSource, string dbName, string uid, string pwd)
        {
            string dogNO = "00000000";
            try
            {
                using (SqlConnection conn = new SqlConnection(BLL.BLL.GetConStr(dataSource, dbName, uid, pwd)))
                {
                    conn.Open();
                    IssO2O.spdid = Convert.ToInt32(new SqlCommand("select @@spid as ID", conn).ExecuteScalar());
                    // estore10 is initialised as storev9.
                    int r = IssO2O.InitPos(prodType == "estore10" ? "storev9" : prodType, "微小店助手",
                        dataSource, dbName, uid, pwd, IssO2O.spdid);
                    if (r != 0)
                    {
                        GLog.WriteLog2("初始化IssO2O失败:" + r);
                        return dogNO;
                    }
                }
                IssO2O.InitSucess = true;
                var sb = new StringBuilder(200);
                if (IssO2O.GetDongleInfo(dataSource, dbName, sb, 200))
                {
                    string[] strInfo = sb.ToString().Split('\t');
                    // Three fields are needed even though only the first is used, so a two-field
                    // reply such as "N\tx" keeps the default.
                    if (strInfo.Length > 2)
                    {
                        dogNO = SIString.TryStr(strInfo[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                GLog.WriteLog2("GetDogNo:" + ex.Message);
            }
            return dogNO;
        }
    }
}
