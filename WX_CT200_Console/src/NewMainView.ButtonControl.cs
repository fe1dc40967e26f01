/*
 * Drives the form's demo timer, enables or disables the function buttons, and runs the start/stop
 * and version-query actions for the selected device. Demo mode counts first. Otherwise the
 * DeepSkyBlue background of labelConnectState serves as the connected flag, and the device-kind
 * combo box chooses between two command paths. The SR204/SR202 path calls _comProtocolCU
 * synchronously, detaching UsbComm_RxAvailable first and reattaching it in finally. The
 * ST200/ST400 path raises a GLOBAL lock flag and sends text commands through SendToMic. Each start
 * records its channel in GLOBAL.OldCh_*, which the matching StopPrev method later compares against
 * the current selection to stop the previous channel.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Timers;
using WX_CT200_Console.Properties;

namespace WX_CT200_Console
{
    /// <summary>
    /// 現行フォーム
    /// </summary>
    public partial class NewMainView : Form
    {
        #region デモ
        // デモストップ
        private void demoStop()
        {
            // Outside demo mode the timer is left alone, so calling this while on real hardware
            // has no effect.
            if (demoEnable == true)
            {
                demoTimer.Stop();
            }
        }
        // デモタイマ動作イベントハンドラ
        private void elapsedEventHandlerDemoTimer(Object sender, ElapsedEventArgs e)
        {
            // Ticks do nothing unless demoEnable is set. demoSelectedFunction picks the view-model
            // routine: 0 slot monitor, 1 spectrum analyzer, 2 walk test, 3 transmission quality.
            // Any other value makes the tick a no-op.
            if (demoEnable == true)
            {
                // スロットモニタ・選択スロット
                if (demoSelectedFunction == 0)
                {
                    viewModel.CommandSlotMonitorUpdateDemo();
                }
                // SAモード・総合
                else if (demoSelectedFunction == 1)
                {

                    viewModel.CommandSpeAnaUpdateDemo();
                }
                // エレアイ試験
                else if (demoSelectedFunction == 2)
                {
                    viewModel.CommandWalkTestUpdateDemo();
                }
                // 伝送品質
                else if (demoSelectedFunction == 3)
                {
                    viewModel.CommandTransQltyUpdateDemo();
                }
            }
        }
        #endregion


        #region ボタン制御系
        // Start、Stopボタンの有効無効制御
        private void decideEnable_buttonSlotMonitorStart_buttonSlotMonitorStop()
        {
            // デモモードの場合
            if (demoEnable == true)
            {
                // In demo mode both buttons stay usable and the connect button reads as
                // disconnect, whatever SlotMonitorStartState holds.
                buttonSlotMonitorStart.Enabled  = true;
                buttonSlotMonitorStop.Enabled   = true;
                buttonConnect.Text  = Resources.WordID_Disconnect;
            }
            // 実機接続の場合
            else if (labelConnectState.BackColor == Color.DeepSkyBlue)
            {
                // IsCheckedがtrue : Startを押せないようにし、 Stopは押せるようにする
                if (viewModel.SlotMonitorStartState == true)
                {
                    // Only reached when not in demo and the connection label is DeepSkyBlue. A
                    // running slot monitor leaves Stop as the only usable button, so a second
                    // start cannot be sent.
                    buttonSlotMonitorStart.Enabled = false;
                    buttonSlotMonitorStop.Enabled = true;
                }
                // IsCheckedがfalse : Startを押せるようにし、 Stopは押せないようにする
                else
                {
                    buttonSlotMonitorStart.Enabled = true;
                    buttonSlotMonitorStop.Enabled = false;
                }
                buttonConnect.Text  = Resources.WordID_Disconnect;
            }
            // 未接続の場合は両ボタン無効
            else
            {
                // Not demo and not connected: both disabled and the connect button offers to
                // connect. Every decideEnable method sets buttonConnect.Text by this same
                // three-way rule, so they agree whichever one runs last.
                buttonSlotMonitorStart.Enabled  = false;
                buttonSlotMonitorStop.Enabled   = false;
                buttonConnect.Text = Resources.WordID_Connect;
            }
        }
        private void decideEnable_buttonSpeAnaStart_buttonSpeAnaStop()
        {
            // デモモードの場合
            if (demoEnable == true)
            {
                // Same three-way rule as the slot monitor buttons, driven by SpeAnaStartState.
                buttonSpeAnaStart.Enabled   = true;
                buttonSpeAnaStop.Enabled    = true;
                buttonConnect.Text  = Resources.WordID_Disconnect;
            }
            // 実機接続の場合
            else if(labelConnectState.BackColor == Color.DeepSkyBlue)
            {
                // IsCheckedがtrue : Startを押せないようにし、 Stopは押せるようにする
                if (viewModel.SpeAnaStartState == true)
                {
                    // Running analyzer: Start disabled, Stop enabled; the else branch is the
                    // reverse.
                    buttonSpeAnaStart.Enabled   = false;
                    buttonSpeAnaStop.Enabled    = true;
                }
                // IsCheckedがfalse : Startを押せるようにし、 Stopは押せないようにする
                else
                {
                    buttonSpeAnaStart.Enabled   = true;
                    buttonSpeAnaStop.Enabled    = false;
                }
                buttonConnect.Text  = Resources.WordID_Disconnect;
            }
            // 未接続の場合は両ボタン無効
            else
            {
                buttonSpeAnaStart.Enabled   = false;
                buttonSpeAnaStop.Enabled    = false;
                buttonConnect.Text  = Resources.WordID_Connect;
            }
        }
        private void decideEnable_buttonWalkTestStart_buttonWalkTestStop()
        {
            // デモモードの場合
            if (demoEnable == true)
            {
                // Same three-way rule again, driven by WalkTestStartState.
                buttonWalkTestStart.Enabled = true;
                buttonWalkTestStop.Enabled  = true;
                buttonConnect.Text  = Resources.WordID_Disconnect;
            }
            // 実機接続の場合
            else if(labelConnectState.BackColor == Color.DeepSkyBlue)
            {
                // IsCheckedがtrue : Startを押せないようにし、 Stopは押せるようにする
                if (viewModel.WalkTestStartState == true)
                {
                    buttonWalkTestStart.Enabled = false;
                    buttonWalkTestStop.Enabled  = true;
                }
                // IsCheckedがfalse : Startを押せるようにし、 Stopは押せないようにする
                else
                {
                    buttonWalkTestStart.Enabled = true;
                    buttonWalkTestStop.Enabled  = false;
                }
                buttonConnect.Text  = Resources.WordID_Disconnect;
            }
            // 未接続の場合は両ボタン無効
            else
            {
                buttonWalkTestStart.Enabled = false;
                buttonWalkTestStop.Enabled  = false;
                buttonConnect.Text  = Resources.WordID_Connect;
            }
        }
        /// <summary>
        /// The connected check here is an else-if of the demo check, so demo mode keeps its
        /// settings.
        /// </summary>
        private void decideEnable_buttonVersionUpExec()
        {
            // デモモードの場合
            if (demoEnable == true)
            {
                buttonVersionUpExec.Enabled = true;
                buttonConnect.Text  = Resources.WordID_Disconnect;
            }

            // 実機接続の場合
            else if(labelConnectState.BackColor == Color.DeepSkyBlue)
            {
                // textBoxVersionUpFileに文字列が入っている時、ボタン有効
                if (textBoxVersionUpFile.Text != null && textBoxVersionUpFile.Text != "")
                {
                    // When connected, a null or empty file path keeps execution disabled.
                    buttonVersionUpExec.Enabled = true;
                }
                else
                {
                    buttonVersionUpExec.Enabled = false;
                }
                buttonConnect.Text      = Resources.WordID_Disconnect;
            }
            // 未接続の場合はボタン無効
            else
            {
                buttonVersionUpExec.Enabled = false;
                buttonConnect.Text      = Resources.WordID_Connect;
            }
        }

        private void decideEnable_buttonLogSaveExec()
        {
            // デモモードの場合
            if (demoEnable == true)
            {
                // Demo mode enables saving without checking device kind or log path.
                buttonLogSaveExec.Enabled = true;
                buttonConnect.Text   = Resources.WordID_Disconnect;
            }

            // 実機接続の場合
            else if (labelConnectState.BackColor == Color.DeepSkyBlue)
            {
                // When connected, saving needs both the SR204/SR202 device kind and a non-empty
                // log path. Any other device kind keeps the button disabled even with a path.
                if(((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_SR204_SR202) &&
                    (textBoxLogFile.Text != null && textBoxLogFile.Text != ""))
                {
                    buttonLogSaveExec.Enabled = true;
                }
                else
                {
                    buttonLogSaveExec.Enabled = false;
                }
                buttonConnect.Text = Resources.WordID_Disconnect;
            }
            // 未接続の場合はボタン無効
            else
            {
                buttonLogSaveExec.Enabled = false;
                buttonConnect.Text = Resources.WordID_Connect;
            }
        }

        private void decideEnable_buttonConsole()
        {
            // デモモードの場合
            if (demoEnable == true)
            {
                // Console buttons behave the same in demo and connected states. Only the
                // unconnected branch differs.
                btn_LogSave.Enabled = true;
                btn_Clear.Enabled = true;
                btn_Send.Enabled = true;
                buttonConnect.Text = Resources.WordID_Disconnect;
            }
            // 実機接続の場合
            else if (labelConnectState.BackColor == Color.DeepSkyBlue)
            {
                btn_LogSave.Enabled = true;
                btn_Clear.Enabled = true;
                btn_Send.Enabled = true;
                buttonConnect.Text = Resources.WordID_Disconnect;
            }
            // 未接続の場合は全ボタン無効
            else
            {
                btn_LogSave.Enabled = false;
                btn_Clear.Enabled = false;
                btn_Send.Enabled = false;
                buttonConnect.Text = Resources.WordID_Connect;
            }
        }

        #endregion ボタン制御系
        #region ボタン押下時処理系

        // スロットモニタ・開始ボタンクリック イベントハンドラ
        private void proc_buttonSlotMonitorStart()
        {
            // デモの場合
            if (demoEnable == true)
            {
                // Demo mode starts the simulation for the selected tab index instead of talking to
                // a device.
                demoStart(tabFunction.SelectedIndex);
            }
            // SR204,SR202
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_SR204_SR202)
            {
                // The device-selection result is not checked before the slot monitor command.
                _comProtocolCU.SelectTestDevice(0);
                Byte ch;
                // The antenna combo index is zero-based and the channel one-based, e.g. index 2
                // gives channel 3. The value is kept in GLOBAL.OldCh_sm so
                // proc_buttonSlotMonitorStopPrev can stop it later.
                ch = (Byte)(comboBoxSlotMonitorAntennaNum.SelectedIndex + 1);
                GLOBAL.OldCh_sm = ch;
                // UsbComm_RxAvailable is unsubscribed while the synchronous command runs and
                // resubscribed in finally, so it gets no RxAvailable events raised during the
                // call. Every SR204/SR202 branch in this file uses this pattern.
                _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
                try
                {
                    // A second argument of 1 starts monitoring; the stop handler sends 0 for a
                    // channel computed the same way.
                    _comProtocolCU.SlotMonitor(ch, 1);
                }
                catch
                {
                    // Exceptions are swallowed after showing the common error box, so the caller
                    // continues as if the call returned.
                    showMessageBoxCommonError();
                }
                finally
                {
                    _comProtocolCU.RxAvailable += UsbComm_RxAvailable;
                }
            }
            // ST200,ST400
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_ST200_ST400)
            {
                // The lock flag goes up before the forced packet connection and the text command.
                // It is lowered only after "msm 0" is sent in the stop handler.
                GLOBAL.b_MenteMsmExec = true;               // MIC保守専用コマンド パケットロックフラグ
                _comProtocolMic.SendPCS();					// 強制パケット接続
                string sMsg;
                // Device commands on this path are plain text lines ending in CR LF.
                sMsg = "msm 1" + "\r\n";	//char A/B (1:A 2:B)
                SendToMic(sMsg);
            }
        }

        // スロットモニタ・終了ボタンクリック イベントハンドラ
        private void proc_buttonSlotMonitorStop()
        {
            // デモの場合
            if (demoEnable == true)
            {
                // In demo mode, stopping just halts the demo timer.
                demoStop();
            }
            // SR204,SR202
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_SR204_SR202)
            {
                Byte ch;
                // The channel comes from the current combo selection, not from GLOBAL.OldCh_sm. A
                // channel left over from an earlier selection is handled by
                // proc_buttonSlotMonitorStopPrev.
                ch = (Byte)(comboBoxSlotMonitorAntennaNum.SelectedIndex + 1);
                _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
                try
                {
                    _comProtocolCU.SlotMonitor(ch, 0);
                }
                catch
                {
                    showMessageBoxCommonError();
                }
                finally
                {
                    _comProtocolCU.RxAvailable += UsbComm_RxAvailable;
                }
            }
            // ST200,ST400
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_ST200_ST400)
            {
                string sMsg;
                sMsg = "msm 0" + "\r\n";	//char A/B (1:A 2:B)
                SendToMic(sMsg);
                // The flag is cleared after the stop command is sent, so that command is still
                // covered by the lock.
                GLOBAL.b_MenteMsmExec = false;              //MIC保守専用コマンド　パケットロックフラグ
            }
        }

        // スロットモニタ・前回チャンネル停止処理
        private void proc_buttonSlotMonitorStopPrev()
        {
            // デモの場合
            if (demoEnable == true)
            {
                // In demo mode there is no previous channel to track; the demo timer is simply
                // stopped.
                demoStop();
            }
            // SR204,SR202
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_SR204_SR202)
            {
                Byte ch_old;
                // Compares the channel recorded at the last start with the current selection.
                // Example: started on channel 2, selection now index 2 (channel 3), so channel 2
                // is stopped. If they match, nothing is sent and the view model is not told to
                // stop.
                ch_old = (Byte)GLOBAL.OldCh_sm;
                if (comboBoxSlotMonitorAntennaNum.SelectedIndex + 1 != ch_old)
                {
                    _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
                    try
                    {
                        _comProtocolCU.SlotMonitor(ch_old, 0);
                    }
                    catch
                    {
                        showMessageBoxCommonError();
                    }
                    finally
                    {
                        _comProtocolCU.RxAvailable += UsbComm_RxAvailable;
                    }
                    // Follows the try block, so the view model is stopped even when the device
                    // call threw.
                    viewModel.CommandSlotMonitorStop();
                }
            }
        }

        // SAモード・開始ボタンクリック イベントハンドラ
        private void proc_buttonSpeAnaStart()
        {
            // デモの場合
            if (demoEnable == true)
            {
                // Demo mode starts the simulation for the selected tab index.
                demoStart(tabFunction.SelectedIndex);
            }
            // SR204,SR202
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_SR204_SR202)
            {
                Byte ch;
                // One-based channel from the antenna combo, recorded in GLOBAL.OldCh_sa for
                // proc_buttonSpeAnaStopPrev.
                ch = (Byte)(comboBoxSpeAnaAntennaNum.SelectedIndex + 1);
                GLOBAL.OldCh_sa = ch;
                _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
                try
                {
                    // The second argument works like SlotMonitor's: 1 starts, 0 stops.
                    _comProtocolCU.SimpleSpectrumAnalyzer(ch, 1);
                }
                catch
                {
                    showMessageBoxCommonError();
                }
                finally
                {
                    _comProtocolCU.RxAvailable += UsbComm_RxAvailable;
                }
            }
            // ST200,ST400
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_ST200_ST400)
            {
                // Same flag-then-connect-then-command order as the slot monitor start, using the
                // "msa" command.
                GLOBAL.b_MenteMsaExec = true;               //MIC保守専用コマンド　パケットロックフラグ
                _comProtocolMic.SendPCS();				// 強制パケット接続
                string sMsg;
                sMsg = "msa 1" + "\r\n";	//char A/B (1:A 2:B)
                SendToMic(sMsg);
            }
        }

        // SAモード・終了ボタンクリック イベントハンドラ
        private void proc_buttonSpeAnaStop()
        {
            // デモの場合
            if (demoEnable == true)
            {
                demoStop();
            }
            // SR204,SR202
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_SR204_SR202)
            {
                // The channel is computed from the current selection, as in the start handler.
                Byte ch;
                ch = (Byte)(comboBoxSpeAnaAntennaNum.SelectedIndex + 1);
                _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
                try
                {
                    _comProtocolCU.SimpleSpectrumAnalyzer(ch, 0);
                    // For channel 1 only, a slot-monitor start and immediate stop follow the
                    // analyzer stop. All three calls share one try, so an exception skips the
                    // remaining calls and shows the error box.
                    if (ch == 1)
                    {
                        _comProtocolCU.SlotMonitor(ch, 1);
                        _comProtocolCU.SlotMonitor(ch, 0);
                    }
                }
                catch
                {
                    showMessageBoxCommonError();
                }
                finally
                {
                    _comProtocolCU.RxAvailable += UsbComm_RxAvailable;
                }
            }
            // ST200,ST400
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_ST200_ST400)
            {
                string sMsg;
                sMsg = "msa 0" + "\r\n";	//char A/B (1:A 2:B)
                SendToMic(sMsg);
                // The lock flag is cleared only after the stop command is sent.
                GLOBAL.b_MenteMsaExec = false;              //MIC保守専用コマンド　パケットロックフラグ
            }
        }

        // SAモード・前回チャンネル停止処理
        private void proc_buttonSpeAnaStopPrev()
        {
            // デモの場合
            if (demoEnable == true)
            {
                // In demo mode the demo timer is stopped.
                demoStop();
            }
            // SR204,SR202
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_SR204_SR202)
            {
                Byte ch_old;
                // Same compare-and-stop as the slot monitor version, including the channel-1 slot
                // monitor on/off after the analyzer stop. The view model stop follows only when
                // the channels differ.
                ch_old = (Byte)GLOBAL.OldCh_sa;
                if (comboBoxSpeAnaAntennaNum.SelectedIndex + 1 != ch_old)
                {
                    _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
                    try
                    {
                        _comProtocolCU.SimpleSpectrumAnalyzer(ch_old, 0);
                        if (ch_old == 1)
                        {
                            _comProtocolCU.SlotMonitor(ch_old, 1);
                            _comProtocolCU.SlotMonitor(ch_old, 0);
                        }
                    }
                    catch
                    {
                        showMessageBoxCommonError();
                    }
                    finally
                    {
                        _comProtocolCU.RxAvailable += UsbComm_RxAvailable;
                    }
                    // Runs after the try block, so it also runs when the device call failed.
                    viewModel.CommandSpeAnaStop();
                }
            }
        }

        // エレアイ試験・開始ボタンクリック イベントハンドラ
        private void proc_buttonWalkTestStart()
        {
            // デモの場合
            if (demoEnable == true)
            {
                // Demo mode starts the simulation for the selected tab index.
                demoStart(tabFunction.SelectedIndex);
            }
            // SR204,SR202
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_SR204_SR202)
            {
                //  KeepaliveタイマOFF
                timer_keepaliveCU.Enabled = false;

                //MIC設定通知
                GetWalkTestMicNum();
                //  KeepaliveタイマON
                timer_keepaliveCU.Enabled = true;
                // The keepalive timer was off only around GetWalkTestMicNum and is already back on
                // here. The walk test command itself runs with keepalive active.
                Byte ch;
                // With no mic selected nothing is started, as in the stop path.
                if (comboBoxWalkTestMicNum.Text == "")
                {
                    return;
                }
                // bs_MenteMwtMicCh is indexed by mic number minus one, and 0xFF there means no
                // channel. In that case the mic number is still recorded, OldCh_wt becomes 0xFF
                // and nothing is sent. Otherwise the channel is the entry plus 111, e.g. mic "3"
                // with entry 5 reads index 2 and gives 116.
                if (GLOBAL.bs_MenteMwtMicCh[int.Parse(comboBoxWalkTestMicNum.Text) - 1] != 0xFF)
                {
                    ch = (Byte)(GLOBAL.bs_MenteMwtMicCh[int.Parse(comboBoxWalkTestMicNum.Text) - 1] + 111);
                    GLOBAL.OldCh_wt = ch;
                    GLOBAL.OldCh_wt_micnum = int.Parse(comboBoxWalkTestMicNum.Text);
                }
                else
                {
                    //  KeepaliveタイマON
                    timer_keepaliveCU.Enabled = true;
                    GLOBAL.OldCh_wt = 0xFF;
                    GLOBAL.OldCh_wt_micnum = int.Parse(comboBoxWalkTestMicNum.Text);
                    // Leaving here skips the device call, so OldCh_wt stays 0xFF until a later
                    // start finds a real channel.
                    return;
                }
                // UsbComm_RxAvailable is detached only after both early returns, so those returns
                // need no cleanup.
                _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
                try
                {
                    _comProtocolCU.WalkTest(ch, 1);
                }
                catch
                {
                    showMessageBoxCommonError();
                }
                finally
                {
                    _comProtocolCU.RxAvailable += UsbComm_RxAvailable;
                }
            }
            // ST200,ST400
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_ST200_ST400)
            {
                // Unlike the slot monitor and analyzer starts, this path sends no forced packet
                // connection before its command.
                GLOBAL.b_MenteMwtExec = true;               //MIC保守専用コマンド　パケットロックフラグ

                string sMsg;
                sMsg = "mwt 1" + "\r\n";	//char A/B (1:A 2:B)
                SendToMic(sMsg);
            }
        }

        // エレアイ試験・終了ボタンクリック イベントハンドラ
        private void proc_buttonWalkTestStop()
        {
            // デモの場合
            if (demoEnable == true)
            {
                demoStop();
            }
            // SR204,SR202
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_SR204_SR202)
            {
                // The initial value is either replaced or the method returns, so the stop always
                // uses the table entry plus 111, the same as the start handler.
                Byte ch = 0x6f;
                if (comboBoxWalkTestMicNum.Text != "" && GLOBAL.bs_MenteMwtMicCh[int.Parse(comboBoxWalkTestMicNum.Text) - 1] != 0xFF)
                {
                    ch = (Byte)(GLOBAL.bs_MenteMwtMicCh[int.Parse(comboBoxWalkTestMicNum.Text) - 1] + 111);
                }
                else
                {
                    // An empty mic selection or a 0xFF entry sends nothing and leaves the
                    // keepalive timer as it is.
                    return;
                }

                _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
                try
                {
                    // Stops the channel for the currently selected mic; a channel from an earlier
                    // mic is handled by proc_buttonWalkTestStopPrev.
                    _comProtocolCU.WalkTest(ch, 0);
                }
                catch
                {
                    showMessageBoxCommonError();
                }
                finally
                {
                    // Besides reattaching the handler, this finally block turns the keepalive
                    // timer on, whether or not WalkTest threw.
                    _comProtocolCU.RxAvailable += UsbComm_RxAvailable;

                    //  Keepaliveタイマ     ON
                    timer_keepaliveCU.Enabled = true;
                }
            }
            // ST200,ST400
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_ST200_ST400)
            {
                string sMsg;
                sMsg = "mwt 0" + "\r\n";	//char A/B (1:A 2:B)
                SendToMic(sMsg);
                // Cleared after "mwt 0" is sent so the stop command is still covered by the lock.
                GLOBAL.b_MenteMwtExec = false;              //MIC保守専用コマンド　パケットロックフラグ
            }
        }
        // エレアイ試験・前回チャンネル停止処理
        private void proc_buttonWalkTestStopPrev()
        {
            // デモの場合
            if (demoEnable == true)
            {
                // In demo mode the demo timer is stopped.
                demoStop();
            }
            // SR204,SR202
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_SR204_SR202)
            {
                // A 0xFF in OldCh_wt means nothing to stop.
                Byte ch_old = (Byte)GLOBAL.OldCh_wt;
                int iOldMicNum = GLOBAL.OldCh_wt_micnum;

                // A stop is sent only when an old channel exists, the mic number changed, and the
                // new mic's channel (entry plus 111) differs from the old one. Two mics mapped to
                // the same channel keep it running.
                if ((ch_old != 0xFF) && (iOldMicNum != int.Parse(comboBoxWalkTestMicNum.Text)) && (GLOBAL.bs_MenteMwtMicCh[int.Parse(comboBoxWalkTestMicNum.Text) - 1]+111 != ch_old))
                {
                    _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
                    try
                    {
                        _comProtocolCU.WalkTest(ch_old, 0);
                        // Reset only after a successful stop; if WalkTest throws, OldCh_wt keeps
                        // the old channel.
                        GLOBAL.OldCh_wt = 0xFF;
                    }
                    catch
                    {
                        showMessageBoxCommonError();
                    }
                    finally
                    {
                        _comProtocolCU.RxAvailable += UsbComm_RxAvailable;

                        //  Keepaliveタイマ     ON
                        timer_keepaliveCU.Enabled = true;
                    }

                }

                // The view model stop depends only on a mic number change. It also runs when no
                // device command was needed, e.g. when OldCh_wt was 0xFF.
                if (iOldMicNum != int.Parse(comboBoxWalkTestMicNum.Text))
                {
                    viewModel.CommandWalkTestStop();
                }


            }
        }

        // バージョン情報要求
        private void RequestVersionInfo()
        {
            // BoolResult starts false. On the SR path, a target that matches none of the listed
            // items ends with the no-connection message.
            bool BoolResult = false;
            int response = 0;
            byte[] data = null;


            // Requests are ignored during a version update. This return and the no-connection
            // return both happen before the keepalive timer is touched.
            if (GLOBAL.b_VerUpFlag == true)
            {
                return;
            }
            if (!IsUsbConnection)
            {
                txt_LogMessage.Text = Resources.WordID_Msg_NoConnect;
                return;
            }

            // The timer stays off for the whole exchange and is switched on again at the end. That
            // includes when the selected tab is not the version-up tab and nothing is sent.
            timer_keepaliveCU.Enabled = false;

            if (GLOBAL.str_SelectedTabText == Resources.WordID_Tab_VersionUp)
            {
                if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_ST200_ST400)        // ST200
                {
                    if (IsUsbConnectionMIC == true)   // USB接続済みの場合
                    {
                        // ST200/ST400 and PS200 send a "ver" text line and read no reply here;
                        // this method only shows the in-progress message for them.
                        txt_LogMessage.Text = Resources.WordID_Msg_GetVersion;        //バージョン取得中・・・
                        // Forces the message box to repaint before the send blocks the form
                        // thread.
                        txt_LogMessage.Update();

                        string sMsg;
                        sMsg = "ver" + "\r\n";
                        SendToMic(sMsg);
                    }
                    else
                    {
                        txt_LogMessage.Text = Resources.WordID_Msg_NoConnect;
                    }

                }
                else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_PS200) // PS200
                {
                    if (IsUsbConnectionPS200 == true)   // USB接続済みの場合
                    {
                        txt_LogMessage.Text = Resources.WordID_Msg_GetVersion;        //バージョン取得中・・・
                        txt_LogMessage.Update();

                        // Only the PS200 path clears GLOBAL.set_VerInfo before sending.
                        GLOBAL.set_VerInfo.Clear();

                        string sMsg;
                        sMsg = "ver" + "\r\n";
                        SendToPS200(sMsg);
                    }
                    else
                    {
                        txt_LogMessage.Text = Resources.WordID_Msg_NoConnect;
                    }

                }
                else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_SR204_SR202)        // SR202・SR204
                {
                    // All SR204/SR202 device calls below share this detach and the single catch.
                    _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
                    try
                    {
                        txt_LogMessage.Text = Resources.WordID_Msg_GetVersion;        //バージョン取得中・・・
                        // Repaints the whole form so the in-progress text shows before the
                        // blocking device calls.
                        Update();

                        if ((string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SR_App ||
                            (string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SR_Fpga ||
                            (string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SR_Dsp)            // SR-App更新 or SR-FPGA更新 or SR-DSP更新 選択時
                        {
                            // For SR and SE targets, a false result from SelectTestDevice(0) leads
                            // to ConfirmConnectSR, which refreshes iSRStatus, _AModel, _PairMode
                            // and the mic list. A true result leaves those fields with their
                            // earlier values.
                            BoolResult = _comProtocolCU.SelectTestDevice(0);
                                
                            if (BoolResult == false)                // 試験対象機器選択処理結果
                            {
                                // BoolResult now carries the ConfirmConnectSR result, which
                                // decides whether a version is read below.
                                BoolResult = _comProtocolCU.ConfirmConnectSR(2, ref iSRStatus, ref _AModel, ref _PairMode);
                                MicListRenew(_AModel, _PairMode);
                            }
                        }

                        if ((string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SE_App ||
                            (string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SE_Fpga ||
                            (string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SE_Dsp)                  // SEm-App選択時
                        {
                            BoolResult = _comProtocolCU.SelectTestDevice(0);

                            if (BoolResult == false)                // 試験対象機器選択処理結果
                            {
                                BoolResult = _comProtocolCU.ConfirmConnectSR(2, ref iSRStatus, ref _AModel, ref _PairMode);
                                MicListRenew(_AModel, _PairMode);
                            }
                        }

                        if ((string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SA_App1)             // SA-App1更新 選択時
                        {
                            // For SA targets the unit combo index plus one picks the device, e.g.
                            // index 0 gives device 1. CPU 0 is then chosen for App1 and FPGA, CPU
                            // 1 for App2, and only after the device selection succeeds.
                            BoolResult = _comProtocolCU.SelectTestDevice((byte)(comboBoxVersionUpUnitNum.SelectedIndex + 1));
                            if (BoolResult == true)                // 試験対象機器選択処理
                            {
                                BoolResult = _comProtocolCU.SelectTestCPU(0);
                            }
                        }
                        else if ((string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SA_App2)         // SA-App2更新 選択時
                        {
                            BoolResult = _comProtocolCU.SelectTestDevice((byte)(comboBoxVersionUpUnitNum.SelectedIndex + 1));
                            if (BoolResult == true)                // 試験対象機器選択処理
                            {
                                BoolResult = _comProtocolCU.SelectTestCPU(1);
                            }
                        }
                        else if ((string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SA_Fpga)        // SA-FPGA更新 選択時
                        {
                            BoolResult = _comProtocolCU.SelectTestDevice((byte)(comboBoxVersionUpUnitNum.SelectedIndex + 1));
                            if (BoolResult == true)                // 試験対象機器選択処理
                            {
                                BoolResult = _comProtocolCU.SelectTestCPU(0);
                            }
                        }

                        // A version is read only when selection succeeded and iSRStatus is 1. SA
                        // targets do not set iSRStatus in this method, so its current field value
                        // decides for them.
                        if (BoolResult == true && iSRStatus == 1)             // 試験対象機器選択処理・SR202・SR204ステータス結果
                        {
                            // SEm-App更新
                            if ((string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SE_App ||
                                (string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SE_Fpga ||
                                (string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SE_Dsp)                  // SEm-App選択時
                            {
                                // 選択SEmが「SEm-ID1」を更新するときは、App1を指定し、「SEm-ID2」を更新するときは、App2を指定し、「SEm-FPGA」を更新するときは、FPGAを指定し、「SEm-DSP」を更新するときは、DSPを指定する。
                                if (comboBoxVersionUpUnitNum.SelectedIndex == 0)                        // SEm-App1更新 選択時
                                {
                                    BoolResult = _comProtocolCU.GetDeviceVersionSE(out data, ref response, 0);
                                    if (BoolResult == true)    // バージョン情報取得
                                    {
                                        // 先頭バイトはコマンド識別子なので除去する & NULLを取った状態で文字列変換
                                        string verinfo = System.Text.Encoding.ASCII.GetString(data.Skip(1).Take((response-1)).ToArray());
                                        // Example: response 8 keeps bytes 1 through 7, seven bytes
                                        // after the command byte. The result is stored globally
                                        // before the display update reads it.
                                        GLOBAL.str_VerInfo = verinfo;
                                        // バージョン情報をフォームに表示させる
                                        Invoke((MethodInvoker)delegate
                                        {
                                            // Invoke runs the assignment on the form's thread and
                                            // waits for it to finish.
                                            txt_LogMessage.Text = GLOBAL.str_VerInfo;
                                        });
                                    }
                                }
                                // 選択SEmが「SEm-ID1」を更新するときは、App1を指定し、「SEm-ID2」を更新するときは、App2を指定し、「SEm-FPGA」を更新するときは、FPGAを指定し、「SEm-DSP」を更新するときは、DSPを指定する。
                                else if (comboBoxVersionUpUnitNum.SelectedIndex == 1)                        // SEm-App2更新 選択時
                                {
                                    BoolResult = _comProtocolCU.GetDeviceVersionSE(out data, ref response, 1);
                                    if (BoolResult == true)    // バージョン情報取得
                                    {
                                        // 先頭バイトはコマンド識別子なので除去する & NULLを取った状態で文字列変換
                                        string verinfo = System.Text.Encoding.ASCII.GetString(data.Skip(1).Take((response - 1)).ToArray());
                                        GLOBAL.str_VerInfo = verinfo;
                                        // バージョン情報をフォームに表示させる
                                        Invoke((MethodInvoker)delegate
                                        {
                                            txt_LogMessage.Text = GLOBAL.str_VerInfo;
                                        });
                                    }
                                }
                                else if (comboBoxVersionUpUnitNum.SelectedIndex == 2)                        // SEm-App3更新 選択時
                                {
                                    BoolResult = _comProtocolCU.GetDeviceVersionSE(out data, ref response, 2);
                                    if (BoolResult == true)    // バージョン情報取得
                                    {
                                        // 先頭バイトはコマンド識別子なので除去する & NULLを取った状態で文字列変換
                                        string verinfo = System.Text.Encoding.ASCII.GetString(data.Skip(1).Take((response - 1)).ToArray());
                                        GLOBAL.str_VerInfo = verinfo;
                                        // バージョン情報をフォームに表示させる
                                        Invoke((MethodInvoker)delegate
                                        {
                                            txt_LogMessage.Text = GLOBAL.str_VerInfo;
                                        });
                                    }
                                }
                            }
                            // SA-FPGA以外
                            else if ((string)comboBoxVersionUpTarget.SelectedItem != Resources.WordID_VersionUp_SA_Fpga)
                            {
                                // SR targets and SA App1/App2 use the generic version read.
                                BoolResult = _comProtocolCU.GetDeviceVersion(out data, ref response);
                                if (BoolResult == true)    // バージョン情報取得
                                {
                                    // 先頭バイトはコマンド識別子なので除去する & NULLを取った状態で文字列変換
                                    string verinfo = System.Text.Encoding.ASCII.GetString(data.Skip(1).Take((response - 1)).ToArray());
                                    GLOBAL.str_VerInfo = verinfo;
                                    // バージョン情報をフォームに表示させる
                                    Invoke((MethodInvoker)delegate
                                    {
                                        txt_LogMessage.Text = GLOBAL.str_VerInfo;
                                    });
                                }
                            }
                            // SA-FPGA更新
                            else
                            {
                                // The SA FPGA reply is reassembled from single bytes rather than
                                // decoded as a whole.
                                BoolResult = _comProtocolCU.GetDeviceVersionASFPGA(out data, ref response);
                                if (BoolResult == true)    // バージョン情報取得
                                {
                                    // 受け取ったバージョン情報をテキスト変換
                                    byte[] hdata = new byte[9];
                                    // A nine-byte buffer interleaves fixed bytes at positions 0,
                                    // 2, 5 and 7 with data[1], data[2], data[4] and data[5],
                                    // leaving data[3] unused. It ends with a zero byte, which
                                    // ASCII decoding keeps as a character. This needs data to hold
                                    // at least six bytes.
                                    hdata[0] = 0x56;
                                    hdata[1] = data[1];
                                    hdata[2] = 0x2e;
                                    hdata[3] = data[2];
                                    hdata[4] = data[4];
                                    hdata[5] = 0x52;
                                    hdata[6] = data[5];
                                    hdata[7] = 0x30;
                                    hdata[8] = 0x00;

                                    string verinfo = System.Text.Encoding.ASCII.GetString(hdata);
                                    GLOBAL.str_VerInfo = verinfo;
                                    // バージョン情報をフォームに表示させる
                                    Invoke((MethodInvoker)delegate
                                    {
                                        txt_LogMessage.Text = GLOBAL.str_VerInfo;
                                    });
                                }
                            }
                        }

                        // A failed selection or read replaces whatever text was shown with the
                        // no-connection message.
                        if (BoolResult == false)
                        {
                            txt_LogMessage.Text = Resources.WordID_Msg_NoConnect;
                        }

                        // Checked last, so when iSRStatus is 0 this message wins over the
                        // no-connection message.
                        if (iSRStatus == 0)
                        {
                            txt_LogMessage.Text = Resources.WordID_Msg_VersionUpRECV_NoApp; //バージョン情報の取得に失敗しました。
                        }
                    }
                    catch
                    {
                        // Exceptions from any device call in this branch end in the common error
                        // box; the handler is still reattached in finally.
                        showMessageBoxCommonError();
                    }
                    finally
                    {
                        _comProtocolCU.RxAvailable += UsbComm_RxAvailable;
                    }
                }
            }
            timer_keepaliveCU.Enabled = true;
        }


        // アンテナ主装置BBICバージョン取得
        private string RequestAntMainBBICVersionInfo( int auno)
        {
            // An empty string is the result whenever selection or reading fails or throws.
            bool BoolResult = false;
            int response = 0;
            byte[] data = null;
            string sversion = String.Empty;

            try
            {
                // The timer is disabled and the handler detached inside the try, so the finally
                // block restores both on every outcome.
                timer_keepaliveCU.Enabled = false;

                _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
                // auno picks the device; then CPU 0 and the generic version read follow, the same
                // chain as SA App1 in RequestVersionInfo.
                BoolResult = _comProtocolCU.SelectTestDevice(auno);
                if (BoolResult == true)   // 試験対象機器選択処理
                {
                    BoolResult = _comProtocolCU.SelectTestCPU(0);
                    if (BoolResult == true)    // 試験対象機器選択処理
                    {
                        BoolResult = _comProtocolCU.GetDeviceVersion(out data, ref response);
                        if (BoolResult == true)    // バージョン情報取得
                        {
                            // 先頭バイトはコマンド識別子なので除去する & NULLを取った状態で文字列変換
                            sversion = System.Text.Encoding.ASCII.GetString(data.Skip(1).Take((response - 1)).ToArray());
                        }
                    }
                }
            }
            catch
            {
                showMessageBoxCommonError();
            }
            finally
            {
                _comProtocolCU.RxAvailable += UsbComm_RxAvailable;
                timer_keepaliveCU.Enabled = true;
            }
            // The string keeps the reply bytes after the command byte, as in RequestVersionInfo,
            // but is returned instead of being displayed.
            return sversion;
        }


        // 共通エラー画面表示
        private void showMessageBoxCommonError()
        {
            // Modal stop-icon box with only OK; callers continue after it is dismissed.
            MessageBox.Show(Resources.WordID_Msg_CommonError, Resources.WordID_AppName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }


        #endregion // ボタン押下時処理系
        #region フォーム制御系
        // ロード イベントハンドラ
        private void NewMainView_Load(object sender, EventArgs e)
        {
        }

        // 表示 イベントハンドラ
        private void NewMainView_Shown(object sender, EventArgs e)
        {
        }

        #endregion // フォーム制御系

    }
}
