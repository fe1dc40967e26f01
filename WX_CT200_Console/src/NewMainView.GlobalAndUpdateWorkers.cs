/*
 * Drives firmware updates from Intel HEX text for two targets: a microphone-side BBIC update over
 * _comProtocolMic, and a PS200 update (BBIC or DSP) over _comProtocolPS200. It also declares the
 * form's constants and the static GLOBAL state shared across the partial form. Each worker runs in
 * two passes. First it scans the records for a signature at a fixed address, and from there it
 * sums bytes and total length for the version-start command. Then it streams the data records in
 * chunks of up to 112 bytes and issues a soft reset. Every UI touch goes through MainView.Invoke,
 * so a worker can run off the UI thread; a cancel flag (_isThreadStop) or any exception leads to a
 * failure dialog and a reconnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace WX_CT200_Console
{
    public partial class NewMainView : Form
    {
        #region Constants

        /// <summary>
        /// Display language choice; the members are 0 and 1, in declaration order.
        /// </summary>
        private enum UI_MODE_TYPE : int
        {
            UI_MODE_JA_JP = 0,
            UI_MODE_EN_US,
        }

        /// <summary>
        /// USB identifiers, kept as 32-bit values to compare against a device's reported ID.
        /// </summary>
        private static readonly UInt32 UsbID_WX_ST200_ST400 = 0x04DA105E;
        private static readonly UInt32 UsbID_WX_PS200 = 0x04DA10D7;
        private static readonly UInt32 UsbID_WX_SR204_SR202 = 0x04DA1071;
        private static readonly string str_Product1A    = "WX-SR20A";
        private static readonly string str_Product2A    = "WX-SE20A";
        private static readonly string str_Product3A    = "WX-SA25A";
        private static readonly string str_Product1     = "WX-SR200";
        private static readonly string str_Product2     = "WX-SE200";
        private static readonly string str_Product3     = "WX-SA250";

        /// <summary>
        /// Firmware part names; each is four characters, so the DSP entry keeps its trailing space
        /// to match the width of the others.
        /// </summary>
        private static readonly string str_Firmware1 = "APP1";
        private static readonly string str_Firmware2 = "APP2";
        private static readonly string str_Firmware3 = "FPGA";
        private static readonly string str_Firmware4 = "DSP ";
        private static readonly string str_Firmware5 = "APP3";
        private static readonly string str_Firmware6 = "APP4";

        /// <summary>
        /// Keys for the msm, msa and mwt maintenance commands, paired with the bs_Mente* buffers
        /// and b_Mente* flags in GLOBAL.
        /// </summary>
        private static readonly string str_MenteMsm = "msm";
        private static readonly string str_MenteMsa = "msa";
        private static readonly string str_MenteMwt = "mwt";


        /// <summary>
        /// Upper bound on how many entries the command history keeps.
        /// </summary>
        private static readonly int CommandHistoryMax = 50;
        #endregion Constants

        #region Global
        /// <summary>
        /// Which communication protocol is in use; numbered 0 to 2 in declaration order.
        /// </summary>
        private enum ComProtocolType : int
        {
            PC_CU = 0,
            PC_MIC,
            PC_PS200,
        }

        /// <summary>
        /// Selects the PS200 update target. Ps200UpdateWorker.iTarget is compared against these
        /// values cast to int.
        /// </summary>
        private enum PS200_CPUType : int
        {
            PS200_BBIC = 0,
            PS200_DSP
        }

        public static partial class GLOBAL
        {
            /// <summary>
            /// Static fields here are process-wide and shared by every form instance and worker
            /// thread; nothing in this block synchronizes access.
            /// </summary>
            public static int i_DllInitCU;
            public static byte b_Vup_Unit;
            public static byte b_Vup_Device;
            public static byte b_Vup_DSPflag;

            public static string str_VupCU_FileName;
            public static byte[] bs;
            public static byte[] bs_new;
            public static string str_VupMic_FileName;
            public static string str_VupPS200_FileName;
            /// <summary>
            /// Previous channel selections, one for each of the sm, sa and wt maintenance modes,
            /// plus the wt mic number.
            /// </summary>
            public static int OldCh_sm;
            public static int OldCh_sa;
            public static int OldCh_wt;
            public static int OldCh_wt_micnum;
            public static byte[] bs_MenteMsm;
            public static byte[] bs_MenteMsa;
            public static byte[] bs_MenteMwt;
            public static byte[] bs_MenteMwtMicCh;

            public static bool b_MenteMsaFlag;
            public static bool b_MenteMsmExec;
            public static bool b_MenteMsaExec;
            public static bool b_MenteMwtExec;

            public static byte[] bs_MenteLog;
            public static int i_MenteLogLen;
            public static bool b_MenteLogFlag;
            public static DateTime dtMenteLog;

            public static string str_Log_FileName;
            public static int i_LogCount;
            public static int i_LogIndex;
            public static int i_LogTime;
            /// <summary>
            /// Two-dimensional log buffer; i_LogCount and i_LogIndex track its fill level and
            /// position.
            /// </summary>
            public static byte[,] bs_LogData;
            public static int i_SelectedIndex;
            /// <summary>
            /// Text of the currently selected tab, which LogAppender compares against the console
            /// tab label.
            /// </summary>
            public static string str_SelectedTabText;

            public static string str_VerInfo;
            /// <summary>
            /// A HashSet, so adding a version string that is already present has no effect.
            /// </summary>
            public static readonly HashSet<string> set_VerInfo = new HashSet<string>();

            public static bool b_VerUpFlag;

            public static bool b_DebugFlag;
            /// <summary>
            /// The pattern tries CRLF first, so a Windows line break counts as a single break
            /// rather than two.
            /// </summary>
            public static readonly Regex newlineRegex = new Regex(@"\r\n|\r|\n");

            public static int i_UiModeType;
        }
        #endregion  Global

        /// <summary>
        /// Holds a message and its target form, so the append can be packaged as a parameterless
        /// call.
        /// </summary>
        private sealed class LogAppender
        {
            public string str;
            public NewMainView MainView;

            /// <summary>
            /// Appends str only while the console tab is selected; at any other time the text is
            /// dropped, not queued.
            /// </summary>
            public void AppendIfConsoleTab()
            {
                if (GLOBAL.str_SelectedTabText == WX_CT200_Console.Properties.Resources.WordID_Tab_Console)
                {
                    MainView.txt_LogMessageC.AppendText(str);
                }
            }
        }

        #region BBIC VUP
        /// <summary>
        /// Runs the microphone-side BBIC update; set hexData to the HEX file's lines and set
        /// MainView before calling RunUpdate.
        /// </summary>
        private sealed class BbicUpdateWorker
        {
            /// <summary>
            /// One Intel HEX record per element; field access goes through MainView._intelHex.
            /// </summary>
            public string[] hexData;
            public NewMainView MainView;

            /// <summary>
            /// The first pass validates the file and computes the checksum and length. The second
            /// pass sends pcs, bvs, the bfd data chunks, and finally rst.
            /// </summary>
            public void RunUpdate()
            {
                // maxSize counts down once per record, so hexData.Length - maxSize is always the
                // index of the current record. For example, with 10 records it is 3 on the fourth
                // record.
                int maxSize = hexData.Length;
                double per = 100.0 / maxSize;
                double ui_per = 0.0;
                bool isSuccess = false;
                string execute_cmd = "";

                // A ushort, so the sum wraps modulo 65536 under default unchecked arithmetic.
                ushort wVersionSum = 0;
                int fileLength = 0;
                bool bFind = false;
                int start_count = 0;
                string NowAddress = string.Empty;

                // Scan pass. Type 04 records set the upper address, and type 00 records hold the
                // data.
                foreach (string data in hexData)
                {
                    string type = MainView._intelHex.GetRecordType(data);
                    if (type == "04")
                    {
                        NowAddress = MainView._intelHex.GetData(data);
                    }
                    else if (type == "00")
                    {
                        // The address is built by concatenating strings, so "000F" plus offset
                        // "1000" gives "000F1000", which is the text compared below.
                        string matchAddress = NowAddress + MainView._intelHex.GetOffset(data);
                        int len = Convert.ToInt32(MainView._intelHex.GetDataLength(data), 16);
                        string hexdata = MainView._intelHex.GetData(data);

                        // Only the first record at the match address is tested. If its data does
                        // not start with the signature hex prefix, the scan stops and bFind stays
                        // false. If that address never occurs, bFind also stays false.
                        if (bFind == false)
                        {
                            if (matchAddress == "000F1000")
                            {
                                if (hexdata.ToUpper().StartsWith("57582D435432303041504C") != true)
                                {
                                    break;
                                }
                                bFind = true;
                            }
                        }

                        // isSuccess is never reset, so every data record from the signature record
                        // onward counts toward the sum and the length, and records before it are
                        // skipped.
                        if (matchAddress == "000F1000")
                        {
                            isSuccess = true;
                            // Records the index of the signature record; the send pass skips all
                            // records with a lower index.
                            start_count = hexData.Length - maxSize;
                        }

                        if (isSuccess == false)
                        {
                            maxSize--;
                            continue;
                        }

                        for (int i = 0; i < len; i++)
                        {
                            // Each byte is two hex characters. For example, data "0A0B" with len 2
                            // adds 10 and 11.
                            wVersionSum += Convert.ToByte(hexdata.Substring(i * 2, 2), 16);
                        }
                        fileLength += len;
                    }

                    maxSize--;
                }

                // Format error path: shows the dialog, closes the progress view, clears the cancel
                // flag and re-runs the connect handling if USB is still attached.
                if(bFind == false){
                    MainView._isSkipDisconnectMessage = false;
                    MainView.Invoke(new MethodInvoker(() =>
                    {
                        MessageBox.Show(
                            MainView,
                            WX_CT200_Console.Properties.Resources.WordID_Msg_FileFormatError,
                            WX_CT200_Console.Properties.Resources.WordID_AppName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Hand);
                        MainView._progressView.Close();
                        MainView._isThreadStop = false;
                        if (MainView.IsUsbConnection == true)
                        {
                            MainView.UsbComm_DeviceConnected();
                        }
                    }));
                    return;
                }



                // Invoke is synchronous, so each progress update waits for the UI thread before
                // the next record is processed.
                Action<string, ProgressBarStyle, int> action = delegate(string msg, ProgressBarStyle style, int percent) {
                    MainView.Invoke(new MethodInvoker(() =>
                    {
                        MainView._progressView.SetMessage(msg);
                        MainView._progressView.SetProgressBarStyle(style);
                        MainView._progressView.SetProgress(percent);
                    }));
                };

                Action<string> actionDebug = delegate(string msg) {
                    MainView.Invoke(new MethodInvoker(() =>
                    {
                        MainView._progressView.SetDebugMessage(msg);
                    }));
                };

                // Any exception in here, including a cancel or a protocol failure, ends in the
                // catch block below.
                try
                {
                    action(WX_CT200_Console.Properties.Resources.WordID_Msg_UpdateProgressBBIC, ProgressBarStyle.Continuous, 0);
                    execute_cmd = "pcs";
                    actionDebug("command:" + execute_cmd);
                    MainView._comProtocolMic.NotifyConnection();


                    execute_cmd = "bvs";
                    actionDebug("command:" + execute_cmd);
                    // The byte sum and length from the scan pass are sent before any data.
                    MainView._comProtocolMic.MigrationVersionUpBBIC(fileLength, wVersionSum);

                    execute_cmd = "bfd";
                    actionDebug("command:" + execute_cmd);
                    int wcnt = 0;
                    int nowOutLength = 0;
                    string nowData = string.Empty;
                    int cnt = 0;
                    // Send pass. Every record advances the progress bar, but only data records at
                    // or after start_count are sent.
                    foreach (string data in hexData)
                    {
                        actionDebug("command:" + execute_cmd + "[" + (++wcnt) + "]");

                        // The cancel flag is checked once per record. It is reset before throwing,
                        // so the next run starts clear.
                        if (MainView._isThreadStop == true)
                        {
                            MainView._isThreadStop = false;
                            throw new Exception("Thread is cancelled.");
                        }

                        // Data records are joined in file order; their offsets are read but not
                        // sent, so the chunk is treated as contiguous bytes.
                        if (cnt >= start_count)
                        {
                            string type = MainView._intelHex.GetRecordType(data);
                            if (type == "00")
                            {
                                int nowLength = Convert.ToInt32(MainView._intelHex.GetDataLength(data), 16);
                                int nowAddress = Convert.ToInt32(MainView._intelHex.GetOffset(data), 16);
                                // Flushes the pending chunk before it would exceed 112 bytes. For
                                // example, 96 bytes pending plus a 32-byte record would make 128,
                                // so the 96 bytes go out first. A single record over 112 bytes is
                                // still sent whole.
                                if (nowOutLength + nowLength > 112)
                                {
                                    // The length goes out as four uppercase hex digits; 112
                                    // becomes "0070".
                                    string tmpOutLength = String.Format("{0:X4}", nowOutLength);
                                    MainView._comProtocolMic.FlushWriteBBIC(tmpOutLength, nowData);
                                    nowOutLength = 0;
                                }
                                if (nowOutLength == 0)
                                {
                                    nowData = string.Empty;
                                }
                                nowOutLength += nowLength;
                                nowData += MainView._intelHex.GetData(data);

                            }
                        }

                        ui_per += per;
                        action(WX_CT200_Console.Properties.Resources.WordID_Msg_UpdateProgressBBIC, ProgressBarStyle.Continuous, (int)ui_per);
                        cnt++;
                    }
                    // Sends whatever is left after the last record.
                    if (nowOutLength > 0)
                    {
                        string tmpOutLength = String.Format("{0:X4}", nowOutLength);
                        MainView._comProtocolMic.FlushWriteBBIC(tmpOutLength, nowData);
                    }
                    // Raised just before the reset command and left true on success; the failure
                    // paths set it back to false.
                    MainView._isSkipDisconnectMessage = true;
                    execute_cmd = "rst";
                    actionDebug("command:" + execute_cmd);
                    MainView._comProtocolMic.SoftReset();

                    actionDebug("update success.");
                    action( WX_CT200_Console.Properties.Resources.WordID_Msg_BBIC_FlashCopy, ProgressBarStyle.Marquee, 100 );
                    // On success, the progress view switches to marquee style and the BBIC
                    // flash-copy wait flag and timer are started on the UI thread with an interval
                    // of 600000.
                    MainView._isBBICVersionUpFlashCopyWait = true;
                    MainView.Invoke(new MethodInvoker(() =>
                    {
                        MainView._timerBBICVersionup.Interval = 600000;
                        MainView._timerBBICVersionup.Start();
                    }));
                }
                catch (Exception ex)
                {
                    // The failure dialog reports the BBIC version-up failure, and the progress bar
                    // stays at the percentage reached.
                    MainView._isSkipDisconnectMessage = false;
                    actionDebug("command error:" + execute_cmd + " message:[" + ex.Message + "]");
                    action(WX_CT200_Console.Properties.Resources.WordID_Msg_VersionUpBBIC_Fail, ProgressBarStyle.Continuous, (int)ui_per);

                    MainView.Invoke(new MethodInvoker(() =>
                    {
                        MessageBox.Show(
                            MainView,
                            WX_CT200_Console.Properties.Resources.WordID_Msg_VersionUpBBIC_Fail,
                            WX_CT200_Console.Properties.Resources.WordID_AppName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Hand);
                        MainView._progressView.Close();
                        MainView._isThreadStop = false;
                        if (MainView.IsUsbConnection == true)
                        {
                            MainView.UsbComm_DeviceConnected();
                        }
                    }));
                }
            }
        }
        #endregion

        #region PS200 VUP
        /// <summary>
        /// PS200 variant of the worker. iTarget picks BBIC or DSP, which decides the match address,
        /// the signature and the protocol commands.
        /// </summary>
        private sealed class Ps200UpdateWorker
        {
            public string[] hexData;
            public NewMainView MainView;
            /// <summary>
            /// Compared with PS200_CPUType values. Any value other than BBIC takes the DSP branch
            /// for the address and the commands, but a value that is neither passes no signature
            /// check, so the update stops with a format error.
            /// </summary>
            public int iTarget;

            /// <summary>
            /// Follows the same two passes as BbicUpdateWorker. For DSP, the signature may span
            /// several consecutive records, and a record that overlaps the previous one rejects the
            /// file.
            /// </summary>
            public void RunUpdate()
            {
                int maxSize = hexData.Length;
                double per = 100.0 / maxSize;
                double ui_per = 0.0;
                bool isSuccess = false;
                string execute_cmd = string.Empty;

                ushort wVersionSum = 0;
                int fileLength = 0;

                bool bFind = false;
                bool bOverlap = false;
                int start_count = 0;
                string tmpMatchAddress = string.Empty;
                string tmpSignature = string.Empty;
                string NowAddress = string.Empty;

                // Each target has its own start address and signature hex prefix; both are
                // compared as uppercase hex text.
                if (this.iTarget == (int)PS200_CPUType.PS200_BBIC)
                {
                    tmpMatchAddress = "000F1000";
                    tmpSignature = "57582D505332303041504C";
                }
                else
                {
                    tmpMatchAddress = "00100000";
                    tmpSignature = "57582D5053323030445350";
                }

                foreach (string data in hexData)
                {
                    string type = MainView._intelHex.GetRecordType(data);
                    if (type == "04")
                    {
                        NowAddress = MainView._intelHex.GetData(data);
                    }
                    else if (type == "00")
                    {
                        string matchAddress = NowAddress + MainView._intelHex.GetOffset(data);
                        int len = Convert.ToInt32(MainView._intelHex.GetDataLength(data), 16);
                        string hexdata = MainView._intelHex.GetData(data);

                        // Signature checking stops once the signature is found or an overlap is
                        // seen. For DSP, the check repeats at every data record until one of those
                        // happens.
                        if (bFind == false && bOverlap == false)
                        {
                            if (this.iTarget == (int)PS200_CPUType.PS200_BBIC)
                            {
                               if (matchAddress == tmpMatchAddress)
                                {
                                    if (hexdata.ToUpper().StartsWith(tmpSignature) != true)
                                    {
                                        break;
                                    }
                                    bFind = true;
                                }
                            }
                            else if (this.iTarget == (int)PS200_CPUType.PS200_DSP)
                            {
                                // DSP search: joins data from consecutive data records, starting
                                // with the current one, until at least the signature's length in
                                // hex characters has been gathered beyond the current record.
                                string tmpData = string.Empty;
                                // Index of the current record, by the same countdown rule as
                                // maxSize.
                                int nextIndex = hexData.Length - maxSize;
                                long nextAddress = long.Parse(
                                    matchAddress,
                                    System.Globalization.NumberStyles.HexNumber);
                                string tryBaseAddr = NowAddress;

                                // Lengths are in hex characters. For example, with a 22-character
                                // signature and a current record holding 32 characters, the loop
                                // keeps appending until 22 more characters follow the current
                                // record's data.
                                while (tmpData.Length - hexdata.Length < tmpSignature.Length)
                                {
                                    // nextAddress tracks where the next record should start if the
                                    // data is contiguous: its start address plus each appended
                                    // record's byte length.
                                    tmpData += MainView._intelHex.GetData(hexData[nextIndex]);
                                    nextAddress += long.Parse(
                                        MainView._intelHex.GetDataLength(hexData[nextIndex]),
                                        System.Globalization.NumberStyles.HexNumber);

                                    // Finds the next data record. Non-data records are skipped and
                                    // counted into nextIndex, and a type 04 record updates
                                    // tryBaseAddr. These side effects run when ToArray enumerates,
                                    // and Take(1) stops at the first data record.
                                    var list = hexData.Skip(++nextIndex).SkipWhile((line) =>
                                    {
                                        string t = MainView._intelHex.GetRecordType(line);
                                        if (t == "00")
                                            return false;
                                        else if (t == "04")
                                        {
                                            tryBaseAddr = MainView._intelHex.GetData(line);
                                        }
                                        nextIndex++;
                                        return true;
                                    }).Take(1).Select((line) =>
                                    {
                                        long tmpAddress = long.Parse(
                                            tryBaseAddr + MainView._intelHex.GetOffset(line),
                                            System.Globalization.NumberStyles.HexNumber);

                                        return tmpAddress;
                                    }).ToArray();
                                    // No further data record exists, so the search uses only what
                                    // has been joined so far.
                                    if (list.Count() == 0)
                                    {
                                        break;
                                    }
                                    long fmatchAddress = list.FirstOrDefault();
                                    // A later start address means a gap, so joining stops. An
                                    // earlier one means the records overlap, which marks the file
                                    // as invalid.
                                    if (fmatchAddress != nextAddress)
                                    {
                                        if (fmatchAddress >= nextAddress)
                                        {
                                            break;
                                        }
                                        bOverlap = true;
                                        break;
                                    }
                                }
                                // Unlike the BBIC branch, which requires the signature at the
                                // start of its record, the DSP signature may appear anywhere in
                                // the joined text.
                                if (tmpData.ToUpper().IndexOf(tmpSignature) != -1)
                                {
                                    bFind = true;
                                }
                            }
                        }
                        // From here on the logic matches the BBIC worker: summing starts at the
                        // target's match address, and start_count records that record's index.
                        if (matchAddress == tmpMatchAddress)
                        {
                            isSuccess = true;
                            start_count = hexData.Length - maxSize;
                        }

                        if (isSuccess == false)
                        {
                            maxSize--;
                            continue;
                        }

                        for (int i = 0; i < len; i++)
                        {
                            wVersionSum += Convert.ToByte(hexdata.Substring(i * 2, 2), 16);
                        }
                        fileLength += len;
                    }

                    maxSize--;
                }

                // Rejects the file if the signature was never found or if an overlap was detected,
                // even when the signature was present.
                if (!bFind || bOverlap)
                {
                    MainView._isSkipDisconnectMessage = false;
                    MainView.Invoke(new MethodInvoker(() =>
                    {
                        MessageBox.Show(
                            MainView,
                            WX_CT200_Console.Properties.Resources.WordID_Msg_FileFormatError,
                            WX_CT200_Console.Properties.Resources.WordID_AppName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Hand);
                        MainView._progressView.Close();
                        MainView._isThreadStop = false;
                        if (MainView.IsUsbConnection == true)
                        {
                            MainView.UsbComm_DeviceConnected();
                        }
                    }));
                    return;
                }


                Action<string, ProgressBarStyle, int> action = delegate(string msg, ProgressBarStyle style, int percent)
                {
                    MainView.Invoke(new MethodInvoker(() =>
                    {
                        MainView._progressView.SetMessage(msg);
                        MainView._progressView.SetProgressBarStyle(style);
                        MainView._progressView.SetProgress(percent);
                    }));
                };

                Action<string> actionDebug = delegate(string msg){
                    MainView.Invoke(new MethodInvoker(() =>
                    {
                        MainView._progressView.SetDebugMessage(msg);
                    }));
                };

                try
                {
                    action(WX_CT200_Console.Properties.Resources.WordID_Msg_UpdateProgressBBIC, ProgressBarStyle.Continuous, 0);
                    execute_cmd = "pcs";
                    actionDebug("command:" + execute_cmd);
                    MainView._comProtocolPS200.NotifyConnection();

                    // The target selects the version-start command (bvs or dvs) and the data
                    // command label (bfd or dfd).
                    if (this.iTarget == (int)PS200_CPUType.PS200_BBIC)
                    {

                        execute_cmd = "bvs";
                        actionDebug("command:" + execute_cmd);
                        MainView._comProtocolPS200.MigrationVersionUpBBIC(fileLength, wVersionSum);

                        execute_cmd = "bfd";
                        actionDebug("command:" + execute_cmd);
                    }
                    else
                    {
                        execute_cmd = "dvs";
                        actionDebug("command:" + execute_cmd);
                        MainView._comProtocolPS200.MigrationVersionUpDSP(fileLength, wVersionSum);

                        execute_cmd = "dfd";
                        actionDebug("command:" + execute_cmd);
                    }
                    int wcnt = 0;
                    int nowOutLength = 0;
                    string nowData = string.Empty;
                    int cnt = 0;
                    foreach (string data in hexData)
                    {
                        actionDebug("command:" + execute_cmd + "[" + (++wcnt) + "]");

                        if (MainView._isThreadStop == true)
                        {
                            MainView._isThreadStop = false;
                            throw new Exception("Thread is cancelled.");
                        }

                        if (cnt >= start_count)
                        {
                            string type = MainView._intelHex.GetRecordType(data);
                            if (type == "00")
                            {
                                int nowLength = Convert.ToInt32(MainView._intelHex.GetDataLength(data), 16);
                                int nowAddress = Convert.ToInt32(MainView._intelHex.GetOffset(data), 16);
                                // Uses the same 112-byte chunking as the BBIC worker; the flush
                                // call depends on the target.
                                if (nowOutLength + nowLength > 112)
                                {
                                    string tmpOutLength = String.Format("{0:X4}", nowOutLength);
                                    // Only the DSP flush reports a result; on the BBIC path the
                                    // flag stays true.
                                    bool result = true;

                                    if (this.iTarget == (int)PS200_CPUType.PS200_BBIC)
                                    {
                                        MainView._comProtocolPS200.FlushWriteBBIC(tmpOutLength, nowData);
                                    }
                                    else
                                    {
                                        result = MainView._comProtocolPS200.FlushWriteDSP(tmpOutLength, nowData);
                                    }

                                    // A failed DSP write throws, which leads to the failure dialog
                                    // in the catch block.
                                    if (!result)
                                    {
                                        throw new NotSupportedException();
                                    }
                                    nowOutLength = 0;
                                }
                                if (nowOutLength == 0)
                                {
                                    nowData = string.Empty;
                                }
                                nowOutLength += nowLength;
                                nowData += MainView._intelHex.GetData(data);

                            }
                        }
                        ui_per += per;
                        action(WX_CT200_Console.Properties.Resources.WordID_Msg_UpdateProgressBBIC, ProgressBarStyle.Continuous, (int)ui_per);
                        cnt++;
                    }
                    // The final partial chunk goes through the same target split, with the same
                    // failure rule for DSP.
                    if (nowOutLength > 0)
                    {
                        string tmpOutLength = String.Format("{0:X4}", nowOutLength);

                        if (this.iTarget == (int)PS200_CPUType.PS200_BBIC)
                        {
                            MainView._comProtocolPS200.FlushWriteBBIC(tmpOutLength, nowData);
                        }
                        else if (!MainView._comProtocolPS200.FlushWriteDSP(tmpOutLength, nowData))
                        {
                            throw new NotSupportedException();
                        }
                    }
                    // Set before the reset, as in the BBIC worker; the catch block sets it back to
                    // false.
                    MainView._isSkipDisconnectMessage = true;
                    execute_cmd = "rst";
                    actionDebug("command:" + execute_cmd);
                    MainView._comProtocolPS200.SoftReset();

                    actionDebug("update success.");
                    // Only the BBIC target starts the flash-copy timer; DSP sets the wait flag
                    // without starting a timer.
                    if (this.iTarget == (int)PS200_CPUType.PS200_BBIC)
                    {
                        action(WX_CT200_Console.Properties.Resources.WordID_Msg_BBIC_FlashCopy, ProgressBarStyle.Marquee, 100);

                        MainView._isBBICVersionUpFlashCopyWait = true;
                        MainView.Invoke(new MethodInvoker(() =>
                        {
                            MainView._timerBBICVersionup.Interval = 600000;
                            MainView._timerBBICVersionup.Start();
                        }));
                    }
                    else
                    {
                        MainView._isBBICVersionUpFlashCopyWait = true;
                    }
                }
                catch (Exception ex)
                {
                    // Shared failure path for both targets: the dialog, progress view cleanup,
                    // cancel flag reset and USB reconnect match the format-error path.
                    MainView._isSkipDisconnectMessage = false;
                    actionDebug("command error:" + execute_cmd + " message:[" + ex.Message + "]");
                    action(WX_CT200_Console.Properties.Resources.WordID_Msg_VersionUpBBIC_Fail, ProgressBarStyle.Continuous, (int)ui_per);

                    MainView.Invoke(new MethodInvoker(() =>
                    {
                        MessageBox.Show(
                            MainView,
                            WX_CT200_Console.Properties.Resources.WordID_Msg_VersionUpBBIC_Fail,
                            WX_CT200_Console.Properties.Resources.WordID_AppName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Hand);
                        MainView._progressView.Close();
                        MainView._isThreadStop = false;
                        if (MainView.IsUsbConnection == true)
                        {
                            MainView.UsbComm_DeviceConnected();
                        }
                    }));
                }

            }
        }
        #endregion
    }
}
