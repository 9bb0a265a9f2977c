/*
 * Each operation loads the whole config store afresh through ConfigDal.Load and picks rows whose
 * shop_user_id matches exactly, with case counted. Changes write the whole table back with
 * ConfigDal.Save, so nothing is cached between calls. Every matching row is affected when an id
 * appears more than once. An id with no match changes nothing, though the unchanged table is still
 * saved.
 */
using PosServer.DAL;
using PosServer.Model;
using System.Data;
using System.Linq;

namespace PosServer.BLL
{
    /// <summary>
    /// Reads and changes the stored shop configs, each found by its shop_user_id.
    /// </summary>
    public static class ConfigBll
    {
        public static DataTable SelectAll()
        {
            return ConfigDal.Load();
        }

        public static DataTable SelectByUserId(string userId)
        {
            DataTable dt = ConfigDal.Load();
            // Clone copies only the columns, so an id with no match gives an empty table with the
            // same columns.
            DataTable result = dt.Clone();
            foreach (DataRow row in RowsOf(dt, userId))
            {
                result.ImportRow(row);
            }
            return result;
        }

        public static void UpdateCfgcommunicatetype(wxsfcfg mod)
        {
            Update(mod.shop_user_id, "communicatetype", mod.communicatetype);
        }

        public static void UpdateCfgActive(wxsfcfg mod)
        {
            Update(mod.shop_user_id, "active", mod.active);
        }

        public static void DelByUserId(string userId)
        {
            DataTable dt = ConfigDal.Load();
            foreach (DataRow row in RowsOf(dt, userId))
            {
                row.Delete();
            }
            ConfigDal.Save(dt);
        }

        static void Update(string userId, string column, string value)
        {
            DataTable dt = ConfigDal.Load();
            foreach (DataRow row in RowsOf(dt, userId))
            {
                row[column] = value;
            }
            ConfigDal.Save(dt);
        }

        /// <summary>
        /// ToArray fixes the list of matches before callers delete or change rows, so their loops
        /// never walk the live Rows collection. An empty cell reads as "", so userId "" matches
        /// rows without an id.
        /// </summary>
        static DataRow[] RowsOf(DataTable dt, string userId)
        {
            return dt.Rows.Cast<DataRow>().Where(r => r["shop_user_id"].ToString() == userId).ToArray();
        }
    }
}
