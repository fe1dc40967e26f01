/*
 * Drives the monitoring tabs through a UiHost window that is connected to scripted unit replies.
 * Buttons are pressed by calling their click handlers, and the tests then poll labels, charts and
 * the shared view model until the replayed frames have landed. Results that arrive later go
 * through UiHost.WaitFor, while state that a click or tab change flips at once is asserted
 * straight away. The view model is one static instance, so the tests read it directly rather than
 * through the window. The collection attribute keeps these tests from running in parallel with
 * other classes in the same collection.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using ViewModelCommon;
using WX_CT200_Console;
using WX_CT200_Console.Properties;
using Xunit;

namespace Tests
{
    /// <summary>The monitoring tabs end to end: button, command, replay, frame, view model, tab.</summary>
    [Collection("links")]
    public class MonitorTests
    {
        /// <summary>
        /// The view model is process-wide, so each test reads the same instance the current window
        /// is bound to.
        /// </summary>
        private static ViewModelCommon_c Vm { get { return StaticViewModelCommon_c.ViewModelCommon; } }

        /// <summary>
        /// Mode 0 and both monitor scenario files are fixed, so every test here replays the same
        /// unit replies; the default uiMode 0 is the one that shows PHS text in the grid.
        /// </summary>
        private static UiHost ConnectCu(int uiMode = 0)
        {
            return UiHost.Connect(0, uiMode, Resources.WordID_Device_WX_SR204_SR202, "cu_monitor.txt", "hid_monitor.txt");
        }

        /// <summary>
        /// Reads one label of the slot grid on the UI thread; labelArray is indexed [slot,
        /// antenna], so Cell(ui, 5, 5) is slot 5 on antenna 5.
        /// </summary>
        private static string Cell(UiHost ui, int slot, int antenna)
        {
            return ui.Ui(() => ((Label[,])UiHost.Member(ui.Form, "labelArray"))[slot, antenna].Text);
        }

        private static bool Enabled(UiHost ui, string control)
        {
            return ui.Ui(() => ((Control)UiHost.Member(ui.Form, control)).Enabled);
        }

        /// <summary>
        /// Maps a status code to the grid text the tests expect: 0 is unused, 1 is used, and any
        /// other value gives the PHS word.
        /// </summary>
        private static string SlotText(int status)
        {
            return status == 0 ? Resources.WordID_Label_Unused : status == 1 ? Resources.WordID_Label_Used : Resources.WordID_Label_PHS;
        }

        [Fact]
        public void SlotMonitorCu_StartFillsGrid_AntennaChangeAndTabChangeStop()
        {
            using (var ui = ConnectCu())
            {
                // Antenna index 2 is chosen before Start; the test later switches away from it and
                // expects monitoring to stop.
                ui.Ui(() => ((ComboBox)UiHost.Member(ui.Form, "comboBoxSlotMonitorAntennaNum")).SelectedIndex = 2);
                ui.Click("buttonSlotMonitorStart");
                // The 72 cells are 12 slots by 6 antennas, with i % 12 the slot and i / 12 the
                // antenna, and each cell expects status (antenna + slot) % 3; for example i = 14
                // is slot 2 on antenna 1, status 0, which shows as unused. Polling until every
                // cell matches waits out the replayed frames.
                Assert.True(UiHost.WaitFor(() => Enumerable.Range(0, 72).All(i => Cell(ui, i % 12, i / 12) == SlotText((i / 12 + i % 12) % 3))));
                Assert.False(Enabled(ui, "buttonSlotMonitorStart"));
                Assert.True(Enabled(ui, "buttonSlotMonitorStop"));

                // another antenna while running stops the one that was started
                ui.Ui(() => ((ComboBox)UiHost.Member(ui.Form, "comboBoxSlotMonitorAntennaNum")).SelectedIndex = 3);
                // Checked without waiting, because the combo change has already stopped monitoring
                // by the time the Ui call returns.
                Assert.False(Vm.SlotMonitorStartState);
                Assert.True(Enabled(ui, "buttonSlotMonitorStart"));

                ui.Ui(() => ((ComboBox)UiHost.Member(ui.Form, "comboBoxSlotMonitorAntennaNum")).SelectedIndex = 2);
                ui.Click("buttonSlotMonitorStart");
                Assert.True(Vm.SlotMonitorStartState);
                // Selecting another tab must stop the slot monitor as well, again with no wait.
                ui.SelectTab("tabFunctionSpeAna");
                Assert.False(Vm.SlotMonitorStartState);
            }
        }

        [Fact]
        public void SlotMonitorCu_UiMode1_FiveAntennasAndNoPhsText()
        {
            using (var ui = ConnectCu(1))
            {
                ui.Ui(() => ((ComboBox)UiHost.Member(ui.Form, "comboBoxSlotMonitorAntennaNum")).SelectedIndex = 2);
                ui.Click("buttonSlotMonitorStart");
                // Only the first cell is polled; once it is filled, the rest of that row is
                // checked directly.
                Assert.True(UiHost.WaitFor(() => Cell(ui, 0, 0) == Resources.WordID_Label_Unused));
                Assert.Equal(Resources.WordID_Label_Used, Cell(ui, 0, 1));
                Assert.Equal("", Cell(ui, 0, 2));   // status 2 (PHS) shows only in uiMode 0
            }
        }

        [Fact]
        public void SpectrumCu_StartSetsBarsAndBaseStation_Stop()
        {
            using (var ui = ConnectCu())
            {
                ui.SelectTab("tabFunctionSpeAna");
                ui.Click("buttonSpeAnaStart");
                // The start message joins two texts with a newline, and the host recorded it while
                // answering the box.
                Assert.Contains(Resources.WordID_Msg_SpeAna1 + "\n" + Resources.WordID_Msg_SpeAna3, ui.Messages);
                var chart = ui.Control<Chart>("chartSpeAna");
                // The 33 expected points run from 10 to 42, so point 32 reaching 42 means the
                // whole spectrum has been drawn before the full comparison.
                Assert.True(UiHost.WaitFor(() => ui.Ui(() => chart.Series[0].Points[32].YValues[0]) == 42));
                Assert.Equal(Enumerable.Range(10, 33).Select(v => (double)v), ui.Ui(() => chart.Series[0].Points.Select(p => p.YValues[0]).ToArray()));
                var box = ui.Control<RectangleAnnotation>("rectangleAnnotationBaseStation");
                // The base-station box colour is read on the UI thread; the mic test expects
                // SpeAnaBaseStationState to be false instead.
                Assert.Equal(ColorTranslator.FromHtml("#FFF200"), ui.Ui(() => box.ForeColor));
                Assert.True(Vm.SpeAnaStartState);
                ui.Ui(() => { Vm.CommandSlotMonitorStart(); Vm.CommandSlotMonitorStop(); });   // empties the grid
                // Cell [11, 5] is the last slot on the sixth antenna. It must be empty here, so
                // that the later wait proves a fresh frame filled it.
                Assert.Equal("", Vm.SlotMonitorValue[11, 5]);
                ui.Click("buttonSpeAnaStop");
                Assert.False(Vm.SpeAnaStartState);
                Assert.True(Enabled(ui, "buttonSpeAnaStart"));
                // stopping on antenna 1 turns its slot monitor on and off: the unit's frame arrives
                Assert.True(UiHost.WaitFor(() => Vm.SlotMonitorValue[11, 5] == Resources.WordID_Label_Used));
            }
        }

        [Fact]
        public void WalkTestCu_ItemsOnChart_RepeatedAntennaRaised_SaveData_NoChannelSendsNothing()
        {
            using (var ui = ConnectCu())
            {
                ui.SelectTab("tabFunctionWalkTest");
                ui.Click("buttonWalkTestStart");
                // The scenario gives three items, and the first mic's channel read from the unit
                // after connecting is 5.
                Assert.True(UiHost.WaitFor(() => Vm.WalkTestItemValue.Count == 3));
                Assert.Equal(5, GLOBALMicChannel(0));
                var chart = ui.Control<Chart>("chartWalkTest");
                Assert.True(UiHost.WaitFor(() => ui.Ui(() => chart.Series[0].Points.Count) == 3));
                Assert.Equal(new double[] { 30, 35, 40 }, ui.Ui(() => chart.Series[0].Points.Select(p => p.YValues[0]).ToArray()));
                // antenna points: first at 1, the repeated antenna raised to 3000, the change to 2 at 2
                Assert.Equal(new double[] { 1, 3000, 2 }, ui.Ui(() => chart.Series[1].Points.Select(p => p.YValues[0]).ToArray()));
                Assert.True(Enabled(ui, "buttonWalkTestDataSave"));
                // Three items give four non-empty lines, and the last line ends with the third
                // item's RSSI 40 and antenna 2.
                string[] lines = Vm.CommandWalkTestGetSaveData().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal(4, lines.Length);
                Assert.EndsWith(",40,2", lines[3]);
                ui.Click("buttonWalkTestStop");
                Assert.False(Vm.WalkTestStartState);

                // mic 2 has no channel (0xFF): Start sends nothing and no item comes
                ui.Ui(() => ((ComboBox)UiHost.Member(ui.Form, "comboBoxWalkTestMicNum")).SelectedIndex = 1);
                ui.Click("buttonWalkTestStart");
                // This is a fixed wait because WaitFor cannot prove that nothing arrives; half a
                // second gives any reply time to show.
                System.Threading.Thread.Sleep(500);
                Assert.Empty(Vm.WalkTestItemValue);
                // The stored walk-test channel stays 0xFF, the same value as the mic's missing
                // channel.
                Assert.Equal(0xFF, NewMainView.GLOBAL.OldCh_wt);

                // no mic selected: Start sends nothing
                ui.Click("buttonWalkTestStop");
                ui.Ui(() => ((ComboBox)UiHost.Member(ui.Form, "comboBoxWalkTestMicNum")).SelectedIndex = -1);
                ui.Click("buttonWalkTestStart");

                // a first sample without antenna, then more samples than the chart holds: the
                // antenna series keeps one point a sample
                ui.Ui(() =>
                {
                    // There are 36001 calls, all within one UI-thread call. i = 0 sends antenna 0,
                    // then 1 + i % 2 gives 2, 1, 2 and so on. The antenna series is expected to
                    // hold exactly 36000 points afterwards.
                    for (int i = 0; i <= 36000; i++) Vm.CommandWalkTestUpdateCu(new byte[] { 0xC7, 30, (byte)(i == 0 ? 0 : 1 + i % 2) }, 3);
                });
                Assert.Equal(36000, ui.Ui(() => chart.Series[1].Points.Count));
            }
        }

        /// <summary>
        /// Reads the channel the window's global settings hold for mic i.
        /// </summary>
        private static int GLOBALMicChannel(int i)
        {
            return NewMainView.GLOBAL.bs_MenteMwtMicCh[i];
        }

        [Fact]
        public void CoaxCu_StatusEnablesExec_QualityResultAndTimeout()
        {
            using (var ui = ConnectCu())
            {
                ui.SelectTab("tabFunctionCoax");
                // Waiting on state 8 waits for the status reply; the other boxes are then read
                // directly. A port with an empty state keeps its Exec button disabled, as port 3
                // shows.
                Assert.True(ui.WaitText("tbCoaxState8", Resources.WordID_Coax_TransQty_Chk_OK));
                Assert.Equal(Resources.WordID_Coax_TransQty_Chk_NG, ui.Text("tbCoaxState2"));
                Assert.Equal("", ui.Text("tbCoaxState3"));
                Assert.Equal(Resources.WordID_Coax_TransQty_Chk_Fail, ui.Text("tbCoaxState5"));
                Assert.True(Enabled(ui, "buttonTransQltyExec1"));
                Assert.False(Enabled(ui, "buttonTransQltyExec3"));

                // Exec1 ends in NG with the check flag off. Exec2 shows checking first and reaches
                // failed only within 15 s, which is the timeout path.
                ui.Click("buttonTransQltyExec1");
                Assert.Contains(Resources.WordID_Msg_TransQltyChk, ui.Messages);
                Assert.True(ui.WaitText("tbCoaxQuality1", Resources.WordID_Coax_TransQty_Chk_NG));
                Assert.False(Vm.TransQltyStartState);

                ui.Click("buttonTransQltyExec2");
                Assert.True(ui.WaitText("tbCoaxQuality2", Resources.WordID_Coax_TransQty_Chking));
                Assert.True(ui.WaitText("tbCoaxQuality2", Resources.WordID_Coax_TransQty_Chk_Fail, 15000));
                Assert.False(Vm.TransQltyStartState);

                // leaving the tab stops a running check
                ui.Click("buttonTransQltyExec8");
                Assert.True(ui.WaitText("tbCoaxQuality8", Resources.WordID_Coax_TransQty_Chking));
                Assert.True(Vm.TransQltyStartState);
                ui.SelectTab("tabFunctionVersionUp");
                Assert.False(Vm.TransQltyStartState);
            }
        }

        [Fact]
        public void Mic_SlotSpectrumWalkTestFromTextReplies()
        {
            using (var ui = new UiHost(0, 0, "cu_monitor.txt", "hid_monitor.txt"))
            {
                ui.SelectDevice(Resources.WordID_Device_WX_ST200_ST400);
                ui.Click("buttonConnect");
                Assert.True(ui.WaitText("labelConnectState", Resources.WordID_Connected));

                ui.Click("buttonSlotMonitorStart");
                // Mic replies are text. Slot 5 on antenna 5 shows used and slot 4 shows unused,
                // and the global exec flag follows Start and Stop.
                Assert.True(UiHost.WaitFor(() => Cell(ui, 5, 5) == Resources.WordID_Label_Used));
                Assert.Equal(Resources.WordID_Label_Unused, Cell(ui, 4, 5));
                Assert.True(NewMainView.GLOBAL.b_MenteMsmExec);
                ui.Click("buttonSlotMonitorStop");
                Assert.False(NewMainView.GLOBAL.b_MenteMsmExec);

                // the spectrum reply comes in two reports that are joined
                ui.SelectTab("tabFunctionSpeAna");
                ui.Click("buttonSpeAnaStart");
                var chart = ui.Control<Chart>("chartSpeAna");
                // The same point-32 wait as in the unit test, so the joined reply is complete
                // before the full comparison.
                Assert.True(UiHost.WaitFor(() => ui.Ui(() => chart.Series[0].Points[32].YValues[0]) == 42));
                Assert.Equal(Enumerable.Range(10, 33).Select(v => (double)v), ui.Ui(() => chart.Series[0].Points.Select(p => p.YValues[0]).ToArray()));
                Assert.False(Vm.SpeAnaBaseStationState);
                ui.Click("buttonSpeAnaStop");

                ui.SelectTab("tabFunctionWalkTest");
                ui.Click("buttonWalkTestStart");
                Assert.True(UiHost.WaitFor(() => Vm.WalkTestItemValue.Count == 2));
                // Two items with RSSI 0x1F and 0x28 (31 and 40), both on antenna 4.
                Assert.Equal(new double[] { 0x1F, 0x28 }, Vm.WalkTestItemValue.Select(i => i.rssi));
                Assert.Equal(new double[] { 4, 4 }, Vm.WalkTestItemValue.Select(i => i.antenna));
                ui.Click("buttonWalkTestStop");
                Assert.False(NewMainView.GLOBAL.b_MenteMwtExec);
            }
        }
    }
}
