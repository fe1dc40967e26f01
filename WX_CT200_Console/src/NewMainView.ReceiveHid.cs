/*
 * Handles HID receive events. It reads one report through the reader that _comProtocolType
 * selects, removes NUL and 0x04 characters, normalises line breaks, and passes the text to
 * LogAppender.AppendIfConsoleTab on the UI thread. The Mic reader sends maintenance replies to
 * shared GLOBAL buffers and view-model updates, and joins a two-report spectrum reply through
 * GLOBAL.b_MenteMsaFlag. The PS200 reader collects version lines into GLOBAL.set_VerInfo and shows
 * them in txt_LogMessage.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace WX_CT200_Console
{
	public partial class NewMainView : Form
	{
		#region HID受信コールバック
		/// <summary>
		/// This may run off the UI thread, so each control access goes through Invoke when
		/// InvokeRequired is true.
		/// </summary>
		private void UsbComm_RxAvailable()
		{
			string rcvData = string.Empty;
			bool ret = false;
			LogAppender logAppender = new LogAppender();
			logAppender.MainView = this;
			logAppender.str = string.Empty;
			// 除去対象文字コード定義
			char[] removeText = {(char)(0x00),(char)(0x04)};

			Action action_COM_CALL = new Action(logAppender.AppendIfConsoleTab);
			Action action = () => {
				if(GLOBAL.str_SelectedTabText == WX_CT200_Console.Properties.Resources.WordID_Tab_Console)
					btn_LogSave.Enabled = true;
			};
			if (this.InvokeRequired)
				this.Invoke(action);
			else {
				action.Invoke();
			}
			try
			{
				// 受信時の処理を記述
				rcvData = string.Empty;
				// For Mic and PS200, false means zero bytes were read, so the method returns
				// without logging. The CU reader's result is not checked.
				switch(_comProtocolType){
					case ComProtocolType.PC_MIC:
						ret = ReceiveFromMic(ref rcvData);
						if(ret == false)
							return;
						break;
					case ComProtocolType.PC_PS200:
						ret = ReceiveFromPS200(ref rcvData);
						if(ret == false)
							return;
						break;
					case ComProtocolType.PC_CU:
						ReceiveFromCU(ref rcvData);
						break;
				}
				
				// 除去対象文字コードを削除
				rcvData = removeText.Aggregate(rcvData, (s, c) => s.Replace(c.ToString(), ""));
				
				// 受信文字列を追加し､\r\nが含まれている場合は表示してクリア
				logAppender.str += rcvData;
				// Text containing CRLF is shown at once and cleared. Otherwise a lone CR or LF
				// becomes CRLF and the text is shown after the try block, so "OK\r" is shown as
				// "OK\r\n".
				if(logAppender.str.IndexOf("\r\n") != -1) {
					if(this.InvokeRequired){
						this.Invoke(action_COM_CALL);
					}else{
						action_COM_CALL.Invoke();
					}
					logAppender.str = string.Empty;
				}
				// 受信コードは \r で区切られている
				else if(logAppender.str.IndexOf("\r") != -1) {
					logAppender.str = logAppender.str.Replace("\r", "\r\n");
				}
				else if(logAppender.str.IndexOf("\n") != -1) {
					logAppender.str = logAppender.str.Replace("\n", "\r\n");
				}
			}
			catch (Exception ex )
			{
				System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")
				                                   + "MainView.cs/UsbComm_RxAvailable(): "
				                                   + "ex = " + ex.ToString());
			}

			// This also runs after a caught exception and shows whatever text was already
			// gathered.
			if(string.IsNullOrEmpty(logAppender.str) == false)
			{
				if(this.InvokeRequired){
					this.Invoke(action_COM_CALL);
				}else{
					action_COM_CALL.Invoke();
				}
			}
		}
		
		private bool ReceiveFromMic(ref string text)
		{
			byte[] readDataBuffer = new byte[256];
			var rcvCount = _usbCommHid.Receive(readDataBuffer, 0);
			// 受信文字なし時
			if(rcvCount == 0){
				return false;
			}
			
			// The first three bytes of the report are dropped, and the remaining rcvCount minus 3
			// bytes are decoded as ASCII.
			text = System.Text.Encoding.ASCII.GetString(readDataBuffer.Skip(3).Take(rcvCount - 3).ToArray());
			if(text.Length >= 3)	//文字列があるか
			{
				Byte[] bytes = Encoding.ASCII.GetBytes(text);
				Byte[] head = new Byte[3];
				System.Buffer.BlockCopy(bytes, 0, head, 0, 3);
				// The first three characters choose the message kind by comparison with
				// str_MenteMsm, str_MenteMsa and str_MenteMwt.
				if(string.Compare(Encoding.GetEncoding("Shift_JIS").GetString(head), str_MenteMsm) == 0)
				{
					System.Buffer.BlockCopy(bytes, 0, GLOBAL.bs_MenteMsm, 0, 46);
					viewModel.CommandSlotMonitorUpdateMic( GLOBAL.bs_MenteMsm, 46 );
				}
				else if(string.Compare(Encoding.GetEncoding("Shift_JIS").GetString(head), str_MenteMsa) == 0)
				{
					// Only the first 56 bytes of the spectrum reply arrive here. The flag marks
					// that a 17-character continuation report is expected next.
					System.Buffer.BlockCopy(bytes, 0, GLOBAL.bs_MenteMsa, 0, 56);
					GLOBAL.b_MenteMsaFlag = true;
				}
				else if(string.Compare(Encoding.GetEncoding("Shift_JIS").GetString(head), str_MenteMwt) == 0){
					System.Buffer.BlockCopy(bytes, 0, GLOBAL.bs_MenteMwt, 0, 8);
					viewModel.CommandWalkTestUpdateMic( GLOBAL.bs_MenteMwt, 8 );
				}
				else{
					if(GLOBAL.b_MenteMsaFlag && text.Length == 17)
					{
						// The continuation adds 16 bytes at offset 56, so 56 + 16 = 72 bytes go to
						// CommandSpeAnaUpdateMic.
						System.Buffer.BlockCopy(bytes, 0, GLOBAL.bs_MenteMsa, 56, 16);
						GLOBAL.b_MenteMsaFlag = false;
						viewModel.CommandSpeAnaUpdateMic( GLOBAL.bs_MenteMsa, 72 );
					}
					// On the version-up tab, a reply starting with 'V' replaces the version text
					// that is shown.
					if((GLOBAL.str_SelectedTabText == WX_CT200_Console.Properties.Resources.WordID_Tab_VersionUp) && (bytes[0] == 'V'))
					{
						GLOBAL.str_VerInfo = text;
						this.Invoke(new MethodInvoker(() => { txt_LogMessage.Text = GLOBAL.str_VerInfo; }));
					}
				}
			}
			return true;
		}
		
		private bool ReceiveFromPS200(ref string text)
		{
			byte[] readDataBuffer = new byte[256];
			var rcvCount = _usbCommHid.Receive(readDataBuffer, 0);
			// 受信文字なし時
			if(rcvCount == 0){
				return false;
			}
			
			text = System.Text.Encoding.ASCII.GetString(readDataBuffer.Skip(3).Take(rcvCount - 3).ToArray());
			if(text.Length >= 3)	//文字列があるか
			{
				Byte[] bytes = Encoding.ASCII.GetBytes(text);
				Byte[] head = new Byte[3];
				System.Buffer.BlockCopy(bytes, 0, head, 0, 3);
				if(GLOBAL.str_SelectedTabText == WX_CT200_Console.Properties.Resources.WordID_Tab_VersionUp)
				{
					// Only lines starting with "BBIC", "DSP" or "V" are treated as version
					// information.
					if((bytes[0] == 'B' && bytes[1] == 'B' && bytes[2] == 'I' && bytes[3] == 'C')
					   || (bytes[0] == 'D' && bytes[1] == 'S' && bytes[2] == 'P') || (bytes[0] == 'V') )
					{
						GLOBAL.set_VerInfo.Add(GLOBAL.newlineRegex.Replace(text, Environment.NewLine));
						// Entries are joined with no separator, so the newline kept in each entry
						// after newlineRegex normalisation puts each one on its own line.
						GLOBAL.str_VerInfo = string.Join(string.Empty, GLOBAL.set_VerInfo);
						this.Invoke(new MethodInvoker(() => { txt_LogMessage.Text = GLOBAL.str_VerInfo; }));
					}
				}
			}
			return true;
		}
		#endregion HID受信コールバック
	}
}
