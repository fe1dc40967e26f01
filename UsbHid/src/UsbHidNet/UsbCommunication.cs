/*
 * Wraps the device link COM object, created from the ProgID "UsbHid.DeviceLink", behind Init,
 * Finish, Receive and Send, and raises its connect, disconnect and receive-ready events again as
 * this class's own events. Init creates the object and its event subscription only on the first
 * call, and opens the link with the two USB IDs on every call. Finish closes the link but keeps
 * the object, so a later Init reopens the same link. Before the first Init, Receive returns 0 and
 * Send returns false without touching COM.
 */
using System.Diagnostics;

using UsbHid;

namespace UsbHidNet
{
    /// <summary>
    /// HIDユニット（マイク・PS）との通信クラス
    /// The HID link to the mic and PS units, over the device link COM server.
    /// </summary>
    public class UsbCommunication
    {
        #region デリゲート
        public delegate void DeviceConnectedEventHandler();
        public delegate void DeviceDisconnectedEventHandler();
        public delegate void RxAvailableEventHandler();
        #endregion

        #region イベント
        public event DeviceConnectedEventHandler DeviceConnected;
        public event DeviceDisconnectedEventHandler DeviceDisconnected;
        public event RxAvailableEventHandler RxAvailable;
        #endregion

        #region メンバー変数
        /// <summary>
        /// デバイスリンク（初回のInitで生成）
        /// </summary>
        private IDeviceLink _link = null;
        /// <summary>
        /// リンクのイベント購読。リンク1つにつき1回だけ作り、保持する
        /// (the provider's last remove releases the connection point with ReleaseComObject).
        /// </summary>
        private _IDeviceLinkEvents_EventProvider _events = null;
        #endregion

        #region USBデバイス関係
        /// <summary>
        /// 通信開始
        /// </summary>
        /// <param name="usbId">ユニットのUSB ID</param>
        /// <param name="reconnectId">リセット後のUSB ID</param>
        public void Init(uint usbId, uint reconnectId)
        {
            // The object and its three subscriptions are made once, so repeated Init calls never
            // add a handler twice and forwarded events fire once each.
            if (_link == null)
            {
                _link = (IDeviceLink)Microsoft.VisualBasic.Interaction.CreateObject("UsbHid.DeviceLink");
                _events = new _IDeviceLinkEvents_EventProvider(_link);
                _events.add_DeviceConnected(OnDeviceConnected);
                _events.add_DeviceDisconnected(OnDeviceDisconnected);
                _events.add_RxAvailable(OnRxAvailable);
            }
            // A non-zero result is only written to the trace; Init returns normally, so callers
            // learn of a failed open only through later Send or Receive results.
            int ret = _link.Open(usbId, reconnectId);
            if (ret != 0)
            {
                Trace.WriteLine("DeviceLink Open Failed. result=" + ret);
            }
        }

        /// <summary>
        /// 通信終了
        /// </summary>
        public void Finish()
        {
            if (_link != null)
            {
                // Only the link is closed; _link and _events stay set, so the subscriptions
                // survive and the next Init can reopen without creating anything.
                _link.Close();
            }
        }

        /// <summary>
        /// 受信（1レポート）
        /// </summary>
        /// <returns>受信バイト数（先頭3バイトはヘッダ）</returns>
        public int Receive(byte[] buffer, int timeout)
        {
            if (_link == null)
            {
                return 0;
            }
            // Whatever Read returns is passed through unchanged, including its count and any error
            // value.
            return _link.Read(buffer, timeout);
        }

        /// <summary>
        /// 送信
        /// </summary>
        public bool Send(byte[] data, uint length)
        {
            if (_link == null)
            {
                return false;
            }
            // Success means Write reported exactly length bytes; a partial write counts as
            // failure.
            return _link.Write(data, (int)length) == (int)length;
        }
        #endregion

        #region イベント転送
        private void OnDeviceConnected()
        {
            // The delegate is copied to a local first, so an unsubscribe between the null check
            // and the call cannot leave a null to invoke.
            DeviceConnectedEventHandler handler = DeviceConnected;
            if (handler != null) handler();
        }

        private void OnDeviceDisconnected()
        {
            DeviceDisconnectedEventHandler handler = DeviceDisconnected;
            if (handler != null) handler();
        }

        private void OnRxAvailable()
        {
            RxAvailableEventHandler handler = RxAvailable;
            if (handler != null) handler();
        }
        #endregion
    }
}
