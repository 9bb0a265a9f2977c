/*
 * Lets the user change the public address and service port, then registers each shop configuration
 * in _dtConfig again with the registration server and restarts the application after the last send
 * succeeds. btnChangePort_Click checks the input, writes server_url and wcf_port to the ini file,
 * restarts the WCF host when the port text differs from the stored one, and then for each row
 * builds a wxsfcfg, looks up a dongle number through IssO2O, encrypts the registration data and
 * calls Reg. The fields mod, send_reg_data and _regIng carry state from the click loop into Reg,
 * so they must be set before each Reg call. Reg posts synchronously and counts finished sends in
 * _regCount, and the form cancels closing while _regIng is true.
 */
using PosServer.BLL;
using PosServer.DAL;
using PosServer.Model;
using PosServer.Service;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows.Forms;

namespace PosServer
{
    public partial class FrmEditIp : Form
    {
        /// <summary>
        /// Host started by this form when the port changes; this form keeps the reference.
        /// </summary>
        private WCFService mWCFService;

        FormMain _formMain;
        /// <summary>
        /// Row being registered. Reg reads shop_user_id from it to delete that configuration on an
        /// empty reply, so it must hold the current row when Reg runs.
        /// </summary>
        wxsfcfg mod;
        /// <summary>
        /// Counts the Reg calls that reached the end for this change. It is compared with the row
        /// count of _dtConfig to decide when to restart.
        /// </summary>
        int _regCount;
        /// <summary>
        /// UTF-8 bytes of the current row's encrypted registration data, written just before each
        /// Reg call.
        /// </summary>
        byte[] send_reg_data;
        /// <summary>
        /// True from the start of Reg until the click loop ends or the server returns an error;
        /// FrmEditIp_FormClosing cancels closing while it is set.
        /// </summary>
        bool _regIng;

        /// <summary>
        /// Must be set by the caller before the button is clicked; each row is one shop
        /// configuration whose columns are copied into mod. If it is null, the loop throws and the
        /// outer catch shows the message.
        /// </summary>
        public DataTable _dtConfig { get; set; }

        public FrmEditIp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the controls exist before _formMain is set.
        /// </summary>
        public FrmEditIp(FormMain form):this()
        {
            _formMain = form;
        }

        /// <summary>
        /// Assigned to WCFService.mOnDevice when the host is restarted; its body is empty, so
        /// device callbacks reach no code here.
        /// </summary>
        public void onDevice(string devId, string devName, string branchNo, string posId)
        {
            
        }

