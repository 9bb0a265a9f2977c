/*
 * Dialog that sends one shop's registration again using a password typed by the user. The
 * constructor stores the user id, address and port; btnSend_Click loads that user's stored
 * configuration, gets a dongle number from DogHelper, maps the product type to a display name
 * through the app code table, encrypts and posts the data, and on success marks the configuration
 * inactive and closes with OK.
 */
using PosServer.BLL;
using PosServer.DAL;
using PosServer.Model;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows.Forms;

namespace PosServer
{
    public partial class FrmInputWsdUser : Form
    {
        private string UserId { get; set; }
        private string MyIp { get; set; }
        private string MyPort { get; set; }

        public FrmInputWsdUser(string userId, string myip, string myport)
        {
            InitializeComponent();
            this.UserId = userId;
            this.MyIp = myip;
            this.MyPort = myport;
            txtShopUID.Text = userId;
        }
        
        /// <summary>
        /// Setting DialogResult on a modal form closes it and returns Cancel to the caller.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Every failure shows a message and leaves the dialog open; only a reply with errorNo 0
        /// sets OK.
        /// </summary>
        private void btnSend_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtShopPwd.Text.Trim()))
            {
                MessageBox.Show("密码为空！");
                return;
            }
            var r = MessageBox.Show("确定要重新发送注册信息吗？", "", MessageBoxButtons.YesNo);
            if (r == System.Windows.Forms.DialogResult.No)
            {
                return;
            }
            try
            {
                // Only the first row of the user's configuration is used.
                DataTable appCodeDt = FrmWizard.LoadAppCodeDtFromXml();
                DataTable dt = ConfigBll.SelectByUserId(UserId);
                if (dt == null || dt.Rows.Count == 0)
                {
                    MessageBox.Show("无此用户配置信息" + UserId);
                    return;
                }

                DataRow dr = dt.Rows[0];

                string siss_prod_type = SIString.TryStr(dr["siss_prod_type"]);

                string db_ip = SIString.TryStr(dr["db_ip"]);
                string db_port = SIString.TryStr(dr["db_port"]);
                string db_inst = SIString.TryStr(dr["db_inst"]);
                string db_uid = SIString.TryStr(dr["db_uid"]);
                string db_pwd = SIString.TryStr(dr["db_pwd"]);
                string db_name = SIString.TryStr(dr["db_name"]);
                string auth_code = SIString.TryStr(dr["auth_code"]);
                // The stored password is decrypted only when present; an empty one is passed on
                // empty.
                if (!string.IsNullOrEmpty(db_pwd))
                {
                    db_pwd = AppContext.DESDecrypt(db_pwd);
                }

                string dataSource = BLL.BLL.GetDataSource(db_ip, db_inst, db_port);
                string dogNO = DogHelper.GetDogNo(siss_prod_type,
                    dataSource, db_name, db_uid, db_pwd);

                string prodTypeName = "专卖9";
                // Single quotes are doubled for the Select filter syntax, e.g. a'b becomes a''b;
                // with no matching key the default name is kept.
                var r1 = appCodeDt.Select(string.Format(" key='{0}' ", (siss_prod_type ?? "").Replace("'", "''")));
                if (r1 != null && r1.Length != 0)
                {
                    prodTypeName = SIString.TryStr(r1[0]["name"]);
                }

                // The display name goes where the product type goes, and the database and
                // communicate type arguments are passed empty.
                string regData = BLL.BLL.GetRegData(UserId, this.txtShopPwd.Text.Trim(), auth_code,
                    MyIp, MyPort, dogNO, prodTypeName, "", "", "", "", "", "", "");

                string encryptStr = DESEncrypt.Encrypt(regData); //加密

                // Only the normal section is read here; no test URL is used.
                string _defUrl = SIIniFile.GetLocalSysParam(
                    FormMain.IniSectionName, "reg_url", "", FormMain.defCfg);
                if (!string.IsNullOrEmpty(_defUrl))
                {
                    BLL.BLL._reg_url = _defUrl;

                }

                byte[] send_reg_data = Encoding.UTF8.GetBytes(encryptStr);
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(BLL.BLL._reg_url);
                req.Method = "POST";
                req.ContentType = "application/octet-stream;charset=utf-8";

                req.ContentLength = send_reg_data.Length;
                req.Timeout = 1000 * BLL.BLL.httpTimeout;
                using (Stream s = req.GetRequestStream())
                {
                    s.Write(send_reg_data, 0, send_reg_data.Length);
                }

                HttpWebResponse resp = req.GetResponse() as HttpWebResponse;
                string content = string.Empty;
                using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                {
                    content = sr.ReadToEnd();
                }
                GLog.WriteLog2(content);
                DataContractJsonSerializer deserializer =
                    new DataContractJsonSerializer(typeof(ReturnTotal<string>));

                object objResponse;
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(content)))
                {
                    objResponse = deserializer.ReadObject(ms);
                }
                ReturnTotal<string> retTotal = objResponse as ReturnTotal<string>;
                // The dialog stays open after a server error so the user can retry.
                if (retTotal.result.errorNo != 0)
                {
                    MessageBox.Show("注册失败，请重试！原因：" + retTotal.result.errorInfo);
                    return;
                }

                MessageBox.Show("发送成功。" + Environment.NewLine + "需要在微小店网站中重新激活，否则微小店网站无法访问助手！");

                wxsfcfg mod = new wxsfcfg();
                mod.shop_user_id = UserId;
                // The configuration is marked inactive after a successful send.
                mod.active = "0";
                ConfigBll.UpdateCfgActive(mod);
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show("失败：" + ex.Message);
            }
        }

    }
}
