using PosServer.BLL;
using PosServer.Service;
using System;
using System.IO;
using System.Windows.Forms;

namespace PosServer
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Section of the local INI and of the default config; the test section holds the test reg_url.
        /// </summary>
        public const string IniSectionName = "PosServer";
        public const string TestUrlSecName = "PosServerTest";

        /// <summary>
        /// Local settings (server_url, wcf_port), written by the program.
        /// </summary>
        public static string iniCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PosServer.ini");

        /// <summary>
        /// Default config that ships with the program (reg_url).
        /// </summary>
        public static string defCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "default.ini");

        /// <summary>
        /// Set when the program exits to be restarted.
        /// </summary>
        public static bool _exitNeed;

        public FormMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the running service host.
        /// </summary>
        public static void WcfClose()
        {
            if (WCFService.Host != null)
            {
                WCFService.Host.Close();
                WCFService.Host = null;
            }
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            new WCFService(int.Parse(StoredPort())).Start();
            dgvConfig.DataSource = ConfigBll.SelectAll();
        }

        private void btnEditIp_Click(object sender, EventArgs e)
        {
            using (FrmEditIp frm = new FrmEditIp(this))
            {
                frm._dtConfig = ConfigBll.SelectAll();
                frm.ShowDialog(this);
            }
            // FrmEditIp has restarted the program: end this one, whose message loop Mono keeps
            // running after Application.Restart from a dialog.
            if (_exitNeed)
            {
                Environment.Exit(0);
            }
        }

        private void btnResend_Click(object sender, EventArgs e)
        {
            if (dgvConfig.CurrentRow == null)
            {
                return;
            }
            string serverUrl = SIIniFile.GetLocalSysParam(IniSectionName, "server_url", "", iniCfg);
            using (FrmInputWsdUser frm = new FrmInputWsdUser(
                dgvConfig.CurrentRow.Cells["shop_user_id"].Value.ToString(), serverUrl, StoredPort()))
            {
                frm.ShowDialog(this);
            }
            dgvConfig.DataSource = ConfigBll.SelectAll();
        }

        static string StoredPort()
        {
            return SIIniFile.GetLocalSysParam(IniSectionName, "wcf_port", "23228", iniCfg);
        }
    }
}
