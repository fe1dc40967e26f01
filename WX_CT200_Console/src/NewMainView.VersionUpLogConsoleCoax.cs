/*
 * Drives firmware updates, log collection, a command console, the keep-alive and the coaxial
 * transmission-quality check for the connected device. Picking a version-up target and unit fills
 * GLOBAL unit, device and DSP values, the file buttons store a path in a GLOBAL field kept per
 * device kind, and the exec buttons run the matching update with GLOBAL.b_VerUpFlag set, then
 * reload version info. Direct exchanges on _comProtocolCU detach or attach UsbComm_RxAvailable
 * around the call, and long jobs turn timer_keepaliveCU off. Opening the coax tab refreshes
 * antenna state; buttons 1–8 start a check that a 10-second timer marks 255 on timeout.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using WX_CT200_Console.Properties;

namespace WX_CT200_Console
{
    public partial class NewMainView : Form
    {
        #region VersionUp

        //---------- Handler ----------
        private void comboBoxVersionUpUnitNum_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 選択ユニット番号を取得する
            if ((string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SE_App)
            {
                // SE targets accept indexes 0–2 and map them to units 103–105, e.g. index 1 gives
                // 104. An index outside that range keeps the previous b_Vup_Unit, but the device
                // and DSP values below are still set.
                if (0 <= this.comboBoxVersionUpUnitNum.SelectedIndex && this.comboBoxVersionUpUnitNum.SelectedIndex <= 2)
                {
                    // ユニット番号は103以上
                    GLOBAL.b_Vup_Unit = (byte)(103 + this.comboBoxVersionUpUnitNum.SelectedIndex);
                }
                // SE application is device 0 with the DSP flag off.
                GLOBAL.b_Vup_Device = 0;
                GLOBAL.b_Vup_DSPflag = 0;
            }
            else if ((string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SE_Fpga)
            {
                if (0 <= this.comboBoxVersionUpUnitNum.SelectedIndex && this.comboBoxVersionUpUnitNum.SelectedIndex <= 2)
                {
                    // ユニット番号は103以上
                    GLOBAL.b_Vup_Unit = (byte)(103 + this.comboBoxVersionUpUnitNum.SelectedIndex);
                }
                // SE FPGA is device 1.
                GLOBAL.b_Vup_Device = 1;
                GLOBAL.b_Vup_DSPflag = 0;
            }
            else if ((string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SE_Dsp)
            {
                if (0 <= this.comboBoxVersionUpUnitNum.SelectedIndex && this.comboBoxVersionUpUnitNum.SelectedIndex <= 2)
                {
                    // ユニット番号は103以上
                    GLOBAL.b_Vup_Unit = (byte)(103 + this.comboBoxVersionUpUnitNum.SelectedIndex);
                }
                // Only the SE DSP target sets the DSP flag to 1; device 2 is shared with SA App2.
                GLOBAL.b_Vup_Device = 2;
                GLOBAL.b_Vup_DSPflag = 1;
            }
            else if ((string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SA_App1)
            {
                // SA targets accept indexes 0–7 and map them to units 1–8, e.g. index 7 gives 8.
                // The SR204/SR202 exec path checks this same 1–8 range before reading the antenna
                // version.
                if (0 <= this.comboBoxVersionUpUnitNum.SelectedIndex && this.comboBoxVersionUpUnitNum.SelectedIndex <= 7)
                {
                    // ユニット番号は1以上
                    GLOBAL.b_Vup_Unit = (byte)(1 + this.comboBoxVersionUpUnitNum.SelectedIndex);
                }
                GLOBAL.b_Vup_Device = 0;
                GLOBAL.b_Vup_DSPflag = 0;
            }
            else if ((string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SA_App2)
            {
                if (0 <= this.comboBoxVersionUpUnitNum.SelectedIndex && this.comboBoxVersionUpUnitNum.SelectedIndex <= 7)
                {
                    // ユニット番号は1以上
                    GLOBAL.b_Vup_Unit = (byte)(1 + this.comboBoxVersionUpUnitNum.SelectedIndex);
                }
                // SA App2 uses device 2 like SE DSP but leaves the DSP flag at 0.
                GLOBAL.b_Vup_Device = 2;
                GLOBAL.b_Vup_DSPflag = 0;
            }
            else if ((string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_SA_Fpga)
            {
                if (0 <= this.comboBoxVersionUpUnitNum.SelectedIndex && this.comboBoxVersionUpUnitNum.SelectedIndex <= 7)
                {
                    // ユニット番号は1以上
                    GLOBAL.b_Vup_Unit = (byte)(1 + this.comboBoxVersionUpUnitNum.SelectedIndex);
                }
                GLOBAL.b_Vup_Device = 1;
                GLOBAL.b_Vup_DSPflag = 0;
            }

            else
            {
                // 装置が選択されていない為、表示したFORMを消してクリアする。
                comboBoxConnectDeviceKind.Items.Clear();
            }
            // Version info is requested after every branch, including the one where no target
            // matched.
            RequestVersionInfo();
        }

        /// <summary>
        /// Each device kind stores its chosen file in its own GLOBAL field, so picking a file for
        /// one kind leaves the others untouched. Only the file name, not the full path, is shown in
        /// the text box. For any other device kind no dialog opens.
        /// </summary>
        private void buttonVersionUpFileRefer_Click(object sender, EventArgs e)
        {
            if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_SR204_SR202)
            {
                // No filter is set here, so any existing file can be chosen for SR204/SR202.
                var ofd = new OpenFileDialog();
                ofd.CheckPathExists = true;
                ofd.CheckFileExists = true;
                ofd.Multiselect = false;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    GLOBAL.str_VupCU_FileName = ofd.FileName;
                    this.textBoxVersionUpFile.Text = System.IO.Path.GetFileName(GLOBAL.str_VupCU_FileName);
                }
            }
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_ST200_ST400)
            {
                var ofd = new OpenFileDialog();

                ofd.CheckPathExists = true;
                ofd.CheckFileExists = true;
                ofd.Multiselect = false;
                // ST200/ST400 updates are limited to the hex filter.
                ofd.Filter = Resources.WordID_HexFileOpenFilter;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    GLOBAL.str_VupMic_FileName = ofd.FileName;
                    this.textBoxVersionUpFile.Text = System.IO.Path.GetFileName(GLOBAL.str_VupMic_FileName);
                }
            }
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_PS200)
            {
                var ofd = new OpenFileDialog();
                ofd.CheckPathExists = true;
                ofd.CheckFileExists = true;
                ofd.Multiselect = false;
                // The PS200 CPU target takes a hex file; every other PS200 target takes an ldr
                // file.
                if ((string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_PS_Cpu)
                {
                    ofd.Filter = Resources.WordID_HexFileOpenFilter;
                }
                else
                {
                    ofd.Filter = Resources.WordID_LdrFileOpenFilter;
                }

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    GLOBAL.str_VupPS200_FileName = ofd.FileName;
                    this.textBoxVersionUpFile.Text = Path.GetFileName(GLOBAL.str_VupPS200_FileName);
                }
            }
            // Runs even when the dialog was cancelled or no dialog was shown, so the exec button
            // always reflects the current file fields.
            decideEnable_buttonVersionUpExec();
        }

        private void buttonVersionUpExec_Click(object sender, EventArgs e)
        {
            // For units 1–8 the antenna main version is read before the update and kept in
            // _SelectedAntMainVer; SE units 103–105 skip this read.
            if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_SR204_SR202)
            {
                //  元データを取得する
                if (GLOBAL.b_Vup_Unit >= 1 && GLOBAL.b_Vup_Unit <= 8)
                {
                    //  元データを取得する
                    _SelectedAntMainVer = RequestAntMainBBICVersionInfo(GLOBAL.b_Vup_Unit);
                }

                // Keep-alive is off for the whole update and is only turned back on after the
                // version info has been reloaded.
                timer_keepaliveCU.Enabled = false;
                // b_VerUpFlag is true only while the update call runs.
                GLOBAL.b_VerUpFlag = true;
                VersionUp_RECV();
                GLOBAL.b_VerUpFlag = false;

                RequestVersionInfo();
                timer_keepaliveCU.Enabled = true;
            }
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_ST200_ST400)
            {
                // Unlike the SR204/SR202 path, this path leaves the keep-alive timer as it is.
                GLOBAL.b_VerUpFlag = true;
                VersionUp_BBIC();
                GLOBAL.b_VerUpFlag = false;
                RequestVersionInfo();
            }
            else if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_PS200)
            {
                GLOBAL.b_VerUpFlag = true;
                // The CPU target updates the BBIC type; any other selected target is sent as the
                // DSP type.
                if ((string)comboBoxVersionUpTarget.SelectedItem == Resources.WordID_VersionUp_PS_Cpu)
                {
                    VersionUp_PS200_BBIC((int)PS200_CPUType.PS200_BBIC);
                }
                else
                {
                    VersionUp_PS200_BBIC((int)PS200_CPUType.PS200_DSP);
                }
                GLOBAL.b_VerUpFlag = false;
                RequestVersionInfo();
            }
        }
        #endregion

        #region LogCollection

        /// <summary>
        /// Only SR204/SR202 gets a log file dialog; the enable check below still runs for every
        /// device kind.
        /// </summary>
        private void buttonLogFileRefer_Click(object sender, EventArgs e)
        {
            if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_SR204_SR202)
            {
                var sfd = new SaveFileDialog();
                // unit.log is only the default; FilterIndex is 1-based, so 1 selects the first
                // filter entry.
                sfd.FileName = "unit.log";
                sfd.Filter = Resources.WordID_File_Log_All;
                sfd.FilterIndex = 1;
                sfd.CheckPathExists = true;
                // CheckFileExists is off so a new file name can be given.
                sfd.CheckFileExists = false;
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    GLOBAL.str_Log_FileName = sfd.FileName;
                    this.textBoxLogFile.Text = System.IO.Path.GetFileName(GLOBAL.str_Log_FileName);
                }
            }
            decideEnable_buttonLogSaveExec();
        }

        private void buttonLogSaveExec_Click(object sender, EventArgs e)
        {
            if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_SR204_SR202)
            {
                // The start time of this collection is stored for later use.
                GLOBAL.dtMenteLog = DateTime.Now;
                _progressView = new ProgressView();
                _progressView.SetTitle(Resources.WordID_AppName);
                _progressView.SetMessage(Resources.WordID_Msg_LogSaveProgressRECV);
                _progressView.SetDebugMessage("");
                // Marquee style because GetLog gives no progress count here.
                _progressView.SetProgressBarStyle(ProgressBarStyle.Marquee);
                _progressView.SetProgress(0);
                // GetLog runs on a worker thread so the modal progress dialog stays responsive.
                _thread = new Thread(() =>
                {
                    // The receive handler is detached so GetLog gets the replies itself; the
                    // finally block reattaches it even when GetLog throws.
                    _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
                    try
                    {
                        // Keep-alive is turned off only when GetLog reports success; on failure
                        // the timer keeps its state.
                        if (_comProtocolCU.GetLog(ref GLOBAL.i_LogCount, ref GLOBAL.i_LogTime))
                        {
                            timer_keepaliveCU.Enabled = false;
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
                });
                // Starting the thread from Shown means the work begins only once the dialog is on
                // screen.
                _progressView.Shown += (ss, ee) => _thread.Start();
                _progressView.ShowDialog();
                // The reference is cleared once the modal dialog has returned.
                _thread = null;
            }
        }

        private void buttonDebug_Click(object sender, EventArgs e)
        {
            // MainView is shown modally, centered on this form, and this form closes when it
            // returns.
            new MainView() { StartPosition = FormStartPosition.CenterParent }.ShowDialog();
            Close();
        }
        #endregion

        #region Message
        /// <summary>
        /// Writes the whole console text to the chosen file; a failure while opening or writing
        /// shows the save error.
        /// </summary>
        private void btn_LogSave_Click(object sender, EventArgs e)
        {
            var sfd = new SaveFileDialog();
            sfd.CheckPathExists = true;
            sfd.Filter = Resources.WordID_LogFileOpenFilter;
            if (sfd.ShowDialog() != DialogResult.OK)
                return;
            // Starting from null lets the finally block dispose the writer only when the
            // constructor succeeded.
            StreamWriter sw = null;
            try
            {
                // This StreamWriter constructor overwrites an existing file rather than appending
                // to it.
                sw = new StreamWriter(sfd.FileName);
                sw.WriteLine(txt_LogMessageC.Text);
            }
            catch (Exception)
            {
                MessageBox.Show(Resources.WordID_Msg_FileSaveFail, Resources.WordID_AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (sw != null)
                    sw.Dispose();
            }
        }

        /// <summary>
        /// With the log empty, saving is turned off until something is sent again.
        /// </summary>
        private void btn_Clear_Click(object sender, EventArgs e)
        {
            this.txt_LogMessageC.Text = string.Empty;
            this.btn_LogSave.Enabled = false;
        }

        private void btn_Send_Click(object sender, EventArgs e)
        {
            // Saving is enabled even when only an empty line is sent.
            btn_LogSave.Enabled = true;
            // An empty command sends nothing and is not recorded; only a blank line is added to
            // the log.
            if (string.IsNullOrEmpty(this.txt_Command.Text))
            {
                txt_LogMessageC.AppendText(Environment.NewLine);
                return;
            }

            // CRLF is appended, so the command goes out as a terminated line and the echo below
            // ends its own line.
            string command = this.txt_Command.Text + "\r\n";

            // Any other protocol type sends nothing, but the command is still echoed and recorded.
            switch (this._comProtocolType)
            {
                case ComProtocolType.PC_MIC:
                    SendToMic(command);
                    break;
                case ComProtocolType.PC_PS200:
                    SendToPS200(command);
                    break;
                case ComProtocolType.PC_CU:
                    SendToCU(command);
                    break;
            }
            this.txt_LogMessageC.AppendText(command);

            // コマンド履歴に追加
            if (_commandHistory.Count == _commandHistory.Capacity)
                _commandHistory.RemoveAt(0);

            // Before this, a full list (Count equal to Capacity) drops its oldest entry; e.g.
            // [a,b,c] with capacity 3 becomes [b,c,d] after sending d. A command equal to the last
            // entry is not added again, so repeats collapse; a full list still loses its oldest
            // entry then. The index is set to Count, the blank slot after the newest entry.
            if (_commandHistory.Count == 0)
            {
                _commandHistory.Add(txt_Command.Text);
                _commandHistoryIndex = _commandHistory.Count;
            }
            else if (_commandHistory[_commandHistory.Count - 1] != txt_Command.Text)
            {
                _commandHistory.Add(txt_Command.Text);
                _commandHistoryIndex = _commandHistory.Count;
            }

            // テキストボックスをクリア
            this.txt_Command.Text = string.Empty;

        }

        /// <summary>
        /// The history index runs from 0 to Count, where Count means the empty input line. With
        /// history [a,b] and index 2: Up shows b (1), Up shows a (0), more Up stays at a; Down
        /// shows b (1), then Down reaches 2 and clears the box.
        /// </summary>
        private void txt_Command_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Down: // ↓キーの処理
                    if (_commandHistoryIndex < _commandHistory.Count)
                    {
                        _commandHistoryIndex++;
                        if (_commandHistoryIndex == _commandHistory.Count)
                            txt_Command.Text = string.Empty;
                        else
                            txt_Command.Text = _commandHistory[_commandHistoryIndex];
                    }
                    // Suppressing the key keeps the arrow from also reaching the text box.
                    e.SuppressKeyPress = true;
                    return;
                case Keys.Up: // ↑キーの処理
                    if (_commandHistoryIndex > 0)
                    {
                        _commandHistoryIndex--;
                        txt_Command.Text = _commandHistory[_commandHistoryIndex];
                    }
                    e.SuppressKeyPress = true;
                    return;
                // Return sends only while the send button is enabled; the key press is not
                // suppressed.
                case Keys.Return:
                    if (btn_Send.Enabled)
                    {
                        btn_Send_Click(sender, e);
                    }
                    return;
            }
        }

        /// <summary>
        /// Any emptying of the box, by the user or by the clear after sending, moves the history
        /// index back to the blank slot at the end.
        /// </summary>
        private void txt_Command_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txt_Command.Text))
            {
                _commandHistoryIndex = _commandHistory.Count;
            }
        }

        #endregion

        #region send_receive
        /// <summary>
        /// KeepAliveSR送信
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_keepaliveCU_Tick(object sender, EventArgs e)
        {
            // CUに通信出来ていることを確認
            // KeepAliveSRのR-Codeを送信
            if (IsUsbConnectionCU && IsUsbConnection && !_comProtocolCU.KeepAliveSR())
            {
                // Both connection flags must be true before KeepAliveSR is sent at all; the CU
                // link is closed only when that keep-alive fails.
                _comProtocolCU.Close();
            }
        }

        /// <summary>
        /// Fills the 16-entry mic channel table from the CU's walk-test reply, falling back to 0xFF
        /// for every channel.
        /// </summary>
        void GetWalkTestMicNum()
        {
            bool bFlag = false;
            int count = 0;

            // 受信時にイベント発生
            _comProtocolCU.RxAvailable += UsbComm_RxAvailable;
            byte[] bs;

            // Unlike the other exchanges, the receive handler is attached during this request and
            // removed afterwards.
            bFlag = _comProtocolCU.WalkTestGetMicCh(out bs, ref count);

            _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;

            if (bFlag)
            {
                // Byte 0 of the reply is skipped: bs[1] goes to channel 0 and bs[16] to channel
                // 15.
                for (int i = 0; i < 16; i++)
                {
                    GLOBAL.bs_MenteMwtMicCh[i] = bs[i + 1];
                }
            }
            else
            {
                for (int i = 0; i < 16; i++)
                {
                    // 0xFF in every entry marks the whole table as unread after a failed request.
                    GLOBAL.bs_MenteMwtMicCh[i] = 0xFF;
                }
            }
        }
        #endregion


        void tabFunction_SelectedIndexChanged(object sender, EventArgs e)
        {
            TabControl tc = (TabControl)sender;
            if (tc.SelectedTab.Name == "tabFunctionCoax")
            {
                _isCoaxTranTab = true;
                //同期を合わせないとレイアウトが崩れる(2022/07/15)
                if (panelCoax.InvokeRequired)
                {
                    // Invoke runs the refresh on the panel's UI thread when this is called from
                    // another thread.
                    panelCoax.Invoke(new Action(showFunctionCoax));
                }
                else
                {
                    showFunctionCoax();
                }
            }
            else
            {
                _isCoaxTranTab = false;

                // Leaving the tab while a check runs sends the stop request first, then clears the
                // view model state.
                if (viewModel.TransQltyStartState)
                {
                    proc_buttonTransQltyStop();
                    viewModel.CommandTransQltyStop();
                }

                // The timeout timer is stopped whenever another tab is picked, whether or not a
                // check was running.
                _timerTransQltyChk.Stop();

            }
        }

        /// <summary>
        /// The panel is shown while it is reset and refreshed, then hidden again.
        /// </summary>
        void showFunctionCoax()
        {
            panelCoax.Visible = true;
            initCoaxComponent();
            proc_coaxAntennaStatus();
            // Enable states are computed again after the status request, since initCoaxComponent
            // computed them with every state box empty.
            decideEnable_buttonTransQltyStartStop();
            panelCoax.Visible = false;//Visibleの処置を変更(2021/12/22)
        }

        private void buttonTransQltyExec1_Click(object sender, EventArgs e)
        {
            // The assignment stores the antenna in _antennaNo before the call, so the stop request
            // and timeout later use the same antenna. Buttons 2–8 do the same with their own
            // number.
            proc_buttonTransQltyStart(_antennaNo = 1, true);
        }

        private void buttonTransQltyExec2_Click(object sender, EventArgs e)
        {
            proc_buttonTransQltyStart(_antennaNo = 2, true);
        }

        private void buttonTransQltyExec3_Click(object sender, EventArgs e)
        {
            proc_buttonTransQltyStart(_antennaNo = 3, true);
        }

        private void buttonTransQltyExec4_Click(object sender, EventArgs e)
        {
            proc_buttonTransQltyStart(_antennaNo = 4, true);
        }

        private void buttonTransQltyExec5_Click(object sender, EventArgs e)
        {
            proc_buttonTransQltyStart(_antennaNo = 5, true);
        }

        private void buttonTransQltyExec6_Click(object sender, EventArgs e)
        {
            proc_buttonTransQltyStart(_antennaNo = 6, true);
        }

        private void buttonTransQltyExec7_Click(object sender, EventArgs e)
        {
            proc_buttonTransQltyStart(_antennaNo = 7, true);
        }

        private void buttonTransQltyExec8_Click(object sender, EventArgs e)
        {
            proc_buttonTransQltyStart(_antennaNo = 8, true);
        }

        void initCoaxComponent()
        {
            // Clearing the state boxes first leaves all eight check buttons disabled when enable
            // is decided.
            initAntennaState();
            initTransQltyChk();
            decideEnable_buttonTransQltyStartStop();
        }

        void initAntennaState()
        {
            tbCoaxState1.Text = "";
            tbCoaxState2.Text = "";
            tbCoaxState3.Text = "";
            tbCoaxState4.Text = "";
            tbCoaxState5.Text = "";
            tbCoaxState6.Text = "";
            tbCoaxState7.Text = "";
            tbCoaxState8.Text = "";
        }

        void initTransQltyChk()
        {
            tbCoaxQuality1.Text = "";
            tbCoaxQuality2.Text = "";
            tbCoaxQuality3.Text = "";
            tbCoaxQuality4.Text = "";
            tbCoaxQuality5.Text = "";
            tbCoaxQuality6.Text = "";
            tbCoaxQuality7.Text = "";
            tbCoaxQuality8.Text = "";
        }

        void decideEnable_buttonTransQltyStartStop()
        {
            // A check button is enabled only when its antenna state box has text and no check is
            // running.
            buttonTransQltyExec1.Enabled = tbCoaxState1.Text != string.Empty && !viewModel.TransQltyStartState;
            buttonTransQltyExec2.Enabled = tbCoaxState2.Text != string.Empty && !viewModel.TransQltyStartState;
            buttonTransQltyExec3.Enabled = tbCoaxState3.Text != string.Empty && !viewModel.TransQltyStartState;
            buttonTransQltyExec4.Enabled = tbCoaxState4.Text != string.Empty && !viewModel.TransQltyStartState;
            buttonTransQltyExec5.Enabled = tbCoaxState5.Text != string.Empty && !viewModel.TransQltyStartState;
            buttonTransQltyExec6.Enabled = tbCoaxState6.Text != string.Empty && !viewModel.TransQltyStartState;
            buttonTransQltyExec7.Enabled = tbCoaxState7.Text != string.Empty && !viewModel.TransQltyStartState;
            buttonTransQltyExec8.Enabled = tbCoaxState8.Text != string.Empty && !viewModel.TransQltyStartState;
        }

        void proc_coaxAntennaStatus()
        {
            // An 8-byte buffer is passed by reference; nothing here reads it after the call.
            byte[] bs = new byte[8];
            try
            {
                // 受信時にイベント発生
                _comProtocolCU.RxAvailable += UsbComm_RxAvailable;
                bool bFlag = _comProtocolCU.GetCoaxTransformStatus(ref bs);

                // On a failed request the state boxes are cleared, which keeps the check buttons
                // disabled.
                if (!bFlag)
                {
                    initAntennaState();
                }
                
                
            }
            catch
            {
                showMessageBoxCommonError();
            }
            finally
            {
                // The handler attached for this request is removed even when the request throws.
                _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
            }
        }

        void proc_buttonTransQltyStart(int ch, bool tb)
        {
            // Focus is moved to the coax tab before anything else.
            tabFunctionCoax.Focus(); //書いていないとエラーが発生する可能性がある(2022/07/16)

            // In demo mode the demo runs for the current tab and no request goes to the device.
            if (demoEnable)
            {
                demoStart(tabFunction.SelectedIndex);
                return;
            }

            // 対象装置でない場合は処理を出る
            if ((string)comboBoxConnectDeviceKind.SelectedItem == Resources.WordID_Device_WX_SR204_SR202)
            {
                // 確認メッセージを表示する
                string message = Resources.WordID_Msg_TransQltyChk;
                // Answering No leaves before keep-alive is touched.
                var dialogResult = MessageBox.Show(message, Resources.WordID_AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dialogResult == DialogResult.No)
                {
                    return;
                }
                // Keep-alive goes off here and is turned back on only in proc_buttonTransQltyStop,
                // not on timeout.
                timer_keepaliveCU.Enabled = false;
                _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
                try
                {
                    // The view model is put into the running state before the request, so it is
                    // set whether or not the start succeeds.
                    viewModel.CommandTransQltyStart();
                    // The second argument is 1 to start; the stop path sends 0 for the same
                    // antenna.
                    if(_comProtocolCU.GetCoaxTransQltyStatus((byte)ch, 1))
                    {
                        // タイマ起動（10秒）
                        _timerTransQltyChk.Interval = 10000;
                        // Interval 10000 ms is the 10 seconds allowed for the result.
                        _timerTransQltyChk.Start();
                        // The handler is attached once, however often a check starts. On timeout
                        // it stops the timer and marks the current antenna with 255, the same
                        // value shown when the start request fails.
                        _timerTransQltyChk.Tick -= TimerTransQltyChk_TimeOut;
                        _timerTransQltyChk.Tick += TimerTransQltyChk_TimeOut;
                    }
                    else
                    {
                        // Antenna numbers are 1-based and items 0-based: antenna 3 updates item 2
                        // with 255.
                        changedSubfuncTransQltyItemText(_antennaNo - 1, 255);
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
        }

        /// <summary>
        /// Sends the stop for the last started antenna; the reply is ignored and the finally block
        /// restores the handler and keep-alive either way.
        /// </summary>
        void proc_buttonTransQltyStop()
        {
            _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
            try
            {
                // NG時の何もしない
                if (_comProtocolCU.GetCoaxTransQltyStatus((byte)_antennaNo, 0))
                {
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
        }

        private void TimerTransQltyChk_TimeOut(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once per started check.
            _timerTransQltyChk.Stop();
            changedSubfuncTransQltyItemText(_antennaNo - 1, 255);
        }

        /// <summary>
        /// Disposes the designer component container only on an explicit dispose, then lets the
        /// base form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
