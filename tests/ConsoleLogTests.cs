using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WX_CT200_Console;
using WX_CT200_Console.Properties;
using Xunit;

namespace Tests
{
    /// <summary>Debug mode: log collection, the console tab and its history, the keep-alive.</summary>
    [Collection("links")]
    public class ConsoleLogTests
    {
        private static UiHost Connect(string device, string cu = "cu_log.txt", string hid = "hid_console.txt")
        {
            return UiHost.Connect(1, 0, device, cu, hid);
        }

        private static void Type(UiHost ui, string text)
        {
            ui.Ui(() => ((TextBox)UiHost.Member(ui.Form, "txt_Command")).Text = text);
        }

        [Fact]
        public void LogCollection_WritesTheCsvOfTheRecords()
        {
            string path = Path.Combine(Path.GetTempPath(), "unit_" + Guid.NewGuid().ToString("N") + ".log");
            using (var ui = Connect(Resources.WordID_Device_WX_SR204_SR202))
            {
                ui.SelectTab("tabFunctionLog");
                NewMainView.GLOBAL.str_Log_FileName = path;
                NewMainView.GLOBAL.bs_MenteLog = new byte[16 * 40];   // a log longer than the store
                ui.Post("buttonLogSaveExec_Click", null, EventArgs.Empty);
                Assert.True(UiHost.WaitFor(() => File.Exists(path)));
                Assert.True(UiHost.WaitFor(() => ui.Ui(() => !((Form)UiHost.Member(ui.Form, "_progressView")).Visible)));
            }
            string csv = File.ReadAllText(path);
            File.Delete(path);
            Assert.StartsWith(Resources.WordID_LogHeading, csv);
            // records 3 and 4 (0x3F, 0xFF) and 63 (page break) are skipped: 65 - 3 lines, numbered without gaps
            // a record ends with "\n"; the device texts may hold line breaks themselves
            string[] lines = System.Text.RegularExpressions.Regex.Split(csv.Substring(Resources.WordID_LogHeading.Length).TrimEnd('\n'), "\n(?=\\d+,)");
            Assert.Equal(62, lines.Length);
            Assert.StartsWith("62,", lines[61]);
            Assert.DoesNotContain(Resources.wID_1322, csv);                       // the page-break power-off record
            // the GPS record's own date, and the time base: records after the power-on record are
            // placed relative to the GPS record's seconds and the collection time
            DateTime gps = NewMainView.GLOBAL.dtMenteLog;
            Assert.StartsWith("2," + gps.ToString("yyyy/MM/dd,HH:mm:ss") + ",", lines[1]);
            Assert.Contains("2026/12/13 9:30:0", lines[1]);
            Assert.StartsWith("1," + gps.AddSeconds(0x100 - 0x200).ToString("yyyy/MM/dd,HH:mm:ss") + ",", lines[0]);
            Assert.EndsWith(Resources.wID_1032, lines[3]);                         // the unknown event id
            Assert.Contains(",1.23R04", lines[0]);
        }

        [Fact]
        public void ConsoleCu_RoundTripAndKeepAliveKeepsTheLink()
        {
            using (var ui = Connect(Resources.WordID_Device_WX_SR204_SR202))
            {
                ui.SelectTab("tabFunctionConsole");
                Type(ui, "ver");
                ui.Click("btn_Send");
                Assert.True(UiHost.WaitFor(() => ui.Text("txt_LogMessageC").Contains("CPU V9.87R65")));
                Assert.StartsWith("ver\r\n", ui.Text("txt_LogMessageC"));
                Assert.Equal("", ui.Text("txt_Command"));

                // an empty send adds only a blank line
                ui.Click("btn_Send");
                Assert.EndsWith(Environment.NewLine, ui.Text("txt_LogMessageC"));
                ui.Click("btn_Clear");
                Assert.Equal("", ui.Text("txt_LogMessageC"));

                // the 5 s keep-alive is answered with 175 status 0: the link stays
                System.Threading.Thread.Sleep(6500);
                Assert.Equal(Resources.WordID_Connected, ui.Text("labelConnectState"));
            }
        }

        [Fact]
        public void ConsoleMic_RoundTrip()
        {
            using (var ui = Connect(Resources.WordID_Device_WX_ST200_ST400))
            {
                ui.SelectTab("tabFunctionConsole");
                Type(ui, "help");
                ui.Click("btn_Send");
                Assert.True(UiHost.WaitFor(() => ui.Text("txt_LogMessageC").Contains("ver msm msa mwt rst")));
                Assert.StartsWith("help\r\n", ui.Text("txt_LogMessageC"));
            }
        }

        [Fact]
        public void ConsoleHistory_UpDownNoRepeatsFiftyEntries_AndMask()
        {
            using (var ui = new UiHost(1, 0))
            {
                Action<Keys> key = k => ui.Call("txt_Command_KeyDown", null, new KeyEventArgs(k));
                // not connected: Send still echoes and records; nothing goes out
                foreach (string c in new[] { "a", "b", "b", "c" })
                {
                    Type(ui, c);
                    ui.Click("btn_Send");
                }
                key(Keys.Up);
                Assert.Equal("c", ui.Text("txt_Command"));
                key(Keys.Up);
                Assert.Equal("b", ui.Text("txt_Command"));     // "b" twice in a row is kept once
                key(Keys.Up);
                Assert.Equal("a", ui.Text("txt_Command"));
                key(Keys.Up);
                Assert.Equal("a", ui.Text("txt_Command"));
                key(Keys.Down);
                key(Keys.Down);
                Assert.Equal("c", ui.Text("txt_Command"));
                key(Keys.Down);
                Assert.Equal("", ui.Text("txt_Command"));

                for (int i = 0; i < 60; i++)
                {
                    Type(ui, "cmd" + i);
                    ui.Click("btn_Send");
                }
                var history = (System.Collections.Generic.List<string>)ui.Get("_commandHistory");
                Assert.Equal(50, history.Count);
                Assert.Equal("cmd10", history[0]);

                // the mask lets letters, digits and spaces through and drops the rest
                ui.Ui(() =>
                {
                    var box = (TextBoxExt)UiHost.Member(ui.Form, "txt_Command");
                    box.Text = "";
                    var onChar = typeof(TextBoxExt).GetMethod("OnChar", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    foreach (char ch in "a1 !;")
                    {
                        var e = new KeyPressEventArgs(ch);
                        onChar.Invoke(box, new object[] { e });
                        Assert.Equal(!"a1 ".Contains(ch), e.Handled);
                    }

                    // a paste into the read-only box changes nothing
                    box.Text = "abc";
                    box.ReadOnly = true;
                    Clipboard.SetText("xyz");
                    var wndProc = typeof(TextBoxExt).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    wndProc.Invoke(box, new object[] { Message.Create(box.Handle, 0x302, IntPtr.Zero, IntPtr.Zero) });
                    Assert.Equal("abc", box.Text);
                });
            }
        }
    }
}