        /// <summary>
        /// Each check below shows a message and returns before anything is written, so nothing in
        /// the ini file changes until all input checks pass and the user confirms.
        /// </summary>
        private void btnChangePort_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtIp.Text.Trim()))
                {
                    MessageBox.Show("公网IP/域名不能为空！");
                    txtIp.Focus();
                    return;
                }

                if (txtIp.Text.Trim() == "127.0.0.1" || txtIp.Text.Trim().StartsWith("192.168"))
                {
                    MessageBox.Show("公网IP/域名不能是局域网IP！");
                    txtIp.Focus();
                    return;
                }

                if (string.IsNullOrEmpty(txtPort.Text.Trim()))
                {
                    MessageBox.Show("请输入端口！");
                    txtPort.Focus();
                    return;
                }
                // TryParse overwrites the initial value, and sets it to 0 when parsing fails, so
                // the initial value is never used as a port.
                int _port = 23228;
                if (!int.TryParse(txtPort.Text.Trim(), out _port))
                {
                    MessageBox.Show("请输入整数做为端口！");
                    return;
                }

                // The wcf_port default is the entered port, so with no stored entry port equals
                // the entered value.
                string oldIp = SIIniFile.GetLocalSysParam(
                   FormMain.IniSectionName, "server_url", txtPort.Text.Trim(), FormMain.iniCfg);
                string port = SIIniFile.GetLocalSysParam(
                 FormMain.IniSectionName, "wcf_port", _port.ToString(), FormMain.iniCfg);
                bool isIpChange = ((oldIp.Trim() + port.Trim()) != (txtIp.Text.Trim() + _port.ToString()));

                // Accepted range is 1 to 65535; values from 1 to 1000 only trigger a warning below
                // and still continue.
                if (_port <= 0 || _port > 65535)
                {
                    MessageBox.Show("端口需在80-65535之间！");
                    return;
                }

                if (_port <= 1000)
                {
                    MessageBox.Show("建议选择1000以上的端口，不容易被占用！");
                }

                string msg = string.Format(@"确认将端口改为：{0} 吗？更改后助手程序将重启！
                更改端口后，请您将防火墙和端口映射一起改为：{0} 。
                是：确定更改。
                否：取消。", _port.ToString());
                // Button2 makes No the default, so pressing Enter cancels.
                DialogResult result = MessageBox.Show(msg, "", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.Yes)
                {
                    // Both ini values are written before any registration, so they stay changed
                    // even if every Reg call fails.
                    SIIniFile.SetLocalSysParam(
                      FormMain.IniSectionName, "wcf_port", _port.ToString(), FormMain.iniCfg);
                    SIIniFile.SetLocalSysParam(
                    FormMain.IniSectionName, "server_url", txtIp.Text.Trim(), FormMain.iniCfg);

                    // Compares the stored text with the entered text. Example: stored "23228",
                    // entered "23229": the old host is closed and a new one is started on 23229;
                    // with equal text the running host is kept.
                    if (port != txtPort.Text.Trim())
                    {
                       FormMain.WcfClose();
                        //重新打开WCF
                        WCFService.mOnDevice = new WCFService.delegateDevice(onDevice);
                        mWCFService = new WCFService(_port);
                        mWCFService.Start();
                    }
                    
                    // Reset so Reg counts from zero for this change.
                    _regCount = 0;
                    for (int j = 0; j < _dtConfig.Rows.Count; j++)
                    {
                        DataRow row = _dtConfig.Rows[j];

                        mod = new wxsfcfg();
                        mod.shop_user_id = row["shop_user_id"].ToString();
                        mod.shop_pwd = row["shop_pwd"].ToString();
                        // Forced to "1" on every row, so the last GetRegData argument below,
                        // mod.communicatetype == "" ? "0" : "1", is always "1".
                        mod.communicatetype = "1";
                        mod.auth_code = row["auth_code"].ToString();
                        mod.db_inst = row["db_inst"].ToString();
                        mod.db_ip = row["db_ip"].ToString();
                        mod.db_name = row["db_name"].ToString();
                        mod.db_port = row["db_port"].ToString();
                        mod.db_pwd = row["db_pwd"].ToString();
                        mod.db_uid = row["db_uid"].ToString();
                        mod.modn = row["modn"].ToString();
                        mod.phone_code = row["phone_code"].ToString();
                        mod.pub_key = row["pub_key"].ToString();
                        mod.shop_id = row["shop_id"].ToString();
                        mod.shop_user_id = row["shop_user_id"].ToString();
                        mod.siss_prod_type = row["siss_prod_type"].ToString();
                        ConfigBll.UpdateCfgcommunicatetype(mod);

                        #region issO2o
                        // Kept when the dongle lookup fails or throws.
                        string dogNO = "00000000";
                        try
                        {
                            string dataSource = BLL.BLL.GetDataSource(mod.db_ip, mod.db_inst, mod.db_port);
                            string dbCon = BLL.BLL.GetConStr(mod.db_ip, mod.db_inst.Trim(), mod.db_port.Trim(),
                                mod.db_name.Trim(), mod.db_uid.Trim(),
                                AppContext.DESDecrypt(mod.db_pwd), mod.siss_prod_type);
                            //通过连接字符串打开连接
                            using SqlConnection conn = new SqlConnection(dbCon);
                            conn.Open();
                            // @@spid returns the SQL Server session id of this connection, which
                            // InitPos receives.
                            var cmd = new SqlCommand("select @@spid as ID", conn);
                            var info = cmd.ExecuteScalar();
                            if (info == null || info.ToString() == string.Empty)
                            {
                                IssO2O.spdid = -1;
                            }

                            IssO2O.spdid = Convert.ToInt32(info);
                            GLog.WriteLog2("spid:" + IssO2O.spdid.ToString());

                            // The estore10 to storev9 mapping applies only to InitPos; the
                            // registration data below still carries mod.siss_prod_type.
                            string issProdType = mod.siss_prod_type;
                            if (issProdType == "estore10")
                            {
                                issProdType = "storev9";
                            }

                            var r = IssO2O.InitPos("" + issProdType, "微小店助手",
                                dataSource, mod.db_name, mod.db_uid,
                                    AppContext.DESDecrypt(mod.db_pwd), IssO2O.spdid);
                            conn.Close();
                            // InitPos result: 0 marks success; 1, 2 and 3 get their own reason
                            // text and any other value is reported as unknown.
                            if (r == 0)
                            {
                                IssO2O.InitSucess = true;
                                GLog.WriteLog2("isso2o 初始化成功");
                            }
                            else
                            {
                                string str = "未知问题:" + r;
                                if (r == 1)
                                {
                                    str = "失败:" + r;
                                }
                                else if (r == 2)
                                {
                                    str = "试用到期:" + r;
                                }
                                else if (r == 3)
                                {
                                    str = "超过最大用户数:" + r;
                                }
                                string msg1 = "初始化IssO2O失败，需要在数据库那台电脑插入加密锁，然后重试。原因：" + str; ;
                                GLog.WriteLog2(msg1);
                                // For these three product types, a failed init deletes the shop's
                                // configuration and stops the loop, so the remaining rows are not
                                // registered. Other types continue with the default dogNO.
                                if (mod.siss_prod_type.ToLower().Trim() == "sxposv8"
                                    || mod.siss_prod_type.ToLower().Trim() == "issabmyv7"
                                    || mod.siss_prod_type.ToLower().Trim() == "sxebak11")
                                {
                                    ConfigBll.DelByUserId(mod.shop_user_id);
                                    MessageBox.Show(msg1);
                                    break;
                                }
                            }

                            // InitSucess is static and is only ever set to true in this method, so
                            // once any row has initialised, later rows also run GetDongleInfo even
                            // when their own InitPos failed.
                            if (IssO2O.InitSucess)
                            {
                                var sb = new StringBuilder(200);
                                if (IssO2O.GetDongleInfo(mod.db_ip, mod.db_name, sb, 200))
                                {
                                    GLog.WriteLog2("GetDongleInfo成功");
                                    if (!string.IsNullOrEmpty(sb.ToString()))
                                    {
                                        GLog.WriteLog2("sb.ToString():" + sb.ToString());
                                        // The reply is tab separated and needs at least three
                                        // fields; the first becomes dogNO. Example: "A\tB\tC"
                                        // gives "A", while "A\tB" keeps the default.
                                        string[] strInfo = sb.ToString().Split('\t');
                                        if (strInfo.Length > 2)
                                        {
                                            dogNO = SIString.TryStr(strInfo[0]);
                                            GLog.WriteLog2("dogNO strInfo[0]:" + dogNO);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure anywhere in the lookup is logged and the row still goes on
                            // to registration with the dogNO it had reached.
                            GLog.WriteLog2("ssk3getdog:" + ex.Message);
                        }
                        #endregion

                        // The product type is passed twice, and the database password is passed as
                        // stored, not decrypted as it is for InitPos.
                        string regData = BLL.BLL.GetRegData(mod.shop_user_id, mod.shop_pwd, mod.auth_code,
                            txtIp.Text.Trim(), txtPort.Text.Trim(), dogNO, mod.siss_prod_type, mod.siss_prod_type,
                            mod.db_ip, mod.db_name, mod.db_uid, mod.db_pwd, GetAppVer(),
                            mod.communicatetype == "" ? "0" : "1");

                        string encryptStr = DESEncrypt.Encrypt(regData); //加密
                        GLog.WriteLog2("注册记录已生成");
                        GLog.WriteLog2("加密数据完成");
                        // The URL comes from defCfg, from the test section when wxsf_testurl is
                        // set; an empty value leaves BLL._reg_url as it was.
                        string _defUrl = SIIniFile.GetLocalSysParam(
                            FormMain.IniSectionName, "reg_url", "", FormMain.defCfg);
                        if (BLL.BLL.wxsf_testurl)
                        {
                            _defUrl = SIIniFile.GetLocalSysParam(
                                FormMain.TestUrlSecName, "reg_url", "", FormMain.defCfg);
                        }
                        if (!string.IsNullOrEmpty(_defUrl))
                        {
                            BLL.BLL._reg_url = _defUrl;
                        }

                        send_reg_data = Encoding.UTF8.GetBytes(encryptStr);
                        // Stays disabled while the rows are sent. The end of the loop enables it
                        // again.
                        btnChangePort.Enabled = false;
                        Reg();
                    }
                    // No send is running any more, whichever row failed or stopped the loop.
                    _regIng = false;
                    btnChangePort.Enabled = true;
                }
                else
                {
                    // On No only the port box is restored to the stored port; the address box
                    // keeps what was typed.
                    txtPort.Text = port;
                }
            }
            catch (Exception ex)
            {
                // Reached by failures before or during the loop; the button is enabled again so
                // the user can retry.
                MessageBox.Show(ex.Message);
                btnChangePort.Enabled = true;
            }
        }

        /// <summary>
        /// Posts one row synchronously. An empty reply deletes the row's configuration and a
        /// non-zero errorNo shows the server message; both return without counting. A thrown
        /// exception is counted as a failure and a parsed success is counted as a success. When the
        /// count equals the row count the button is enabled, and the app restarts only if this last
        /// row succeeded. Example: three rows where the third returns errorNo 1 give a count of 2,
        /// so no restart; three successes restart after the third.
        /// </summary>
        void Reg()
        {
            bool isSuccess = false;
            _regIng = true;
            try
            {
                GLog.WriteLog2("切换ip Reg() 开始发送数据");
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(BLL.BLL._reg_url);
                req.Method = "POST";
                req.ContentType = "application/octet-stream;charset=utf-8";

                req.ContentLength = send_reg_data.Length;
                // httpTimeout is multiplied by 1000 because Timeout is in milliseconds.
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
                GLog.WriteLog2("切换ip Reg() 收到数据");
                if (AppContext.IsDebug)
                {
                    GLog.WriteLog2(content);
                }

                if (string.IsNullOrEmpty(content))
                {
                    MessageBox.Show("切换ip 保存失败，请重试！原因：服务端消息为空！");
                    ConfigBll.DelByUserId(mod.shop_user_id);
                    return;
                }

                GLog.WriteLog2(content);
                // A reply that does not deserialize to ReturnTotal<string> makes retTotal null;
                // the access below then throws and the catch counts the row as failed.
                DataContractJsonSerializer deserializer =
                    new DataContractJsonSerializer(typeof(ReturnTotal<string>));

                object objResponse;
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(content)))
                {
                    objResponse = deserializer.ReadObject(ms);
                }
                ReturnTotal<string> retTotal = objResponse as ReturnTotal<string>;
                // A non-zero errorNo leaves before _regCount is incremented, so this row never counts
                // toward the restart check.
                if (retTotal.result.errorNo != 0)
                {
                    string nMsg = "切换ip失败，请重试！网站消息：" + Environment.NewLine + retTotal.result.errorInfo;
                    // The help text, filled with the entered port and address, is added only when
                    // the server's error text contains this phrase.
                    if (retTotal.result.errorInfo.Contains("Unable to connect to the remote server"))
                    {
                        nMsg += Environment.NewLine + string.Format(@" 
                        如果是IP和端口问题，请参考以下建议：
                        1.如果您开启了防火墙，请将{0}端口添加例外！
                        2.如果您做了端口映射（或VPN/花生壳等），请将外部端口和内部端口保持一致（监听和转发端口），均设置为{0}。
                        3.您可以用telnet命令自行测试IP和端口是否畅通，命令：
                         telnet {1} {0} 
                        ", txtPort.Text.Trim(), txtIp.Text);
                    }

                    MessageBox.Show(nMsg);
                    _regIng = false;
                    btnChangePort.Enabled = true;
                    return;
                }
                isSuccess = true;
            }
            catch (Exception ex)
            {
                GLog.WriteLog2("切换ip Reg() ex:" + MU.GED(ex));
                MessageBox.Show("切换ip 保存失败，请重试！原因：" + ex.Message);
            }

            // Reached only after a parsed success or a caught exception.
            _regCount++;
            if (_regCount == _dtConfig.Rows.Count)
            {
                _regIng = false;
                btnChangePort.Enabled = true;
                // Restart depends only on the last row; earlier failures do not block it.
                if (isSuccess)
                {
                    MessageBox.Show("切换完成。");
                    FormMain._exitNeed = true;
                    Application.Restart();
                    this.DialogResult = DialogResult.OK;
                }
            }
           
        }

        public static string GetAppVer()
        {
            string ver = "1.0.0.0";
            try
            {
                object[] attributes =
                          System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(
                              typeof(System.Reflection.AssemblyFileVersionAttribute), false);
                if (attributes.Length > 0)
                {
                    ver = ((System.Reflection.AssemblyFileVersionAttribute)attributes[0]).Version;
                }
            }
            catch
            {
            }
            return ver;
        }

        private void FrmEditIp_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling here keeps the form open while a send is marked as running.
            if (_regIng)
            {
                e.Cancel = true;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Closing still goes through FrmEditIp_FormClosing, so it is refused while _regIng is
            // true.
            this.Close();
        }

    }
}
