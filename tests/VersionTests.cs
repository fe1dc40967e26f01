/*
 * Connects the main window to scripted replies for each unit kind, checks the version text shown
 * on the version tab, and runs firmware updates from files stored beside the test assembly.
 * Updates are started with Post because the handler works through a progress window and message
 * boxes. The test thread then waits for the recorded message, for the progress window to go and
 * for the global update flag to clear. File names are set directly in the window's global
 * settings, and failure cases reuse the same window to show it can still run the next update.
 */
using System;
using System.IO;
using System.Windows.Forms;
using WX_CT200_Console;
using WX_CT200_Console.Properties;
using Xunit;

namespace Tests
{
    /// <summary>Version info and firmware updates for the three unit kinds.</summary>
    [Collection("links")]
    public class VersionTests
    {
        private static string File(string name)
        {
            // Test files sit in a files folder next to the test assembly, so the working directory
            // does not matter.
            return Path.Combine(Path.GetDirectoryName(typeof(VersionTests).Assembly.Location), "files", name);
        }

        private static UiHost Connect(string device, string cu = "cu_version.txt", string hid = "hid_version.txt")
        {
            return UiHost.Connect(0, 0, device, cu, hid);
        }

        private static void SelectTarget(UiHost ui, string target)
        {
            // Picks the update target by item text, on the UI thread, as a user would.
            ui.Ui(() => ((ComboBox)UiHost.Member(ui.Form, "comboBoxVersionUpTarget")).SelectedItem = target);
        }

        private static bool ProgressClosed(UiHost ui)
        {
            // A progress window that was never created counts as closed, and so does a hidden one.
            return ui.Ui(() => { var p = (Form)UiHost.Member(ui.Form, "_progressView"); return p == null || !p.Visible; });
        }

        [Fact]
        public void CuVersion_SrAppThenSaFpgaText()
        {
            using (var ui = Connect(Resources.WordID_Device_WX_SR204_SR202))
            {
                ui.SelectTab("tabFunctionVersionUp");
                // The version text appears after the tab is opened. Switching the target replaces
                // it with the second version, and both b_Vup_Unit and b_Vup_Device then read 1.
                Assert.True(ui.WaitText("txt_LogMessage", "V3.21R07"));
                SelectTarget(ui, Resources.WordID_VersionUp_SA_Fpga);
                Assert.True(ui.WaitText("txt_LogMessage", "V5.67R80"));
                Assert.Equal(1, NewMainView.GLOBAL.b_Vup_Unit);
                Assert.Equal(1, NewMainView.GLOBAL.b_Vup_Device);
            }
        }

        [Fact]
        public void CuVersion_NoAppAndUnansweredSelection()
        {
            // Two windows in turn with different unit scenarios: one reports no application, and
            // the other ends with the no-connect message.
            using (var ui = Connect(Resources.WordID_Device_WX_SR204_SR202, "cu_noapp.txt"))
            {
                ui.SelectTab("tabFunctionVersionUp");
                Assert.True(ui.WaitText("txt_LogMessage", Resources.WordID_Msg_VersionUpRECV_NoApp));
            }
            using (var ui = Connect(Resources.WordID_Device_WX_SR204_SR202, "cu_amodel.txt"))
            {
                ui.SelectTab("tabFunctionVersionUp");
                Assert.True(ui.WaitText("txt_LogMessage", Resources.WordID_Msg_NoConnect));
            }
        }

        [Fact]
        public void MicVersion_ShowsTheVLine()
        {
            using (var ui = Connect(Resources.WordID_Device_WX_ST200_ST400))
            {
                ui.SelectTab("tabFunctionVersionUp");
                // The mic's version line is expected to end with CR LF.
                Assert.True(ui.WaitText("txt_LogMessage", "V5.55R05\r\n"));
            }
        }

