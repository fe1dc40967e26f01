/*
 * Opens the main window in each mode and connects to each unit kind against scripted replies. It
 * checks the tabs, unit list, grid size and mic list the window builds, and the connect button and
 * state label as they change on connect and disconnect. Tab and item lists are read as names and
 * strings on the UI thread, so they compare as plain arrays.
 */
using System.Linq;
using System.Windows.Forms;
using WX_CT200_Console.Properties;
using Xunit;

namespace Tests
{
    /// <summary>The main window in each mode, and connecting to each unit kind.</summary>
    [Collection("links")]
    public class WindowTests
    {
        private static string[] Tabs(UiHost ui)
        {
            // Tab names come back in display order, so equality checks the order as well.
            return ui.Ui(() => ((TabControl)UiHost.Member(ui.Form, "tabFunction")).TabPages.Cast<TabPage>().Select(t => t.Name).ToArray());
        }

        private static string[] Items(UiHost ui, string combo)
        {
            // Items are turned into strings so they compare with resource texts and numbers.
            return ui.Ui(() => ((ComboBox)UiHost.Member(ui.Form, combo)).Items.Cast<object>().Select(o => o.ToString()).ToArray());
        }

        [Fact]
        public void Window_Mode0UiMode0_PlainTabsThreeUnitKinds()
        {
            using (var ui = new UiHost(0, 0))
            {
                Assert.Equal(new[] { "tabFunctionSlotMonitor", "tabFunctionSpeAna", "tabFunctionWalkTest", "tabFunctionCoax", "tabFunctionVersionUp" }, Tabs(ui));
                Assert.Equal(new[] { Resources.WordID_Device_WX_SR204_SR202, Resources.WordID_Device_WX_ST200_ST400, Resources.WordID_Device_WX_PS200 }, Items(ui, "comboBoxConnectDeviceKind"));
                Assert.Equal(Resources.WordID_Disconnected, ui.Text("labelConnectState"));
                // The second dimension of labelArray is the antenna count: 6 here, against 5 in
                // uiMode 1.
                Assert.Equal(6, ui.Ui(() => ((Label[,])UiHost.Member(ui.Form, "labelArray")).GetLength(1)));
                Assert.Equal(16, Items(ui, "comboBoxWalkTestMicNum").Length);
            }
        }

        [Fact]
        public void Window_Mode1UiMode1_DebugTabsTwoUnitKinds()
        {
            using (var ui = new UiHost(1, 1))
            {
                // Contains is used because mode 1 may show other tabs alongside these two.
                Assert.Contains("tabFunctionLog", Tabs(ui));
                Assert.Contains("tabFunctionConsole", Tabs(ui));
                Assert.Equal(2, Items(ui, "comboBoxConnectDeviceKind").Length);
                Assert.Equal(5, ui.Ui(() => ((Label[,])UiHost.Member(ui.Form, "labelArray")).GetLength(1)));
                // uiMode 1 lists only two mics and two unit kinds.
                Assert.Equal(2, Items(ui, "comboBoxWalkTestMicNum").Length);
            }
        }

        [Fact]
        public void CuConnect_AModelSingle_MicListOfEight_ThenDisconnect()
        {
            // No SelectDevice here, so the combo's current entry is used.
            using (var ui = new UiHost(0, 0, "cu_amodel.txt"))
            {
                ui.Click("buttonConnect");
                Assert.True(ui.WaitText("labelConnectState", Resources.WordID_Connected));
                Assert.Equal(Resources.WordID_Disconnect, ui.Text("buttonConnect"));
                // The connected unit's reply narrows the mic list from 16 entries to 1 through 8.
                Assert.Equal(Enumerable.Range(1, 8).Select(i => i.ToString()), Items(ui, "comboBoxWalkTestMicNum"));
                Assert.True((bool)ui.Get("IsUsbConnectionCU"));

                ui.Click("buttonConnect");
                Assert.True(ui.WaitText("labelConnectState", Resources.WordID_Disconnected));
                Assert.Equal(Resources.WordID_Connect, ui.Text("buttonConnect"));
                Assert.False((bool)ui.Get("IsUsbConnectionCU"));
            }
        }

        [Fact]
        public void CuConnect_UnitNeverAnswers_SixteenMicsAndKeepAliveLossDisconnects()
        {
            using (var ui = new UiHost(0, 0, "cu_silent.txt"))
            {
                ui.Click("buttonConnect");
                Assert.True(ui.WaitText("labelConnectState", Resources.WordID_Connected));
                // With no reply the mic list keeps its 16 entries.
                Assert.Equal(16, Items(ui, "comboBoxWalkTestMicNum").Length);
                // the 5 s keep-alive gets no answer: the link is closed and the window shows it
                Assert.True(ui.WaitText("labelConnectState", Resources.WordID_Disconnected, 15000));
                // The 15 s limit leaves room for the 5 s keep-alive period plus its missed reply.
                Assert.False((bool)ui.Get("IsUsbConnectionCU"));
            }
        }

        [Fact]
        public void MicConnect_ThroughHidLink_TabsOfMicAndDisconnect()
        {
            using (var ui = new UiHost(0, 0))
            {
                ui.SelectDevice(Resources.WordID_Device_WX_ST200_ST400);
                // Choosing this unit kind removes the coax tab before any connect.
                Assert.DoesNotContain("tabFunctionCoax", Tabs(ui));
                ui.Click("buttonConnect");
                Assert.True(ui.WaitText("labelConnectState", Resources.WordID_Connected));
                Assert.True((bool)ui.Get("IsUsbConnectionMIC"));
                ui.Click("buttonConnect");
                Assert.True(ui.WaitText("labelConnectState", Resources.WordID_Disconnected));
                Assert.False((bool)ui.Get("IsUsbConnectionMIC"));
            }
        }

        [Fact]
        public void PsConnect_ThroughHidLink_OnlyVersionTab()
        {
            using (var ui = new UiHost(0, 0))
            {
                ui.SelectDevice(Resources.WordID_Device_WX_PS200);
                // This unit kind leaves only the version tab, before connecting.
                Assert.Equal(new[] { "tabFunctionVersionUp" }, Tabs(ui));
                ui.Click("buttonConnect");
                Assert.True(ui.WaitText("labelConnectState", Resources.WordID_Connected));
                Assert.True((bool)ui.Get("IsUsbConnectionPS200"));
                ui.Click("buttonConnect");
                Assert.True(ui.WaitText("labelConnectState", Resources.WordID_Disconnected));
            }
        }
    }
}
