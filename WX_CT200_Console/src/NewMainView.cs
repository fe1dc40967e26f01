/*
 * Sets up the main console window, its USB HID protocol objects and global maintenance buffers,
 * and then relays change notifications from a shared view model into the form's controls. The
 * constructor fills the per-tab combo boxes and charts. It subscribes propertyChanged to the view
 * model before calling viewModel.Init. Mode 0 clears the debug flag and removes the log and
 * console tabs. The JA_JP UI mode adds the third device entry, 16 walk-test mics, a sixth
 * slot-monitor column and base-station coloring. propertyChanged picks a handler by the property
 * name and, for most names, marshals it onto the UI thread with Invoke.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ComProtocol;
using UsbHidNet;
using WX_CT200_Protocol;

using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;

namespace WX_CT200_Console
{
    public partial class NewMainView : System.Windows.Forms.Form
    {
        private UsbCommunication _usbCommHid = null;
        private CommunicationProtocolMic _comProtocolMic = null;
        /// <summary>
        /// Starts at 255; nothing in the constructor changes it.
        /// </summary>
        private int _antennaNo = 255;
        private System.Windows.Forms.Timer _timerTransQltyChk = new System.Windows.Forms.Timer();
        private System.Windows.Forms.Timer _timerBBICVersionup = new System.Windows.Forms.Timer();
        private CommunicationProtocolMic _comProtocolPS200 = null;
        private CommunicationProtocolCU _comProtocolCU = null;
        private int _WalkMicNum = 16;
        private System.Threading.Thread _thread = null;
        private bool _isThreadStop = false;
        private bool _isSkipDisconnectMessage = false;
        private bool _isCoaxTranTab = false;
        private bool _isBBICVersionUpFlashCopyWait = false;
        private ProgressView _progressView = null;
        private IntelHex _intelHex = null;
        private bool _isUsbConnection;
        private bool _isUsbConnectionMIC;
        private bool _isUsbConnectionPS200;
        private bool _isUsbConnectionCU;
        private int _deviceListIndex;
        private ComProtocolType _comProtocolType;

        /// <summary>
        /// Read-only views of the four connection flags. The constructor sets all four to false.
        /// </summary>
        public bool IsUsbConnection { get { return _isUsbConnection; } }
        public bool IsUsbConnectionMIC { get { return _isUsbConnectionMIC; } }
        public bool IsUsbConnectionPS200 { get { return _isUsbConnectionPS200; } }
        public bool IsUsbConnectionCU { get { return _isUsbConnectionCU; } }

        private string _SelectedAntMainVer = "";

        private bool demoEnable = false;

        private List<string> _commandHistory = null;
        private int _commandHistoryIndex = 0;

        private ViewModelCommon.ViewModelCommon_c viewModel;

        /// <summary>
        /// Indexed [row, column] by propertyChangedSubfuncSlotMonitorValue with 12 rows and 5 or 6
        /// columns, so it must be at least 12 by 6 in JA_JP mode and 12 by 5 otherwise.
        /// </summary>
        private Label[,] labelArray;

        /// <summary>
        /// Recolored by propertyChangedSpeAnaBaseStationState, and only in JA_JP mode.
        /// </summary>
        private RectangleAnnotation rectangleAnnotationBaseStation;

        private bool _AModel = false;

        private int iSRStatus;

        private bool _PairMode = false;

        private int _SelectedMicIndex = 0;

        private int demoSelectedFunction;

        private System.Timers.Timer demoTimer;

        private System.ComponentModel.IContainer components;

        public NewMainView(int Mode, int UI_Mode)
        {
            // Mode 0 clears the global debug flag and any other value sets it. Mode 0 also removes
            // the log and console tabs further down.
            if (Mode == 0) GLOBAL.b_DebugFlag = false;
            else GLOBAL.b_DebugFlag = true;

            // Stored globally before InitializeComponent and the control setup below, because
            // several of those steps branch on GLOBAL.i_UiModeType.
            GLOBAL.i_UiModeType = UI_Mode;

            InitializeComponent();

            // A single UsbCommunication instance is handed to both CommunicationProtocolMic
            // objects, so the mic and PS200 protocols share one HID channel. The CU protocol is
            // built without it.
            _usbCommHid = new UsbCommunication();
            // The history list is given CommandHistoryMax as its initial capacity, and the
            // browsing index starts at the first slot.
            _commandHistory = new List<string>(CommandHistoryMax);
            _commandHistoryIndex = 0;
            _comProtocolMic = new CommunicationProtocolMic(_usbCommHid);
            _comProtocolPS200 = new CommunicationProtocolMic(_usbCommHid);
            _comProtocolCU = new CommunicationProtocolCU();

            _isUsbConnection = false;
            _isUsbConnectionMIC = false;
            _isUsbConnectionPS200 = false;
            _isUsbConnectionCU = false;
            _isSkipDisconnectMessage = false;
            _isBBICVersionUpFlashCopyWait = false;
            _thread = null;
            _isThreadStop = false;
            _intelHex = new IntelHex();
            // Starts at -1, which is below every valid list index.
            _deviceListIndex = -1;

            this.Text = Properties.Resources.WordID_AppName;

            buttonConnect.Text = Properties.Resources.WordID_Connect;
            buttonVersionUpFileRefer.Text = Properties.Resources.WordID_Browse;
            buttonVersionUpExec.Text = Properties.Resources.WordID_Update;
            buttonLogFileRefer.Text = Properties.Resources.WordID_Browse;
            buttonLogSaveExec.Text = Properties.Resources.WordID_Update;

            _comProtocolType = ComProtocolType.PC_CU;

            // Runs only after the protocol objects and connection flags above have been created
            // and reset.
            SetUsbConnection(false);

            GLOBAL.i_DllInitCU = 0;

            GLOBAL.OldCh_sm = 0;
            GLOBAL.OldCh_sa = 0;
            GLOBAL.OldCh_wt = 255;
            GLOBAL.OldCh_wt_micnum = 255;

            // The buffer sizes are fixed here: 46, 72 and 8 bytes. The log buffer is 224 * 1000 =
            // 224,000 bytes.
            GLOBAL.bs_MenteMsm = new Byte[46];

            GLOBAL.bs_MenteMsa = new Byte[72];
            GLOBAL.b_MenteMsaFlag = false;
            GLOBAL.b_MenteMsmExec = false;
            GLOBAL.b_MenteMsaExec = false;
            GLOBAL.b_MenteMwtExec = false;
            GLOBAL.bs_MenteMwt = new Byte[8];
            // All 16 mic-channel entries are preset to 0xFF instead of the default 0. Sixteen is
            // also the walk-test mic count offered in JA_JP mode.
            GLOBAL.bs_MenteMwtMicCh = new Byte[16];
            for (int i = 0; i < 16; i++)
            {
                GLOBAL.bs_MenteMwtMicCh[i] = 0xFF;
            }

            GLOBAL.bs_MenteLog = new Byte[224 * 1000];
            GLOBAL.b_MenteLogFlag = false;

            GLOBAL.b_VerUpFlag = false;

            // The view model is a single static instance shared across the program, so this form
            // attaches its handler to the same object other code uses.
            this.viewModel = ViewModelCommon.StaticViewModelCommon_c.ViewModelCommon;

            // Subscribing here, before the init calls and viewModel.Init further down, means any
            // notification Init raises already reaches propertyChanged. The handlers read
            // labelArray, the chart points and the annotation, so those must exist by then.
            viewModel.PropertyChanged += this.propertyChanged;

            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;

            //ウィンドウサイズ可変停止
            this.FormBorderStyle = FormBorderStyle.FixedSingle;

            //////////////////////////////////////////////////////////////
            //
            // 接続設定
            //
            //////////////////////////////////////////////////////////////
            this.comboBoxConnectDeviceKind.DropDownStyle = ComboBoxStyle.DropDownList;
            // Two device kinds are always listed. The third is added only in JA_JP mode, and index
            // 0 selects the first entry in every mode.
            this.comboBoxConnectDeviceKind.Items.Add(Properties.Resources.WordID_Device_WX_SR204_SR202);
            this.comboBoxConnectDeviceKind.Items.Add(Properties.Resources.WordID_Device_WX_ST200_ST400);
            if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)
            {
                this.comboBoxConnectDeviceKind.Items.Add(Properties.Resources.WordID_Device_WX_PS200);

            }
            this.comboBoxConnectDeviceKind.SelectedIndex = 0;

            //////////////////////////////////////////////////////////////
            //
            // タブ：スロットモニター
            //
            //////////////////////////////////////////////////////////////
            this.comboBoxSlotMonitorAntennaNum.DropDownStyle = ComboBoxStyle.DropDownList;
            // Antenna numbers 1 to 8 are stored as strings. SelectedIndex 0 selects "1".
            for (int i = 1; i <= 8; i++)
            {
                this.comboBoxSlotMonitorAntennaNum.Items.Add(i.ToString());
            }
            this.comboBoxSlotMonitorAntennaNum.SelectedIndex = 0;

            //////////////////////////////////////////////////////////////
            //
            // タブ：スペアナ
            //
            //////////////////////////////////////////////////////////////
            this.comboBoxSpeAnaAntennaNum.DropDownStyle = ComboBoxStyle.DropDownList;
            for (int i = 1; i <= 8; i++)
            {
                this.comboBoxSpeAnaAntennaNum.Items.Add(i.ToString());
            }
            this.comboBoxSpeAnaAntennaNum.SelectedIndex = 0;

            //////////////////////////////////////////////////////////////
            //
            // タブ：ウォークテスト
            //
            //////////////////////////////////////////////////////////////
            this.comboBoxWalkTestMicNum.DropDownStyle = ComboBoxStyle.DropDownList;
            // JA_JP mode offers mic counts 1 to 16, and every other mode offers only 1 and 2.
            if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)
            {
                for (int i = 1; i <= 16; i++)
                {
                    this.comboBoxWalkTestMicNum.Items.Add(i.ToString());
                }
            }
            else
            {
                for (int i = 1; i <= 2; i++)
                {
                    this.comboBoxWalkTestMicNum.Items.Add(i.ToString());
                }
            }

            this.comboBoxWalkTestMicNum.SelectedIndex = 0;

            //////////////////////////////////////////////////////////////
            //
            // タブ：バージョンアップ
            //
            //////////////////////////////////////////////////////////////
            this.comboBoxVersionUpTarget.DropDownStyle = ComboBoxStyle.DropDownList;
            // No items are added to this list here, so it must already hold at least one. Setting
            // SelectedIndex 0 on an empty ComboBox throws.
            this.comboBoxVersionUpTarget.SelectedIndex = 0;

            // The unit-number list gets its style here but no items and no selection.
            this.comboBoxVersionUpUnitNum.DropDownStyle = ComboBoxStyle.DropDownList;

            // These three calls run before viewModel.Init, so the slot labels and chart series
            // exist before any value notification tries to write into them.
            initTableLayoutPanelSlotMonitor();
            initChartSpeAna();
            initChartWalkTest();

            buttonWalkTestDataSave.Enabled = false;

            //////////////////////////////////////////////////////////////
            //
            // タブ：ログ収集
            //
            //////////////////////////////////////////////////////////////
            if (Mode == 0)
            {
                // The log tab page is removed rather than hidden, so it is absent from tabFunction
                // in mode 0.
                tabFunction.TabPages.Remove(tabFunctionLog);
            }
            viewModel.Init();

            //////////////////////////////////////////////////////////////
            //
            // デバッグボタン表示設定
            //
            //////////////////////////////////////////////////////////////
            buttonDebug.Visible = false;

            //////////////////////////////////////////////////////////////
            //
            // コンソールタブ
            //
            //////////////////////////////////////////////////////////////
            this.gb_Command.Text = Properties.Resources.WordID_Command;
            this.btn_LogSave.Text = Properties.Resources.WordID_LogSave;
            this.btn_Clear.Text = Properties.Resources.WordID_Clear;
            this.btn_Send.Text = Properties.Resources.WordID_Send;
            this.txt_Command.Mask = "[a-zA-Z0-9 ]";

            if (Mode == 0)
            {
                tabFunction.TabPages.Remove(tabFunctionConsole);
            }

            // Log saving starts disabled. The constructor never enables it.
            btn_LogSave.Enabled = false;

            // Demo setup is the last step, with false passed in, after every tab and list above
            // has been prepared.
            demoInit(false);

        }
        /// <summary>
        /// Called with the name of the view-model property that changed. Most cases check
        /// InvokeRequired on a control of the matching tab. When true, Invoke runs the handler
        /// synchronously on the UI thread, blocking the notifying thread until it returns. Names
        /// not listed fall to default and are ignored.
        /// </summary>
        private void propertyChanged(string info)
        {
            switch (info)
            {
                case "SlotMonitorStartState":
                    if (buttonSlotMonitorStart.InvokeRequired)
                    {
                        buttonSlotMonitorStart.Invoke(new Action(propertyChangedSlotMonitorStartState));
                    }
                    else
                    {
                        propertyChangedSlotMonitorStartState();
                    }


                    break;
                case "SpeAnaStartState":
                    if (buttonSpeAnaStart.InvokeRequired)
                    {
                        buttonSpeAnaStart.Invoke(new Action(propertyChangedSpeAnaStartState));
                    }
                    else
                    {
                        propertyChangedSpeAnaStartState();
                    }
                    break;
                case "WalkTestStartState":
                    if (buttonWalkTestStart.InvokeRequired)
                    {
                        buttonWalkTestStart.Invoke(new Action(propertyChangedWalkTestStartState));
                    }
                    else
                    {
                        propertyChangedWalkTestStartState();
                    }
                    break;
                case "TransQltyStartState":
                    // This case has no InvokeRequired check, so the handler runs on whichever
                    // thread raised the notification.
                    propertyChangedTransQltyStartState();
                    break;
                case "SpeAnaBaseStationState":
                    // The base-station state is acted on only in JA_JP mode, and the handler
                    // repeats the same mode check.
                    if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)
                    {
                        if (chartSpeAna.InvokeRequired)
                        {
                            chartSpeAna.Invoke(new Action(propertyChangedSpeAnaBaseStationState));
                        }
                        else
                        {
                            propertyChangedSpeAnaBaseStationState();
                        }
                    }
                    break;
                case "SlotMonitorValue":
                    if (tableLayoutPanelSlotMonitor.InvokeRequired)
                    {
                        tableLayoutPanelSlotMonitor.Invoke(new Action(propertyChangedSubfuncSlotMonitorValue));
                    }
                    else
                    {
                        propertyChangedSubfuncSlotMonitorValue();
                    }
                    break;
                case "SpeAnaValue":
                    if (chartSpeAna.InvokeRequired)
                    {
                        chartSpeAna.Invoke(new Action(propertyChangedSubfuncSpeAnaValue));
                    }
                    else
                    {
                        propertyChangedSubfuncSpeAnaValue();
                    }
                    break;
                case "WalkTestItemValue":
                    if (chartWalkTest.InvokeRequired)
                    {
                        chartWalkTest.Invoke(new Action(propertyChangedSubfuncWalkTestItemValue));
                    }
                    else
                    {
                        propertyChangedSubfuncWalkTestItemValue();
                    }
                    break;
                case "CoaxTransItemValue":
                    if (tbCoaxState1.InvokeRequired)
                    {
                        tbCoaxState1.Invoke(new Action(propertyChangedSubfuncCoaxTransItemValue));
                    }
                    else
                    {
                        propertyChangedSubfuncCoaxTransItemValue();
                    }
                    break;
                case "TransQltyItemValue":
                    if (tbCoaxQuality1.InvokeRequired)
                    {
                        tbCoaxQuality1.Invoke(new Action(propertyChangedSubfuncTransQltyItemValue));
                    }
                    else
                    {
                        propertyChangedSubfuncTransQltyItemValue();
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Besides refreshing the start and stop buttons, outside JA_JP mode this hides the third
        /// legend title and content every time the start state changes.
        /// </summary>
        private void propertyChangedSlotMonitorStartState()
        {
            decideEnable_buttonSlotMonitorStart_buttonSlotMonitorStop();
            if (GLOBAL.i_UiModeType != (int)UI_MODE_TYPE.UI_MODE_JA_JP)
            {
                labelSlotMonitorLegendTitle3.Visible = false;
                labelSlotMonitorLegendContent3.Visible = false;
            }
        }
        private void propertyChangedSpeAnaStartState()
        {
            decideEnable_buttonSpeAnaStart_buttonSpeAnaStop();
        }
        private void propertyChangedWalkTestStartState()
        {
            decideEnable_buttonWalkTestStart_buttonWalkTestStop();
        }
        private void propertyChangedTransQltyStartState()
        {
            decideEnable_buttonTransQltyStartStop();
        }
        /// <summary>
        /// A true base-station state paints the annotation text and border yellow (#FFF200), and
        /// false paints them dark grey (#5D5D5F).
        /// </summary>
        private void propertyChangedSpeAnaBaseStationState()
        {
            if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)
            {
                if (viewModel.SpeAnaBaseStationState == true)
                {
                    rectangleAnnotationBaseStation.ForeColor = ColorTranslator.FromHtml("#FFF200");
                    rectangleAnnotationBaseStation.LineColor = ColorTranslator.FromHtml("#FFF200");
                }
                else
                {
                    rectangleAnnotationBaseStation.ForeColor = ColorTranslator.FromHtml("#5D5D5F");
                    rectangleAnnotationBaseStation.LineColor = ColorTranslator.FromHtml("#5D5D5F");
                }
            }
        }
        /// <summary>
        /// Copies the view model's slot grid into the label grid, cell for cell, as text. JA_JP
        /// mode copies 12 x 6 = 72 cells and other modes copy 12 x 5 = 60. Both arrays must be at
        /// least that large or the loop throws IndexOutOfRangeException.
        /// </summary>
        private void propertyChangedSubfuncSlotMonitorValue()
        {
            int CH_SIZE;
            if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)
            {
                CH_SIZE = 6;
            }
            else
            {
                CH_SIZE = 5;
            }
            // The outer loop walks columns (j) and the inner loop walks the 12 rows (i), matching
            // the [row, column] order of both arrays.
            for (int j = 0; j < CH_SIZE; j++)
            {
                for (int i = 0; i < 12; i++)
                {
                    labelArray[i, j].Text = viewModel.SlotMonitorValue[i, j];
                }
            }
        }
        /// <summary>
        /// Overwrites the first Y value of the first 33 points of series 0 in place, so the series
        /// must already hold at least 33 points. Writing into YValues does not repaint the chart by
        /// itself, so Invalidate is called after the loop to request one redraw for all 33 changes.
        /// </summary>
        private void propertyChangedSubfuncSpeAnaValue()
        {
            for (int i = 0; i < 33; i++)
            {
                chartSpeAna.Series[0].Points[i].YValues[0] = viewModel.SpeAnaValue[i];
            }
            chartSpeAna.Invalidate();
        }
    }
}
