using System;
using System.Text;

namespace PosServer.BLL
{
    /// <summary>
    /// Database connection strings, the registration record and where it is sent.
    /// </summary>
    public class BLL
    {
        /// <summary>
        /// The registration website's address; the dialogs set it from reg_url of the default config.
        /// </summary>
        public static string _reg_url = string.Empty;

        /// <summary>
        /// Seconds a send to the registration website may take.
        /// </summary>
        public static int httpTimeout = 30;

        /// <summary>
        /// True sends registrations to the test section's reg_url.
        /// </summary>
        public static bool wxsf_testurl;

        /// <summary>
        /// SQL Server data source: ip, then \instance and ,port when given, e.g. "10.0.0.5\sql,1433".
        /// </summary>
        public static string GetDataSource(string ip, string inst, string port)
        {
            string dataSource = ip.Trim();
            if (!string.IsNullOrEmpty(inst.Trim()))
            {
                dataSource += "\\" + inst.Trim();
            }
            if (!string.IsNullOrEmpty(port.Trim()))
            {
                dataSource += "," + port.Trim();
            }
            return dataSource;
        }

        public static string GetConStr(string ip, string inst, string port, string dbName, string uid,
            string pwd, string prodType)
        {
            return GetConStr(GetDataSource(ip, inst, port), dbName, uid, pwd);
        }

        public static string GetConStr(string dataSource, string dbName, string uid, string pwd)
        {
            return string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3}",
                dataSource, dbName, uid, pwd);
        }

        /// <summary>
        /// The registration record: name=value pairs joined by '&amp;', each value URL-escaped.
        /// </summary>
        public static string GetRegData(string shop_user_id, string shop_pwd, string auth_code,
            string ip, string port, string dog_no, string prod_name, string siss_prod_type,
            string db_ip, string db_name, string db_uid, string db_pwd, string app_ver,
            string communicatetype)
        {
            string[] fields =
            {
                "shop_user_id", shop_user_id, "shop_pwd", shop_pwd, "auth_code", auth_code,
                "ip", ip, "port", port, "dog_no", dog_no, "prod_name", prod_name,
                "siss_prod_type", siss_prod_type, "db_ip", db_ip, "db_name", db_name,
                "db_uid", db_uid, "db_pwd", db_pwd, "app_ver", app_ver,
                "communicatetype", communicatetype
            };
            StringBuilder sb = new StringBuilder();
            for (int k = 0; k < fields.Length; k += 2)
            {
                if (k > 0)
                {
                    sb.Append('&');
                }
                sb.Append(fields[k]).Append('=').Append(Uri.EscapeDataString(fields[k + 1] ?? ""));
            }
            return sb.ToString();
        }
    }
}
