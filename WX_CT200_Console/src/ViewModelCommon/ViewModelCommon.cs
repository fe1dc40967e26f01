/*
 * Holds the screen data for the console's functions (slot monitor, spectrum levels, walk test,
 * coax and transmission quality results) in one instance shared through StaticViewModelCommon_c.
 * Slot monitor, spectrum, walk test and transmission quality each have Start and Stop commands
 * that set a state flag. Update commands take a binary CU frame (byte 0 a code, data from byte 1),
 * an ASCII mic text after a four-character prefix, or random demo values. Values are written in
 * place into fixed arrays or lists, and PropertyChanged then carries the property's name so a view
 * can read it again. NewMainView.GLOBAL.i_UiModeType decides how many antennas are shown and
 * whether PHS slots are named.
 */
using System;
using System.Collections.Generic;
using System.Text;

using WX_CT200_Console;
using WX_CT200_Console.Properties;

namespace ViewModelCommon
{
    /// <summary>
    /// ビューモデルの唯一のインスタンス
    /// </summary>
    public static class StaticViewModelCommon_c
    {
        /// <summary>
        /// Built once when the class is first used; every screen reads and changes this same
        /// object.
        /// </summary>
        public static readonly ViewModelCommon_c ViewModelCommon = new ViewModelCommon_c();
    }

    /// <summary>
    /// ウォークテストの1測定
    /// </summary>
    public class WalkTestItem_c
    {
        public DateTime datetime;
        public double rssi;
        public double antenna;
    }

    /// <summary>
    /// 伝送品質の1結果（status 0:測定中 1:OK 2:NG 255:FAIL）
    /// </summary>
    public class TransQltyItem_c
    {
        public byte antenna;
        public byte status;
    }

    /// <summary>
    /// 画面共通ビューモデル：各機能の状態と値を持ち、変化をプロパティ名で通知する
    /// </summary>
    public class ViewModelCommon_c
    {
        #region 数値定義
        public const int SLOT_NUM = 12;
        public const int ANTENNA_NUM = 6;
        public const int SPE_ANA_NUM = 33;
        public const int COAX_NUM = 8;
        #endregion

        /// <summary>
        /// Carries the property name passed to Raise. The arrays and lists are changed in place and
        /// never replaced, so a handler has to read their contents again on each call.
        /// </summary>
        public event Action<string> PropertyChanged;

        #region プロパティ
        private bool _slotMonitorStartState;
        private bool _speAnaStartState;
        private bool _walkTestStartState;
        private bool _transQltyStartState;
        private bool _speAnaBaseStationState;

        /// <summary>
        /// Each setter raises the event even when the new value equals the old one.
        /// </summary>
        public bool SlotMonitorStartState { get { return _slotMonitorStartState; } set { _slotMonitorStartState = value; Raise("SlotMonitorStartState"); } }
        public bool SpeAnaStartState { get { return _speAnaStartState; } set { _speAnaStartState = value; Raise("SpeAnaStartState"); } }
        public bool WalkTestStartState { get { return _walkTestStartState; } set { _walkTestStartState = value; Raise("WalkTestStartState"); } }
        public bool TransQltyStartState { get { return _transQltyStartState; } set { _transQltyStartState = value; Raise("TransQltyStartState"); } }
        public bool SpeAnaBaseStationState { get { return _speAnaBaseStationState; } set { _speAnaBaseStationState = value; Raise("SpeAnaBaseStationState"); } }

        /// <summary>
        /// Indexed [slot, antenna]: 12 slots by 6 antennas, each holding the display text for that
        /// slot.
        /// </summary>
        public string[,] SlotMonitorValue { get; private set; } = new string[SLOT_NUM, ANTENNA_NUM];
        public double[] SpeAnaValue { get; private set; } = new double[SPE_ANA_NUM];
        public List<WalkTestItem_c> WalkTestItemValue { get; private set; } = new List<WalkTestItem_c>();
        public string[] CoaxTransItemValue { get; private set; } = new string[COAX_NUM];
        public List<TransQltyItem_c> TransQltyItemValue { get; private set; } = new List<TransQltyItem_c>();

        #endregion

        /// <summary>
        /// 選択中の機能（タブ番号）
        /// </summary>
        private int _selectedFunction;

        private readonly Random _random = new Random();

