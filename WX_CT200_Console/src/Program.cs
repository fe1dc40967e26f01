/*
 * Starts the console: reads an optional mode and UI mode from the command line, each 0 when
 * absent, and runs the main window with them until it closes.
 */
using System;
using System.Windows.Forms;

namespace WX_CT200_Console
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイント
        /// WX_CT200_Console.exe [mode] [uiMode]：mode 0 は通常、その他はデバッグ（ログ・コンソールタブ）、
        /// uiMode 0/1 は GLOBAL.i_UiModeType
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            int mode = 0;
            int uiMode = 0;
            // A non-numeric argument makes TryParse set the value to 0, so it falls back to normal
            // mode.
            if (args.Length > 0) int.TryParse(args[0], out mode);
            if (args.Length > 1) int.TryParse(args[1], out uiMode);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new NewMainView(mode, uiMode));
        }
    }
}