        [Fact]
        public void PsVersion_GathersBbicDspAndVLines()
        {
            using (var ui = Connect(Resources.WordID_Device_WX_PS200))
            {
                ui.SelectTab("tabFunctionVersionUp");
                string nl = Environment.NewLine;
                // Three lines for BBIC, DSP and version, each ended with the platform newline,
                // whereas the mic test uses a literal CR LF.
                Assert.True(ui.WaitText("txt_LogMessage", "BBIC V1.11" + nl + "DSP V2.22" + nl + "V5.55R05" + nl));
            }
        }

        [Fact]
        public void MicBbic_UpdateEndsWhenTheUnitComesBack()
        {
            using (var ui = Connect(Resources.WordID_Device_WX_ST200_ST400))
            {
                // The file is set in the globals, so no file dialog is involved.
                NewMainView.GLOBAL.str_VupMic_FileName = File("mic_bbic.hex");
                // Posted rather than clicked, so the test thread stays free to poll while the
                // update runs its modal steps.
                ui.Post("buttonVersionUpExec_Click", null, EventArgs.Empty);
                Assert.True(ui.WaitMessage(Resources.WordID_Msg_VersionUpBBIC_Success));
                // After success the progress window closes and the flash-copy wait flag is false;
                // the global update flag is polled on its own.
                Assert.True(UiHost.WaitFor(() => ProgressClosed(ui)));
                Assert.False((bool)ui.Get("_isBBICVersionUpFlashCopyWait"));
                Assert.True(UiHost.WaitFor(() => !NewMainView.GLOBAL.b_VerUpFlag));
            }
        }

        [Fact]
        public void MicBbic_BadHexAndMissingSignatureAreRefused()
        {
            using (var ui = Connect(Resources.WordID_Device_WX_ST200_ST400))
            {
                // Three malformed files, each of which must end with the file-format message and
                // no success.
                foreach (string name in new[] { "mic_badsum.hex", "mic_nosig.hex", "mic_odd.hex" })
                {
                    // Messages are cleared for each file, so a success from an earlier run cannot
                    // satisfy or hide in this run's checks.
                    lock (ui.Messages) ui.Messages.Clear();
                    NewMainView.GLOBAL.str_VupMic_FileName = File(name);
                    ui.Post("buttonVersionUpExec_Click", null, EventArgs.Empty);
                    Assert.True(ui.WaitMessage(Resources.WordID_Msg_FileFormatError));
                    // The next file is tried only once this run has fully closed, so the runs
                    // never overlap.
                    Assert.True(UiHost.WaitFor(() => ProgressClosed(ui) && !NewMainView.GLOBAL.b_VerUpFlag));
                    Assert.DoesNotContain(Resources.WordID_Msg_VersionUpBBIC_Success, ui.Messages);
                }
            }
        }

