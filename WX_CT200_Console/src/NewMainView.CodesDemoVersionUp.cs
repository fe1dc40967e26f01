/*
 * This part of NewMainView holds the CU frame codes and maintenance log event IDs, the demo timer
 * setup, and the firmware update flows. The BBIC and PS200 updates read an Intel HEX file, check
 * it, and hand the lines to worker objects. The CU receiver update parses an S3 record file itself
 * and sends it through the CU protocol as start, data and end commands. Every update runs on a
 * worker thread behind a modal progress view, which the worker or a timeout must close. During the
 * CU update the form's RxAvailable handler is unsubscribed and is always subscribed again
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using WX_CT200_Console.Properties;

namespace WX_CT200_Console
{
    public partial class NewMainView : Form
    {
        #region Global
        public static partial class GLOBAL
        {
            /// <summary>
            /// CUフレームのコード（受信フレームの先頭バイト）
            /// </summary>
            public static class DeviceComProt
            {
                /// <summary>
                /// These codes match the data frame codes that the CU protocol always passes on to
                /// RxAvailable: 162, 164, 199, 213, 214 and 175.
                /// </summary>
                public const byte CU_TABLE2_SLOT_MONI = 162;                    // Table2スロット監視情報取得
                public const byte CU_TABLE2_SPE_ANA = 164;                      // Table2スペクトラム解析結果取得
                public const byte CU_TABLE2_WALK_TEST = 199;                    // Table2ウォークテスト取得
                public const byte CU_TABLE2_TRANSMISSION_QUALITY = 213;         // Table2同軸伝送系／総合利得取得
                public const byte CU_TABLE2_COAX_TRANSMISSION_QUALITY = 214;    // Table2伝送系品質取得
                public const byte CU_COMUSBHID_ALIVE_MONI = 175;                // 生存監視応答情報
            }

            /// <summary>
            /// 保守ログのイベントID（レコードの4バイト目）
            /// </summary>
            public enum enMenteLogID : byte
            {
                /// <summary>
                /// Values run 0 to 27 without gaps, from PowerON to SPE_ANA_Stop; the later groups
                /// restart at 68 (68 to 73) and 80 (80 to 83).
                /// </summary>
                enMenteLogID_PowerON = 0,
                enMenteLogID_PowerOFF,
                enMenteLogID_ReStart,
                enMenteLogID_Abnormal,
                enMenteLogID_Cyclic_V,
                enMenteLogID_Cyclic_NV,
                enMenteLogID_Cyclic_USB_V,
                enMenteLogID_Cyclic_USB_NV,
                enMenteLogID_FREQ_SET,
                enMenteLogID_FREQ_SET_Stop,
                enMenteLogID_SensSet,
                enMenteLogID_UnitAdd,
                enMenteLogID_UnitDelete,
                enMenteLogID_UnitChange,
                enMenteLogID_SlotError,
                enMenteLogID_SlotStop,
                enMenteLogID_SlotStart,
                enMenteLogID_SlotClear,
                enMenteLogID_PHS,
                enMenteLogID_FREQ_Change,
                enMenteLogID_Open_Exe,
                enMenteLogID_Open_Run,
                enMenteLogID_Open_Done,
                enMenteLogID_Short_Exe,
                enMenteLogID_Load_Exe,
                enMenteLogID_50OHM_OPEN,
                enMenteLogID_SPE_ANA_Calc,
                enMenteLogID_SPE_ANA_Stop,
                enMenteLogID_GPS_DataGet = 68,      // GPS日時（GLOBAL.dtMenteLogと対応）
                enMenteLogID_GPS_Stop,
                enMenteLogID_BandChange,
                enMenteLogID_EepWrite,
                enMenteLogID_EepErase,
                enMenteLogID_EepRead,
                enMenteLogID_SpectRcvSta = 80,
                enMenteLogID_SpectDataDump,
                enMenteLogID_SpectDataFin,
                enMenteLogID_SpectDataRed,
            }
        }
        #endregion

        #region デモ
        // デモ初期化
        private void demoInit(bool enable)
        {
            demoEnable = enable;
            // A System.Timers.Timer raises Elapsed on a thread-pool thread every 1000 ms once
            // started; each call builds a new timer, and nothing starts it until demoStart.
            demoTimer = new System.Timers.Timer(1000);
            demoTimer.Elapsed += elapsedEventHandlerDemoTimer;
        }

        // デモスタート（選択タブの機能）
        private void demoStart(int function)
        {
            // The function is stored before the timer starts, so the first tick already sees it.
            demoSelectedFunction = function;
            demoTimer.Start();
        }
        #endregion

        #region VersionUp
        /// <summary>
        /// HEXファイルを読み込み、形式を検査する（不正ならメッセージを出してnull）
        /// </summary>
        private string[] ReadCheckedHexFile(string fileName)
        {
            try
            {
                // CheckFormat runs only after the whole file has been read; either step can throw.
                string[] hexData = _intelHex.ReadHexFile(fileName);
                _intelHex.CheckFormat(hexData);
                return hexData;
            }
            catch (IntelHexFormatException)
            {
                MessageBox.Show(Resources.WordID_Msg_FileFormatError, Resources.WordID_AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception)
            {
                MessageBox.Show(Resources.WordID_Msg_FileOpenFail, Resources.WordID_AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return null;
        }

        /// <summary>
        /// 進捗画面を出し、その表示後に作業スレッドを開始する（画面が閉じるまで戻らない）
        /// </summary>
        private void RunWithProgress(string message, ThreadStart work)
        {
            _progressView = new ProgressView();
            _progressView.SetTitle(Resources.WordID_AppName);
            _progressView.SetMessage(message);
            _progressView.SetDebugMessage("");
            _progressView.SetProgressBarStyle(ProgressBarStyle.Continuous);
            _progressView.SetProgress(0);
            // Cleared before the thread starts, so a stop request left from an earlier run cannot
            // end this one.
            _isThreadStop = false;
            _thread = new Thread(work);
            _thread.IsBackground = true;
            // The worker starts only once the dialog is shown, so its Invoke calls find a form
            // with a handle.
            _progressView.Shown += (ss, ee) => _thread.Start();
            // ShowDialog blocks until the progress view is closed by the worker's finish step or
            // by the BBIC timeout.
            _progressView.ShowDialog(this);
            _thread = null;
        }

        // マイクBBICバージョンアップ
        private void VersionUp_BBIC()
        {
            string[] hexData = ReadCheckedHexFile(GLOBAL.str_VupMic_FileName);
            if (hexData == null)
            {
                return;
            }
            // The worker gets the checked lines and this form, and its RunUpdate becomes the
            // thread body.
            BbicUpdateWorker worker = new BbicUpdateWorker();
            worker.hexData = hexData;
            worker.MainView = this;
            RunWithProgress(Resources.WordID_Msg_VersionUpBBIC, worker.RunUpdate);
        }

        // PS200 BBIC/DSPバージョンアップ
        private void VersionUp_PS200_BBIC(int target)
        {
            string[] hexData = ReadCheckedHexFile(GLOBAL.str_VupPS200_FileName);
            if (hexData == null)
            {
                return;
            }
            Ps200UpdateWorker worker = new Ps200UpdateWorker();
            worker.hexData = hexData;
            worker.MainView = this;
            worker.iTarget = target;
            RunWithProgress(Resources.WordID_Msg_VersionUpBBIC, worker.RunUpdate);
        }

        // BBICフラッシュコピー待ちタイムアウト
        private void TimerBBICVersionup_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timeout fire once; closing the progress view ends the
            // ShowDialog in RunWithProgress.
            _timerBBICVersionup.Stop();
            _isBBICVersionUpFlashCopyWait = false;
            MessageBox.Show(Resources.WordID_Msg_VersionUpBBIC_Fail, Resources.WordID_AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            if (_progressView != null)
            {
                _progressView.Close();
            }
        }

        /// <summary>
        /// S3レコード1行分（アドレスとデータ）
        /// </summary>
        private sealed class S3Record
        {
            public uint address;
            public byte[] data;
        }

        /// <summary>
        /// S3レコードファイルを読む。不正な行があればそのメッセージを返す
        /// </summary>
        private static string ReadS3File(string fileName, List<S3Record> records)
        {
            // Errors come back as message strings and null means success; records may already hold
            // earlier lines when an error is returned.
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return Resources.WordID_Msg_VersionUp_NoSelect;
            }
            foreach (string raw in File.ReadAllLines(fileName))
            {
                string line = raw.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                // Only S3 records are accepted; any other record type, or an odd number of
                // characters, gives the format error.
                if (!line.StartsWith("S3") || line.Length % 2 != 0)
                {
                    return Resources.WordID_Msg_VersionUp_FormatError;
                }
                byte[] bytes = new byte[(line.Length - 2) / 2];
                for (int i = 0; i < bytes.Length; i++)
                {
                    if (!byte.TryParse(line.Substring(2 + i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out bytes[i]))
                    {
                        return Resources.WordID_Msg_VersionUp_FormatError;
                    }
                }
                // バイト数＝アドレス4＋データ＋チェックサム1
                if (bytes.Length < 6 || bytes[0] != bytes.Length - 1)
                {
                    return Resources.WordID_Msg_VersionUp_LengthError;
                }
                int sum = 0;
                for (int i = 0; i < bytes.Length - 1; i++)
                {
                    sum += bytes[i];
                }
                // The checksum is the low byte of the one's complement of the sum of the count,
                // address and data bytes; in the example the sum is 0x23 and the checksum 0xDC.
                if ((byte)~sum != bytes[bytes.Length - 1])
                {
                    return Resources.WordID_Msg_VersionUp_ChecksumError;
                }
                S3Record record = new S3Record();
                // The address is read big-endian from the file.
                record.address = (uint)((bytes[1] << 24) | (bytes[2] << 16) | (bytes[3] << 8) | bytes[4]);
                record.data = new byte[bytes.Length - 6];
                Array.Copy(bytes, 5, record.data, 0, record.data.Length);
                records.Add(record);
            }
            return null;
        }

        // CU（受信機）バージョンアップ
        private void VersionUp_RECV()
        {
            List<S3Record> records = new List<S3Record>();
            string error = ReadS3File(GLOBAL.str_VupCU_FileName, records);
            if (error != null)
            {
                MessageBox.Show(error, Resources.WordID_AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The total counts data bytes only and is sent with VersionUpStart.
            int total = 0;
            foreach (S3Record record in records)
            {
                total += record.data.Length;
            }

            // Runs on the worker thread, so UI updates go through Invoke. The product is computed
            // as long to avoid overflow: 512 sent of 2048 gives 25%, and an empty file shows 100%.
            Action<int> progress = sent => Invoke(new MethodInvoker(() =>
            {
                _progressView.SetMessage(Resources.WordID_Msg_UpdateProgressRECV.Replace("%1", sent.ToString()).Replace("%2", total.ToString()));
                _progressView.SetProgress(total == 0 ? 100 : (int)(100L * sent / total));
            }));
            // Shows the result over the progress view and then closes it, which lets
            // RunWithProgress return.
            Action<string, bool> finish = (message, success) => Invoke(new MethodInvoker(() =>
            {
                _progressView.SetMessage(message);
                MessageBox.Show(_progressView, message, Resources.WordID_AppName, MessageBoxButtons.OK, success ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                _progressView.Close();
            }));

            RunWithProgress(Resources.WordID_Msg_UpdateProgressRECV.Replace("%1", "0").Replace("%2", total.ToString()), () =>
            {
                // While unsubscribed, the form's handler is not called. If it was the only
                // subscriber, the dispatcher leaves data frames queued until it is subscribed
                // again.
                _comProtocolCU.RxAvailable -= UsbComm_RxAvailable;
                try
                {
                    if (!_comProtocolCU.VersionUpStart(GLOBAL.b_Vup_Unit, GLOBAL.b_Vup_Device, GLOBAL.b_Vup_DSPflag, total))
                    {
                        finish(Resources.WordID_Msg_VersionUp_StartError, false);
                        return;
                    }
                    int sent = 0;
                    foreach (S3Record record in records)
                    {
                        // A stop request is checked before each record; it is cleared and reported
                        // as a send error, just like a rejected data command.
                        if (_isThreadStop || !_comProtocolCU.VersionUpData(record.address, record.data))
                        {
                            _isThreadStop = false;
                            finish(Resources.WordID_Msg_VersionUp_SendError, false);
                            return;
                        }
                        // Progress advances only after the unit accepts a record.
                        sent += record.data.Length;
                        progress(sent);
                    }
                    if (!_comProtocolCU.VersionUpEnd())
                    {
                        finish(Resources.WordID_Msg_VersionUp_EndError, false);
                        return;
                    }
                    finish(Resources.WordID_Msg_VersionUpRECV_Success, true);
                }
                catch (Exception)
                {
                    // Any exception on the worker ends in the generic failure message, so the view
                    // is still closed.
                    finish(Resources.WordID_Msg_VersionUpRECV_Fail, false);
                }
                finally
                {
                    // Runs on every path, so the handler is subscribed again after success,
                    // failure or an exception.
                    _comProtocolCU.RxAvailable += UsbComm_RxAvailable;
                }
            });
        }
        #endregion
    }
}