        private void Raise(string name)
        {
            // Copying the delegate first means a handler removed after the null check is not
            // called through a null reference.
            Action<string> handler = PropertyChanged;
            if (handler != null) handler(name);
        }

        /// <summary>
        /// 初期化：全状態を停止、全値を空にして通知する
        /// </summary>
        public void Init()
        {
            SlotMonitorStartState = false;
            SpeAnaStartState = false;
            WalkTestStartState = false;
            TransQltyStartState = false;
            SpeAnaBaseStationState = false;
            ClearSlotMonitor();
            Array.Clear(SpeAnaValue, 0, SPE_ANA_NUM);
            Raise("SpeAnaValue");
            WalkTestItemValue.Clear();
            Raise("WalkTestItemValue");
            for (int i = 0; i < COAX_NUM; i++) CoaxTransItemValue[i] = "";
            Raise("CoaxTransItemValue");
            TransQltyItemValue.Clear();
        }

        public void CommandSelectedFunctionChange(int index)
        {
            _selectedFunction = index;
        }

        #region スロットモニタ
        public void CommandSlotMonitorStart()
        {
            // Clearing before the flag is set keeps values from an earlier run off the screen.
            ClearSlotMonitor();
            SlotMonitorStartState = true;
        }

        public void CommandSlotMonitorStop()
        {
            SlotMonitorStartState = false;
        }

        private void ClearSlotMonitor()
        {
            for (int i = 0; i < SLOT_NUM; i++)
                for (int j = 0; j < ANTENNA_NUM; j++)
                    SlotMonitorValue[i, j] = "";
            Raise("SlotMonitorValue");
        }

        /// <summary>
        /// 状態 0:未使用 1:使用中 2:PHS（UIモード0のみ）
        /// </summary>
        private static string SlotText(int status)
        {
            // Status 2 gives text only in UI mode 0; in UI mode 1, and for any code other than 0,
            // 1 or 2, it gives an empty string.
            if (status == 1) return Resources.WordID_Label_Used;
            if (status == 2 && NewMainView.GLOBAL.i_UiModeType == 0) return Resources.WordID_Label_PHS;
            if (status == 0) return Resources.WordID_Label_Unused;
            return "";
        }

        private static int AntennaCount()
        {
            // UI mode 0 shows 6 antennas and any other mode 5; the sixth column is then left as
            // cleared.
            return NewMainView.GLOBAL.i_UiModeType == 0 ? ANTENNA_NUM : ANTENNA_NUM - 1;
        }

        /// <summary>
        /// CU（162）：[コード][アンテナ1のスロット1..12]…[アンテナnのスロット1..12]
        /// </summary>
        public void CommandSlotMonitorUpdateCu(byte[] frame, int length)
        {
            // Byte 1 + a*12 + s holds slot s of antenna a (both from 0): slot 3 of antenna 2 is
            // byte 1 + 12 + 2 = 15. A frame needs 73 bytes for 6 antennas or 61 for 5; a shorter
            // one is ignored and raises nothing.
            int antennas = AntennaCount();
            if (length < 1 + SLOT_NUM * antennas) return;
            for (int a = 0; a < antennas; a++)
                for (int s = 0; s < SLOT_NUM; s++)
                    SlotMonitorValue[s, a] = SlotText(frame[1 + a * SLOT_NUM + s]);
            Raise("SlotMonitorValue");
        }

        /// <summary>
        /// マイク（msm, 46バイト）："msm " の後にアンテナごと7文字：
        /// 使用スロット（16進3桁, bit0=スロット1）、PHSスロット（16進3桁）、区切り1文字
        /// </summary>
        public void CommandSlotMonitorUpdateMic(byte[] text, uint length)
        {
            // 46 = 4 + 6*7, the full text for six antennas; this length is required in every UI
            // mode.
            if (length < 46) return;
            string s = Encoding.ASCII.GetString(text, 0, 46);
            int antennas = AntennaCount();
            for (int a = 0; a < antennas; a++)
            {
                int used, phs;
                // Antenna a has its used digits at chars 4+7a..6+7a and its PHS digits at
                // 7+7a..9+7a (antenna index 1: chars 11 and 14). On a digit that isn't hex the
                // method returns, keeping the antennas already written but raising no event.
                if (!int.TryParse(s.Substring(4 + a * 7, 3), System.Globalization.NumberStyles.HexNumber, null, out used) ||
                    !int.TryParse(s.Substring(7 + a * 7, 3), System.Globalization.NumberStyles.HexNumber, null, out phs))
                {
                    return;
                }
                for (int slot = 0; slot < SLOT_NUM; slot++)
                {
                    // A PHS bit wins over a used bit. With used 0x005 and phs 0x004, slot 1 is
                    // used (1), slot 2 is unused (0) and slot 3 is PHS (2); three hex digits give
                    // the 12 bits for 12 slots.
                    int status = ((phs >> slot) & 1) != 0 ? 2 : ((used >> slot) & 1);
                    SlotMonitorValue[slot, a] = SlotText(status);
                }
            }
            Raise("SlotMonitorValue");
        }

