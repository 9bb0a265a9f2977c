/*
 * Tests for the address-change form: each bad address or port is refused before anything is
 * written, and each branch of the per-shop send loop is exercised. The EditIp helper builds the
 * form over the config rows that TestKit's AddShop stored, and Click drives its button. The
 * Answerer answers the message boxes in the order they open, so each queue of answers follows the
 * order in which the form asks its questions. Site.Received is then checked to see which shops
 * reached the registration site, and Cfg is checked to see what happened to their rows.
 */
using PosServer.BLL;
using PosServer.Service;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PosServer.Tests
{
    /// <summary>
    /// FrmEditIp's checks and the branches of its send loop.
    /// </summary>
    public class EditIpRuleTests : TestKit
    {
        /// <summary>
        /// Builds the form over the current config rows and shows it before setting text, because
        /// Controls lookups by name need the form's controls to exist.
        /// </summary>
        static FrmEditIp EditIp(string ip, string port)
        {
            var frm = new FrmEditIp { _dtConfig = ConfigBll.SelectAll() };
            frm.Show();
            frm.Controls["txtIp"].Text = ip;
            frm.Controls["txtPort"].Text = port;
            return frm;
        }

        [Theory]
        [InlineData("", "23228", "公网IP/域名不能为空！")]
        [InlineData("127.0.0.1", "23228", "公网IP/域名不能是局域网IP！")]
        [InlineData("192.168.1.9", "23228", "公网IP/域名不能是局域网IP！")]
        [InlineData("localhost", "", "请输入端口！")]
        [InlineData("localhost", "80a", "请输入整数做为端口！")]
        [InlineData("localhost", "0", "端口需在80-65535之间！")]
        [InlineData("localhost", "65536", "端口需在80-65535之间！")]
        public void BadAddressOrPortIsRefusedBeforeAnythingIsSaved(string ip, string port, string message)
        {
            // The Answerer gets no answers, so the one expected message box is closed with Cancel
            // after its text is recorded.
            using (var frm = EditIp(ip, port))
            using (var answerer = new Answerer())
            {
                Click(frm, "btnChangePort");
                Assert.Equal(new[] { message }, answerer.Texts);
                // TestKit only writes the default INI, so a local INI file at this point would
                // mean the form saved something despite the refusal.
                Assert.False(File.Exists(FormMain.iniCfg));
            }
        }

        /// <summary>
        /// Port 80 passes the 80-65535 range check but triggers a low-port warning. OK answers the
        /// warning and No answers the next question, after which the field is reset from the stored
        /// wcf_port value of 23228.
        /// </summary>
        [Fact]
        public void LowPortWarnsAndNoPutsStoredPortBack()
        {
            SIIniFile.SetLocalSysParam(FormMain.IniSectionName, "wcf_port", "23228", FormMain.iniCfg);
            AddShop("shopA", "storev9");
            using (var frm = EditIp("localhost", "80"))
            using (var answerer = new Answerer(DialogResult.OK, DialogResult.No))
            {
                Click(frm, "btnChangePort");
                Assert.StartsWith("建议选择1000以上的端口", answerer.Texts[0]);
                Assert.Equal("23228", frm.Controls["txtPort"].Text);
                Assert.Empty(Site.Received);
            }
        }

        /// <summary>
        /// For these two product types, answering Yes removes the shop's row from the config store
        /// and sends nothing to the site.
        /// </summary>
        [Theory]
        [InlineData("issabmyv7")]
        [InlineData("sxebak11")]
        public void RefusedDongleDeletesShopOfTheseProducts(string prodType)
        {
            AddShop("shopA", prodType);
            using (var frm = EditIp("localhost", FreePort().ToString()))
            using (new Answerer(DialogResult.Yes))
            {
                Click(frm, "btnChangePort");
                // Cfg returns null only when no row has this shop_user_id.
                Assert.Null(Cfg("shopA", "active"));
                Assert.Empty(Site.Received);
            }
        }

        /// <summary>
        /// With estore10 and storev9 shops, including one with an empty user id, all three rows are
        /// sent in stored order. The last message joins the form's failure prefix with the text the
        /// site answered.
        /// </summary>
        [Fact]
        public void OtherProductIsSentAndSiteRejectionShowsReason()
        {
            int port = FreePort();
            new WCFService(port).Start();
            AddShop("shopA", "estore10");
            AddShop("", "storev9");
            AddShop("shopC", "storev9");
            using (var frm = EditIp("localhost", port.ToString()))
            using (var answerer = new Answerer(DialogResult.Yes))
            {
                Click(frm, "btnChangePort");
                Assert.Equal(new[] { "shopA", "", "shopC" }, Site.Received.Select(r => r["shop_user_id"]));
                Assert.Equal("estore10", Site.Received[0]["siss_prod_type"]);
                Assert.Equal("切换ip失败，请重试！网站消息：\n用户名为空", answerer.Texts.Last());
                Assert.True(frm.Controls["btnChangePort"].Enabled);
                frm.Close();
                // After the send loop the button is enabled again, and Close hides the form.
                Assert.False(frm.Visible);
            }
        }

        /// <summary>
        /// The test URL section receives the default reg_url, and the main reg_url is pointed at a
        /// port with nothing on it. With wxsf_testurl set, the one request that reaches Site must
        /// therefore have gone to the test URL.
        /// </summary>
        [Fact]
        public void TestUrlIsUsedAndFirewallHintNamesEnteredPort()
        {
            string port = FreePort().ToString();
            SIIniFile.SetLocalSysParam(FormMain.TestUrlSecName, "reg_url",
                SIIniFile.GetLocalSysParam(FormMain.IniSectionName, "reg_url", "", FormMain.defCfg), FormMain.defCfg);
            SIIniFile.SetLocalSysParam(FormMain.IniSectionName, "reg_url", "http://localhost:" + FreePort() + "/", FormMain.defCfg);
            AddShop("shopA", "storev9");
            BLL.BLL.wxsf_testurl = true;
            try
            {
                using (var frm = EditIp("localhost", port))
                using (var answerer = new Answerer(DialogResult.Yes))
                {
                    Click(frm, "btnChangePort");
                    Assert.Single(Site.Received);
                    Assert.Contains("均设置为" + port + "。", answerer.Texts.Last());
                    Assert.Contains("telnet localhost " + port, answerer.Texts.Last());
                }
            }
            finally
            {
                // wxsf_testurl is static, so it is reset here to keep later tests on the main URL.
                BLL.BLL.wxsf_testurl = false;
            }
        }

        /// <summary>
        /// With reg_url on an unused port every send fails. The answers run Yes to confirm the
        /// first click, OK for its failure, and Yes for the second click; the second failure gets
        /// Cancel because the queue is empty.
        /// </summary>
        [Fact]
        public void FailedSendsLetASecondConfirmFinish()
        {
            SIIniFile.SetLocalSysParam(FormMain.IniSectionName, "reg_url", "http://localhost:" + FreePort() + "/", FormMain.defCfg);
            AddShop("shopA", "storev9");
            using (var frm = EditIp("localhost", FreePort().ToString()))
            using (var answerer = new Answerer(DialogResult.Yes, DialogResult.OK, DialogResult.Yes))
            {
                Click(frm, "btnChangePort");
                Click(frm, "btnChangePort");
                Assert.Equal(2, answerer.Texts.Count(t => t.StartsWith("切换ip 保存失败")));
                Assert.True(frm.Controls["btnChangePort"].Enabled);
                frm.Close();
                Assert.False(frm.Visible);
            }
        }
    }
}
