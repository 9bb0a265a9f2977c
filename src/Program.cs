/*
 * Copies three local INI settings into static fields before FormMain is created, then runs its
 * message loop until the form closes.
 */
using System;
using System.Windows.Forms;

namespace PosServer
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // Settings read once at start; unset they are false, 30 and false.
            BLL.BLL.wxsf_testurl = SIIniFile.GetLocalSysParam(
                FormMain.IniSectionName, "wxsf_testurl", "0", FormMain.iniCfg) == "1";
            // A value that is not an integer, such as "30s", leaves httpTimeout at 30.
            int timeout;
            if (int.TryParse(SIIniFile.GetLocalSysParam(
                FormMain.IniSectionName, "http_timeout", "30", FormMain.iniCfg), out timeout))
            {
                BLL.BLL.httpTimeout = timeout;
            }
            // Only the exact text "1" turns this on, as for wxsf_testurl; "true" leaves it off.
            AppContext.IsDebug = SIIniFile.GetLocalSysParam(
                FormMain.IniSectionName, "debug", "0", FormMain.iniCfg) == "1";

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }
    }
}
