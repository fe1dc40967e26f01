/*
 * Reads an Intel HEX file into lines and splits each line into its fields by fixed character
 * positions. It then checks the lines in two separate passes. CheckFormat walks the lines in order
 * and validates the leading colon, the hex fields, the record type range, the length byte and the
 * checksum of each one. It stops at the first end-of-file record and returns how many lines it
 * accepted. CheckIdentifier tracks the latest extended address record and answers whether the data
 * record at one fixed address starts with either of two fixed hex strings. Malformed input
 * surfaces as IntelHexFormatException.
 */
namespace WX_CT200_Console
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class IntelHex
    {
        // const
        private static int TOPCHAR_LENGTH = 1;
        /// <summary>
        /// These are field widths in characters. Together with the one-character colon they make 11
        /// framing characters around the data field.
        /// </summary>
        private static int DATALENGTH_LENGTH = 2;
        private static int OFFSET_LENGTH = 4;
        private static int RECORDTYPE_LENGTH = 2;
        private static int CHECKSUM_LENGTH = 2;

        // const: BBIC HASH
        private static string HEX_BBIC_IDENTIFIER_ADDRESS = "000F1000";

        /// <summary>
        /// These are hex texts compared against the start of the data field at the identifier
        /// address. Either one counts as a match.
        /// </summary>
        private static string HEX_BBIC_IDENTIFIER_DATA = "57582D435432303041504C";
        private static string HEX_BBIC_IDENTIFIER_DATA2 = "57582D505332303041504C";

        /// <summary>
        /// ファイルパスからHEXファイルの内容一行事に割り込んで配列にして返す
        /// </summary>
        /// <param name="filePath">Path to HEX File</param>
        /// <returns>Hex Data</returns>
        public string[] ReadHexFile(string filePath)
        {
            var hexData = new List<string>();
            var line = string.Empty;

            using (var reader = new StreamReader(filePath))
            {
                // ReadLine strips the line terminators, and empty lines are kept as empty entries.
                while ((line = reader.ReadLine()) != null)
                {
                    hexData.Add(line);
                }
            }

            return hexData.ToArray();
        }

        /// <summary>
        /// Hexデータから、データ長を取得
        /// </summary>
        /// <param name="hexData">Hexデータ</param>
        /// <returns>データ長</returns>
        public string GetDataLength(string hexData)
        {
            try
            {
                // Takes characters 1–2, just after the colon, so ":10010000…" gives "10". A line
                // shorter than 3 characters makes Substring throw, and that is rethrown as a
                // format error.
                return hexData.Substring(1, DATALENGTH_LENGTH);
            }
            catch (Exception)
            {
                throw new IntelHexFormatException("convert error");
            }
        }

        /// <summary>
        /// Hexデータからオフセットを取得
        /// </summary>
        /// <param name="hexData">Hexデータ</param>
        /// <returns>オフセット</returns>
        public string GetOffset(string hexData)
        {
            try
            {
                // Takes characters 3–6, the four-digit offset, so ":10010000…" gives "0100".
                return hexData.Substring(3, OFFSET_LENGTH);
            }
            catch (Exception)
            {
                throw new IntelHexFormatException("convert error");
            }
        }

        /// <summary>
        /// Hexデータからレコードタイプを取得
        /// </summary>
        /// <param name="hexData">Hexデータ</param>
        /// <returns>レコードタイプ</returns>
        public string GetRecordType(string hexData)
        {
            try
            {
                // Takes characters 7–8, so ":10010000…" gives "00".
                return hexData.Substring(7, RECORDTYPE_LENGTH);
            }
            catch (Exception)
            {
                throw new IntelHexFormatException("convert error");
            }
        }

        /// <summary>
        /// Hexデータからデータ部を取得
        /// </summary>
        /// <param name="hexData">Hexデータ</param>
        /// <returns>データ部</returns>
        public string GetData(string hexData)
        {
            try
            {
                // Takes everything between the record type and the checksum. A 43-character line
                // leaves 43 − 11 = 32 data characters, which is 16 bytes. A line shorter than 11
                // characters throws.
                return hexData.Substring(9, hexData.Length - TOPCHAR_LENGTH - DATALENGTH_LENGTH - OFFSET_LENGTH - RECORDTYPE_LENGTH - CHECKSUM_LENGTH);
            }
            catch (Exception)
            {
                throw new IntelHexFormatException("convert error");
            }
        }

        /// <summary>
        /// Hexデータからチェックサムを取得する
        /// </summary>
        /// <param name="hexData">Hexデータ</param>
        /// <returns>チェックサム</returns>
        public string GetCheckSum(string hexData)
        {
            try
            {
                // Takes the last two characters of the line.
                return hexData.Substring(hexData.Length - CHECKSUM_LENGTH, CHECKSUM_LENGTH);
            }
            catch (Exception)
            {
                throw new IntelHexFormatException("convert error");
            }
        }

        /// <summary>
        /// 識別子があるかを検索
        /// </summary>
        /// <param name="hexData">Hexデータ</param>
        /// <returns></returns>
        public bool CheckIdentifier(string[] hexData)
        {
            // Stays empty until an "04" record appears. Until then the compared address is only a
            // four-character offset, which can never equal the eight-character mask.
            string extAddress = string.Empty;
            string address = string.Empty;
            string maskAddress = HEX_BBIC_IDENTIFIER_ADDRESS;
            string maskData = HEX_BBIC_IDENTIFIER_DATA;
            string maskData2 = HEX_BBIC_IDENTIFIER_DATA2;

            foreach (var line in hexData)
            {
                // An empty or very short line makes this throw IntelHexFormatException rather than
                // being skipped.
                string record = GetRecordType(line);
                switch (record)
                {
                    case "04":
                        // The "04" data field holds four hex characters, so extAddress plus the
                        // offset forms eight characters; for example "000F" + "1000" equals the
                        // mask.
                        extAddress = GetData(line);
                        break;

                    case "00":
                        address = GetOffset(line);
                        // This is an exact string comparison, so lowercase hex digits in the
                        // address fields would not match.
                        if ((extAddress + address) == maskAddress)
                        {
                            // 識別子で始まるかを検査
                            string data = GetData(line);
                            // The data is uppercased, so lowercase hex in the file still matches
                            // the uppercase patterns.
                            if ((data.ToUpper().StartsWith(maskData)) || (data.ToUpper().StartsWith(maskData2)))
                            {
                                return true;
                            }
                            else
                            {
                                // Only the first data record at the identifier address decides the
                                // result; later records are never looked at.
                                return false;
                            }
                        }

                        break;

                    default:
                        break;
                }
            }

            // Reached when no data record sits at the identifier address.
            return false;
        }

        /// <summary>
        /// VELTELIX-CT200で想定するフォーマットであるかを検査
        /// </summary>
        /// <param name="hexData">Hexデータ</param>
        /// <returns></returns>
        public int CheckFormat(string[] hexData)
        {
            try
            {
                // Counts the lines that passed every check, including the end record.
                int currentLine = 0;
                bool existEndDataRecord = false;

                foreach (var line in hexData)
                {
                    char top = ' ';
                    byte length = 0;
                    byte record = 0;

                    try
                    {
                        top = line[0];
                        // The offset and checksum are parsed only to prove they are valid hex, and
                        // their values are discarded. An empty line fails at line[0] and is
                        // reported as a convert error.
                        length = Convert.ToByte(GetDataLength(line), 16);
                        Convert.ToUInt16(GetOffset(line), 16);
                        record = Convert.ToByte(GetRecordType(line), 16);
                        Convert.ToByte(GetCheckSum(line), 16);
                    }
                    catch (Exception)
                    {
                        throw new IntelHexFormatException("convert error");
                    }

                    // The colon is tested after parsing, so a line with bad hex reports "convert
                    // error" instead of this message.
                    if (top != ':')
                    {
                        throw new IntelHexFormatException("top character is not ':'");
                    }

                    // Accepts record types 00 through 05.
                    if (record < 0 || record > 5)
                    {
                        throw new IntelHexFormatException("recordType range error");
                    }

                    // This is the number of data characters after removing the 11 framing
                    // characters, halved to give bytes. It must be even and agree with the
                    // declared length byte.
                    int dataLen = line.Length - TOPCHAR_LENGTH - DATALENGTH_LENGTH - OFFSET_LENGTH - RECORDTYPE_LENGTH - CHECKSUM_LENGTH;
                    bool oddLen = (dataLen % 2) != 0;
                    dataLen /= 2;
                    if (oddLen || dataLen != length)
                    {
                        throw new IntelHexFormatException("unmatch data length");
                    }

                    // The checksum byte is included, so every byte of a valid line sums to 0
                    // modulo 256. For example, ":0100000001FE" gives 01+00+00+00+01+FE = 0x100,
                    // whose low byte is 0.
                    var checksumCheckTarget = line.Substring(1, line.Length - 1);
                    UInt16 sum = 0;
                    // The length check above leaves an even number of characters here.
                    for (int i = 0; i < checksumCheckTarget.Length; i += 2)
                    {
                        // Invalid hex here throws FormatException, which the outer handler turns
                        // into "convert error". Wrapping of the 16-bit sum does not change its low
                        // byte.
                        sum = (ushort)(sum + Convert.ToByte(checksumCheckTarget.Substring(i, 2), 16));
                    }

                    if ((byte)(sum & 0xff) != 0)
                    {
                        throw new IntelHexFormatException("checksum error");
                    }

                    currentLine++;
                    // Record type 1 ends the check, and lines after it are not validated. With two
                    // data lines followed by the end record, the method returns 3.
                    if (record == 1)
                    {
                        existEndDataRecord = true;
                        return currentLine;
                    }
                }

                // Reaching this point means the lines ran out without an end record.
                if (!existEndDataRecord)
                {
                    throw new IntelHexFormatException("not exist end record");
                }
            }
            catch (FormatException)
            {
                throw new IntelHexFormatException("convert error");
            }

            return 0;
        }
    }

    /// <summary>
    /// Every failed check in IntelHex raises this exception, and the message names which check
    /// failed.
    /// </summary>
    public class IntelHexFormatException : System.Exception
    {
        public IntelHexFormatException()
            : base()
        {
        }

        public IntelHexFormatException(string message)
            : base(message)
        {
        }
    }
}
