using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace PosServer
{
    public class FrmWizard : Form
    {
        /// <summary>
        /// The product types (columns key and name) from AppCode.xml beside the exe.
        /// </summary>
        public static DataTable LoadAppCodeDtFromXml()
        {
            DataSet ds = new DataSet();
            ds.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppCode.xml"));
            return ds.Tables[0];
        }
    }
}
