/*
 * Sets up the walk-test chart and keeps the form's USB connection state in step with device
 * connect and disconnect events. initChartWalkTest styles the chart and fixes a 65-second time
 * axis that starts when it runs. It also creates a step-line series on the primary axes and an
 * antenna-marker point series on the secondary Y axis. The CU, MIC and PS200 connect handlers
 * record which kind is attached, move onto the UI thread, and then call UsbComm_DeviceConnected.
 * That method calls SetUsbConnection(true), ends any pending BBIC version-up wait, subscribes the
 * receive handlers and requests version info. Disconnect handlers clear their device flag and call
 * UsbComm_DeviceDisconnected, which reverses the label, button enables and subscriptions and may
 * flag the worker thread to stop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using System.Windows.Forms.DataVisualization.Charting;

namespace WX_CT200_Console
{
    public partial class NewMainView : Form
    {
        /// <summary>
        /// ウォークテスト画面グラフ初期化
        /// </summary>
        public void initChartWalkTest()
        {
            // The same dark background hex is repeated for the chart, its area, the annotations
            // and the legend, and the grey for axis lines, labels and titles, so changing the
            // theme means changing each occurrence.
            chartWalkTest.BackColor = System.Drawing.ColorTranslator.FromHtml("#1D1D1F");

            chartWalkTest.ChartAreas[0].BackColor = System.Drawing.ColorTranslator.FromHtml("#1D1D1F");
            chartWalkTest.ChartAreas[0].AxisX.LineColor = System.Drawing.ColorTranslator.FromHtml("#A6A6A6");
            chartWalkTest.ChartAreas[0].AxisX.LabelStyle.ForeColor = System.Drawing.ColorTranslator.FromHtml("#A6A6A6");
            chartWalkTest.ChartAreas[0].AxisX.MajorGrid.LineColor = System.Drawing.ColorTranslator.FromHtml("#A6A6A6");
            chartWalkTest.ChartAreas[0].AxisX.MajorTickMark.LineColor = System.Drawing.ColorTranslator.FromHtml("#A6A6A6");
            chartWalkTest.ChartAreas[0].AxisX.MinorGrid.Enabled = false;
            chartWalkTest.ChartAreas[0].AxisX.MinorTickMark.Enabled = false;
            chartWalkTest.ChartAreas[0].AxisX.TitleForeColor = System.Drawing.ColorTranslator.FromHtml("#A6A6A6");

            chartWalkTest.ChartAreas[0].AxisY.LineColor = System.Drawing.ColorTranslator.FromHtml("#A6A6A6");
            chartWalkTest.ChartAreas[0].AxisY.LabelStyle.ForeColor = System.Drawing.ColorTranslator.FromHtml("#A6A6A6");
            chartWalkTest.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.Red;
            chartWalkTest.ChartAreas[0].AxisY.MajorTickMark.LineColor = System.Drawing.ColorTranslator.FromHtml("#A6A6A6");
            chartWalkTest.ChartAreas[0].AxisY.MinorGrid.LineColor = System.Drawing.ColorTranslator.FromHtml("#A6A6A6");
            chartWalkTest.ChartAreas[0].AxisY.MinorTickMark.Enabled = false;
            chartWalkTest.ChartAreas[0].AxisY.TitleForeColor = System.Drawing.ColorTranslator.FromHtml("#A6A6A6");

            // The secondary Y axis draws only its line; labels, grids and tick marks are all
            // turned off, so the -16000 to 2000 range set below is never labelled.
            chartWalkTest.ChartAreas[0].AxisY2.LineColor = System.Drawing.ColorTranslator.FromHtml("#A6A6A6");
            chartWalkTest.ChartAreas[0].AxisY2.LabelStyle.Enabled = false;
            chartWalkTest.ChartAreas[0].AxisY2.MajorGrid.Enabled = false;
            chartWalkTest.ChartAreas[0].AxisY2.MajorTickMark.Enabled = false;
            chartWalkTest.ChartAreas[0].AxisY2.MinorGrid.Enabled = false;
            chartWalkTest.ChartAreas[0].AxisY2.MinorTickMark.Enabled = false;
            chartWalkTest.ChartAreas[0].AxisY2.TitleForeColor = System.Drawing.ColorTranslator.FromHtml("#A6A6A6");

            chartWalkTest.ChartAreas[0].BorderDashStyle = ChartDashStyle.Solid;
            chartWalkTest.ChartAreas[0].BorderColor = System.Drawing.ColorTranslator.FromHtml("#A6A6A6");


            // 画面起動時間にする
            double span;
            DateTime currentDateTime = DateTime.Now;
            // Rebuilding the DateTime from its parts drops the milliseconds, so the axis starts on
            // a whole second; e.g. 14:05:07.830 becomes 14:05:07, and ToOADate turns that into the
            // double day count the chart uses for DateTime X values.
            DateTime minSecDateTime = new DateTime(currentDateTime.Year, currentDateTime.Month, currentDateTime.Day, currentDateTime.Hour, currentDateTime.Minute, currentDateTime.Second);
            // 現在時刻を秒単位で取得
            double currentTime = minSecDateTime.ToOADate();
            // span is the Y value of the first step-line point, so the line starts at 0 at the
            // start time.
            span = 0;

            // 軸ラベルの文字フォーマットを指定
            chartWalkTest.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
            chartWalkTest.ChartAreas[0].AxisX.LabelStyle.Enabled = true;
            chartWalkTest.ChartAreas[0].AxisX.LabelStyle.Format = "HH:mm:ss";
            // Ｘ軸に表示する時間の幅を指定(65秒)

            TimeSpan ts = new TimeSpan(0, 0, 65);

            // X軸のスケール表示変更 最小値を現在時刻とし、最大値を現在時刻＋65秒にする
            chartWalkTest.ChartAreas[0].AxisX.Minimum = currentTime;
            // Maximum is the start time plus 65 seconds, converted back to an OLE date; with a
            // 14:05:07 start it is 14:06:12.
            chartWalkTest.ChartAreas[0].AxisX.Maximum = DateTime.FromOADate(currentTime).Add(ts).ToOADate();

            chartWalkTest.ChartAreas[0].AxisX.MajorTickMark.Enabled = false;

            // 時間単位を指定
            chartWalkTest.ChartAreas[0].AxisX.IntervalType = DateTimeIntervalType.Seconds;

            // Ｘ軸の目盛り幅を指定(10秒ごとに目盛りを表示)
            chartWalkTest.ChartAreas[0].AxisX.Interval = 10;

            // Y major grid lines, coloured red above, use interval 60 with offset 16, while minor
            // grid lines use interval 10 from offset 0.
            chartWalkTest.ChartAreas[0].AxisY.MajorGrid.Enabled = true;
            chartWalkTest.ChartAreas[0].AxisY.MajorGrid.Interval = 60;
            chartWalkTest.ChartAreas[0].AxisY.MajorGrid.IntervalOffset = 16;

            chartWalkTest.ChartAreas[0].AxisY.MinorGrid.Enabled = true;
            chartWalkTest.ChartAreas[0].AxisY.MinorGrid.Interval = 10;
            chartWalkTest.ChartAreas[0].AxisY.MinorGrid.IntervalOffset = 0;

            // スクロールバーの幅を秒単位で表現する
            chartWalkTest.ChartAreas[0].AxisX.ScaleView.SizeType = DateTimeIntervalType.Seconds;

            // スクロールバーに含まれる範囲　63秒分
            chartWalkTest.ChartAreas[0].AxisX.ScaleView.Size = 63;

            // スクロールバーの移動幅を秒単位で表現する
            chartWalkTest.ChartAreas[0].AxisX.ScaleView.SmallScrollSizeType = DateTimeIntervalType.Seconds;

            // スクロールバーの移動幅　１秒移動
            chartWalkTest.ChartAreas[0].AxisX.ScaleView.SmallScrollSize = 1;

            // スクロールバーの移動幅の下限を秒単位で表現する
            chartWalkTest.ChartAreas[0].AxisX.ScaleView.SmallScrollMinSizeType = DateTimeIntervalType.Seconds;

            // スクロールバーの移動幅の下限を１秒とする
            chartWalkTest.ChartAreas[0].AxisX.ScaleView.SmallScrollMinSize = 1;

            // スクロールバーの幅を修正
            if (SystemInformation.VerticalScrollBarWidth < 5)
            {
                // Scroll bar thickness follows the system vertical scroll bar width clamped to
                // 5..20; e.g. a width of 17 is used as is, 3 becomes 5 and 25 becomes 20.
                chartWalkTest.ChartAreas[0].AxisX.ScrollBar.Size = 5;
            }
            else if (SystemInformation.VerticalScrollBarWidth > 20)
            {
                chartWalkTest.ChartAreas[0].AxisX.ScrollBar.Size = 20;
            }
            else
            {
                chartWalkTest.ChartAreas[0].AxisX.ScrollBar.Size = SystemInformation.VerticalScrollBarWidth;
            }

            // スクロールバーのボタンスタイルを指定
            chartWalkTest.ChartAreas[0].AxisX.ScrollBar.ButtonStyle = ScrollBarButtonStyles.None;

            // スクロールバーをグラフ領域内に表示
            chartWalkTest.ChartAreas[0].AxisX.ScrollBar.IsPositionedInside = true;

            // スクロールバーのボタンの色を修正
            chartWalkTest.ChartAreas[0].AxisX.ScrollBar.ButtonColor = System.Drawing.ColorTranslator.FromHtml("#ABABAB");

            // ズーム倍率の下限を秒単位で表現する
            chartWalkTest.ChartAreas[0].AxisX.ScaleView.MinSizeType = DateTimeIntervalType.Seconds;

            // ズームの下限を63秒とする
            chartWalkTest.ChartAreas[0].AxisX.ScaleView.MinSize = 63;

            // With ScaleView.Size and MinSize both 63 seconds inside the 65-second X range, the
            // view cannot zoom in further and can only scroll across the 2 spare seconds, one
            // second per step. The primary Y axis itself spans 10 to 60 in steps of 10.
            chartWalkTest.ChartAreas[0].AxisY.Minimum = 10;
            chartWalkTest.ChartAreas[0].AxisY.Maximum = 60;
            chartWalkTest.ChartAreas[0].AxisY.Interval = 10;

            chartWalkTest.ChartAreas[0].AxisY.CustomLabels.Add(20, 0.0, "10");
            chartWalkTest.ChartAreas[0].AxisY.CustomLabels.Add(40, 0.0, "20");
            chartWalkTest.ChartAreas[0].AxisY.CustomLabels.Add(60, 0.0, "30");
            chartWalkTest.ChartAreas[0].AxisY.CustomLabels.Add(80, 0.0, "40");
            chartWalkTest.ChartAreas[0].AxisY.CustomLabels.Add(100, 0.0, "50");
            chartWalkTest.ChartAreas[0].AxisY.CustomLabels.Add(120, 0.0, "60");

            // The antenna point series is bound to this secondary axis (YAxisType Secondary
            // below), so its values are plotted on the -16000 to 2000 scale.
            chartWalkTest.ChartAreas[0].AxisY2.Minimum = -16000;
            chartWalkTest.ChartAreas[0].AxisY2.Maximum = 2000;
            chartWalkTest.ChartAreas[0].AxisY2.Interval = 2000;

            //グラフ全体のサイズ調整
            chartWalkTest.ChartAreas[0].Position.Auto = false;
            chartWalkTest.ChartAreas[0].Position.Width = 100f;
            chartWalkTest.ChartAreas[0].Position.Height = 100f;
            chartWalkTest.ChartAreas[0].Position.X = 0f;
            chartWalkTest.ChartAreas[0].Position.Y = 0f;

            //グラフ領域(目盛りラベル以内の領域)
            chartWalkTest.ChartAreas[0].InnerPlotPosition.Auto = false;
            // With Auto off, these values are percentages of the chart. The plot covers 92% by
            // 70%, starting 4% from the left and 10% from the top, which leaves the bottom 20% for
            // X labels, the scroll bar and the annotation placed at Y = 90.
            chartWalkTest.ChartAreas[0].InnerPlotPosition.Width = 92f;
            chartWalkTest.ChartAreas[0].InnerPlotPosition.Height = 70f;
            chartWalkTest.ChartAreas[0].InnerPlotPosition.X = 4f;
            chartWalkTest.ChartAreas[0].InnerPlotPosition.Y = 10f;

            // Both text annotations use chart-relative percent coordinates. This one sits at (92,
            // 90), below and right of the plot, and shows the WordID_Times text; the next sits at
            // (0, 0) and shows WordID_ReceiveRSSI. Fill and border match the background, so only
            // the text shows.
            RectangleAnnotation ra2 = new RectangleAnnotation();//表示文字1
            ra2.ForeColor = System.Drawing.ColorTranslator.FromHtml("#A6A6A6");
            ra2.BackColor = System.Drawing.ColorTranslator.FromHtml("#1D1D1F");
            ra2.LineColor = System.Drawing.ColorTranslator.FromHtml("#1D1D1F");
            ra2.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            ra2.X = 92;//X座標指定
            ra2.Y = 90;//Y座標指定
            ra2.Text = Properties.Resources.WordID_Times;

            this.chartWalkTest.Annotations.Add(ra2);

            RectangleAnnotation ra = new RectangleAnnotation();//表示文字1
            ra.ForeColor = System.Drawing.ColorTranslator.FromHtml("#A6A6A6");
            ra.BackColor = System.Drawing.ColorTranslator.FromHtml("#1D1D1F");
            ra.LineColor = System.Drawing.ColorTranslator.FromHtml("#1D1D1F");
            ra.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            ra.X = 0;//X座標指定
            ra.Y = 0;//Y座標指定
            ra.Text = Properties.Resources.WordID_ReceiveRSSI;

            this.chartWalkTest.Annotations.Add(ra);

            chartWalkTest.Legends[0].BackColor = System.Drawing.ColorTranslator.FromHtml("#1D1D1F");
            chartWalkTest.Legends[0].ForeColor = System.Drawing.ColorTranslator.FromHtml("#797979");
            chartWalkTest.Legends[0].Alignment = System.Drawing.StringAlignment.Near;



            // Clearing first means the chart holds only the two series added here, the step line
            // first and the point series second.
            chartWalkTest.Series.Clear();

            Series s_line = new Series();
            s_line.ChartType = SeriesChartType.StepLine;
            s_line.MarkerStyle = MarkerStyle.None;
            s_line.Color = System.Drawing.ColorTranslator.FromHtml("#22C050");
            s_line.IsVisibleInLegend = false;
            s_line.XAxisType = AxisType.Primary;
            s_line.YAxisType = AxisType.Primary;
            s_line.XValueType = ChartValueType.DateTime;
            // The step line is seeded with one point at the start time with Y = 0 (span).
            s_line.Points.AddXY(currentTime, span);

            chartWalkTest.Series.Add(s_line);

            Series s_point = new Series();
            s_point.ChartType = SeriesChartType.Point;

            // The antenna resource is scaled to a 10 by 10 bitmap and registered in the chart's
            // image collection as InverseTriangle; MarkerImage refers to it by that name, so the
            // two strings must match.
            Image img = new Bitmap(Properties.Resources.antenna, 10, 10);
            NamedImage namedImage = new NamedImage("InverseTriangle", img);
            chartWalkTest.Images.Add(namedImage);
            s_point.MarkerImage = "InverseTriangle";

            s_point.IsVisibleInLegend = true;
            s_point.XAxisType = AxisType.Primary;
            s_point.YAxisType = AxisType.Secondary;
            s_point.Name = Properties.Resources.WordID_ConnectionAntenna;
            // #VALY is the chart keyword for a point's Y value, here a value on the secondary
            // axis.
            s_point.Label = "#VALY"; //Yデータをラベルに表示
            s_point.LabelForeColor = System.Drawing.ColorTranslator.FromHtml("#F2F2F2");
            s_point.XValueType = ChartValueType.DateTime;
            chartWalkTest.Series.Add(s_point);

            // ストリップラインの設定
            StripLine stripLine1 = new StripLine();
            // The strip line sets only Interval 30 and a border colour; with StripWidth left at
            // its default it is drawn as a line repeating every 30 Y units.
            stripLine1.Interval = 30;
            stripLine1.BorderColor = System.Drawing.ColorTranslator.FromHtml("#00C0FF");
            chartWalkTest.ChartAreas[0].AxisY.StripLines.Add(stripLine1);//y軸に線追加
        }

        private string GetAssemblyVersion()
        {
            return "V" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private void SetUsbConnection(bool connection)
        {
            string label = null;
            Color forecolor = Color.Black;
            Color labelcolor = Color.Black;

            // The device-kind combo box can only be changed while disconnected; on connect it is
            // set to the attached kind below.
            comboBoxConnectDeviceKind.Enabled = !connection;

            if (connection) {
                label = Properties.Resources.WordID_Connected;
                forecolor = Color.White;
                labelcolor = Color.DeepSkyBlue;

                // The device kind is picked in the order CU, MIC, PS200; if none of the three
                // flags is set, the selection is left unchanged.
                if (IsUsbConnectionCU)
                {
                    comboBoxConnectDeviceKind.SelectedItem = Properties.Resources.WordID_Device_WX_SR204_SR202;
                }
                else if (IsUsbConnectionMIC)
                {
                    comboBoxConnectDeviceKind.SelectedItem = Properties.Resources.WordID_Device_WX_ST200_ST400;
                }
                else if (IsUsbConnectionPS200)
                {
                    comboBoxConnectDeviceKind.SelectedItem = Properties.Resources.WordID_Device_WX_PS200;
                }

                // Unless GLOBAL.b_VerUpFlag is set, slot monitor, spectrum analysis and walk test
                // are each handled by their own GLOBAL flag. A cleared flag stops the function and
                // also tells the view model when it exists; a set flag starts the function again.
                if (!GLOBAL.b_VerUpFlag)
                {
                    if (!GLOBAL.b_MenteMsmExec) {
                        proc_buttonSlotMonitorStop();
                        if (viewModel != null) {
                            viewModel.CommandSlotMonitorStop();
                        }
                    }
                    else {
                        proc_buttonSlotMonitorStart();
                    }
                    if (!GLOBAL.b_MenteMsaExec) {
                        proc_buttonSpeAnaStop();
                        if (viewModel != null) {
                            viewModel.CommandSpeAnaStop();
                        }
                    }
                    else {
                        proc_buttonSpeAnaStart();
                    }
                    if (!GLOBAL.b_MenteMwtExec) {
                        proc_buttonWalkTestStop();
                        if (viewModel != null) {
                            viewModel.CommandWalkTestStop();
                        }
                    }
                    else {
                        proc_buttonWalkTestStart();
                    }
                }
            } else {
                label = Properties.Resources.WordID_Disconnected;
                forecolor = Color.White;
                labelcolor = Color.DimGray;
            }

            // Connected shows white text on DeepSkyBlue, disconnected white text on DimGray; both
            // texts come from resources.
            labelConnectState.Text = label;
            labelConnectState.ForeColor = forecolor;
            labelConnectState.BackColor = labelcolor;

            // The enable checks run after the label and start/stop changes. On connect,
            // UsbComm_DeviceConnected sets _isUsbConnection only after this method returns, so any
            // check here that reads it sees its earlier value.
            decideEnable_buttonSlotMonitorStart_buttonSlotMonitorStop();
            decideEnable_buttonSpeAnaStart_buttonSpeAnaStop();
            decideEnable_buttonWalkTestStart_buttonWalkTestStop();

            decideEnable_buttonVersionUpExec();
            
            decideEnable_buttonLogSaveExec();

            decideEnable_buttonConsole();
        }

        private void UsbComm_DeviceConnectedMic() {
            Action action = new Action(() =>
            {
                // Marks the MIC as attached, then closes the CU protocol with its
                // DeviceDisconnected handler detached. If Close raises that event,
                // UsbComm_DeviceDisconnectedCU does not run. The handler is reattached right
                // after.
                _isUsbConnectionMIC = true;
                _comProtocolCU.DeviceDisconnected -= UsbComm_DeviceDisconnectedCU;
                _comProtocolCU.Close();//ここでCUコマンドを初期化する(MICコマンドが来てCUコマンドが送られてることを防ぐ為)
                _comProtocolCU.DeviceDisconnected += UsbComm_DeviceDisconnectedCU;
                UsbComm_DeviceConnected();
            });

            // BeginInvoke queues the work on the form's thread without waiting, while a call
            // already on that thread runs it directly. The nested UsbComm_DeviceConnected then
            // finds InvokeRequired false and runs inline.
            if (this.InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        private void UsbComm_DeviceConnectedPS200() {
            Action action = new Action(() =>
            {
                // Same sequence as the MIC handler, setting the PS200 flag instead.
                _isUsbConnectionPS200 = true;
                _comProtocolCU.DeviceDisconnected -= UsbComm_DeviceDisconnectedCU;
                _comProtocolCU.Close();//ここでCUコマンドを初期化する(PS200コマンドが来てCUコマンドが送られてることを防ぐ為)
                _comProtocolCU.DeviceDisconnected += UsbComm_DeviceDisconnectedCU;
                UsbComm_DeviceConnected();
            });

            if (this.InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        private void UsbComm_DeviceConnectedCU() {
            Action action = new Action(() =>
            {
                _isUsbConnectionCU = true;
                Int32 timeoutMilliseconds = 60;
                // ConfirmConnectSR gets a 60 ms timeout and writes its results back into
                // iSRStatus, _AModel and _PairMode; the last two then size the walk-test mic list.
                _comProtocolCU.ConfirmConnectSR(timeoutMilliseconds, ref iSRStatus, ref _AModel, ref _PairMode);

                MicListRenew(_AModel, _PairMode);

                UsbComm_DeviceConnected();
            });

            if (this.InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        private void MicListRenew(bool amodel, bool pairmode)
        {
            // The walk-test mic count is 8 only when the A-model flag is set and pair mode is off;
            // (true, true), (false, false) and (false, true) all give 16.
            int micnum = 16;
            if ((amodel == true) && (pairmode == false))//Aモードシングル
            {
                micnum = 8;
            }

            //CMD_ConfirmConnectSR取得値と一致してない場合、書き換える
            if (_WalkMicNum != micnum)
            {
                // The combo box is rebuilt only when the count changes, so repeated connects of
                // the same model leave the list and selection untouched.
                _WalkMicNum = micnum;
                MethodInvoker methodInvoker = delegate ()
                {
                    // The selection is kept by index. Going from 16 to 8 with index 12 (mic 13)
                    // resets it to index 0, while index 5 stays as mic 6. With nothing selected
                    // the index is -1, which passes the check and leaves no selection.
                    _SelectedMicIndex = comboBoxWalkTestMicNum.SelectedIndex;
                    comboBoxWalkTestMicNum.Items.Clear();
                    for (int i = 1; i <= micnum; i++)
                    {
                        comboBoxWalkTestMicNum.Items.Add(i.ToString());
                    }

                    //選択マイクNOだった部分が削られた場合、1番に変更
                    if (_SelectedMicIndex >= micnum)
                    {
                        _SelectedMicIndex = 0;
                    }

                    comboBoxWalkTestMicNum.SelectedIndex = _SelectedMicIndex;
                };
                // Invoke runs the delegate synchronously on the UI thread; when called from the CU
                // connect action it is already there, so the delegate runs directly.
                this.Invoke(methodInvoker);
            }
        }
        private void UsbComm_DeviceConnected() {
            Action action = new Action(() => {

                SetUsbConnection(true);
                _isUsbConnection = true;

                // A pending BBIC version-up waits for the device to reconnect after its flash
                // copy, and this reconnect is taken as success. The wait timer is stopped, the
                // flag cleared, and the progress view shows the success message. MessageBox.Show
                // is modal, so the progress view closes, and the receive handlers are hooked, only
                // after the user dismisses it.
                if (_isBBICVersionUpFlashCopyWait == true) {
                    _timerBBICVersionup.Stop();
                    _isBBICVersionUpFlashCopyWait = false;

                    _progressView.SetProgressBarStyle(ProgressBarStyle.Continuous);
                    _progressView.SetProgress(0);
                    _progressView.SetMessage(Properties.Resources.WordID_Msg_VersionUpBBIC_Success);
                    MessageBox.Show(Properties.Resources.WordID_Msg_VersionUpBBIC_Success, Properties.Resources.WordID_AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    _progressView.Close();
                }

                if (!_isThreadStop)
                {
                    // Removing each handler before adding it keeps a single subscription across
                    // repeated connects, because removing a handler that is not attached does
                    // nothing. Once a disconnect has set _isThreadStop, the handlers are not
                    // attached again here.
                    _usbCommHid.RxAvailable -= UsbComm_RxAvailable;
                    _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;

                    _usbCommHid.RxAvailable += UsbComm_RxAvailable;
                    _comProtocolCU.RxAvailable += UsbComm_RxAvailable;
                }

                // Version info is requested on every connect, after the receive handlers have been
                // attached, unless _isThreadStop is set.
                RequestVersionInfo();
            });

            if (this.InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        private void UsbComm_DeviceDisconnectedMic() {
            // Each disconnect handler clears only its own device flag before the shared handling;
            // the other kinds' flags keep their values.
            _isUsbConnectionMIC = false;
            UsbComm_DeviceDisconnected();
        }

        private void UsbComm_DeviceDisconnectedPS200() {
            _isUsbConnectionPS200 = false;
            UsbComm_DeviceDisconnected();
        }

        private void UsbComm_DeviceDisconnectedCU() {
            _isUsbConnectionCU = false;
            UsbComm_DeviceDisconnected();
        }

        private void UsbComm_DeviceDisconnected() {

            bool SlotMonitorStart = viewModel.SlotMonitorStartState;
            bool SpeAnaStart = viewModel.SpeAnaStartState;
            bool WalkTestStart = viewModel.WalkTestStartState;

            // The transmission-quality stop and initCoaxComponent run on the calling thread,
            // before the rest is moved to the UI thread.
            viewModel.CommandTransQltyStop();

            initCoaxComponent();

            Action action = new Action(() => {

                // The UI reverts to the disconnected state and both receive handlers are detached,
                // whether or not a connection was recorded.
                SetUsbConnection(false);

                _usbCommHid.RxAvailable -= UsbComm_RxAvailable;
                _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;

                // Only a recorded connection is cleared. Then, unless _isSkipDisconnectMessage is
                // set, a live worker thread is flagged through _isThreadStop, which also keeps
                // UsbComm_DeviceConnected from reattaching the receive handlers later.
                if (IsUsbConnection) {
                    _isUsbConnection = false;

					if (!_isSkipDisconnectMessage) {
						if (_thread != null && _thread.IsAlive) {
							_isThreadStop = true;
						}
					}
				}

                // The skip flag is cleared on every disconnect, so one setting covers a single
                // disconnect.
                _isSkipDisconnectMessage = false;
            });

			if (this.InvokeRequired) {
				BeginInvoke(action);
			}
			else {
				action();
			}
        }
    }
}