        public void CommandSlotMonitorUpdateDemo()
        {
            // Next(3) gives 0, 1 or 2, so the demo also shows PHS in UI mode 0.
            for (int a = 0; a < AntennaCount(); a++)
                for (int s = 0; s < SLOT_NUM; s++)
                    SlotMonitorValue[s, a] = SlotText(_random.Next(3));
            Raise("SlotMonitorValue");
        }
        #endregion

        #region スペアナ
        public void CommandSpeAnaStart()
        {
            Array.Clear(SpeAnaValue, 0, SPE_ANA_NUM);
            Raise("SpeAnaValue");
            SpeAnaStartState = true;
        }

        public void CommandSpeAnaStop()
        {
            SpeAnaStartState = false;
        }

        /// <summary>
        /// CU（164）：[コード][33本のレベル][基地局(0/1)]
        /// </summary>
        public void CommandSpeAnaUpdateCu(byte[] frame, int length)
        {
            // At least 34 bytes are needed. With exactly 34 there is no base station byte and its
            // state keeps its last value.
            if (length < 1 + SPE_ANA_NUM) return;
            // 基地局の状態を先に通知する（値の通知でグラフが再描画される）
            if (length > 1 + SPE_ANA_NUM)
            {
                SpeAnaBaseStationState = frame[1 + SPE_ANA_NUM] != 0;
            }
            // Each level is the raw byte, 0 to 255.
            for (int i = 0; i < SPE_ANA_NUM; i++) SpeAnaValue[i] = frame[1 + i];
            Raise("SpeAnaValue");
        }

