/*
 * End-to-end tests, one for each feature: starting the main form, changing the address, resending
 * a shop's registration, and receiving device reports over the hosted WCF service. Each test
 * checks the effects from outside the form: whether a port is listening, what reached the
 * registration site, what the INI files and config rows hold, and which dialogs opened.
 */
using PosServer.BLL;
using PosServer.Service;
using System.Collections.Generic;
using System.ServiceModel;
using System.Windows.Forms;
using Xunit;

namespace PosServer.Tests
{
    /// <summary>
    /// One test for each thing the program does, through its own forms and classes.
    /// </summary>
    public class ProgramTests : TestKit
    {
        [Fact]
        public void StartHostsServiceListsConfigsAndOpensBothDialogs()
        {
            int port = FreePort();
            SIIniFile.SetLocalSysParam(FormMain.IniSectionName, "wcf_port", port.ToString(), FormMain.iniCfg);
            AddShop("shopA", "storev9");
            using (var main = new FormMain())
            using (var answerer = new Answerer())
            {
                main.Show();
                Assert.True(Listening(port));
                // One stored shop should give exactly one grid row.
                Assert.Equal(1, ((DataGridView)main.Controls["dgvConfig"]).Rows.Count);
                Click(main, "btnEditIp");
                Click(main, "btnResend");
                // Neither dialog has a msgbox_text field, so the Answerer records their type names
                // and closes them with Cancel.
                Assert.Equal(new[] { "FrmEditIp", "FrmInputWsdUser" }, answerer.Texts);
            }
        }

        /// <summary>
        /// Three shops are stored, and the loop stops at shopB's sxposv8 product. shopA is sent and
        /// updated, shopB's row is removed, and shopC keeps its stored empty communicatetype
        /// because it is never reached.
        /// </summary>
        [Fact]
        public void EditIpSavesRestartsServiceAndRegistersUntilRefusedProduct()
        {
            int oldPort = FreePort(), newPort = FreePort();
            SIIniFile.SetLocalSysParam(FormMain.IniSectionName, "wcf_port", oldPort.ToString(), FormMain.iniCfg);
            new WCFService(oldPort).Start();
            AddShop("shopA", "storev9");
            AddShop("shopB", "sxposv8");
            AddShop("shopC", "storev9");
            using (var frm = new FrmEditIp { _dtConfig = ConfigBll.SelectAll() })
            using (var answerer = new Answerer(DialogResult.Yes))
            {
                frm.Show();
                frm.Controls["txtIp"].Text = "localhost";
                frm.Controls["txtPort"].Text = newPort.ToString();
                Click(frm, "btnChangePort");

                Assert.Equal(newPort.ToString(), SIIniFile.GetLocalSysParam(FormMain.IniSectionName, "wcf_port", "", FormMain.iniCfg));
                Assert.Equal("localhost", SIIniFile.GetLocalSysParam(FormMain.IniSectionName, "server_url", "", FormMain.iniCfg));
                // Saving the new port restarts the service, so the old port must be free and the
                // new one listening.
                Assert.False(Listening(oldPort));
                Assert.True(Listening(newPort));
                var sent = Assert.Single(Site.Received);
                Assert.Equal("shopA", sent["shop_user_id"]);
                Assert.Equal("pw-shopA", sent["shop_pwd"]);
                Assert.Equal(newPort.ToString(), sent["port"]);
                Assert.Equal("00000000", sent["dog_no"]);
                Assert.Equal("1", Cfg("shopA", "communicatetype"));
                Assert.Null(Cfg("shopB", "communicatetype"));
                Assert.Equal("", Cfg("shopC", "communicatetype"));
                // The first message box answers the Yes confirm; the second carries the failure
                // text shown for the refused product.
                Assert.Contains("初始化IssO2O失败", answerer.Texts[1]);
                Assert.True(frm.Controls["btnChangePort"].Enabled);
                frm.Close();
                Assert.False(frm.Visible);
            }
        }

        [Fact]
        public void ResendSendsPasswordAndStoresShopInactive()
        {
            int port = FreePort();
            new WCFService(port).Start();
            AddShop("shopA", "storev9");
            using (var frm = new FrmInputWsdUser("shopA", "localhost", port.ToString()))
            using (new Answerer(DialogResult.Yes))
            {
                frm.Show();
                // The password mixes &, =, a space and non-ASCII text, so it only arrives
                // unchanged if the form values are encoded correctly.
                frm.Controls["txtShopPwd"].Text = "p&w=1 密";
                Click(frm, "btnSend");

                Assert.Equal(DialogResult.OK, frm.DialogResult);
                // A successful resend stores the shop with active "0" and closes the dialog with
                // OK.
                Assert.Equal("0", Cfg("shopA", "active"));
                var sent = Assert.Single(Site.Received);
                Assert.Equal("p&w=1 密", sent["shop_pwd"]);
                Assert.Equal("专卖9", sent["prod_name"]);
                Assert.Equal("00000000", sent["dog_no"]);
            }
        }

        [Fact]
        public void DeviceReportReachesCallbackUntilServiceCloses()
        {
            int port = FreePort();
            var got = new List<string>();
            // mOnDevice is a static callback, so the service calls it whatever instance is started
            // afterwards. Joining the four arguments lets one string show both their order and
            // their values.
            WCFService.mOnDevice = (devId, devName, branchNo, posId) => got.Add(devId + devName + branchNo + posId);
            new WCFService(port).Start();
            var factory = new ChannelFactory<IDeviceService>(new BasicHttpBinding(), "http://localhost:" + port + "/");
            factory.CreateChannel().Report("d", "n", "b", "p");
            Assert.Equal(new[] { "dnbp" }, got);

            // WcfClose must stop the host, so the port stops accepting connections.
            FormMain.WcfClose();
            Assert.False(Listening(port));
        }
    }
}
