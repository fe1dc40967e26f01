/*
 * Sends ASCII text commands to the microphone and PS unit over USB HID. Each public method builds
 * one command string. SendText adds CRLF and wraps it in a frame: 0x44, the text length as two
 * little-endian bytes, then the text. The frame goes to UsbCommunication.Send, whose result is
 * returned; nothing is read back here.
 */
using System;
using System.Text;

using UsbHidNet;

namespace WX_CT200_Protocol
{
    /// <summary>
    /// マイク・PSユニットとの通信プロトコル（USB HID）
    /// Text commands in the same 0x44 frame as SendToMic: ID, length (2 bytes LE), text.
    /// </summary>
    public class CommunicationProtocolMic
    {
        private readonly UsbCommunication _usbComm;

        public CommunicationProtocolMic(UsbCommunication usbComm)
        {
            _usbComm = usbComm;
        }

        /// <summary>
        /// 強制パケット接続
        /// </summary>
        public bool SendPCS()
        {
            // SendPCS and NotifyConnection send the same "pcs" text.
            return SendText("pcs");
        }

        /// <summary>
        /// 接続通知（バージョンアップ開始時）
        /// </summary>
        public bool NotifyConnection()
        {
            return SendText("pcs");
        }

        /// <summary>
        /// BBICバージョンアップ移行：データ長（16進8桁）とサム（16進4桁）
        /// </summary>
        public bool MigrationVersionUpBBIC(int length, ushort sum)
        {
            // With length 4096 and sum 0x1A2B, the text is "bvs 00001000 1A2B".
            return SendText(String.Format("bvs {0:X8} {1:X4}", length, sum));
        }

        /// <summary>
        /// BBICフラッシュ書き込み：ブロック長（16進4桁）とデータ（16進）
        /// </summary>
        public bool FlushWriteBBIC(string lengthHex, string dataHex)
        {
            // Both hex strings are sent as given, with no check of their digits or length.
            return SendText("bfd " + lengthHex + " " + dataHex);
        }

        /// <summary>
        /// DSPバージョンアップ移行
        /// </summary>
        public bool MigrationVersionUpDSP(int length, ushort sum)
        {
            return SendText(String.Format("dvs {0:X8} {1:X4}", length, sum));
        }

        /// <summary>
        /// DSPフラッシュ書き込み（送信できたかを返す）
        /// </summary>
        public bool FlushWriteDSP(string lengthHex, string dataHex)
        {
            return SendText("dfd " + lengthHex + " " + dataHex);
        }

        /// <summary>
        /// ソフトリセット
        /// </summary>
        public bool SoftReset()
        {
            return SendText("rst");
        }

        private bool SendText(string command)
        {
            // Encoding.ASCII turns any non-ASCII character into '?'.
            byte[] text = Encoding.ASCII.GetBytes(command + "\r\n");
            // For "rst", the text "rst\r\n" is 5 bytes, so the 8-byte frame starts 44 05 00. Two
            // length bytes hold up to 65535.
            byte[] buff = new byte[text.Length + 3];
            buff[0] = 0x44;
            buff[1] = (byte)(text.Length & 0xff);
            buff[2] = (byte)(text.Length >> 8);
            Array.Copy(text, 0, buff, 3, text.Length);
            return _usbComm.Send(buff, (uint)buff.Length);
        }
    }
}
