/*
 * Event handlers of the main form. Choosing a device kind sets _comProtocolType and rebuilds the
 * function tabs and version-up controls to match. The connect button either tears down or opens
 * the link for that kind: the two HID kinds share _usbCommHid and the other kind uses
 * _comProtocolCU. Measurement start/stop buttons and tab changes first update the form through a
 * proc_ method, then send the matching viewModel command. Choosing a version-up target writes the
 * unit, device and DSP values into GLOBAL statics and then requests version info. The handlers
 * share state through _deviceListIndex, the viewModel start-state flags and the GLOBAL fields.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace WX_CT200_Console
{
	partial class NewMainView
	{
        /// <summary>
        /// NewMainView_FormClosedイベントハンドラ
        /// </summary>
        private void NewMainView_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Detaches every handler this form may attach to either transport, whichever device
			// kind was in use, so neither transport keeps calling into the closed form.
			_usbCommHid.DeviceConnected -= UsbComm_DeviceConnectedMic;
			_usbCommHid.DeviceDisconnected -= UsbComm_DeviceDisconnectedMic;
			_usbCommHid.RxAvailable -= UsbComm_RxAvailable;
			_usbCommHid.DeviceConnected -= UsbComm_DeviceConnectedPS200;
			_usbCommHid.DeviceDisconnected -= UsbComm_DeviceDisconnectedPS200;
			_usbCommHid.RxAvailable -= UsbComm_RxAvailable;
			_comProtocolCU.DeviceConnected -= UsbComm_DeviceConnectedCU;
			_comProtocolCU.DeviceDisconnected -= UsbComm_DeviceDisconnectedCU;
			_comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
		}

		private void toolStripMenuItemVersionInfo_Click(object sender, EventArgs e)
		{
			// Builds a modal version dialog: the title shows the full application name from
			// resources followed by GetAssemblyVersion, and the dialog is centred on this form.
			VersionDisplayView VersionDialog = new VersionDisplayView();
			VersionDialog.SetAppNameAndVersion(Properties.Resources.WordID_AppFullName + " " + GetAssemblyVersion());
			VersionDialog.SetDialogTitle(Properties.Resources.WordID_VersionInfo);
			VersionDialog.SetCopyright(Properties.Resources.WordID_Copyright);
			VersionDialog.StartPosition = FormStartPosition.CenterParent;
			VersionDialog.ShowDialog();
		}

        /// <summary>
        /// comboBoxConnectDeviceKind_SelectedIndexChangedイベントハンドラ
        /// </summary>
        private void comboBoxConnectDeviceKind_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The sender is cast without a check, so this handler must only be wired to a
            // ComboBox.
            ComboBox Cb = (ComboBox)sender;

            // Reselecting the same index returns at once, so the tabs and the version-up list are
            // not rebuilt and the chosen version-up target is not reset to the first entry.
            if (_deviceListIndex == Cb.SelectedIndex)
            {
                return;
            }
            _deviceListIndex = Cb.SelectedIndex;

            // Items are matched against localized resource strings, so the item text must equal
            // the resource value exactly.
            if ((string)Cb.SelectedItem == Properties.Resources.WordID_Device_WX_SR204_SR202)
            {
                // GLOBAL.i_DllInitCU acts as a once-only latch: the CU connect and disconnect
                // handlers are attached on the first SR204/SR202 selection only, so repeated
                // selections do not stack them; they are detached in NewMainView_FormClosed.
                if (GLOBAL.i_DllInitCU == 0)
                {
                    _comProtocolCU.DeviceConnected += UsbComm_DeviceConnectedCU;
                    _comProtocolCU.DeviceDisconnected += UsbComm_DeviceDisconnectedCU;

                    GLOBAL.i_DllInitCU = 1;
                }
                _comProtocolType = ComProtocolType.PC_CU;
                {
                    // Missing tabs are inserted in ascending order at 0, 1, 2 and 3, so each lands
                    // after the one before. For example, after PS200 had removed them all, this
                    // gives slot monitor, spectrum analysis, walk test, then coax.
                    if (tabFunction.TabPages.IndexOf(tabFunctionSlotMonitor) == -1)
                    {
                        tabFunction.TabPages.Insert(0, tabFunctionSlotMonitor);
                    }
                    if (tabFunction.TabPages.IndexOf(tabFunctionSpeAna) == -1)
                    {
                        tabFunction.TabPages.Insert(1, tabFunctionSpeAna);
                    }
                    // Antenna and microphone number selectors are shown only for this device kind;
                    // the ST200/ST400 branch hides them.
                    labelSlotMonitorAntennaNum.Visible = true;
                    comboBoxSlotMonitorAntennaNum.Visible = true;
                    labelSpeAnaAntennaNum.Visible = true;
                    comboBoxSpeAnaAntennaNum.Visible = true;

                    if (tabFunction.TabPages.IndexOf(tabFunctionWalkTest) == -1)
                    {
                        tabFunction.TabPages.Insert(2, tabFunctionWalkTest);
                    }

					if (tabFunction.TabPages.IndexOf(tabFunctionCoax) == -1)
					{
						tabFunction.TabPages.Insert(3, tabFunctionCoax);
					}

                    labelWalkTestMicNum.Visible = true;
                    comboBoxWalkTestMicNum.Visible = true;

                    // Rebuilds the version-up target list from scratch. The SE entries are added
                    // only when the UI mode is Japanese. Both branches add the same entries.
                    comboBoxVersionUpTarget.Items.Clear();

                    if (GLOBAL.b_DebugFlag == false)
                    {
                        comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SR_App);
                        comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SR_Fpga);
                        comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SR_Dsp);
                        if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)
                        {
                            comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SE_App);
                            comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SE_Fpga);
                            comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SE_Dsp);
                        }
                        comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SA_App1);
                        comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SA_App2);
                        comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SA_Fpga);
                        checkBoxVersionUpEncription.Visible = false;
                    }
                    else
                    {
                        comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SR_App);
                        comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SR_Fpga);
                        comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SR_Dsp);
                        if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)
                        {
                            comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SE_App);
                            comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SE_Fpga);
                            comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SE_Dsp);
                        }
                        comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SA_App1);
                        comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SA_App2);
                        comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_SA_Fpga);
                    }
                    // After the clear there is no selection, so setting index 0 changes it and
                    // raises comboBoxVersionUpTarget_SelectedIndexChanged. That handler sets the
                    // GLOBAL version-up values for the first target (unit 101, device 0) and
                    // requests version info.
                    comboBoxVersionUpTarget.SelectedIndex = 0;
                    labelVersionUpTarget.Visible = true;
                    comboBoxVersionUpTarget.Visible = true;
                    labelVersionUpUnitNum.Visible = true;
                    comboBoxVersionUpUnitNum.Visible = true;

                    // The encryption checkbox is shown only in debug mode; the same rule is
                    // applied again when the Version Up tab is selected.
                    if (GLOBAL.b_DebugFlag)
                    {
                        checkBoxVersionUpEncription.Visible = true;
                    }
                    else
                    {
                        checkBoxVersionUpEncription.Visible = false;
                    }

                    // The log tab exists only in debug mode and is placed fifth, after the coax
                    // tab.
                    if (tabFunction.TabPages.IndexOf(tabFunctionLog) == -1 && GLOBAL.b_DebugFlag)
                    {
                        tabFunction.TabPages.Insert(4, tabFunctionLog);
                    }
                }
            }
            else if ((string)Cb.SelectedItem == Properties.Resources.WordID_Device_WX_ST200_ST400)
            {
                // ST200/ST400 keeps the first three measurement tabs but hides the per-antenna and
                // per-microphone selectors and removes the coax and log tabs. It also hides every
                // version-up control.
                _comProtocolType = ComProtocolType.PC_MIC;
                if (tabFunction.TabPages.IndexOf(tabFunctionSlotMonitor) == -1)
                {
                    tabFunction.TabPages.Insert(0, tabFunctionSlotMonitor);
                }
                if (tabFunction.TabPages.IndexOf(tabFunctionSpeAna) == -1)
                {
                    tabFunction.TabPages.Insert(1, tabFunctionSpeAna);
                }
                labelSlotMonitorAntennaNum.Visible = false;
                comboBoxSlotMonitorAntennaNum.Visible = false;
                labelSpeAnaAntennaNum.Visible = false;
                comboBoxSpeAnaAntennaNum.Visible = false;

                if (tabFunction.TabPages.IndexOf(tabFunctionWalkTest) == -1)
                {
                    tabFunction.TabPages.Insert(2, tabFunctionWalkTest);
                }

				if (-1 != tabFunction.TabPages.IndexOf(tabFunctionCoax))
				{
					tabFunction.TabPages.Remove(tabFunctionCoax);
				}

                labelWalkTestMicNum.Visible = false;
                comboBoxWalkTestMicNum.Visible = false;

                labelVersionUpTarget.Visible = false;
                comboBoxVersionUpTarget.Visible = false;
                labelVersionUpUnitNum.Visible = false;
                comboBoxVersionUpUnitNum.Visible = false;

                checkBoxVersionUpEncription.Visible = false;
                tabFunction.TabPages.Remove(tabFunctionLog);
            }
            else if ((string)Cb.SelectedItem == Properties.Resources.WordID_Device_WX_PS200)
            {
                // PS200 drops all measurement tabs, leaving version-up with just the two PS
                // targets and no unit number selector.
                _comProtocolType = ComProtocolType.PC_PS200;
                tabFunction.TabPages.Remove(tabFunctionSlotMonitor);
                tabFunction.TabPages.Remove(tabFunctionSpeAna);
                tabFunction.TabPages.Remove(tabFunctionWalkTest);

				if (-1 != tabFunction.TabPages.IndexOf(tabFunctionCoax))
				{
					tabFunction.TabPages.Remove(tabFunctionCoax);
				}

                comboBoxVersionUpTarget.Items.Clear();
                // Index 0 selects the PS CPU target, and the version-up handler leaves the GLOBAL
                // version-up values unchanged for both PS targets.
                comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_PS_Cpu);
                comboBoxVersionUpTarget.Items.Add(Properties.Resources.WordID_VersionUp_PS_Dsp);

                comboBoxVersionUpTarget.SelectedIndex = 0;
                labelVersionUpTarget.Visible = true;
                comboBoxVersionUpTarget.Visible = true;
                labelVersionUpUnitNum.Visible = false;
                comboBoxVersionUpUnitNum.Visible = false;

                if (GLOBAL.b_DebugFlag)
                {
                    checkBoxVersionUpEncription.Visible = true;
                }
                else
                {
                    checkBoxVersionUpEncription.Visible = false;
                }
                tabFunction.TabPages.Remove(tabFunctionLog);
            }
            // Re-evaluates the log-save button on every device-kind change, including one that
            // matched none of the branches.
            decideEnable_buttonLogSaveExec();
        }

        /// <summary>
        /// buttonConnect_Clickイベントハンドラ
        /// </summary>
        /// <remarks>同期：GUIスレッド(入力要求時)</remarks>
        private void buttonConnect_Click(object sender, EventArgs e)
        {
            // When a link is already up, the click disconnects it. Otherwise, the else branch
            // below opens a link for the chosen device kind.
            if (this.IsUsbConnection)
            {
                if ((string)comboBoxConnectDeviceKind.SelectedItem == Properties.Resources.WordID_Device_WX_SR204_SR202)
                {
                    // All three start states are read before any stop call, so each stop decision
                    // reflects what was running at the moment of the click.
                    bool SlotMonitorStartState = viewModel.SlotMonitorStartState;
                    bool SpeAnaStartState = viewModel.SpeAnaStartState;
                    bool WalkTestStartState = viewModel.WalkTestStartState;

                    // Each running measurement is stopped in the form first (proc_ method), then
                    // in the viewModel, before the transport is closed.
                    if (SlotMonitorStartState == true)
                    {
                        proc_buttonSlotMonitorStop();

                        viewModel.CommandSlotMonitorStop();
                    }
                    if (SpeAnaStartState == true)
                    {
                        proc_buttonSpeAnaStop();

                        viewModel.CommandSpeAnaStop();
                    }
                    if (WalkTestStartState == true)
                    {
                        proc_buttonWalkTestStop();

                        viewModel.CommandWalkTestStop();
                    }

					// The transmission-quality measurement exists only on this device kind. The
					// coax panel is reset whether or not it was running, so no stale coax readings
					// remain after disconnect.
					if (viewModel.TransQltyStartState)
					{
						proc_buttonTransQltyStop();

						viewModel.CommandTransQltyStop();

						// スリーブ陰かい線受信レベル指示開始中であれば、同開始/停止ボタンを押下して一時停止する
						// 同時にその他の情報は消す
						initCoaxComponent();
					}
					else
					{
						initCoaxComponent();
					}

                    // The CU link is closed only after every measurement on it has been stopped;
                    // its connect and disconnect handlers stay attached for the next Open.
                    _comProtocolCU.Close();
                }
                else if ((string)comboBoxConnectDeviceKind.SelectedItem == Properties.Resources.WordID_Device_WX_ST200_ST400)
                {
                    bool SlotMonitorStartState = viewModel.SlotMonitorStartState;
                    bool SpeAnaStartState = viewModel.SpeAnaStartState;
                    bool WalkTestStartState = viewModel.WalkTestStartState;

                    if (SlotMonitorStartState == true)
                    {
                        proc_buttonSlotMonitorStop();

                        viewModel.CommandSlotMonitorStop();
                    }
                    if (SpeAnaStartState == true)
                    {
                        proc_buttonSpeAnaStop();

                        viewModel.CommandSpeAnaStop();
                    }
                    if (WalkTestStartState == true)
                    {
                        proc_buttonWalkTestStop();

                        viewModel.CommandWalkTestStop();
                    }
                    // After Finish, the connection flag is cleared and the ST200/ST400 handlers
                    // are detached. UsbComm_DeviceDisconnected is then called directly, not
                    // through the event whose handlers were just removed, so the form still takes
                    // its disconnected state.
                    _usbCommHid.Finish();
                    _isUsbConnectionMIC = false;
                    _usbCommHid.DeviceConnected -= UsbComm_DeviceConnectedMic;
                    _usbCommHid.DeviceDisconnected -= UsbComm_DeviceDisconnectedMic;
                    _usbCommHid.RxAvailable -= UsbComm_RxAvailable;
                    UsbComm_DeviceDisconnected();
                }
                else if ((string)comboBoxConnectDeviceKind.SelectedItem == Properties.Resources.WordID_Device_WX_PS200)
                {

                    // PS200 has no measurement tabs to stop, so the link is finished at once and
                    // the same direct disconnect update follows.
                    _usbCommHid.Finish();
						_isUsbConnectionPS200 = false;

            _usbCommHid.DeviceConnected -= this.UsbComm_DeviceConnectedPS200;
						_usbCommHid.DeviceDisconnected -= this.UsbComm_DeviceDisconnectedPS200;
						_usbCommHid.RxAvailable -= UsbComm_RxAvailable;
            UsbComm_DeviceDisconnected();
                }
            }
            else
            {
                bool ret = false;
                // The handlers of both HID unit types and the flash-copy timeout are detached
                // first, so a repeated connect or a change of unit type never leaves the handlers
                // stacked or mixed.
                _usbCommHid.DeviceConnected -= UsbComm_DeviceConnectedMic;
                _usbCommHid.DeviceDisconnected -= UsbComm_DeviceDisconnectedMic;
                _usbCommHid.DeviceConnected -= UsbComm_DeviceConnectedPS200;
                _usbCommHid.DeviceDisconnected -= UsbComm_DeviceDisconnectedPS200;
                _timerBBICVersionup.Tick -= this.TimerBBICVersionup_Tick;
                // For SR204/SR202 the CU protocol is pointed at the WX_CX200 USB device and
                // opened. Its connection handlers were attached when the device kind was chosen,
                // not here.
                if ((string)comboBoxConnectDeviceKind.SelectedItem == Properties.Resources.WordID_Device_WX_SR204_SR202)
                {
                    _comProtocolCU.SelectDevice(UsbCDC.UsbDevice.WX_CX200);
                    ret = _comProtocolCU.Open();
					// Only when the open succeeds and the coax tab is the active function does the
					// coax panel get reset, refreshed with antenna status and have its start/stop
					// button re-evaluated.
					if (ret && _isCoaxTranTab)
					{
						initCoaxComponent();
						proc_coaxAntennaStatus();
						decideEnable_buttonTransQltyStartStop();
					}
                }
                else if ((string)comboBoxConnectDeviceKind.SelectedItem == Properties.Resources.WordID_Device_WX_ST200_ST400)
                {
                    // The ST200/ST400 handlers and the flash-copy timer tick are attached before
                    // Init, so a connection reported by Init is caught.
                    _usbCommHid.DeviceConnected += UsbComm_DeviceConnectedMic;
                    _usbCommHid.DeviceDisconnected += UsbComm_DeviceDisconnectedMic;
                    _timerBBICVersionup.Tick += new System.EventHandler(this.TimerBBICVersionup_Tick);
                    _usbCommHid.Init(UsbID_WX_ST200_ST400, UsbID_WX_ST200_ST400);
                    // If the connection flag already reports a connection after Init, the connect
                    // handler runs directly, so the connected setup does not wait for a later
                    // DeviceConnected event.
                    if (this.IsUsbConnectionMIC)
                    {
                        UsbComm_DeviceConnectedMic();
                    }
                }
                else if ((string)comboBoxConnectDeviceKind.SelectedItem == Properties.Resources.WordID_Device_WX_PS200)
                {
                    // Same sequence as ST200/ST400 but with the PS200 handlers and USB ID: attach
                    // the handlers and timer tick, call Init, then run the connect handler
                    // directly if already connected.
                    _usbCommHid.DeviceConnected += UsbComm_DeviceConnectedPS200;
                    _usbCommHid.DeviceDisconnected += UsbComm_DeviceDisconnectedPS200;
						_timerBBICVersionup.Tick += new System.EventHandler(this.TimerBBICVersionup_Tick);

						_usbCommHid.Init(UsbID_WX_PS200, UsbID_WX_PS200);
                    if (this.IsUsbConnectionPS200)
                    {
                        this.UsbComm_DeviceConnectedPS200();
                    }
                }
            }
        }

        /// <summary>
        /// tabFunction_Selectingイベントハンドラ
        /// </summary>
        private void tabFunction_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // Stores the tab control's current index and caption in GLOBAL; the caption is
            // compared with the Version Up tab name further down.
            GLOBAL.i_SelectedIndex = tabFunction.SelectedIndex;
            GLOBAL.str_SelectedTabText = tabFunction.SelectedTab.Text;

            // Any tab switch ends a running demo first.
            if (demoEnable == true)
            {
                demoStop();
            }

            // Start states are captured before CommandSelectedFunctionChange, so the stops below
            // act on what was running before that call.
            bool SlotMonitorStartState = viewModel.SlotMonitorStartState;
            bool SpeAnaStartState = viewModel.SpeAnaStartState;
            bool WalkTestStartState = viewModel.WalkTestStartState;

            viewModel.CommandSelectedFunctionChange(tabFunction.SelectedIndex);
            //TABを切り替えると停止・終了する
            if (SlotMonitorStartState == true)
            {
                proc_buttonSlotMonitorStop();
                viewModel.CommandSlotMonitorStop();
            }
            if (SpeAnaStartState == true)
            {
                proc_buttonSpeAnaStop();
                viewModel.CommandSpeAnaStop();
            }
            if (WalkTestStartState == true)
            {
                proc_buttonWalkTestStop();
                viewModel.CommandWalkTestStop();
            }

            // On the Version Up tab the encryption checkbox follows the debug flag, as in the
            // device-kind handler.
            if (GLOBAL.str_SelectedTabText == Properties.Resources.WordID_Tab_VersionUp)
            {
                if (GLOBAL.b_DebugFlag)
                {
                    checkBoxVersionUpEncription.Visible = true;
                }
                else
                {
                    checkBoxVersionUpEncription.Visible = false;
                }
            }
            // Version info is requested again on every tab switch, whatever tab is involved.
            RequestVersionInfo();
        }

        /// <summary>
        /// buttonSlotMonitorStart_Click
        /// </summary>
        /// <remarks>同期：GUIスレッド</remarks>
        private void buttonSlotMonitorStart_Click(object sender, EventArgs e)
        {
            // Updates the form for the running state first, then asks the viewModel to start; the
            // stop handler below uses the same order.
            proc_buttonSlotMonitorStart();
            viewModel.CommandSlotMonitorStart();
        }

        /// <summary>
        /// buttonSlotMonitorStop_Click
        /// </summary>
        private void buttonSlotMonitorStop_Click(object sender, EventArgs e)
        {
            proc_buttonSlotMonitorStop();
            viewModel.CommandSlotMonitorStop();
        }

        /// <summary>
        /// buttonSpeAnaStart_Clickイベントハンドラ
        /// </summary>
        private void buttonSpeAnaStart_Click(object sender, EventArgs e)
        {
            // Only SR204/SR202 asks for confirmation. Answering No returns before any form or
            // viewModel change, so nothing starts.
            if ((string)comboBoxConnectDeviceKind.SelectedItem == Properties.Resources.WordID_Device_WX_SR204_SR202)
            {
                DialogResult result;
                string Msg;
                Msg = Properties.Resources.WordID_Msg_SpeAna1 + "\n" + Properties.Resources.WordID_Msg_SpeAna3;
                result = MessageBox.Show(Msg, Properties.Resources.WordID_AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.No)
                {
                    return;
                }
            }

            // The form is switched to the running state before the viewModel starts the spectrum
            // analysis.
            proc_buttonSpeAnaStart();
            viewModel.CommandSpeAnaStart();
        }

        /// <summary>
        /// buttonSpeAnaStop_Clickイベントハンドラ
        /// </summary>
        private void buttonSpeAnaStop_Click(object sender, EventArgs e)
        {
            proc_buttonSpeAnaStop();
            viewModel.CommandSpeAnaStop();
        }

        /// <summary>
        /// buttonWalkTestStart_Clickイベントハンドラ
        /// </summary>
        private void buttonWalkTestStart_Click(object sender, EventArgs e)
        {
            // Updates the walk-test controls first, then the viewModel starts the test.
            proc_buttonWalkTestStart();
            viewModel.CommandWalkTestStart();
        }

        /// <summary>
        /// buttonWalkTestStop_Clickイベントハンドラ
        /// </summary>
        private void buttonWalkTestStop_Click(object sender, EventArgs e)
        {
            // Mirrors the start handler: form first, then viewModel.
            proc_buttonWalkTestStop();
            viewModel.CommandWalkTestStop();
        }

        /// <summary>
        /// buttonWalkTestDataSave_Clickイベントハンドラ
        /// </summary>
        private void buttonWalkTestDataSave_Click(object sender, EventArgs e)
        {
            // Nothing is written unless the user confirms the dialog. The filter comes from
            // resources, and the dialog checks that the chosen folder exists.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.CheckPathExists = true;
            sfd.Filter = Properties.Resources.WordID_File_Wdt;
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                Stream stm;
                stm = sfd.OpenFile();
                // The text from CommandWalkTestGetSaveData is written unchanged, using
                // StreamWriter's default UTF-8 encoding; closing the writer also flushes it to the
                // file.
                StreamWriter sw = new StreamWriter(stm);
                string csv = viewModel.CommandWalkTestGetSaveData();
                sw.Write(csv);
                sw.Close();
                stm.Close();
            }
        }

        /// <summary>
        /// comboBoxSlotMonitorAntennaNum_SelectedIndexChangedイベントハンドラ
        /// </summary>
        /// <remarks>同期：GUIスレッド</remarks>
        private void comboBoxSlotMonitorAntennaNum_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the antenna number only matters while slot monitoring runs; if it is
            // stopped, the new value is simply kept for the next start.
            bool SlotMonitorStartState = viewModel.SlotMonitorStartState;
            if (SlotMonitorStartState == true)
            {
                proc_buttonSlotMonitorStopPrev();
            }
        }

        /// <summary>
        /// comboBoxSpeAnaAntennaNum_SelectedIndexChangedイベントハンドラ
        /// </summary>
        private void comboBoxSpeAnaAntennaNum_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same rule for spectrum analysis: acts only while it is running.
            bool SpeAnaStartState = viewModel.SpeAnaStartState;
            if (SpeAnaStartState == true)
            {
                proc_buttonSpeAnaStopPrev();
            }
        }

        /// <summary>
        /// comboBoxWalkTestMicNum_SelectedIndexChangedイベントハンドラ
        /// </summary>
        private void comboBoxWalkTestMicNum_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same rule for the walk test's microphone number: acts only while the test is
            // running.
            bool WalkTestStartState = viewModel.WalkTestStartState;
            if (WalkTestStartState == true)
            {
                proc_buttonWalkTestStopPrev();
            }
        }

        /// <summary>
        /// comboBoxVersionUpTarget_SelectedIndexChangedイベントハンドラ
        /// </summary>
        private void comboBoxVersionUpTarget_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each target sets three GLOBAL values: the unit number, the device (0 for App, 1 for
            // FPGA, 2 for DSP and for SA App2), and a DSP flag that is 1 only for the SR and SE
            // DSP targets. SR targets always use unit 101 and empty the unit number list.
            if ((string)comboBoxVersionUpTarget.SelectedItem == Properties.Resources.WordID_VersionUp_SR_App)
            {
                comboBoxVersionUpUnitNum.Items.Clear();
                GLOBAL.b_Vup_Unit = 101;
                GLOBAL.b_Vup_Device = 0;
                GLOBAL.b_Vup_DSPflag = 0;
            }
            else if ((string)comboBoxVersionUpTarget.SelectedItem == Properties.Resources.WordID_VersionUp_SR_Fpga)
            {
                comboBoxVersionUpUnitNum.Items.Clear();
                GLOBAL.b_Vup_Unit = 101;
                GLOBAL.b_Vup_Device = 1;
                GLOBAL.b_Vup_DSPflag = 0;
            }
            else if ((string)comboBoxVersionUpTarget.SelectedItem == Properties.Resources.WordID_VersionUp_SR_Dsp)
            {
                comboBoxVersionUpUnitNum.Items.Clear();
                GLOBAL.b_Vup_Unit = 101;
                GLOBAL.b_Vup_Device = 2;
                GLOBAL.b_Vup_DSPflag = 1;
            }
            else if ((string)comboBoxVersionUpTarget.SelectedItem == Properties.Resources.WordID_VersionUp_SE_App)
            {
                // The 1–3 list is rebuilt only when the stored unit is outside 103–105, so moving
                // between SE targets keeps the chosen unit. Coming from SR (unit 101), the list is
                // refilled with index 0, which gives unit 103.
                if (GLOBAL.b_Vup_Unit < 103 || GLOBAL.b_Vup_Unit > 105)
                {
                    comboBoxVersionUpUnitNum.Items.Clear();
                    comboBoxVersionUpUnitNum.Items.Add("1");
                    comboBoxVersionUpUnitNum.Items.Add("2");
                    comboBoxVersionUpUnitNum.Items.Add("3");
                    comboBoxVersionUpUnitNum.SelectedIndex = 0;
                }
                if (0 <= comboBoxVersionUpUnitNum.SelectedIndex && comboBoxVersionUpUnitNum.SelectedIndex <= 2)
                {
                    // The unit is 103 plus the selected index. For example, index 2 (item "3")
                    // gives unit 105.
                    GLOBAL.b_Vup_Unit = (byte)(103 + comboBoxVersionUpUnitNum.SelectedIndex);
                }
                GLOBAL.b_Vup_Device = 0;
                GLOBAL.b_Vup_DSPflag = 0;
            }
            else if ((string)comboBoxVersionUpTarget.SelectedItem == Properties.Resources.WordID_VersionUp_SE_Fpga)
            {
                if (GLOBAL.b_Vup_Unit < 103 || GLOBAL.b_Vup_Unit > 105)
                {
                    comboBoxVersionUpUnitNum.Items.Clear();
                    comboBoxVersionUpUnitNum.Items.Add("1");
                    comboBoxVersionUpUnitNum.Items.Add("2");
                    comboBoxVersionUpUnitNum.Items.Add("3");
                    comboBoxVersionUpUnitNum.SelectedIndex = 0;
                }
                if (0 <= comboBoxVersionUpUnitNum.SelectedIndex && comboBoxVersionUpUnitNum.SelectedIndex <= 2)
                {
                    GLOBAL.b_Vup_Unit = (byte)(103 + comboBoxVersionUpUnitNum.SelectedIndex);
                }
                GLOBAL.b_Vup_Device = 1;
                GLOBAL.b_Vup_DSPflag = 0;
            }
            else if ((string)comboBoxVersionUpTarget.SelectedItem == Properties.Resources.WordID_VersionUp_SE_Dsp)
            {
                if (GLOBAL.b_Vup_Unit < 103 || GLOBAL.b_Vup_Unit > 105)
                {
                    comboBoxVersionUpUnitNum.Items.Clear();
                    comboBoxVersionUpUnitNum.Items.Add("1");
                    comboBoxVersionUpUnitNum.Items.Add("2");
                    comboBoxVersionUpUnitNum.Items.Add("3");
                    comboBoxVersionUpUnitNum.SelectedIndex = 0;
                }
                if (0 <= comboBoxVersionUpUnitNum.SelectedIndex && comboBoxVersionUpUnitNum.SelectedIndex <= 2)
                {
                    GLOBAL.b_Vup_Unit = (byte)(103 + comboBoxVersionUpUnitNum.SelectedIndex);
                }
                GLOBAL.b_Vup_Device = 2;
                GLOBAL.b_Vup_DSPflag = 1;
            }
            else if ((string)comboBoxVersionUpTarget.SelectedItem == Properties.Resources.WordID_VersionUp_SA_App1)
            {
                // SA targets use units 1–8. The list is rebuilt only when the stored unit is
                // outside that range; for example, an SE unit of 103 is above 8, so it triggers a
                // rebuild at index 0.
                if (GLOBAL.b_Vup_Unit < 1 || GLOBAL.b_Vup_Unit > 8)
                {
                    comboBoxVersionUpUnitNum.Items.Clear();
                    comboBoxVersionUpUnitNum.Items.Add("1");
                    comboBoxVersionUpUnitNum.Items.Add("2");
                    comboBoxVersionUpUnitNum.Items.Add("3");
                    comboBoxVersionUpUnitNum.Items.Add("4");
                    comboBoxVersionUpUnitNum.Items.Add("5");
                    comboBoxVersionUpUnitNum.Items.Add("6");
                    comboBoxVersionUpUnitNum.Items.Add("7");
                    comboBoxVersionUpUnitNum.Items.Add("8");
                    comboBoxVersionUpUnitNum.SelectedIndex = 0;
                }
                if (0 <= comboBoxVersionUpUnitNum.SelectedIndex && comboBoxVersionUpUnitNum.SelectedIndex <= 7)
                {
                    // The unit is 1 plus the selected index. For example, index 4 (item "5") gives
                    // unit 5.
                    GLOBAL.b_Vup_Unit = (byte)(1 + comboBoxVersionUpUnitNum.SelectedIndex);
                }
                GLOBAL.b_Vup_Device = 0;
                GLOBAL.b_Vup_DSPflag = 0;
            }
            else if ((string)comboBoxVersionUpTarget.SelectedItem == Properties.Resources.WordID_VersionUp_SA_App2)
            {
                // SA App2 uses the same 1–8 unit handling as SA App1 but sends device 2.
                if (GLOBAL.b_Vup_Unit < 1 || GLOBAL.b_Vup_Unit > 8)
                {
                    comboBoxVersionUpUnitNum.Items.Clear();
                    comboBoxVersionUpUnitNum.Items.Add("1");
                    comboBoxVersionUpUnitNum.Items.Add("2");
                    comboBoxVersionUpUnitNum.Items.Add("3");
                    comboBoxVersionUpUnitNum.Items.Add("4");
                    comboBoxVersionUpUnitNum.Items.Add("5");
                    comboBoxVersionUpUnitNum.Items.Add("6");
                    comboBoxVersionUpUnitNum.Items.Add("7");
                    comboBoxVersionUpUnitNum.Items.Add("8");
                    comboBoxVersionUpUnitNum.SelectedIndex = 0;
                }
                if (0 <= comboBoxVersionUpUnitNum.SelectedIndex && comboBoxVersionUpUnitNum.SelectedIndex <= 7)
                {
                    GLOBAL.b_Vup_Unit = (byte)(1 + comboBoxVersionUpUnitNum.SelectedIndex);
                }
                GLOBAL.b_Vup_Device = 2;
                GLOBAL.b_Vup_DSPflag = 0;
            }
            else if ((string)comboBoxVersionUpTarget.SelectedItem == Properties.Resources.WordID_VersionUp_SA_Fpga)
            {
                // SA FPGA uses the same unit handling and sends device 1.
                if (GLOBAL.b_Vup_Unit < 1 || GLOBAL.b_Vup_Unit > 8)
                {
                    comboBoxVersionUpUnitNum.Items.Clear();
                    comboBoxVersionUpUnitNum.Items.Add("1");
                    comboBoxVersionUpUnitNum.Items.Add("2");
                    comboBoxVersionUpUnitNum.Items.Add("3");
                    comboBoxVersionUpUnitNum.Items.Add("4");
                    comboBoxVersionUpUnitNum.Items.Add("5");
                    comboBoxVersionUpUnitNum.Items.Add("6");
                    comboBoxVersionUpUnitNum.Items.Add("7");
                    comboBoxVersionUpUnitNum.Items.Add("8");
                    comboBoxVersionUpUnitNum.SelectedIndex = 0;
                }
                if (0 <= comboBoxVersionUpUnitNum.SelectedIndex && comboBoxVersionUpUnitNum.SelectedIndex <= 7)
                {
                    GLOBAL.b_Vup_Unit = (byte)(1 + comboBoxVersionUpUnitNum.SelectedIndex);
                }
                GLOBAL.b_Vup_Device = 1;
                GLOBAL.b_Vup_DSPflag = 0;
            }
            else if ((string)comboBoxVersionUpTarget.SelectedItem == Properties.Resources.WordID_VersionUp_PS_Cpu)
            {
            }
            else if ((string)comboBoxVersionUpTarget.SelectedItem == Properties.Resources.WordID_VersionUp_PS_Dsp)
            {
            }
            else
            {
                comboBoxConnectDeviceKind.Items.Clear();
            }

            // Version info is requested after every target change, so the display matches the
            // newly selected unit and device.
            RequestVersionInfo();
        }
    }
}
