/*
 * Handles one frame received over the CU link. It reads the frame through _comProtocolCU and,
 * depending on the first byte, returns ASCII text, forwards the frame to the view model, collects
 * maintenance-log chunks, or turns the collected log into a text file. A log download spans
 * several calls: each frame whose first byte is 174 appends its payload to GLOBAL.bs_MenteLog and
 * sets GLOBAL.b_MenteLogFlag. A later alive reply with status 0 ends the collection, decodes the
 * gathered 16-byte records into numbered, timestamped lines, writes them to
 * GLOBAL.str_Log_FileName and closes _progressView. UI controls are changed only through Invoke,
 * which runs each change on the form's thread.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;

using ComProtocolFunc;
namespace WX_CT200_Console
{
    public partial class NewMainView : Form
    {
        #region "Receive From CU"
        /// <summary>
        /// Reads one frame and acts on it according to its first byte, the command code; every byte
        /// after it is payload, and Length counts the command byte too. The ref parameter is
        /// emptied at the start. It receives the decoded ASCII payload for command 176 and the
        /// receive-failure message when Receive fails, and it stays empty for every other frame. A
        /// frame whose first byte matches no branch falls through all of them and is ignored.
        /// </summary>
        private void ReceiveFromCU(ref string text)
        {
            byte[] buffer = null;
            int Length = 0;
            bool ret_value;
            // Cleared before receiving so a caller never sees text left from an earlier frame;
            // only the 176 branch and the failure branch set it again.
            text = String.Empty;
            // Receive fills buffer and Length. All later indexing assumes that buffer holds at
            // least Length bytes and that index 0 is the command byte.
            ret_value = _comProtocolCU.Receive(out buffer, ref Length, 0);
            if (ret_value == true)
            {
                // Frames whose first byte is 176 are treated as text: the payload is decoded as
                // ASCII and returned to the caller.
                if (buffer[0] == 176)
                {
                    // Skip(1) drops the command byte and Take(Length - 1) limits the text to the
                    // received bytes. Example: Length 5 with bytes 176, 'C', 'P', 'U', '1' gives
                    // the text CPU1.
                    text = Encoding.ASCII.GetString(buffer.Skip(1).Take(Length - 1).ToArray());
                    // Because the inner || sits inside its own parentheses, the tab check applies
                    // to both alternatives. The text is stored as version information only while
                    // the version-up tab is selected and the payload either starts with CPU or has
                    // 'V' as its first character. On any other tab the text is only returned
                    // through the ref parameter.
                    if ((GLOBAL.str_SelectedTabText == Properties.Resources.WordID_Tab_VersionUp) && ((buffer[1] == 'C') && (buffer[2] == 'P') && (buffer[3] == 'U')||(buffer[1]=='V')))
                    {
                        // The delegate below reads GLOBAL.str_VerInfo, so the global must be
                        // assigned before Invoke runs it.
                        GLOBAL.str_VerInfo = text;
                        MethodInvoker method = delegate ()
                        {
                            this.txt_LogMessage.Text = GLOBAL.str_VerInfo;
                        };
                        // Invoke runs the delegate on the thread that owns the form and waits
                        // until it finishes, because a WinForms control must be changed on its own
                        // thread.
                        this.Invoke(method);
                    }
                }
                else if (buffer[0] == GLOBAL.DeviceComProt.CU_TABLE2_SLOT_MONI)//	162	Table2スロット監視情報取得（相当）
                {
                    // The whole frame, command byte included, is handed to the view model together
                    // with the received length. This method keeps no state for these replies and
                    // does not parse them itself, and the next four branches follow the same
                    // pattern.
                    viewModel.CommandSlotMonitorUpdateCu(buffer, Length);
                }
                else if (buffer[0] == GLOBAL.DeviceComProt.CU_TABLE2_SPE_ANA)//	164	Table2スペクトラム解析結果取得（相当）
                {
                    viewModel.CommandSpeAnaUpdateCu(buffer, Length);
                }
                else if (buffer[0] == GLOBAL.DeviceComProt.CU_TABLE2_WALK_TEST)//	199	Table2ウォークテスト取得（相当）
                {
                    viewModel.CommandWalkTestUpdateCu(buffer, Length);
                }
                else if (buffer[0] == GLOBAL.DeviceComProt.CU_TABLE2_TRANSMISSION_QUALITY)//	213	Table2同軸伝送系／総合利得取得（相当）
                {
                    viewModel.CommandCoaxTransUpdateCu(buffer, Length);
                }
                else if (buffer[0] == GLOBAL.DeviceComProt.CU_TABLE2_COAX_TRANSMISSION_QUALITY)//	214	Table2伝送系品質取得（相当）
                {
                    viewModel.CommandTransQltyUpdateCu(buffer, Length);
                }
                else if (buffer[0] == GLOBAL.DeviceComProt.CU_COMUSBHID_ALIVE_MONI)//	175	生存監視応答情報
                {
                    // Only an alive reply whose first payload byte is 0 is acted on; any other
                    // value leaves both the keep-alive timer and the log collection untouched.
                    if (buffer[1] == 0)
                    {
                        // The keep-alive timer is re-enabled on every zero-status reply, whether
                        // or not a log is waiting to be decoded.
                        timer_keepaliveCU.Enabled = true;
                        // A set flag means frames with first byte 174 have been collected since
                        // the last decode. This zero-status alive reply ends that collection and
                        // starts the decoding below.
                        if (GLOBAL.b_MenteLogFlag)
                        {
                            // Cleared before decoding, so a following alive reply does not decode
                            // the same data again and the next 174 frame starts a fresh collection
                            // instead of appending.
                            GLOBAL.b_MenteLogFlag = false;


                            // Only the first i_MenteLogLen bytes are valid, because the store can
                            // be larger after the initial fill and the doubling growth; just that
                            // range is copied into a local array. The log is then read as fixed
                            // 16-byte records. Bytes 0-3 hold a big-endian seconds counter, byte 4
                            // the event ID, byte 5 a device code passed to Log_GetDeviceType, and
                            // bytes 6-15 hold event-specific fields.
                            byte[] _log = new byte[GLOBAL.i_MenteLogLen];
                            Buffer.BlockCopy(GLOBAL.bs_MenteLog, 0, _log, 0, GLOBAL.i_MenteLogLen);

                            /*****************ログファイル作成*******************/
                            int i_MaxCnt = GLOBAL.i_MenteLogLen / 16;
                            // i_MaxCnt, computed just above, counts whole records only, so
                            // trailing bytes short of 16 are ignored; for example, 1000 bytes give
                            // 62 records. Both indexes stay -1 when no matching record exists, and
                            // the time logic below tests against that -1.
                            int i_PowerOnDtIdx = -1;
                            int i_GPSDtIdx = -1;
                            // The first pass only locates the reference records and writes
                            // nothing. Because the loop always runs to the end, the last matching
                            // power-on record and the last matching GPS record are the ones kept.
                            for (int i = 0; i < i_MaxCnt; ++i)
                            {
                                // A record whose four counter bytes are all 63, or all 0xff, is
                                // skipped here and in the output pass alike, so it is neither a
                                // reference nor a printed line.
                                if ((_log[i * 16] == 63) && (_log[i * 16 + 1] == 63) && (_log[i * 16 + 2] == 63) && (_log[i * 16 + 3] == 63))
                                { continue; }
                                if ((_log[i * 16] == 0xff) && (_log[i * 16 + 1] == 255) && (_log[i * 16 + 2] == 255) && (_log[i * 16 + 3] == 255))
                                { continue; }
                                // Every 64th record is passed over, that is indexes 63, 127, 191
                                // and so on. With 16-byte records this is the last record of each
                                // 1024-byte block.
                                if (((i + 1) % 64) == 0)
                                {/*改ページ行*/
                                    continue;
                                }
                                // Power-on and GPS records count as references only when byte 5 is
                                // 0.
                                if ((_log[i * 16 + 4] == (byte)GLOBAL.enMenteLogID.enMenteLogID_PowerON) && (_log[i * 16 + 5] == 0))
                                {
                                    i_PowerOnDtIdx = i;
                                }
                                if ((_log[i * 16 + 4] == (byte)GLOBAL.enMenteLogID.enMenteLogID_GPS_DataGet) && (_log[i * 16 + 5] == 0))
                                {
                                    i_GPSDtIdx = i;
                                }
                            }
                            // Counts only the lines actually written, so the numbering stays
                            // consecutive across skipped records.
                            int linecnt = 0;
                            // Base time for records outside the GPS-corrected span: their
                            // four-byte counter is added as seconds to the fixed value parsed
                            // here.
                            DateTime dt1 = DateTime.Parse("2000/01/01 00:00:00");
                            // The output starts with the heading resource, and each printed record
                            // appends one line after it.
                            string t_Log = Properties.Resources.WordID_LogHeading;
                            // Stays 0 when no GPS record was found. It is read only in the branch
                            // that requires a GPS index.
                            int getdt = 0;
                            if (i_GPSDtIdx != -1)
                            {
                                // The GPS record's own counter, assembled big-endian: bytes 00 00
                                // 01 2C give 300. GLOBAL.dtMenteLog is treated as the time this
                                // counter value stands for in the correction below.
                                getdt = (_log[i_GPSDtIdx * 16] << 24) + (_log[i_GPSDtIdx * 16 + 1] << 16) + (_log[i_GPSDtIdx * 16 + 2] << 8) + _log[i_GPSDtIdx * 16 + 3];
                            }
                            // The second pass applies the same three skip rules as the first, so
                            // the indexes found there point at records that this pass also prints.
                            for (int i = 0; i < i_MaxCnt; ++i)
                            {
                                if ((_log[i * 16] == 63) && (_log[i * 16 + 1] == 63) && (_log[i * 16 + 2] == 63) && (_log[i * 16 + 3] == 63))
                                { continue; }
                                if ((_log[i * 16] == 0xff) && (_log[i * 16 + 1] == 255) && (_log[i * 16 + 2] == 255) && (_log[i * 16 + 3] == 255))
                                { continue; }
                                if (((i + 1) % 64) == 0)
                                {/*改ページ行*/
                                    continue;
                                }


                                linecnt++;
                                // Same big-endian assembly as the GPS counter; for example, bytes
                                // 00 00 0E 10 give 3600, which adds one hour to whichever base
                                // time is chosen below.
                                int et = (_log[i * 16] << 24) + (_log[i * 16 + 1] << 16) + (_log[i * 16 + 2] << 8) + _log[i * 16 + 3];
                                // Byte 4 selects the text in the switch below; IDs not listed
                                // there get the fallback resource.
                                int eventID = _log[i * 16 + 4];

                                // Placeholder only; every branch below assigns dt.
                                DateTime dt = new DateTime();
                                // Records before the last power-on keep the fixed base. With no
                                // power-on found the index is -1, so this test is never true and
                                // every record takes the else branch.
                                if (i < i_PowerOnDtIdx)
                                {/*GPS補正前*/
                                    dt = dt1.AddSeconds(et);
                                }
                                else
                                {
                                    // The GPS correction applies only when the last GPS record
                                    // comes after the last power-on. With no power-on (-1) any GPS
                                    // record satisfies this test, and with no GPS record (-1) it
                                    // never does.
                                    if (i_GPSDtIdx > i_PowerOnDtIdx)
                                    {/*GPS補正中*/
                                        // Times are shifted so the GPS record lands exactly on
                                        // GLOBAL.dtMenteLog. With getdt 1000, a record with et
                                        // 1060 shows GLOBAL.dtMenteLog plus 60 seconds, and one
                                        // with et 940 shows 60 seconds before it.
                                        dt = GLOBAL.dtMenteLog.AddSeconds(et - getdt);
                                    }
                                    else
                                    {/*GPS補正後*/
                                        // When no GPS record follows the last power-on, the fixed
                                        // base is used, the same as for records before the
                                        // power-on.
                                        dt = dt1.AddSeconds(et);
                                    }
                                }
                                // Japanese UI mode writes the year first and other modes write the
                                // month first. The comma between date and time makes them separate
                                // fields after the line-number field.
                                if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)
                                {
                                    t_Log += linecnt + "," + dt.ToString("yyyy/MM/dd,HH:mm:ss") + ",";
                                }
                                else
                                {
                                    t_Log += linecnt + "," + dt.ToString("MM/dd/yyyy,HH:mm:ss") + ",";
                                }


                                // Each case appends a leading resource (wID_1367, wID_1368 or
                                // wID_1369 depending on the event), the device text for byte 5, an
                                // event text, and then fields specific to the event. The GPS,
                                // BandChange and Eep cases pass the constant 80 instead of byte 5.
                                switch (eventID)
                                {
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_PowerON:
                                        // Power-on lines differ by UI mode. The non-Japanese
                                        // layout adds a comma after the version, labels cell-site
                                        // byte 11 with wID_1370 instead of wID_1382, and omits the
                                        // byte 13 field.
                                        if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)
                                        {
                                            t_Log += Properties.Resources.wID_1367 + ',';
                                            t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1321 + ',';
                                            // Bytes 7-10 form a version text with only the last
                                            // byte zero-padded: bytes 1, 2, 3, 4 print 1.23R04.
                                            t_Log += _log[i * 16 + 7].ToString() + '.' + _log[i * 16 + 8].ToString() + _log[i * 16 + 9].ToString() + 'R' + _log[i * 16 + 10].ToString("00");
                                            // Byte 15 is decoded by Log_Reason10.
                                            t_Log += ' ' + Properties.Resources.wID_1355 + Log_Reason10(_log[i * 16 + 15]);

                                            // The extra fields depend on the device code in byte
                                            // 5; codes not listed add nothing.
                                            switch (_log[i * 16 + 5])
                                            {
                                                /*セルサイト*/
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_CELLSITE:
                                                    // Cell-site records print bytes 11 and 13 as two hex
                                                    // digits and byte 12 in decimal.
                                                    t_Log += ' ' + Properties.Resources.wID_1382 + _log[i * 16 + 11].ToString("X2");
                                                    t_Log += ' ' + Properties.Resources.wID_1371 + _log[i * 16 + 12].ToString();
                                                    t_Log += ' ' + Properties.Resources.wID_1383 + _log[i * 16 + 13].ToString("X2");
                                                    break;
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_OPEN:
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_SHORT:
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_LOAD:
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_CORNER_SLOT1_OPEN:
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_CORNER_SLOT1_SHORT:
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_CORNER_SLOT1_LOAD:
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_CORNER_SLOT2_OPEN:
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_CORNER_SLOT2_SHORT:
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_CORNER_SLOT2_LOAD:

                                                    // Open, short, load and their corner-slot variants
                                                    // share one field: byte 11 decoded by
                                                    // Log_FieldSelect.
                                                    t_Log += ' ' + Properties.Resources.wID_1372;
                                                    t_Log += Log_FieldSelect(_log[i * 16 + 11]);
                                                    break;
                                                default:
                                                    break;
                                            }

                                        }
                                        else
                                        {
                                            t_Log += Properties.Resources.wID_1367 + ',';
                                            t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1321 + ',';

                                            // Same version layout as the Japanese branch, but
                                            // followed by a comma.
                                            t_Log += _log[i * 16 + 7].ToString() + '.' + _log[i * 16 + 8].ToString() + _log[i * 16 + 9].ToString() + 'R' + _log[i * 16 + 10].ToString("00") + ',';
                                            t_Log += ' ' + Properties.Resources.wID_1355 + Log_Reason10(_log[i * 16 + 15]);

                                            switch (_log[i * 16 + 5])
                                            {
                                                /*セルサイト*/
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_CELLSITE:
                                                    // This layout prints only bytes 11 and 12.
                                                    t_Log += ' ' + Properties.Resources.wID_1370 + _log[i * 16 + 11].ToString("X2");
                                                    t_Log += ' ' + Properties.Resources.wID_1371 + _log[i * 16 + 12].ToString();
                                                    break;
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_OPEN:
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_SHORT:
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_LOAD:
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_CORNER_SLOT1_OPEN:
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_CORNER_SLOT1_SHORT:
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_CORNER_SLOT1_LOAD:
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_CORNER_SLOT2_OPEN:
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_CORNER_SLOT2_SHORT:
                                                case (byte)CU_comProt.ENUM_INDEX_UNIT.eIndexCU_CORNER_SLOT2_LOAD:
                                                    t_Log += ' ' + Properties.Resources.wID_1372;
                                                    t_Log += Log_FieldSelect(_log[i * 16 + 11]);
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }

                                        break;
                                    // Power-off records use wID_1368 as the leading text and
                                    // decode byte 15 with Log_Reason2.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_PowerOFF:
                                        t_Log += Properties.Resources.wID_1368 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1322 + Properties.Resources.wID_1356 + Log_Reason2(_log[i * 16 + 15]);
                                        break;
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_ReStart:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1323 + ',';
                                        break;
                                    // Abnormal records decode byte 15 with Log_Reason11, the same
                                    // decoder the spectrum dump case applies to byte 8.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_Abnormal:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1324 + ',' + Properties.Resources.wID_1356 + Log_Reason11(_log[i * 16 + 15]);
                                        break;
                                    // Cyclic_V and Cyclic_USB_V print the same resources, as do
                                    // Cyclic_NV and Cyclic_USB_NV; none of the four reads any
                                    // field beyond byte 5.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_Cyclic_V:
                                        t_Log += Properties.Resources.wID_1369 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1325 + ',';
                                        break;
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_Cyclic_NV:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1326 + ',';
                                        break;
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_Cyclic_USB_V:
                                        t_Log += Properties.Resources.wID_1369 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1325 + ',';
                                        break;
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_Cyclic_USB_NV:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1326 + ',';
                                        break;
                                    // FREQ_SET records read the most fields. They print a version
                                    // from bytes 13-15, the device text for byte 6, byte 7 in hex,
                                    // bytes 8 and 9 plus one, and a scaled byte 10.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_FREQ_SET:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1327 + ',';
                                        // This version uses three bytes, with the middle and last
                                        // zero-padded: bytes 2, 5, 1 print 2.05R01.
                                        t_Log += _log[i * 16 + 13].ToString() + '.' + _log[i * 16 + 14].ToString("00") + 'R' + _log[i * 16 + 15].ToString("00");
                                        t_Log += ' ' + Log_GetDeviceType(_log[i * 16 + 6]);
                                        t_Log += ' ' + Properties.Resources.wID_1357 + _log[i * 16 + 7].ToString("X2");
                                        // Bytes 8 and 9 are shown one higher than stored, so a
                                        // stored 0 prints as 1.
                                        t_Log += ' ' + Properties.Resources.wID_1358 + (_log[i * 16 + 8] + 1).ToString();
                                        t_Log += ' ' + Properties.Resources.wID_1359 + (_log[i * 16 + 9] + 1).ToString();
                                        // Byte 11 chooses the scale for byte 10: 7.2 when it
                                        // equals 6, otherwise 1.8.
                                        if (_log[i * 16 + 11] != 6)
                                        {
                                            // The value is byte 10 times 1.8 divided by 255,
                                            // rounded to two places and printed without trailing
                                            // zeros. For example, 255 gives 1.8 and 128 gives
                                            // 0.9035, which rounds to 0.9.
                                            t_Log += ' ' + Properties.Resources.wID_1360 + (Math.Round(_log[i * 16 + 10] * 1.8 / 255.0 * 100.0 / 100.0, 2)).ToString("0.##") + Properties.Resources.wID_1033;
                                        }
                                        else
                                        {
                                            // On the 7.2 scale, 128 gives 3.61 and 255 gives 7.2.
                                            t_Log += ' ' + Properties.Resources.wID_1360 + (Math.Round(_log[i * 16 + 10] * 7.2 / 255.0 * 100.0 / 100.0, 2)).ToString("0.##") + Properties.Resources.wID_1033;
                                        }
                                        break;
                                    // Byte 6 names the affected device and byte 15 is decoded with
                                    // Log_Reason1.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_FREQ_SET_Stop:
                                        t_Log += Properties.Resources.wID_1369 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1328 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 6]);
                                        t_Log += ' ' + Properties.Resources.wID_1356 + Log_Reason1(_log[i * 16 + 15]);
                                        break;
                                    // Byte 7 goes through Log_Sens and byte 8 through Log_LCF.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_SensSet:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1329 + ',';
                                        t_Log += Properties.Resources.wID_1361 + Log_Sens(_log[i * 16 + 7]);
                                        t_Log += ' ' + Properties.Resources.wID_1362 + Log_LCF(_log[i * 16 + 8]);
                                        break;
                                    // UnitAdd and UnitDelete print the device text for byte 6.
                                    // UnitChange prints the texts for bytes 6 and 7 joined by
                                    // wID_1363.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_UnitAdd:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1330 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 6]);
                                        break;
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_UnitDelete:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1331 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 6]);
                                        break;
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_UnitChange:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1332 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 6]) + Properties.Resources.wID_1363 + Log_GetDeviceType(_log[i * 16 + 7]);
                                        break;
                                    // SlotError, SlotStop and SlotStart all print the device text
                                    // for byte 6. SlotError adds a Log_Reason5 reason, while
                                    // SlotStop and SlotStart add byte 7 in hex.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_SlotError:
                                        t_Log += Properties.Resources.wID_1369 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1333 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 6]);
                                        t_Log += ' ' + Properties.Resources.wID_1356 + Log_Reason5(_log[i * 16 + 15]);
                                        break;
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_SlotStop:
                                        t_Log += Properties.Resources.wID_1369 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1334 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 6]);
                                        t_Log += ' ' + Properties.Resources.wID_1357 + _log[i * 16 + 7].ToString("X2");
                                        break;
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_SlotStart:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1335 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 6]);
                                        t_Log += ' ' + Properties.Resources.wID_1357 + _log[i * 16 + 7].ToString("X2");
                                        break;
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_SlotClear:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1336;
                                        break;
                                    // Byte 7 is decoded by Log_PHS.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_PHS:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1337 + ',';
                                        t_Log += Log_PHS(_log[i * 16 + 7]);
                                        break;
                                    // Prints the same fields as FREQ_SET from byte 6 to byte 10,
                                    // without the version, followed by two hex fields built from
                                    // bytes 13-15.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_FREQ_Change:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1338 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 6]);
                                        t_Log += ' ' + Properties.Resources.wID_1357 + _log[i * 16 + 7].ToString("X2");
                                        t_Log += ' ' + Properties.Resources.wID_1358 + (_log[i * 16 + 8] + 1).ToString();
                                        t_Log += ' ' + Properties.Resources.wID_1359 + (_log[i * 16 + 9] + 1).ToString();
                                        if (_log[i * 16 + 11] != 6)
                                        {
                                            t_Log += ' ' + Properties.Resources.wID_1360 + (Math.Round(_log[i * 16 + 10] * 1.8 / 255.0 * 100.0 / 100.0, 2)).ToString("0.##") + Properties.Resources.wID_1033;
                                        }
                                        else
                                        {
                                            t_Log += ' ' + Properties.Resources.wID_1360 + (Math.Round(_log[i * 16 + 10] * 7.2 / 255.0 * 100.0 / 100.0, 2)).ToString("0.##") + Properties.Resources.wID_1033;
                                        }
                                        // Bit 7 of byte 13 is masked off before it becomes the
                                        // high byte, so bytes 0x85 and 0x10 print 0510.
                                        t_Log += ' ' + Properties.Resources.wID_1374 + (((_log[i * 16 + 13] & 0x7f) << 8) + _log[i * 16 + 14]).ToString("X4");
                                        // Byte 15 is printed on its own as two hex digits.
                                        t_Log += ' ' + Properties.Resources.wID_1375 + _log[i * 16 + 15].ToString("X2");

                                        break;
                                    // Open_Exe adds nothing after the event text; Open_Run decodes
                                    // byte 15 with Log_Reason8.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_Open_Exe:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1339 + ',';
                                        break;
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_Open_Run:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1340 + ',';
                                        t_Log += Properties.Resources.wID_1356 + Log_Reason8(_log[i * 16 + 15]);
                                        break;
                                    // Open_Done, Short_Exe and Load_Exe print bytes 7-11 as ten
                                    // zero-padded hex digits, so 01 0A FF 00 3C prints 010AFF003C.
                                    // Open_Done and Short_Exe first add the device text for byte
                                    // 6.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_Open_Done:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1341 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 6]);
                                        t_Log += ' ' + Properties.Resources.wID_1364 + _log[i * 16 + 7].ToString("X2") + _log[i * 16 + 8].ToString("X2") + _log[i * 16 + 9].ToString("X2") + _log[i * 16 + 10].ToString("X2") + _log[i * 16 + 11].ToString("X2");
                                        break;
                                    // Short_Exe also decodes byte 15 with Log_Reason6.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_Short_Exe:
                                        t_Log += Properties.Resources.wID_1369 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1342 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 6]);
                                        t_Log += ' ' + Properties.Resources.wID_1364 + _log[i * 16 + 7].ToString("X2") + _log[i * 16 + 8].ToString("X2") + _log[i * 16 + 9].ToString("X2") + _log[i * 16 + 10].ToString("X2") + _log[i * 16 + 11].ToString("X2");
                                        t_Log += ' ' + Properties.Resources.wID_1356 + Log_Reason6(_log[i * 16 + 15]);
                                        break;
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_Load_Exe:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1343 + ',';
                                        t_Log += Properties.Resources.wID_1364 + _log[i * 16 + 7].ToString("X2") + _log[i * 16 + 8].ToString("X2") + _log[i * 16 + 9].ToString("X2") + _log[i * 16 + 10].ToString("X2") + _log[i * 16 + 11].ToString("X2");
                                        break;
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_50OHM_OPEN:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1344;
                                        break;
                                    // Prints two version texts in the 1.23R04 layout, from bytes
                                    // 7-10 and bytes 11-14, separated by wID_1363.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_SPE_ANA_Calc:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1345 + ',';
                                        t_Log += Properties.Resources.wID_1365 + _log[i * 16 + 7].ToString() + '.' + _log[i * 16 + 8].ToString() + _log[i * 16 + 9].ToString() + 'R' + _log[i * 16 + 10].ToString("00");
                                        t_Log += Properties.Resources.wID_1363 + Properties.Resources.wID_1365 + _log[i * 16 + 11].ToString() + '.' + _log[i * 16 + 12].ToString() + _log[i * 16 + 13].ToString() + 'R' + _log[i * 16 + 14].ToString("00");
                                        break;
                                    // Byte 15 is decoded with Log_Reason7.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_SPE_ANA_Stop:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1346 + ',';
                                        t_Log += Properties.Resources.wID_1356 + Log_Reason7(_log[i * 16 + 15]);
                                        break;
                                    // The GPS, BandChange and Eep cases print device code 80
                                    // rather than byte 5.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_GPS_DataGet:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(80) + ',' + Properties.Resources.wID_1347 + ',';
                                        t_Log += Properties.Resources.wID_1366 + ' ';
                                        if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)
                                        {
                                            // The year is bytes 7-8 big-endian, so 0x01 and 0x02
                                            // give 258. Japanese mode prints year/month/day, and
                                            // the other branch prints month/day/year; no field is
                                            // zero-padded.
                                            t_Log += (_log[i * 16 + 7] * 256 + _log[i * 16 + 8]).ToString() + '/' + _log[i * 16 + 9].ToString() + '/' + _log[i * 16 + 10].ToString() + ' ';
                                        }
                                        else
                                        {
                                            t_Log += _log[i * 16 + 9].ToString() + '/' + _log[i * 16 + 10].ToString() + '/' + (_log[i * 16 + 7] * 256 + _log[i * 16 + 8]).ToString() + ' ';
                                        }

                                        // The time comes from bytes 11-13 without padding, so
                                        // bytes 9, 5, 3 print 9:5:3.
                                        t_Log += _log[i * 16 + 11].ToString() + ':' + _log[i * 16 + 12].ToString() + ':' + _log[i * 16 + 13].ToString();

                                        break;
                                    // Byte 15 goes through Log_Reason8, the same decoder Open_Run
                                    // uses.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_GPS_Stop:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(80) + ',' + Properties.Resources.wID_1348 + ',';
                                        t_Log += Properties.Resources.wID_1356 + Log_Reason8(_log[i * 16 + 15]);
                                        break;
                                    // Byte 7 is decoded by Log_DataChange.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_BandChange:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(80) + ',' + Properties.Resources.wID_1349 + ',';
                                        t_Log += Log_DataChange(_log[i * 16 + 7]);
                                        break;
                                    // Byte 7 is decoded by Log_InitType; EepErase and EepRead
                                    // below add no fields.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_EepWrite:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(80) + ',' + Properties.Resources.wID_1350 + ',';
                                        t_Log += Log_InitType(_log[i * 16 + 7]);
                                        break;
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_EepErase:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(80) + ',' + Properties.Resources.wID_1351 + ',';
                                        break;
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_EepRead:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(80) + ',' + Properties.Resources.wID_1352 + ',';
                                        break;
                                    // Bytes 6-9 and bytes 10-13 are printed as two big-endian
                                    // counts computed in int arithmetic; for example, 00 00 01 00
                                    // gives 256.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_SpectRcvSta:
                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1396 + ',';
                                        t_Log += ' ' + Properties.Resources.wID_1397 + (_log[i * 16 + 6] * 256 * 256 * 256 + _log[i * 16 + 7] * 256 * 256 + _log[i * 16 + 8] * 256 + _log[i * 16 + 9]).ToString();
                                        t_Log += ' ' + Properties.Resources.wID_1398 + (_log[i * 16 + 10] * 256 * 256 * 256 + _log[i * 16 + 11] * 256 * 256 + _log[i * 16 + 12] * 256 + _log[i * 16 + 13]).ToString();
                                        break;
                                    // Dump records print bytes 6, 7, 11 and 12 in hex. They decode
                                    // byte 8 with Log_Reason11, byte 9 with Log_Compatibility and
                                    // byte 10 with Log_AntSetting.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_SpectDataDump:

                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1390 + ',';
                                        t_Log += Properties.Resources.wID_1384 + _log[i * 16 + 6].ToString("X2");
                                        t_Log += ' ' + Properties.Resources.wID_1385 + _log[i * 16 + 7].ToString("X2");
                                        t_Log += ' ' + Properties.Resources.wID_1386 + Log_Reason11(_log[i * 16 + 8]);
                                        t_Log += ' ' + Properties.Resources.wID_1387 + Log_Compatibility(_log[i * 16 + 9]);
                                        t_Log += ' ' + Properties.Resources.wID_1388 + Log_AntSetting(_log[i * 16 + 10]);
                                        t_Log += ' ' + Properties.Resources.wID_1389 + _log[i * 16 + 11].ToString("X2");
                                        t_Log += ' ' + Properties.Resources.wID_1395 + _log[i * 16 + 12].ToString("X2");

                                        break;
                                    // SpectDataFin and SpectDataRed records print bytes 6-15 as
                                    // one run of twenty hex digits with no separators.
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_SpectDataFin:

                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1353 + ',';
                                        t_Log += _log[i * 16 + 6].ToString("X2") + _log[i * 16 + 7].ToString("X2") + _log[i * 16 + 8].ToString("X2") + _log[i * 16 + 9].ToString("X2") + _log[i * 16 + 10].ToString("X2");
                                        t_Log += _log[i * 16 + 11].ToString("X2") + _log[i * 16 + 12].ToString("X2") + _log[i * 16 + 13].ToString("X2") + _log[i * 16 + 14].ToString("X2") + _log[i * 16 + 15].ToString("X2");
                                        break;
                                    case (int)GLOBAL.enMenteLogID.enMenteLogID_SpectDataRed:

                                        t_Log += Properties.Resources.wID_1367 + ',';
                                        t_Log += Log_GetDeviceType(_log[i * 16 + 5]) + ',' + Properties.Resources.wID_1354 + ',';
                                        t_Log += _log[i * 16 + 6].ToString("X2") + _log[i * 16 + 7].ToString("X2") + _log[i * 16 + 8].ToString("X2") + _log[i * 16 + 9].ToString("X2") + _log[i * 16 + 10].ToString("X2");
                                        t_Log += _log[i * 16 + 11].ToString("X2") + _log[i * 16 + 12].ToString("X2") + _log[i * 16 + 13].ToString("X2") + _log[i * 16 + 14].ToString("X2") + _log[i * 16 + 15].ToString("X2");
                                        break;

                                    // An unknown event ID still produces a numbered, timestamped
                                    // line, which ends in the fallback text.
                                    default:
                                        t_Log += Properties.Resources.wID_1032;
                                        break;
                                }

                                // Lines end with a bare \n, not Environment.NewLine.
                                t_Log += "\n";
                            }
                            // With append set to false, StreamWriter replaces any existing file at
                            // GLOBAL.str_Log_FileName and writes UTF-8 by default; Close flushes
                            // the text to disk.
                            StreamWriter cs_log = new StreamWriter(GLOBAL.str_Log_FileName, false);
                            cs_log.Write(t_Log);
                            cs_log.Close();
                            // The progress view is closed only after the file has been written.
                            // The close goes through Invoke because the view is touched on the
                            // form's thread.
                            MethodInvoker inv_close = delegate ()
                            {
                                _progressView.Close();
                            };
                            this.Invoke(inv_close);
                        }
                    }
                }
                else if (buffer[0] == 174)
                {
                    // A cleared flag means no collection is running, so this frame is the first
                    // chunk of a new log.
                    if (GLOBAL.b_MenteLogFlag == false)
                    {
                        GLOBAL.b_MenteLogFlag = true;
                        // Every byte of the store is overwritten with 0x55 before reuse, replacing
                        // whatever an earlier download left there.
                        for (int i = 0; i < GLOBAL.bs_MenteLog.Length; ++i)
                        {
                            GLOBAL.bs_MenteLog[i] = 0x55;
                        }
                        // The length is reset first so the copy below starts at offset 0; the
                        // frame's command byte at index 0 is not copied.
                        GLOBAL.i_MenteLogLen = 0;
                        // Only the received Length is gathered, not the whole buffer array.
                        Buffer.BlockCopy(buffer, 1, GLOBAL.bs_MenteLog, GLOBAL.i_MenteLogLen, Length - 1);
                        // The running length advances by the payload size. For example, a frame
                        // with Length 65 adds 64 bytes, exactly four 16-byte records.
                        GLOBAL.i_MenteLogLen += Length - 1;
                    }
                    else
                    {
                        // Later chunks are appended at the current length. Order depends entirely
                        // on the order the frames arrive in. The store grows when a log is longer.
                        if (GLOBAL.i_MenteLogLen + Length - 1 > GLOBAL.bs_MenteLog.Length)
                        {
                            // Grows to twice the needed size so that several more chunks fit
                            // before the next resize. With 1000 bytes held, a 200-byte chunk and a
                            // 1024-byte store, the required 1200 exceeds 1024, so the store
                            // becomes 2400 bytes. Array.Resize copies the held bytes and leaves
                            // the new tail zero.
                            Array.Resize(ref GLOBAL.bs_MenteLog, (GLOBAL.i_MenteLogLen + Length - 1) * 2);
                        }
                        // Copy first, then advance the length, so the next chunk lands directly
                        // after this one.
                        Buffer.BlockCopy(buffer, 1, GLOBAL.bs_MenteLog, GLOBAL.i_MenteLogLen, Length - 1);
                        GLOBAL.i_MenteLogLen += Length - 1;
                    }
                }
            }
            else
            {
                // On a failed receive the buffer is never inspected; only the failure message is
                // returned through the ref parameter.
                text = Properties.Resources.WordID_Msg_RecvFail;
            }
        }
        #endregion
    }
}
