/*
 * Turns small numeric status codes from log data into localized display strings, and frames ASCII
 * text for sending over two transports. Each Log_ helper is an independent lookup. Every
 * switch-based one maps a handful of codes to Properties.Resources entries and sends any other
 * value to the shared fallback resource wID_1032, while Log_ExtIn tests a single bit instead of
 * switching. The helpers hold no state and can be called in any order. SendToMic and SendToPS200
 * build the same ID-plus-length frame and hand it to _usbCommHid, whereas SendToCU prefixes a
 * specify code with no length field and reports a failed send with an error dialog.
 */
namespace WX_CT200_Console
{
    using System;
    using System.Text;
    using System.Windows.Forms;

    public partial class NewMainView : Form
    {
        /// <summary>
        /// ログ処理：Device種類の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">Device種類</param>
        private string Log_GetDeviceType(int param)
        {
            // The empty initializer is never what gets returned: every case, including default,
            // assigns a resource string before the return.
            string str = "";
            // The listed codes come in runs: 0x00 alone, 0x10 to 0x13, 0x20 to 0x28, 0x30 to 0x3f,
            // 0x40 and 0x50. Values between these runs, such as 0x14 or 0x29, have no case and
            // fall through to the default.
            switch (param)
            {
                case 0x00:
                    str = Properties.Resources.wID_1000; // 38:0:1
                    break;
                case 0x10:
                    str = Properties.Resources.wID_1001; // 27:19:1
                    break;
                case 0x11:
                    str = Properties.Resources.wID_1002; // 27:20:1
                    break;
                case 0x12:
                    str = Properties.Resources.wID_1003; // 27:21:1
                    break;
                case 0x13:
                    str = Properties.Resources.wID_1004; // 27:22:1
                    break;
                case 0x20:
                    str = Properties.Resources.wID_1005; // 9:0:1
                    break;
                case 0x21:
                    str = Properties.Resources.wID_1006; // 13:5:1
                    break;
                case 0x22:
                    str = Properties.Resources.wID_1007; // 13:6:1
                    break;
                case 0x23:
                    str = Properties.Resources.wID_1008; // 13:7:1
                    break;
                case 0x24:
                    str = Properties.Resources.wID_1009; // 13:8:1
                    break;
                case 0x25:
                    str = Properties.Resources.wID_1010; // 13:9:1
                    break;
                case 0x26:
                    str = Properties.Resources.wID_1011; // 13:10:1
                    break;
                case 0x27:
                    str = Properties.Resources.wID_1012; // 13:11:1
                    break;
                case 0x28:
                    str = Properties.Resources.wID_1013; // 13:12:1
                    break;
                case 0x30:
                    str = Properties.Resources.wID_1014; // 40:0:1
                    break;
                case 0x31:
                    str = Properties.Resources.wID_1015; // 40:6:1
                    break;
                case 0x32:
                    str = Properties.Resources.wID_1016; // 40:7:1
                    break;
                case 0x33:
                    str = Properties.Resources.wID_1017; // 40:8:1
                    break;
                case 0x34:
                    str = Properties.Resources.wID_1018; // 40:9:1
                    break;
                case 0x35:
                    str = Properties.Resources.wID_1019; // 5:5:1
                    break;
                case 0x36:
                    str = Properties.Resources.wID_1020; // 40:1:1
                    break;
                case 0x37:
                    str = Properties.Resources.wID_1021; // 40:2:1
                    break;
                case 0x38:
                    str = Properties.Resources.wID_1022; // 40:3:1
                    break;
                case 0x39:
                    str = Properties.Resources.wID_1023; // 40:10:1
                    break;
                case 0x3a:
                    str = Properties.Resources.wID_1024; // 40:4:1
                    break;
                case 0x3b:
                    str = Properties.Resources.wID_1025; // 32:3:1
                    break;
                case 0x3c:
                    str = Properties.Resources.wID_1026; // 40:11:1
                    break;
                case 0x3d:
                    str = Properties.Resources.wID_1027; // 40:12:1
                    break;
                case 0x3e:
                    str = Properties.Resources.wID_1028; // 40:13:1
                    break;
                case 0x3f:
                    str = Properties.Resources.wID_1029; // 40:14:1
                    break;
                case 0x40:
                    str = Properties.Resources.wID_1030; // 35:0:1
                    break;
                case 0x50:
                    str = Properties.Resources.wID_1031; // 120:0:1
                    break;
                // 0xff has its own case but returns the same wID_1032 as the default, so an
                // explicit 0xff and any unrecognized code, e.g. 0x60, display identically.
                case 0xff:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
                // Any int outside the listed cases lands here, including negatives and values
                // above 0xff, so an unknown code never throws and always shows the fallback text.
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：Sens状態の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">Sens状態</param>
        private string Log_Sens(int param)
        {
            string str = "";
            // Only 0 and 1 are distinct. For example, 2 returns the fallback wID_1032, which every
            // switch-based lookup in this file shares.
            switch (param)
            {
                case 0x00:
                    str = Properties.Resources.wID_1289; // 29:17:1
                    break;
                case 0x01:
                    str = Properties.Resources.wID_1290; // 29:18:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：LC Filter状態の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">LC Filter状態</param>
        private string Log_LCF(int param)
        {
            string str = "";
            // Follows the same two-value pattern as Log_Sens with different resources; a new state
            // needs its own case, otherwise it shows the fallback text.
            switch (param)
            {
                case 0x00:
                    str = Properties.Resources.wID_1291; // 29:19:1
                    break;
                case 0x01:
                    str = Properties.Resources.wID_1292; // 29:20:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：PAD状態の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">PAD状態</param>
        private string Log_PAD(int param)
        {
            string str = "";
            // Three states, codes 0 to 2, each with its own resource; a code of 3 or more returns
            // the fallback.
            switch (param)
            {
                case 0x00:
                    str = Properties.Resources.wID_1286; // 29:14:1
                    break;
                case 0x01:
                    str = Properties.Resources.wID_1287; // 29:16:1
                    break;
                case 0x02:
                    str = Properties.Resources.wID_1288; // 29:15:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：Mic Gain状態の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">Mic Gain状態</param>
        private string Log_MicType(int param)
        {
            string str = "";
            // Seven contiguous codes, 0x00 to 0x06, map to consecutive resources wID_1277 to
            // wID_1283; 0x07 or higher returns the fallback.
            switch (param)
            {
                case 0x00:
                    str = Properties.Resources.wID_1277; // 29:5:1
                    break;
                case 0x01:
                    str = Properties.Resources.wID_1278; // 29:6:1
                    break;
                case 0x02:
                    str = Properties.Resources.wID_1279; // 29:7:1
                    break;
                case 0x03:
                    str = Properties.Resources.wID_1280; // 29:8:1
                    break;
                case 0x04:
                    str = Properties.Resources.wID_1281; // 29:9:1
                    break;
                case 0x05:
                    str = Properties.Resources.wID_1282; // 29:10:1
                    break;
                case 0x06:
                    str = Properties.Resources.wID_1283; // 29:11:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：Bat Setting状態の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">Bat Setting状態</param>
        private string Log_Bat(int param)
        {
            string str = "";
            // Two states only, 0 and 1; any other battery setting code shows the fallback string.
            switch (param)
            {
                case 0x00:
                    str = Properties.Resources.wID_1284; // 29:12:1
                    break;
                case 0x01:
                    str = Properties.Resources.wID_1285; // 29:13:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：PHS Set状態の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">PHS Set状態</param>
        private string Log_PHS(int param)
        {
            string str = "";
            // Two states only, 0 and 1; anything else shows the fallback string.
            switch (param)
            {
                case 0x00:
                    str = Properties.Resources.wID_1293; // 29:21:1
                    break;
                case 0x01:
                    str = Properties.Resources.wID_1294; // 29:22:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：データ変更要因の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">データ変更要因</param>
        private string Log_DataChange(int param)
        {
            string str = "";
            // Reuses device-type resources instead of having its own. 0x00 and 0x20 give the same
            // strings Log_GetDeviceType returns for those codes. 0x40 gives wID_1014, which is the
            // string Log_GetDeviceType returns for 0x30, not the one it returns for 0x40.
            switch (param)
            {
                case 0x00:
                    str = Properties.Resources.wID_1000; // 38:0:1
                    break;
                case 0x20:
                    str = Properties.Resources.wID_1005; // 9:0:1
                    break;
                case 0x40:
                    str = Properties.Resources.wID_1014; // 40:0:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：Init実行種別の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">Init実行種別</param>
        private string Log_InitType(int param)
        {
            string str = "";
            // Two run kinds, 0 and 1; any other value gives the fallback.
            switch (param)
            {
                case 0x00:
                    str = Properties.Resources.wID_1295; // 29:23:1
                    break;
                case 0x01:
                    str = Properties.Resources.wID_1296; // 29:24:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：Init要因(要因種別0)の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">Init要因(要因種別0)</param>
        private string Log_Reason1(int param)
        {
            string str = "";
            // 0x00 and 0xff are distinct here. wID_1320 for 0xff is also returned by Log_Reason2
            // and Log_Reason7, so the same text appears for 0xff in any of those three tables.
            switch (param)
            {
                case 0x00:
                    str = Properties.Resources.wID_1300; // 29:27:1
                    break;
                case 0xff:
                    str = Properties.Resources.wID_1320; // 29:47:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：Init要因(要因種別1)の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">Init要因(要因種別1)</param>
        private string Log_Reason2(int param)
        {
            string str = "";
            // Accepts 0x10 to 0x12 and 0xff. A code that only another Log_Reason table lists, e.g.
            // 0x20, yields the fallback here.
            switch (param)
            {
                case 0x10:
                    str = Properties.Resources.wID_1301; // 29:28:1
                    break;
                case 0x11:
                    str = Properties.Resources.wID_1302; // 29:29:1
                    break;
                case 0x12:
                    str = Properties.Resources.wID_1303; // 29:30:1
                    break;
                case 0xff:
                    str = Properties.Resources.wID_1320; // 29:47:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：Init要因(要因種別2)の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">Init要因(要因種別2)</param>
        private string Log_Reason5(int param)
        {
            string str = "";
            // Only 0x20 and 0x21 are listed. There is no 0xff case, so 0xff gives wID_1032 here,
            // unlike in Log_Reason1, Log_Reason2 and Log_Reason7.
            switch (param)
            {
                case 0x20:
                    str = Properties.Resources.wID_1304; // 29:31:1
                    break;
                case 0x21:
                    str = Properties.Resources.wID_1305; // 29:32:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：Init要因(要因種別3)の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">Init要因(要因種別3)</param>
        private string Log_Reason6(int param)
        {
            string str = "";
            // Only 0x30 and 0x31 are listed, and there is no 0xff case; every other value returns
            // the fallback.
            switch (param)
            {
                case 0x30:
                    str = Properties.Resources.wID_1306; // 29:33:1
                    break;
                case 0x31:
                    str = Properties.Resources.wID_1307; // 29:34:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：Init要因(要因種別4)の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">Init要因(要因種別4)</param>
        private string Log_Reason7(int param)
        {
            string str = "";
            // Besides its own 0x40 and 0x41, this table also accepts 0x12 and returns wID_1303,
            // the same string Log_Reason2 gives for 0x12.
            switch (param)
            {
                case 0x40:
                    str = Properties.Resources.wID_1308; // 29:35:1
                    break;
                case 0x41:
                    str = Properties.Resources.wID_1309; // 29:36:1
                    break;
                case 0x12:
                    str = Properties.Resources.wID_1303; // 29:30:1
                    break;
                case 0xff:
                    str = Properties.Resources.wID_1320; // 29:47:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：Init要因(要因種別5)の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">Init要因(要因種別5)</param>
        private string Log_Reason8(int param)
        {
            string str = "";
            // 0x40 overlaps Log_Reason7 and returns the same wID_1308; 0x42 is listed only in this
            // table.
            switch (param)
            {
                case 0x40:
                    str = Properties.Resources.wID_1308; // 29:35:1
                    break;
                case 0x42:
                    str = Properties.Resources.wID_1310; // 29:37:1
                    break;
                // 0x41 is stacked onto the default label, so it returns the fallback wID_1032
                // here, while Log_Reason7 maps 0x41 to wID_1309.
                case 0x41:
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：Init要因(要因種別6)の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">Init要因(要因種別6)</param>
        private string Log_Reason10(int param)
        {
            string str = "";
            // Only 0x50 and 0x51 are listed; every other value returns the fallback.
            switch (param)
            {
                case 0x50:
                    str = Properties.Resources.wID_1313; // 29:40:1
                    break;
                case 0x51:
                    str = Properties.Resources.wID_1314; // 29:41:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：Init要因(要因種別7)の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">Init要因(要因種別7)</param>
        private string Log_Reason11(int param)
        {
            string str = "";
            // Codes 0x60 to 0x63 map to consecutive resources wID_1315 to wID_1318; 0x64 or any
            // other value falls back.
            switch (param)
            {
                case 0x60:
                    str = Properties.Resources.wID_1315; // 29:42:1
                    break;
                case 0x61:
                    str = Properties.Resources.wID_1316; // 29:43:1
                    break;
                case 0x62:
                    str = Properties.Resources.wID_1317; // 29:44:1
                    break;
                case 0x63:
                    str = Properties.Resources.wID_1318; // 29:45:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：搬送/FLD状態(wField_Select)の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">搬送/FLD状態</param>
        private string Log_FieldSelect(int param)
        {
            string str = "";
            // Four states, 0 to 3; a value of 4 or a negative value returns the fallback.
            switch (param)
            {
                case 0x00:
                    str = Properties.Resources.wID_1376; // 29:58:1
                    break;
                case 0x01:
                    str = Properties.Resources.wID_1377; // 29:59:1
                    break;
                case 0x02:
                    str = Properties.Resources.wID_1378; // 29:60:1
                    break;
                case 0x03:
                    str = Properties.Resources.wID_1379; // 29:61:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：搬送Ext-in状態の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">搬送Ext-in状態</param>
        private string Log_ExtIn(uint param)
        {
            string str = "";
            // Only bit 15 is examined and all other bits are ignored. For example, 0x00008001
            // masks to 0x8000 and gives wID_1380, while 0x00007FFF masks to 0 and gives wID_1381.
            uint extIn = param & 0x00008000;
            // There is no fallback branch, so every input yields one of the two strings. The
            // parameter is uint, so the comparison against 0 is an unsigned test of the masked
            // bit.
            if (extIn > 0)
            {
                str = Properties.Resources.wID_1380; // 29:62:1
            }
            else
            {
                str = Properties.Resources.wID_1381; // 29:63:1
            }
            return str;
        }

        /// <summary>
        /// ログ処理：FLDとEXIN機能状態の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">FLDとEXIN機能状態</param>
        private string Log_Compatibility(int param)
        {
            string str = "";
            // Two states, 0 and 1; any other value gives the fallback.
            switch (param)
            {
                case 0x00:
                    str = Properties.Resources.wID_1391; // 29:73:1
                    break;
                case 0x01:
                    str = Properties.Resources.wID_1392; // 29:74:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// ログ処理：アンテナ/IO動作設定値の表示文字列を取得する（_L_View.cs）
        /// </summary>
        /// <param name="param">アンテナ/IO動作設定値</param>
        private string Log_AntSetting(int param)
        {
            string str = "";
            // Two settings, 0 and 1; any other value gives the fallback.
            switch (param)
            {
                case 0x00:
                    str = Properties.Resources.wID_1393; // 29:75:1
                    break;
                case 0x01:
                    str = Properties.Resources.wID_1394; // 29:76:1
                    break;
                default:
                    str = Properties.Resources.wID_1032; // 41:0:1
                    break;
            }
            return str;
        }

        /// <summary>
        /// 母機側へ送信を行う（NewMainView.cs）
        /// </summary>
        /// <param name="text">送信文字列</param>
        private void SendToMic(string text)
        {
            // First byte of the frame. SendToPS200 uses the same 0x44, so the two methods produce
            // byte-identical frames for the same text.
            byte mId = 0x44;  // 子機ID

            // ASCII encoding replaces every character above 127 with '?', so non-ASCII text is
            // sent altered. A null text makes GetBytes throw ArgumentNullException.
            byte[] buf = Encoding.ASCII.GetBytes(text);
            // The cast keeps only the low 16 bits. Text of 70000 bytes gives dataSize 4464, so the
            // length field, the buffer size and the copy below all use 4464 and the rest of the
            // bytes are not sent.
            ushort dataSize = (ushort)buf.Length;

            // BitConverter uses host byte order. On a little-endian machine a length of 3 becomes
            // {0x03, 0x00}, low byte first.
            byte[] data = BitConverter.GetBytes(dataSize);
            // The frame is one ID byte, two length bytes, then the payload. For "ABC" the buffer
            // is 6 bytes: 0x44, 0x03, 0x00, 'A', 'B', 'C'. Empty text gives a 3-byte frame with
            // length 0.
            byte[] buff = new byte[dataSize + 3]; // ID + データ長(2) + 送信データ
            buff[0] = mId;

            // Only the two bytes of the ushort go into offsets 1 and 2, so the payload copied next
            // must start at offset 3.
            Array.Copy(data, 0, buff, 1, 2);
            Array.Copy(buf, 0, buff, 3, dataSize);

            // The frame is passed with its own length. This method reports nothing back to its
            // caller, unlike SendToCU, which shows an error dialog when the send fails.
            _usbCommHid.Send(buff, (uint)buff.Length);
        }

        /// <summary>
        /// 母機側へ送信を行う（NewMainView.cs）
        /// </summary>
        /// <param name="text">送信文字列</param>
        private void SendToPS200(string text)
        {
            // Builds exactly the same frame as SendToMic, including the 0x44 ID byte. If the frame
            // format changes, both methods must be changed the same way.
            byte mId = 0x44;  // PS200ID

            byte[] buf = Encoding.ASCII.GetBytes(text);
            // The same 16-bit truncation as in SendToMic applies: only the first dataSize bytes of
            // a longer text are framed and sent.
            ushort dataSize = (ushort)buf.Length;

            byte[] data = BitConverter.GetBytes(dataSize);
            byte[] buff = new byte[dataSize + 3]; // ID + データ長(2) + 送信データ
            buff[0] = mId;

            Array.Copy(data, 0, buff, 1, 2);
            Array.Copy(buf, 0, buff, 3, dataSize);

            // As in SendToMic, no outcome of the send is checked or surfaced here.
            _usbCommHid.Send(buff, (uint)buff.Length);
        }

        /// <summary>
        /// CUへ送信を行う
        /// </summary>
        /// <param name="text">送信文字列</param>
        private void SendToCU(string text)
        {
            // Leading byte of the CU frame. Unlike the USB frames there is no length field, so the
            // receiver gets only this code followed by the raw ASCII payload.
            byte specifyCode = 0x8E;

            byte[] buf = Encoding.ASCII.GetBytes(text);
            // The ushort cast limits the copied payload to the low 16 bits of the byte count, the
            // same as in the USB senders.
            ushort dataSize = (ushort)buf.Length;

            // For "ABC" the buffer is 4 bytes: 0x8E, 'A', 'B', 'C'. Empty text sends the code byte
            // alone.
            byte[] buff = new byte[dataSize + 1]; // 指定コード + 送信データ
            buff[0] = specifyCode;

            Array.Copy(buf, 0, buff, 1, dataSize);

            // _comProtocolCU.Send returns a bool, and false is treated as a failed send.
            bool sendRes = _comProtocolCU.Send(buff); // 送信

            // On failure the user sees a modal error box with the application name as its caption.
            // There is no retry, and the failure is not returned, so code after a SendToCU call
            // runs the same either way.
            if (!sendRes)
            {
                MessageBox.Show(Properties.Resources.WordID_Msg_SendFail, Properties.Resources.WordID_AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
