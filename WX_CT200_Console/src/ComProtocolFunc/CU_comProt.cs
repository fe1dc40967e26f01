/*
 * Defines CU protocol values; here the unit kinds that the fifth byte of a log record carries, as
 * the byte values 0x30 to 0x39.
 */
namespace ComProtocolFunc
{
    /// <summary>
    /// CUプロトコルの定義
    /// </summary>
    public class CU_comProt
    {
        /// <summary>
        /// ユニット種別（ログのレコード5バイト目）
        /// </summary>
        public enum ENUM_INDEX_UNIT : byte
        {
            /// <summary>
            /// The byte base type lets a record byte be cast directly; a byte outside 0x30 to 0x39
            /// gives an unnamed enum value.
            /// </summary>
            eIndexCU_CELLSITE = 0x30,
            eIndexCU_OPEN = 0x31,
            eIndexCU_SHORT = 0x32,
            eIndexCU_LOAD = 0x33,
            eIndexCU_CORNER_SLOT1_OPEN = 0x34,
            eIndexCU_CORNER_SLOT1_SHORT = 0x35,
            eIndexCU_CORNER_SLOT1_LOAD = 0x36,
            eIndexCU_CORNER_SLOT2_OPEN = 0x37,
            eIndexCU_CORNER_SLOT2_SHORT = 0x38,
            eIndexCU_CORNER_SLOT2_LOAD = 0x39,
        }
    }
}
