/*
 * Keeps the monitor screens in step with the view model: each handler reads a collection or array
 * on viewModel and redraws chart points, text boxes or timers from it. The walk test handler
 * treats the sample count as its state, choosing how to extend chartWalkTest by how many samples
 * exist and assuming earlier calls have already drawn all but the newest sample. The trans quality
 * handlers show only the newest result. They then either restart the wait timer or, once a final
 * result arrives, stop the measurement and resume the keepalive timer. The slot monitor grid is
 * built once into labelArray, indexed by slot and then antenna.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WX_CT200_Console
{
    partial class NewMainView
    {
        /// <summary>
        /// 画面項目更新処理
        /// （サブ画面項目更新処理：WALK TESTアイテム値）
        /// </summary>
        private void propertyChangedSubfuncWalkTestItemValue()
        {
            // Cap on points kept in each series; past it the chart slides instead of growing. At
            // one sample per second this holds ten hours.
            const int NELEMENTS = 36000;// ←定数化
            // Visible width of the X axis. With one sample per second starting at Minimum, the
            // 66th sample lands exactly on Maximum, which is why scrolling only starts after count
            // 66.
            TimeSpan GRAPHINTERVAL = new TimeSpan(0, 0, 65);
            TimeSpan GRAPHINTERVALSUB = new TimeSpan(0, 0, 1);       // chartWalkTestでの、X, Y軸目盛り補佐用
            // Offset of each antenna point from its RSSI sample, so the antenna step lands 100 ms
            // after the sample it belongs to.
            TimeSpan BASEPOINTINTERVAL = new TimeSpan(0, 0, 0, 0, 100);

            // Each branch draws only the newest sample, so the handler must run once per added
            // sample for the series to stay complete.
            int count = viewModel.WalkTestItemValue.Count;

            if( count == 0 )
            {
                // →リストクリア
                // chartWalkTestにポイントを1つ追加する。アンテナ
                DateTime dt = DateTime.Now;
                // Drops the milliseconds so the axis starts on a whole second; ToOADate gives
                // days, so one second is 1/86400.
                DateTime dt1 = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
                double t = dt1.ToOADate();
                double x = 0;
                chartWalkTest.Series[0].Points.Clear();
                // A single placeholder at RSSI 0 marks the current time until the first real
                // sample clears Series[0] and replaces it.
                chartWalkTest.Series[0].Points.Add(new double[] { t, x });

                chartWalkTest.ChartAreas[0].AxisX.Minimum = t;
                chartWalkTest.ChartAreas[0].AxisX.Maximum = (DateTime.FromOADate(t) + GRAPHINTERVAL).ToOADate();
                // The scale view starts one second past Minimum; later branches move it in the
                // same one-second steps.
                chartWalkTest.ChartAreas[0].AxisX.ScaleView.Position = (DateTime.FromOADate(t) + GRAPHINTERVALSUB).ToOADate();
                chartWalkTest.ChartAreas[0].AxisX.ScrollBar.Enabled = false;
                // Series[1] is cleared only here, so the two antenna points added at count 1 rely
                // on this reset having run first.
                chartWalkTest.Series[1].Points.Clear();
            }
            else if( count == 1 )
            {
                // Clearing drops the count-0 placeholder, and the first real sample resets the
                // window to its own time. For example, a sample at 12:00:00 gives Minimum 12:00:00
                // and Maximum 12:01:05.
                chartWalkTest.Series[0].Points.Clear();

                double t = viewModel.WalkTestItemValue[count - 1].datetime.ToOADate();
                double x = viewModel.WalkTestItemValue[count - 1].rssi;
                //RSSI
                chartWalkTest.Series[0].Points.AddXY(t, x);

                chartWalkTest.ChartAreas[0].AxisX.Minimum = t;
                chartWalkTest.ChartAreas[0].AxisX.Maximum = (DateTime.FromOADate(t) + GRAPHINTERVAL).ToOADate();
                chartWalkTest.ChartAreas[0].AxisX.ScaleView.Position = (DateTime.FromOADate(t) + GRAPHINTERVALSUB).ToOADate();

                double basexv = (viewModel.WalkTestItemValue[count - 1].datetime + BASEPOINTINTERVAL).ToOADate();
                double basey = viewModel.WalkTestItemValue[count - 1].antenna;
                {
                    // ベースグラフ2ポイント目
                    double bottomxv = ((viewModel.WalkTestItemValue[count - 1].datetime + BASEPOINTINTERVAL) + GRAPHINTERVALSUB).ToOADate();
                    // The second point is a provisional 3000 one second later; the count 2 branch
                    // overwrites it at index 1 instead of appending.
                    double bottomyv = 3000;
                    int ia = (int)basey;
                    // An antenna value of zero is put at the same unreachable height as a
                    // repeated antenna, so every sample keeps its point; the cast truncates, so
                    // anything below 1 also counts as zero.
                    if(ia == 0)
                    {
                        basey = 3000;
                    }
                    chartWalkTest.Series[1].Points.AddXY(basexv, basey);
                    chartWalkTest.Series[1].Points.AddXY(bottomxv, bottomyv);
                }
            }
            else if( count == 2 )
            {
                double t = viewModel.WalkTestItemValue[count - 1].datetime.ToOADate();
                double x = viewModel.WalkTestItemValue[count - 1].rssi;
                //RSSI
                chartWalkTest.Series[0].Points.AddXY(t, x);

                double basexv = (viewModel.WalkTestItemValue[count - 1].datetime + BASEPOINTINTERVAL).ToOADate();
                double basey = viewModel.WalkTestItemValue[count - 1].antenna;
                // An antenna equal to the previous sample's is replaced by 3000, the same height
                // used elsewhere for zero.
                if (basey == viewModel.WalkTestItemValue[count - 1 - 1].antenna)
                {
                    basey = 3000;
                }
                //ベースグラフ2ポイント目の、ポイントindexをあわせる
                chartWalkTest.Series[1].Points[count - 1].XValue = basexv;
                chartWalkTest.Series[1].Points[count - 1].YValues[0] = basey;
            }
            else if (count <= 66)
            {
                // Samples 3 to 66 only append. The window set at count 1 already spans them, so
                // neither Maximum nor the scale view moves.
                double t = viewModel.WalkTestItemValue[count - 1].datetime.ToOADate();
                double x = viewModel.WalkTestItemValue[count - 1].rssi;
                //RSSI
                chartWalkTest.Series[0].Points.AddXY(t, x);
                
                double basex = (viewModel.WalkTestItemValue[count - 1].datetime + BASEPOINTINTERVAL).ToOADate();
                double basey = viewModel.WalkTestItemValue[count - 1].antenna;
                if (basey == viewModel.WalkTestItemValue[count - 1 - 1].antenna)
                {
                    basey = 3000;
                }

                // The zero check runs after the repeat check; either one leaves the value at 3000.
                int ia = (int)basey;
                if (ia == 0)
                {
                    basey = 3000;
                }
                chartWalkTest.Series[1].Points.AddXY(basex, basey);
            }
            else if (count <= NELEMENTS)
            {
                double t = viewModel.WalkTestItemValue[count - 1].datetime.ToOADate();
                double x = viewModel.WalkTestItemValue[count - 1].rssi;
                //RSSI
                chartWalkTest.Series[0].Points.AddXY(t, x);

                // From sample 67 on, Maximum and the scroll position advance one second per sample
                // while Minimum stays. The whole run therefore stays reachable through the
                // scrollbar enabled below.
                chartWalkTest.ChartAreas[0].AxisX.Maximum = (DateTime.FromOADate(chartWalkTest.ChartAreas[0].AxisX.Maximum) + GRAPHINTERVALSUB).ToOADate();
                chartWalkTest.ChartAreas[0].AxisX.ScaleView.Position = (DateTime.FromOADate(chartWalkTest.ChartAreas[0].AxisX.ScaleView.Position) + GRAPHINTERVALSUB).ToOADate();

                chartWalkTest.ChartAreas[0].AxisX.ScrollBar.Enabled = true;
                
                double basex = (viewModel.WalkTestItemValue[count - 1].datetime + BASEPOINTINTERVAL).ToOADate();
                double basey = viewModel.WalkTestItemValue[count - 1].antenna;
                if (basey == viewModel.WalkTestItemValue[count - 1 - 1].antenna)
                {
                    basey = 3000;
                }
                int ia = (int)basey;
                if (ia == 0)
                {
                    basey = 3000;
                }
                chartWalkTest.Series[1].Points.AddXY(basex, basey);
            }
            else
            {
                // グラフの横軸は1個進める
                double t = viewModel.WalkTestItemValue[count - 1].datetime.ToOADate();
                double x = viewModel.WalkTestItemValue[count - 1].rssi;
                // Past NELEMENTS the series is full, so each value moves down one index and the
                // oldest is dropped. For example, with 36000 points, index 0 takes index 1's
                // values and index 35998 takes 35999's.
                for (int i = 1; i < NELEMENTS; i++)
                {
                    chartWalkTest.Series[0].Points[i - 1].XValue = chartWalkTest.Series[0].Points[i].XValue;
                    chartWalkTest.Series[0].Points[i - 1].YValues[0] = chartWalkTest.Series[0].Points[i].YValues[0];
                }
                //chartWalkTest.Series[0].Points[NELEMENTS-1] に、一時的に最後のポイントが2つある（上４行）
                chartWalkTest.Series[0].Points.RemoveAt(NELEMENTS - 1);
                // RemoveAt followed by AddXY keeps the count at NELEMENTS with the newest sample
                // last.
                chartWalkTest.Series[0].Points.AddXY(t, x);

                // ベースグラフの横軸は1個進める
                chartWalkTest.ChartAreas[0].AxisX.Minimum = (DateTime.FromOADate(chartWalkTest.ChartAreas[0].AxisX.Minimum) + GRAPHINTERVALSUB).ToOADate();
                chartWalkTest.ChartAreas[0].AxisX.Maximum = (DateTime.FromOADate(chartWalkTest.ChartAreas[0].AxisX.Maximum) + GRAPHINTERVALSUB).ToOADate();
                chartWalkTest.ChartAreas[0].AxisX.ScaleView.Position = (DateTime.FromOADate(chartWalkTest.ChartAreas[0].AxisX.ScaleView.Position) + GRAPHINTERVALSUB).ToOADate();

                double ebasexv = (viewModel.WalkTestItemValue[count - 1].datetime + BASEPOINTINTERVAL).ToOADate();
                double ebaseyv = viewModel.WalkTestItemValue[count - 1].antenna;
                if (ebaseyv == viewModel.WalkTestItemValue[count - 1 - 1].antenna)
                {
                    // 同じアンテナのばあいは、ありえない高さにポイント作る
                    ebaseyv = 3000;
                }
                // Series[1] is shifted the same way so its indexes stay aligned with Series[0].
                for (int i = 1; i < NELEMENTS; i++)
                {
                    chartWalkTest.Series[1].Points[i - 1].XValue = chartWalkTest.Series[1].Points[i].XValue;
                    chartWalkTest.Series[1].Points[i - 1].YValues[0] = chartWalkTest.Series[1].Points[i].YValues[0];
                }

                int ia = (int)ebaseyv;
                if (ia == 0)
                {
                    ebaseyv = 3000;
                }
                chartWalkTest.Series[1].Points.RemoveAt(NELEMENTS - 1);
                chartWalkTest.Series[1].Points.AddXY(ebasexv, ebaseyv);
            }
            // Repaints once after whichever branch changed points or axis limits.
            chartWalkTest.Invalidate();

            // Saving needs at least two samples; with zero or one the button is disabled.
            if (count >= 2)
            {
                buttonWalkTestDataSave.Enabled = true;
            }
            else
            {
                buttonWalkTestDataSave.Enabled = false;
            }
        }
        /// <summary>
        /// 画面項目更新処理
        /// （サブ画面項目更新処理：COAX TRANSクラス値）
        /// </summary>
        private void propertyChangedSubfuncCoaxTransItemValue()
        {
            // The array from the view model is shown as is, and the start/stop button state is
            // recomputed after the texts change.
            changedSubfuncCoaxTransItemText(viewModel.CoaxTransItemValue);
            decideEnable_buttonTransQltyStartStop();
        }
        private void changedSubfuncCoaxTransItemText(String[] bAntennaStatus)
        {
            // Exactly indexes 0 to 7 are read, one per text box. A shorter array throws
            // IndexOutOfRangeException, and any extra entries are ignored.
            tbCoaxState1.Text = bAntennaStatus[0];
            tbCoaxState2.Text = bAntennaStatus[1];
            tbCoaxState3.Text = bAntennaStatus[2];
            tbCoaxState4.Text = bAntennaStatus[3];
            tbCoaxState5.Text = bAntennaStatus[4];
            tbCoaxState6.Text = bAntennaStatus[5];
            tbCoaxState7.Text = bAntennaStatus[6];
            tbCoaxState8.Text = bAntennaStatus[7];
        }

        /// <summary>
        /// 画面項目更新処理
        /// （サブ画面項目更新処理：TRANS QUALITYアイテム値）
        /// </summary>
        private void propertyChangedSubfuncTransQltyItemValue()
        {
            int num = viewModel.TransQltyItemValue.Count;
            // An empty list, as after the Clear below, leaves the screen unchanged.
            if (num < 1)
            {
                return;
            }
            // Only the newest entry is used; any older entries still queued are discarded by the
            // Clear.
            byte bpAntenna = viewModel.TransQltyItemValue[num - 1].antenna;
            byte datTransQuality = viewModel.TransQltyItemValue[num - 1].status;

            viewModel.TransQltyItemValue.Clear();
            changedSubfuncTransQltyItemText(bpAntenna, datTransQuality);
        }
        /// <summary>
        /// ＣＯＡＸ　ＴＲＡＮＳ　ＱＵＡＬＩＴＹ　ＴＥＳＴ項目テキスト変更処理
        /// </summary>
        /// <param name="bAntennaNo"></param>
        /// <param name="bStatus">0: 測定中, 1: OK, 2: NG, その他: FAIL</param>
        private void changedSubfuncTransQltyItemText(Int32 bAntennaNo, byte bStatus)
        {
            String strMessage = "";

            // Texts change only while a test is marked started; the timer handling below runs
            // either way.
            if (viewModel.TransQltyStartState == true)
            {
                // Status 255 and any unlisted code both show the Fail word.
                if (bStatus == 0)
                {
                    strMessage = Properties.Resources.WordID_Coax_TransQty_Chking;
                }
                else if (1 == bStatus)
                {
                    strMessage = Properties.Resources.WordID_Coax_TransQty_Chk_OK; 
                }
                else if (2 == bStatus)
                {
                    strMessage = Properties.Resources.WordID_Coax_TransQty_Chk_NG;
                }
                else if (255 == bStatus)
                {
                    strMessage = Properties.Resources.WordID_Coax_TransQty_Chk_Fail;
                }
                else
                {
                    strMessage = Properties.Resources.WordID_Coax_TransQty_Chk_Fail;
                }

                // Antenna 0 to 7 maps to boxes 1 to 8. Any other number updates no box but still
                // drives the timers below.
                if (bAntennaNo == 0)
                {
                    tbCoaxQuality1.Text = strMessage;
                }
                else if (bAntennaNo == 1)
                {
                    tbCoaxQuality2.Text = strMessage;
                }
                else if (bAntennaNo == 2)
                {
                    tbCoaxQuality3.Text = strMessage;
                }
                else if (bAntennaNo == 3)
                {
                    tbCoaxQuality4.Text = strMessage;
                }
                else if (bAntennaNo == 4)
                {
                    tbCoaxQuality5.Text = strMessage;
                }
                else if (bAntennaNo == 5)
                {
                    tbCoaxQuality6.Text = strMessage;
                }
                else if (bAntennaNo == 6)
                {
                    tbCoaxQuality7.Text = strMessage;
                }
                else if (bAntennaNo == 7)
                {
                    tbCoaxQuality8.Text = strMessage;
                }
            }

            // 測定結果（OK/NG/FAIL）を受信したら、CUをライブ情報取得モードへ戻す
            if (bStatus != 0)
            {
                // A final result hands control back: keepalive polling resumes, the measurement is
                // told to stop, and the timeout timer is stopped.
                timer_keepaliveCU.Enabled = true;

                // 前回測定状態の終了を指令
                viewModel.CommandTransQltyStop();

                // 結果受信したら、タイマー止める
                _timerTransQltyChk.Stop();
                return;
            }

            // Stop then Start restarts the wait from zero, so each in-progress report pushes the
            // timeout back.
            _timerTransQltyChk.Stop();
            // 測定継続中なら、次回測定データ待ち受け中の状態なので、ここで一定期間測定値が受信されなかったら、タイムアウトイベントを発生させる
            _timerTransQltyChk.Start();
        }

        /// <summary>
        /// TABLE LAYOUT PANELウィジェット生成処理(スロットモニター画面)
        /// </summary>
        public void initTableLayoutPanelSlotMonitor()
        {
            // The panel is black with no cell borders, so the 1-pixel right and bottom margins on
            // each label let the black show through as grid lines.
            tableLayoutPanelSlotMonitor.BackColor = Color.Black;
            tableLayoutPanelSlotMonitor.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;

            // table widget(0, 0) : Empty.
            Label label00 = new Label();
            // The corner cell covers columns 0-1 and rows 0-1, above the antenna numbers and left
            // of the slot numbers.
            label00.Margin = new Padding(1, 1, 1, 1);
            label00.Padding = new Padding(0);
            label00.Dock = DockStyle.Fill;
            label00.BorderStyle = BorderStyle.None;
            label00.BackColor = ColorTranslator.FromHtml("#868686");
            label00.TextAlign = ContentAlignment.MiddleCenter;
            label00.Text = "";
            tableLayoutPanelSlotMonitor.Controls.Add(label00, 0, 0);
            tableLayoutPanelSlotMonitor.SetRowSpan(label00, 2);
            tableLayoutPanelSlotMonitor.SetColumnSpan(label00, 2);

            // table widget(0, 2) : 周波数表示
            Label label01 = new Label();
            label01.Margin = new Padding(1, 0, 1, 1);
            label01.Padding = new Padding(0);
            label01.Dock = DockStyle.Fill;
            label01.BorderStyle = BorderStyle.None;
            label01.BackColor = ColorTranslator.FromHtml("#868686");
            label01.TextAlign = ContentAlignment.MiddleCenter;
            label01.Text = Properties.Resources.WordID_Frequency;
            tableLayoutPanelSlotMonitor.Controls.Add(label01, 0, 2);
            // The frequency label spans every antenna row: six in the Japanese UI mode and five
            // otherwise, the same count used for iMaxAntenna below.
            if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)
            {
                tableLayoutPanelSlotMonitor.SetRowSpan(label01, 6);
            }
            else
            {
                tableLayoutPanelSlotMonitor.SetRowSpan(label01, 5);
            }

            // AntennaNo表示
            int iMaxAntenna;
            if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)
            {
                iMaxAntenna = 6;
            }
            else
            {
                iMaxAntenna = 5;
            }

            // Antenna numbers 1 to iMaxAntenna go in column 1 from row 2, one per grid row.
            for (int i = 0; i < iMaxAntenna; i++)
            {
                Label labelxy = new Label();
                labelxy.Margin = new Padding(0, 0, 1, 1);
                labelxy.Padding = new Padding(0);
                labelxy.Dock = DockStyle.Fill;
                labelxy.BorderStyle = BorderStyle.None;
                labelxy.BackColor = ColorTranslator.FromHtml("#868686");
                labelxy.TextAlign = ContentAlignment.MiddleCenter;
                labelxy.Text = (i + 1).ToString();
                tableLayoutPanelSlotMonitor.Controls.Add(labelxy, 1, 2 + i);
            }
            // table widget(1, 0) : SLOT
            Label labelx0 = new Label();
            labelx0.Margin = new Padding(0, 1, 1, 1);
            labelx0.Padding = new Padding(0);
            labelx0.Dock = DockStyle.Fill;
            labelx0.BorderStyle = BorderStyle.None;
            labelx0.BackColor = ColorTranslator.FromHtml("#868686");
            labelx0.TextAlign = ContentAlignment.MiddleCenter;
            labelx0.Text = Properties.Resources.WordID_Slot;
            tableLayoutPanelSlotMonitor.Controls.Add(labelx0, 2, 0);
            // The header spans the 12 slot columns, 2 to 13.
            tableLayoutPanelSlotMonitor.SetColumnSpan(labelx0, 12);

            // table widget(x, 1) : スロット番号表示
            for (int i = 0; i < 12; i++)
            {
                Label labelxy = new Label();
                labelxy.Margin = new Padding(0, 0, 1, 1);
                labelxy.Padding = new Padding(0);
                labelxy.Dock = DockStyle.Fill;
                labelxy.BorderStyle = BorderStyle.None;
                labelxy.BackColor = ColorTranslator.FromHtml("#868686");
                labelxy.TextAlign = ContentAlignment.MiddleCenter;
                labelxy.Text = (i + 1).ToString();
                tableLayoutPanelSlotMonitor.Controls.Add(labelxy, 2 + i, 1);
            }
            // グリッドアンテナ位置を設定
            this.labelArray = new Label[12, iMaxAntenna];
            for (int i = 0; i < iMaxAntenna; i++)
            {
                for (int j = 0; j < 12; j++)
                {
                    labelArray[j, i] = new Label();
                    labelArray[j, i].Margin = new Padding(0, 0, 1, 1);
                    labelArray[j, i].Padding = new Padding(0);
                    labelArray[j, i].Dock = DockStyle.Fill;
                    labelArray[j, i].BorderStyle = BorderStyle.None;
                    labelArray[j, i].BackColor = ColorTranslator.FromHtml("#C3C3C3");
                    labelArray[j, i].TextAlign = ContentAlignment.MiddleCenter;
                    labelArray[j, i].Text = "";
                    labelArray[j, i].Height = 49;    // 標準モードは６アンテナx高さ49表示。＊１行はマージン１ドット必要
                    tableLayoutPanelSlotMonitor.Controls.Add(labelArray[j, i], 2 + j, 2 + i);
                }
            }
        }
    }
}