        [Fact]
        public void MicBbic_UnitNeverReturns_FlashCopyTimeoutFails()
        {
            // With this HID scenario the test expects the unit never to come back after the
            // update.
            using (var ui = Connect(Resources.WordID_Device_WX_ST200_ST400, "cu_version.txt", "hid_noreset.txt"))
            {
                // disconnected and connected again: the timer still has one handler
                ui.Click("buttonConnect");
                Assert.True(ui.WaitText("labelConnectState", Resources.WordID_Disconnected));
                ui.Click("buttonConnect");
                Assert.True(ui.WaitText("labelConnectState", Resources.WordID_Connected));
                NewMainView.GLOBAL.str_VupMic_FileName = File("mic_bbic.hex");
                ui.Post("buttonVersionUpExec_Click", null, EventArgs.Empty);
                // Waits until the update reaches the flash-copy wait, where the timer must be
                // running.
                Assert.True(UiHost.WaitFor(() => (bool)ui.Get("_isBBICVersionUpFlashCopyWait")));
                var timer = ui.Ui(() => (System.Windows.Forms.Timer)UiHost.Member(ui.Form, "_timerBBICVersionup"));
                Assert.True(ui.Ui(() => timer.Enabled));
                // the 10-minute wait runs out
                ui.Form.BeginInvoke(new Action(() => typeof(System.Windows.Forms.Timer).GetMethod("OnTick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(timer, new object[] { EventArgs.Empty })));
                Assert.True(ui.WaitMessage(Resources.WordID_Msg_VersionUpBBIC_Fail));
                Assert.True(UiHost.WaitFor(() => ProgressClosed(ui)));
                Assert.False((bool)ui.Get("_isBBICVersionUpFlashCopyWait"));
                // Half a second more, then exactly one failure message; a second Tick handler
                // would have shown another one.
                System.Threading.Thread.Sleep(500);
                lock (ui.Messages) Assert.Single(ui.Messages, Resources.WordID_Msg_VersionUpBBIC_Fail);
            }
        }

        [Fact]
        public void PsDsp_UpdateWithSplitSignature_OverlapRefused()
        {
            using (var ui = Connect(Resources.WordID_Device_WX_PS200))
            {
                SelectTarget(ui, Resources.WordID_VersionUp_PS_Dsp);
                // The overlapping file runs first and must be refused before the good file runs in
                // the same window.
                NewMainView.GLOBAL.str_VupPS200_FileName = File("ps_dsp_overlap.hex");
                ui.Post("buttonVersionUpExec_Click", null, EventArgs.Empty);
                Assert.True(ui.WaitMessage(Resources.WordID_Msg_FileFormatError));
                Assert.True(UiHost.WaitFor(() => ProgressClosed(ui) && !NewMainView.GLOBAL.b_VerUpFlag));

                NewMainView.GLOBAL.str_VupPS200_FileName = File("ps_dsp.hex");
                ui.Post("buttonVersionUpExec_Click", null, EventArgs.Empty);
                Assert.True(ui.WaitMessage(Resources.WordID_Msg_VersionUpBBIC_Success));
                Assert.True(UiHost.WaitFor(() => ProgressClosed(ui)));

                // the unit is gone: the write of the last block fails, and so does the update
                ui.Ui(() => ((UsbHidNet.UsbCommunication)UiHost.Member(ui.Form, "_usbCommHid")).Finish());
                ui.Post("buttonVersionUpExec_Click", null, EventArgs.Empty);
                Assert.True(ui.WaitMessage(Resources.WordID_Msg_VersionUpBBIC_Fail));
                Assert.True(UiHost.WaitFor(() => ProgressClosed(ui)));
            }
        }

        [Fact]
        public void CuRecv_GoodFileUpdates_BadLinesRefused()
        {
            using (var ui = Connect(Resources.WordID_Device_WX_SR204_SR202))
            {
                // A file with the wrong record kind gives the format message, and one with a bad
                // checksum gives the checksum message.
                NewMainView.GLOBAL.str_VupCU_FileName = File("cu_nons3.s3");
                ui.Post("buttonVersionUpExec_Click", null, EventArgs.Empty);
                Assert.True(ui.WaitMessage(Resources.WordID_Msg_VersionUp_FormatError));
                NewMainView.GLOBAL.str_VupCU_FileName = File("cu_badsum.s3");
                ui.Post("buttonVersionUpExec_Click", null, EventArgs.Empty);
                Assert.True(ui.WaitMessage(Resources.WordID_Msg_VersionUp_ChecksumError));

                // unit 101, device 0, DSP flag 0 and 56 bytes are what the unit accepts
                NewMainView.GLOBAL.str_VupCU_FileName = File("cu_app.s3");
                ui.Post("buttonVersionUpExec_Click", null, EventArgs.Empty);
                Assert.True(ui.WaitMessage(Resources.WordID_Msg_VersionUpRECV_Success));
                Assert.True(UiHost.WaitFor(() => ProgressClosed(ui) && !NewMainView.GLOBAL.b_VerUpFlag));
                // The keep-alive timer is expected to be enabled once the update has ended.
                Assert.True(ui.Ui(() => ((System.Windows.Forms.Timer)UiHost.Member(ui.Form, "timer_keepaliveCU")).Enabled));
            }
        }
    }
}
