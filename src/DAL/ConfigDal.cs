using PosServer.Model;
using System;
using System.Data;
using System.IO;

namespace PosServer.DAL
{
    /// <summary>
    /// The store of shop configs: one XML file beside the exe, read and written as a DataTable
    /// whose columns are the fields of wxsfcfg.
    /// </summary>
    public static class ConfigDal
    {
        public static readonly string FilePath =
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wxsfcfg.xml");

        /// <summary>
        /// Reads every stored config. A missing file is created empty first.
        /// </summary>
        public static DataTable Load()
        {
            DataSet ds = new DataSet("wxsfcfgs");
            DataTable dt = ds.Tables.Add("wxsfcfg");
            foreach (var p in typeof(wxsfcfg).GetProperties())
            {
                dt.Columns.Add(p.Name);
            }
            if (File.Exists(FilePath))
            {
                ds.ReadXml(FilePath);
            }
            else
            {
                Save(dt);
            }
            return dt;
        }

        /// <summary>
        /// Writes a table that Load returned, one wxsfcfg element a row.
        /// </summary>
        public static void Save(DataTable dt)
        {
            dt.DataSet.WriteXml(FilePath);
        }
    }
}
