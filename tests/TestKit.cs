/*
 * Shared fixture for the UI tests. It points FormMain's static INI paths at a fresh temp folder,
 * empties the config store, and starts a RegSite and a TdsServer on free loopback ports. Dispose
 * closes any hosted WCF service and removes the folder. Test parallelism is turned off because the
 * fixture and the tests change static state such as FormMain.iniCfg, WCFService.mOnDevice and
 * BLL.wxsf_testurl. Answerer closes the modal dialogs the forms open, so clicks do not block.
 */
using PosServer.DAL;
using PosServer.Stubs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PosServer.Tests
{
    /// <summary>
    /// Each test gets its own INI files, an empty config store, and the registration website and
    /// SQL Server stand-ins on free ports of this machine.
    /// </summary>
    public abstract class TestKit : IDisposable
    {
        protected readonly RegSite Site;
        protected readonly int SitePort = FreePort(), SqlPort = FreePort();
        readonly TdsServer _sql;
        /// <summary>
        /// A GUID-named folder keeps each test's INI files apart.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        protected TestKit()
        {
            Directory.CreateDirectory(_dir);
            FormMain.iniCfg = Path.Combine(_dir, "local.ini");
            FormMain.defCfg = Path.Combine(_dir, "default.ini");
            // reg_url in the default INI points at Site, so sends go there unless a test changes
            // it.
            SIIniFile.SetLocalSysParam(FormMain.IniSectionName, "reg_url", "http://localhost:" + SitePort + "/reg", FormMain.defCfg);
            // Deleting the store file gives each test an empty config.
            File.Delete(ConfigDal.FilePath);
            Site = new RegSite(SitePort);
            Site.Start();
            _sql = new TdsServer(SqlPort);
            _sql.Start();
        }

        public void Dispose()
        {
            // Closes a host left by FormMain or WCFService before the other servers stop.
            FormMain.WcfClose();
            Site.Stop();
            _sql.Stop();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Port 0 lets the OS pick a free loopback port, which is read from the endpoint and then
        /// released so the caller can bind it.
        /// </summary>
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Returns true only if a TCP connection to the port succeeds.
        /// </summary>
        public static bool Listening(int port)
        {
            try
            {
                new TcpClient("localhost", port).Close();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Stores a shop whose database is the SQL Server stand-in.
        /// </summary>
        protected void AddShop(string userId, string prodType)
        {
            // Columns are positional: the password is "pw-" plus the user id, the database port is
            // SqlPort with an encrypted password, the second-to-last value is the product type,
            // and the last is the active flag "1".
            var dt = ConfigDal.Load();
            dt.Rows.Add(userId, "pw-" + userId, "", "auth-" + userId, "", "localhost", "pos", SqlPort.ToString(),
                DESEncrypt.Encrypt("dbpw"), "sa", "", "", "", "", prodType, "1");
            ConfigDal.Save(dt);
        }

        protected static string Cfg(string userId, string column)
        {
            // Returns the first matching row's column as text, or null when no row matches, so
            // tests can tell a deleted row from an empty value.
            var rows = ConfigDal.Load().Select("shop_user_id='" + userId + "'");
            return rows.Length == 0 ? null : rows[0][column].ToString();
        }

        protected static void Click(Form form, string button)
        {
            ((Button)form.Controls[button]).PerformClick();
        }
    }

    /// <summary>
    /// Answers each message box that opens with the next answer (then OK) and keeps its text;
    /// closes any other dialog that opens and keeps its type name.
    /// </summary>
    public sealed class Answerer : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        readonly Queue<DialogResult> _answers;
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, and the modal loop of an open dialog keeps
        /// it ticking.
        /// </summary>
        readonly Timer _timer = new Timer { Interval = 50 };

        public Answerer(params DialogResult[] answers)
        {
            _answers = new Queue<DialogResult>(answers);
            _timer.Tick += (s, e) =>
            {
                // Each tick handles every modal form. A form with a private msgbox_text field has
                // its text recorded and gets the next queued answer, or Cancel once the queue is
                // empty. Any other form has its type name recorded and gets Cancel.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                {
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Texts.Add(text == null ? f.GetType().Name : (string)text.GetValue(f));
                    f.DialogResult = text != null && _answers.Count > 0 ? _answers.Dequeue() : DialogResult.Cancel;
                }
            };
            _timer.Start();
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
