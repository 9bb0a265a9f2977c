/*
 * ConfigDal.Load builds its columns from these property names by reflection, so adding, renaming
 * or removing one changes the columns of the XML store.
 */
namespace PosServer.Model
{
    /// <summary>
    /// One shop account's stored config, one row of the config store.
    /// </summary>
    public class wxsfcfg
    {
        public string shop_user_id { get; set; }
        public string shop_pwd { get; set; }
        public string communicatetype { get; set; }
        public string auth_code { get; set; }
        public string db_inst { get; set; }
        public string db_ip { get; set; }
        public string db_name { get; set; }
        public string db_port { get; set; }
        public string db_pwd { get; set; }
        public string db_uid { get; set; }
        public string modn { get; set; }
        public string phone_code { get; set; }
        public string pub_key { get; set; }
        public string shop_id { get; set; }
        public string siss_prod_type { get; set; }
        /// <summary>
        /// Stored as text like every field here. ConfigBll.UpdateCfgActive writes it as given.
        /// </summary>
        public string active { get; set; }
    }
}