        /// <summary>
        /// マイク（msa, 72バイト＝56+16の2レポート）："msa " の後に33本のレベル（16進2桁）、基地局（'0'/'1'）
        /// </summary>
        public void CommandSpeAnaUpdateMic(byte[] text, uint length)
        {
            // At least 71 characters: 4 prefix, 33 levels of two hex digits, and 1 base station
            // char.
            if (length < 4 + SPE_ANA_NUM * 2 + 1) return;
            string s = Encoding.ASCII.GetString(text, 0, (int)length);
            var values = new double[SPE_ANA_NUM];
            // The levels are parsed into a temporary array first, so a bad digit at any level
            // returns with SpeAnaValue and the base station state unchanged. Level i is at chars
            // 4+2i and 5+2i: level 32 is at chars 68–69.
            for (int i = 0; i < SPE_ANA_NUM; i++)
            {
                int v;
                if (!int.TryParse(s.Substring(4 + i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out v)) return;
                values[i] = v;
            }
            // The char at 70 gives the base station state: only '1' counts as present; any other
            // character reads as absent.
            SpeAnaBaseStationState = s[4 + SPE_ANA_NUM * 2] == '1';
            Array.Copy(values, SpeAnaValue, SPE_ANA_NUM);
            Raise("SpeAnaValue");
        }

        public void CommandSpeAnaUpdateDemo()
        {
            // The base station state is set before the values, in the same order as the CU path.
            SpeAnaBaseStationState = _random.Next(2) == 1;
            // The demo levels range from 10 to 59.
            for (int i = 0; i < SPE_ANA_NUM; i++) SpeAnaValue[i] = _random.Next(10, 60);
            Raise("SpeAnaValue");
        }
        #endregion

        #region ウォークテスト
        public void CommandWalkTestStart()
        {
            WalkTestItemValue.Clear();
            Raise("WalkTestItemValue");
            WalkTestStartState = true;
        }

        public void CommandWalkTestStop()
        {
            WalkTestStartState = false;
        }

        private void AddWalkTestItem(double rssi, double antenna)
        {
            // The time is stamped locally when the result arrives, not taken from the frame.
            WalkTestItemValue.Add(new WalkTestItem_c { datetime = DateTime.Now, rssi = rssi, antenna = antenna });
            Raise("WalkTestItemValue");
        }

        /// <summary>
        /// CU（199）：[コード][RSSI][接続アンテナ]
        /// </summary>
        public void CommandWalkTestUpdateCu(byte[] frame, int length)
        {
            // frame[1] is the RSSI and frame[2] the connected antenna.
            if (length < 3) return;
            AddWalkTestItem(frame[1], frame[2]);
        }

        /// <summary>
        /// マイク（mwt, 8バイト）："mwt " の後にRSSI（16進2桁）、接続アンテナ（1桁）
        /// </summary>
        public void CommandWalkTestUpdateMic(byte[] text, uint length)
        {
            // At least 7 characters: the prefix, two hex digits of RSSI and one decimal digit for
            // the antenna. Either parse failing drops the whole result.
            if (length < 7) return;
            string s = Encoding.ASCII.GetString(text, 0, (int)length);
            int rssi, antenna;
            if (!int.TryParse(s.Substring(4, 2), System.Globalization.NumberStyles.HexNumber, null, out rssi) ||
                !int.TryParse(s.Substring(6, 1), out antenna))
            {
                return;
            }
            AddWalkTestItem(rssi, antenna);
        }

        public void CommandWalkTestUpdateDemo()
        {
            // The demo RSSI ranges from 10 to 59 and the demo antenna from 1 to 8.
            AddWalkTestItem(_random.Next(10, 60), _random.Next(1, 9));
        }

        /// <summary>
        /// 保存データ（CSV）：日時,RSSI,接続アンテナ
        /// </summary>
        public string CommandWalkTestGetSaveData()
        {
            var sb = new StringBuilder();
            // A header row, then one CRLF-ended row per result in arrival order.
            sb.Append("Time,RSSI,Antenna\r\n");
            foreach (WalkTestItem_c item in WalkTestItemValue)
            {
                // In a custom format, "/" and ":" become the current culture's date and time
                // separators.
                sb.Append(item.datetime.ToString("yyyy/MM/dd HH:mm:ss")).Append(',')
                  .Append(item.rssi).Append(',').Append(item.antenna).Append("\r\n");
            }
            return sb.ToString();
        }
        #endregion

        #region 同軸
        /// <summary>
        /// CU（213）：[コード][アンテナ1..8の状態]（0:なし 1:OK 2:NG その他:FAIL）
        /// </summary>
        public void CommandCoaxTransUpdateCu(byte[] frame, int length)
        {
            // Bytes past length count as status 0, so the antenna shows blank. With length 5,
            // antennas 1–4 come from frame[1..4] and antennas 5–8 are blank.
            for (int i = 0; i < COAX_NUM; i++)
            {
                int status = (1 + i < length) ? frame[1 + i] : 0;
                if (status == 0) CoaxTransItemValue[i] = "";
                else if (status == 1) CoaxTransItemValue[i] = Resources.WordID_Coax_TransQty_Chk_OK;
                else if (status == 2) CoaxTransItemValue[i] = Resources.WordID_Coax_TransQty_Chk_NG;
                else CoaxTransItemValue[i] = Resources.WordID_Coax_TransQty_Chk_Fail;
            }
            Raise("CoaxTransItemValue");
        }

        public void CommandTransQltyStart()
        {
            // Starting empties the results of the earlier run.
            TransQltyItemValue.Clear();
            TransQltyStartState = true;
        }

        public void CommandTransQltyStop()
        {
            TransQltyStartState = false;
        }

        /// <summary>
        /// CU（214）：[コード][アンテナ(0..7)][状態]
        /// </summary>
        public void CommandTransQltyUpdateCu(byte[] frame, int length)
        {
            if (length < 3) return;
            // Each frame appends one result, so one antenna can appear many times; the list grows
            // until the next start or Init.
            TransQltyItemValue.Add(new TransQltyItem_c { antenna = frame[1], status = frame[2] });
            Raise("TransQltyItemValue");
        }

        public void CommandTransQltyUpdateDemo()
        {
            // The demo antenna ranges from 0 to 7 and the status from 0 to 2.
            TransQltyItemValue.Add(new TransQltyItem_c { antenna = (byte)_random.Next(COAX_NUM), status = (byte)_random.Next(3) });
            Raise("TransQltyItemValue");
        }
        #endregion
    }
}
