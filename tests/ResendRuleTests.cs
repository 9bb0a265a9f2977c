/*
 * Checks each way a resend is refused: an empty password, an unknown user id, and a send to a port
 * where nothing was started. Each refusal must leave the dialog open and the shop's active flag at
 * "1". Cancel must still close the dialog with DialogResult.Cancel.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PosServer.Tests
{
    public class ResendRuleTests : TestKit
    {
        [Theory]
        [InlineData("shopA", "", "密码为空！")]
        [InlineData("nobody", "pw", "无此用户配置信息nobody")]
        [InlineData("shopA", "pw", "注册失败，请重试！原因：Unable to connect to the remote server")]
        public void RefusedResendKeepsDialogOpenAndShopActive(string userId, string pwd, string message)
        {
            AddShop("shopA", "storev9");
            using (var frm = new FrmInputWsdUser(userId, "localhost", FreePort().ToString()))
            using (var answerer = new Answerer(DialogResult.Yes))
            {
                frm.Show();
                frm.Controls["txtShopPwd"].Text = pwd;
                Click(frm, "btnSend");
                Assert.StartsWith(message, answerer.Texts.Last());
                Assert.Equal(DialogResult.None, frm.DialogResult);
                Assert.Equal("1", Cfg("shopA", "active"));
                Click(frm, "btnCancel");
                Assert.Equal(DialogResult.Cancel, frm.DialogResult);
            }
        }
    }
}
