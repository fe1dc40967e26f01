/*
 * Runs the CU unit protocol over a UsbCDC link shared by all instances, with two background
 * threads per connection: a reader that cuts the byte stream into frames and routes each one, and
 * a dispatcher that raises RxAvailable while frames are queued, so that its handler can pull them
 * with Receive. Commands run one at a time. Each command registers the reply code it expects
 * before it sends, and the reader gives it the first frame with that code. All shared state is
 * guarded by _lock, whose Monitor pulses wake every waiter. A generation number, raised by Open
 * and Close, makes the threads of an earlier connection exit.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using UsbCDC;

namespace ComProtocol
{
    /// <summary>
    /// CUユニットとの通信プロトコル（USB CDC）
    /// The CU unit's protocol over UsbCDC.UsbCommunication. Every frame on the wire is
    /// [length low][length high][code][payload...], the length counting code and payload.
    /// A command waits for the reply frame of its code; data frames (slot monitor, spectrum,
    /// walk test, coax, log, alive and text frames) are always handed to RxAvailable/Receive too.
    /// </summary>
    public class CommunicationProtocolCU
    {
        #region コマンドコード
        /// <summary>
        /// The first byte of every frame is its code; most commands expect a reply that repeats
        /// their own code, but the coax status request 0x14 is answered by a 0xD5 frame.
        /// </summary>
        public const byte CMD_CONFIRM_CONNECT = 0x01;
        public const byte CMD_SELECT_TEST_DEVICE = 0x02;
        public const byte CMD_SELECT_TEST_CPU = 0x03;
        public const byte CMD_GET_DEVICE_VERSION = 0x04;
        public const byte CMD_GET_DEVICE_VERSION_SE = 0x05;
        public const byte CMD_GET_DEVICE_VERSION_ASFPGA = 0x06;
        public const byte CMD_SLOT_MONITOR = 0x10;
        public const byte CMD_SPECTRUM_ANALYZER = 0x11;
        public const byte CMD_WALK_TEST = 0x12;
        public const byte CMD_WALK_TEST_MIC_CH = 0x13;
        public const byte CMD_COAX_TRANSFORM_STATUS = 0x14;
        public const byte CMD_COAX_TRANS_QUALITY = 0x15;
        public const byte CMD_GET_LOG = 0x20;
        public const byte CMD_VERSION_UP_START = 0x30;
        public const byte CMD_VERSION_UP_DATA = 0x31;
        public const byte CMD_VERSION_UP_END = 0x32;
        public const byte CMD_KEEP_ALIVE = 0xAF;            // 応答も 0xAF (175)
        public const byte FRAME_COAX_TRANSFORM = 0xD5;      // 213
        #endregion

        #region 数値定義
        /// <summary>
        /// Milliseconds to wait for a reply from an ordinary command; VersionUpEnd waits 10000 ms
        /// instead.
        /// </summary>
        private const int COMMAND_TIMEOUT = 1000;
        private const int VERSION_UP_END_TIMEOUT = 10000;
        /// <summary>
        /// ユニットが自ら送るデータフレーム（RxAvailableへ渡す）
        /// </summary>
        private static readonly byte[] DataCodes = { 162, 164, 174, 175, 176, 199, 213, 214 };
        #endregion

        #region イベント
        public delegate void DeviceConnectedEventHandler();
        public delegate void DeviceDisconnectedEventHandler();
        public delegate void RxAvailableEventHandler();
        public event DeviceConnectedEventHandler DeviceConnected;
        public event DeviceDisconnectedEventHandler DeviceDisconnected;
        public event RxAvailableEventHandler RxAvailable;
        #endregion

        #region メンバー変数
        /// <summary>
        /// ドライバのハンドルは全インスタンス共通なので、通信クラスも1つだけ持つ
        /// (its finalizer would unload the drivers of every instance).
        /// </summary>
        private static readonly UsbCommunication _usb = new UsbCommunication();
        /// <summary>
        /// Guards the frame queue, the receive buffer, the open flag, the generation and both wait
        /// fields; every Monitor.Wait and PulseAll in the class uses this object.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Only one reply code can be awaited at a time, so this lock makes each Command finish
        /// before the next one starts.
        /// </summary>
        private readonly object _commandLock = new object();
        /// <summary>
        /// Keeps the bytes of two frames from interleaving when commands and outside callers send
        /// at the same time.
        /// </summary>
        private readonly object _sendLock = new object();
        /// <summary>
        /// Complete frames with the length prefix removed, code first, waiting to be taken by
        /// Receive.
        /// </summary>
        private readonly Queue<byte[]> _frames = new Queue<byte[]>();
        /// <summary>
        /// Bytes from the reader that do not yet form a complete frame.
        /// </summary>
        private readonly List<byte> _rxBuffer = new List<byte>();
        private bool _isOpen = false;
        /// <summary>
        /// Each thread keeps the value current when it started and exits as soon as this differs,
        /// so at most one reader and one dispatcher act on the current connection.
        /// </summary>
        private int _generation = 0;
        /// <summary>
        /// -1 means no command is waiting; no frame code, which is 0 to 255, can match it.
        /// </summary>
        private int _waitCode = -1;
        /// <summary>
        /// The reply taken for the waiting command; once it is set, further frames with the same
        /// code go to the queue.
        /// </summary>
        private byte[] _waitReply = null;
        #endregion

        #region 接続
        public void SelectDevice(UsbDevice usbDevice)
        {
            _usb.SelectDevice(usbDevice);
        }

        /// <summary>
        /// 接続：成功するとDeviceConnectedを発生させ、受信を始める
        /// </summary>
        public bool Open()
        {
            // A second Open on an open instance starts no new threads and raises no event.
            if (_isOpen)
            {
                return true;
            }
            if (!_usb.Open())
            {
                return false;
            }
            // Bytes and frames left from an earlier connection are dropped before the threads
            // start, and both threads get the new generation number.
            int generation;
            lock (_lock)
            {
                _frames.Clear();
                _rxBuffer.Clear();
                _isOpen = true;
                generation = ++_generation;
            }
            StartThread(() => ReadLoop(generation), "CU reader");
            StartThread(() => DispatchLoop(generation), "CU dispatcher");
            // Raised on the caller's thread after both threads are running.
            DeviceConnected?.Invoke();
            return true;
        }

        /// <summary>
        /// 切断：接続中ならDeviceDisconnectedを発生させる
        /// </summary>
        public void Close()
        {
            lock (_lock)
            {
                if (!_isOpen)
                {
                    return;
                }
                _isOpen = false;
                // Raising the generation makes this connection's reader and dispatcher exit at
                // their next check; PulseAll wakes the dispatcher, Receive and Command at once
                // instead of after their timeouts.
                _generation++;
                _frames.Clear();
                Monitor.PulseAll(_lock);
            }
            // _lock is already released here, so handlers of DeviceDisconnected can call back into
            // this class.
            _usb.Close();
            DeviceDisconnected?.Invoke();
        }

        private static void StartThread(ThreadStart start, string name)
        {
            // Background threads do not keep the process alive if Close is never called.
            var thread = new Thread(start) { IsBackground = true, Name = name };
            thread.Start();
        }
        #endregion

        #region 受信
        private void ReadLoop(int generation)
        {
            // Each read fills up to this 64-byte block; frames may span several blocks or share
            // one.
            byte[] block = new byte[64];
            while (true)
            {
                lock (_lock)
                {
                    if (generation != _generation) return;
                }
                int count = _usb.Receive(ref block);
                if (count <= 0)
                {
                    // When nothing was read, the thread pauses 1 ms before trying again instead of
                    // spinning.
                    Thread.Sleep(1);
                    continue;
                }
                lock (_lock)
                {
                    // Checked again after the read, since Close or a new Open may have happened
                    // during it; the bytes read are then dropped.
                    if (generation != _generation) return;
                    for (int i = 0; i < count; i++) _rxBuffer.Add(block[i]);
                    while (_rxBuffer.Count >= 2)
                    {
                        // The length is little-endian. Example: 03 00 04 01 02 gives length 3 and
                        // frame {04 01 02}, and 5 bytes are removed; with only 4 bytes buffered
                        // the loop breaks and waits for more.
                        int length = _rxBuffer[0] | (_rxBuffer[1] << 8);
                        // A zero length is skipped two bytes at a time, because Route reads
                        // frame[0] and a frame needs at least a code byte.
                        if (length == 0)
                        {
                            _rxBuffer.RemoveRange(0, 2);
                            continue;
                        }
                        if (_rxBuffer.Count < length + 2) break;
                        byte[] frame = _rxBuffer.GetRange(2, length).ToArray();
                        _rxBuffer.RemoveRange(0, length + 2);
                        // Route runs while _lock is held, which its PulseAll requires.
                        Route(frame);
                    }
                }
            }
        }

        /// <summary>
        /// 応答待ちのコマンドへ渡すか、受信キューへ入れる（データフレームは両方）
        /// </summary>
        private void Route(byte[] frame)
        {
            // Only the first frame with the awaited code is taken, because Command resets
            // _waitReply to null before sending.
            bool taken = (_waitCode == frame[0] && _waitReply == null);
            if (taken)
            {
                _waitReply = frame;
            }
            // Frames not taken are queued; data codes are queued even when taken.
            if (!taken || Array.IndexOf(DataCodes, frame[0]) >= 0)
            {
                _frames.Enqueue(frame);
            }
            // Wakes a Command waiting for its reply as well as Receive and the dispatcher waiting
            // for frames.
            Monitor.PulseAll(_lock);
        }

        private void DispatchLoop(int generation)
        {
            while (true)
            {
                int before;
                lock (_lock)
                {
                    // The 50 ms timeout also rechecks whether RxAvailable has gained a subscriber,
                    // since subscribing does not pulse the lock.
                    while (generation == _generation && (_frames.Count == 0 || RxAvailable == null))
                    {
                        Monitor.Wait(_lock, 50);
                    }
                    if (generation != _generation) return;
                    // The count before the call lets the loop tell afterwards whether the handler
                    // took any frames.
                    before = _frames.Count;
                }
                // Raised outside _lock, so the handler can call Receive, which needs the lock; it
                // runs on the dispatcher thread.
                RxAvailable?.Invoke();
                lock (_lock)
                {
                    // 受信処理が取り出さなかった場合は少し待つ
                    if (generation == _generation && _frames.Count >= before)
                    {
                        Monitor.Wait(_lock, 20);
                    }
                }
            }
        }

        /// <summary>
        /// 受信フレームを1つ取り出す（frameの長さ＝length）
        /// </summary>
        public bool Receive(out byte[] frame, ref int length, int timeout)
        {
            // The deadline is fixed once and the time left is recomputed after each wake, so
            // pulses for other frames do not stretch the total wait; a timeout of zero or less
            // returns false at once on an empty queue.
            DateTime limit = DateTime.Now.AddMilliseconds(timeout);
            lock (_lock)
            {
                while (_frames.Count == 0)
                {
                    int left = (int)(limit - DateTime.Now).TotalMilliseconds;
                    if (left <= 0)
                    {
                        frame = null;
                        return false;
                    }
                    Monitor.Wait(_lock, left);
                }
                // Frames come out in arrival order; length is set only on success and is left
                // unchanged on timeout.
                frame = _frames.Dequeue();
                length = frame.Length;
                return true;
            }
        }
        #endregion

        #region 送信
        /// <summary>
        /// 送信：長さを付けて送る（data[0]がコード）
        /// </summary>
        public bool Send(byte[] data)
        {
            // Example: data {0x01} becomes {01 00 01}; 300 data bytes give a prefix of 0x2C, 0x01.
            byte[] frame = new byte[data.Length + 2];
            frame[0] = (byte)(data.Length & 0xff);
            frame[1] = (byte)(data.Length >> 8);
            Array.Copy(data, 0, frame, 2, data.Length);
            lock (_sendLock)
            {
                // Returns false while closed without touching the link; success needs the whole
                // frame, prefix included, reported as sent.
                return _isOpen && _usb.Send(frame) == frame.Length;
            }
        }

        /// <summary>
        /// コマンドを送り、replyCodeの応答を待つ（時間内に応答がなければnull）
        /// </summary>
        private byte[] Command(byte replyCode, int timeout, params byte[] data)
        {
            lock (_commandLock)
            {
                lock (_lock)
                {
                    // The wait is registered before sending, so a reply that arrives before this
                    // thread starts waiting is still caught.
                    _waitCode = replyCode;
                    _waitReply = null;
                }
                try
                {
                    if (!Send(data))
                    {
                        // The finally block still clears the wait fields on this early return.
                        return null;
                    }
                    DateTime limit = DateTime.Now.AddMilliseconds(timeout);
                    lock (_lock)
                    {
                        // Returns null on timeout; wakes caused by other frames only recompute the
                        // time left.
                        while (_waitReply == null)
                        {
                            int left = (int)(limit - DateTime.Now).TotalMilliseconds;
                            if (left <= 0) break;
                            Monitor.Wait(_lock, left);
                        }
                        return _waitReply;
                    }
                }
                finally
                {
                    lock (_lock)
                    {
                        // Once cleared, later frames with this code go to the queue instead.
                        _waitCode = -1;
                        _waitReply = null;
                    }
                }
            }
        }

        /// <summary>
        /// 結果バイト（0:正常）付きの応答を待つコマンド
        /// </summary>
        private bool CommandOk(params byte[] data)
        {
            // The awaited reply code is the command's own code; reply[1] is the result, 0 meaning
            // success, and a reply shorter than 2 bytes counts as failure.
            byte[] reply = Command(data[0], COMMAND_TIMEOUT, data);
            return reply != null && reply.Length >= 2 && reply[1] == 0;
        }
        #endregion

        #region コマンド
        /// <summary>
        /// SR接続確認：status（1:アプリ動作中 0:アプリなし）、Aモデル、ペアモード
        /// </summary>
        public bool ConfirmConnectSR(int timeout, ref int status, ref bool aModel, ref bool pairMode)
        {
            // The reply layout is code, status, A-model flag and pair-mode flag; with fewer than 4
            // bytes the method returns false and leaves all three outputs unchanged.
            byte[] reply = Command(CMD_CONFIRM_CONNECT, timeout, CMD_CONFIRM_CONNECT);
            if (reply == null || reply.Length < 4)
            {
                return false;
            }
            status = reply[1];
            aModel = reply[2] != 0;
            pairMode = reply[3] != 0;
            return true;
        }

        /// <summary>
        /// 生存監視：応答（175）のステータスが0なら正常
        /// </summary>
        public bool KeepAliveSR()
        {
            // The 175 reply is also queued as a data frame, so RxAvailable handlers see it as
            // well.
            byte[] reply = Command(CMD_KEEP_ALIVE, COMMAND_TIMEOUT, CMD_KEEP_ALIVE);
            return reply != null && reply.Length >= 2 && reply[1] == 0;
        }

        public bool SelectTestDevice(int device)
        {
            // The cast keeps only the low byte of device.
            return CommandOk(CMD_SELECT_TEST_DEVICE, (byte)device);
        }

        public bool SelectTestCPU(byte cpu)
        {
            return CommandOk(CMD_SELECT_TEST_CPU, cpu);
        }

        public bool SlotMonitor(byte ch, byte on)
        {
            return CommandOk(CMD_SLOT_MONITOR, ch, on);
        }

        public bool SimpleSpectrumAnalyzer(byte ch, byte on)
        {
            return CommandOk(CMD_SPECTRUM_ANALYZER, ch, on);
        }

        public bool WalkTest(byte ch, byte on)
        {
            return CommandOk(CMD_WALK_TEST, ch, on);
        }

        /// <summary>
        /// ウォークテストのマイクチャンネル取得：コード＋16チャンネル（0xFF:なし）
        /// </summary>
        public bool WalkTestGetMicCh(out byte[] data, ref int count)
        {
            data = Command(CMD_WALK_TEST_MIC_CH, COMMAND_TIMEOUT, CMD_WALK_TEST_MIC_CH);
            // A reply shorter than code plus 16 channels returns false, but data still holds it
            // and count stays unchanged.
            if (data == null || data.Length < 17)
            {
                return false;
            }
            count = data.Length;
            return true;
        }

        /// <summary>
        /// 同軸伝送系状態取得：応答は213フレーム（8アンテナ分）で、画面へも渡る
        /// </summary>
        public bool GetCoaxTransformStatus(ref byte[] status)
        {
            // Example: a 9-byte reply into an 8-byte status array copies reply bytes 1 to 8; a
            // shorter reply fills only the front of status and leaves the rest as it was.
            byte[] reply = Command(FRAME_COAX_TRANSFORM, COMMAND_TIMEOUT, CMD_COAX_TRANSFORM_STATUS);
            if (reply == null)
            {
                return false;
            }
            Array.Copy(reply, 1, status, 0, Math.Min(status.Length, reply.Length - 1));
            return true;
        }

        public bool GetCoaxTransQltyStatus(byte ch, byte on)
        {
            return CommandOk(CMD_COAX_TRANS_QUALITY, ch, on);
        }

        /// <summary>
        /// バージョン取得：dataの先頭はコマンドコード、responseはその長さ
        /// </summary>
        public bool GetDeviceVersion(out byte[] data, ref int response)
        {
            data = Command(CMD_GET_DEVICE_VERSION, COMMAND_TIMEOUT, CMD_GET_DEVICE_VERSION);
            return Response(data, ref response);
        }

        public bool GetDeviceVersionSE(out byte[] data, ref int response, int index)
        {
            data = Command(CMD_GET_DEVICE_VERSION_SE, COMMAND_TIMEOUT, CMD_GET_DEVICE_VERSION_SE, (byte)index);
            return Response(data, ref response);
        }

        public bool GetDeviceVersionASFPGA(out byte[] data, ref int response)
        {
            data = Command(CMD_GET_DEVICE_VERSION_ASFPGA, COMMAND_TIMEOUT, CMD_GET_DEVICE_VERSION_ASFPGA);
            // A reply shorter than 6 bytes is treated as no reply.
            if (data != null && data.Length < 6)
            {
                data = null;
            }
            return Response(data, ref response);
        }

        private static bool Response(byte[] data, ref int response)
        {
            if (data == null)
            {
                return false;
            }
            // The length counts the code byte at data[0] as well.
            response = data.Length;
            return true;
        }

        /// <summary>
        /// ログ取得要求：件数と時間が返り、続いて174フレーム、最後に175フレームが届く
        /// </summary>
        public bool GetLog(ref int count, ref int time)
        {
            // The reply needs 9 bytes: code, then count and time as 4 bytes each, read by
            // BitConverter in the machine's byte order.
            byte[] reply = Command(CMD_GET_LOG, COMMAND_TIMEOUT, CMD_GET_LOG);
            if (reply == null || reply.Length < 9)
            {
                return false;
            }
            count = BitConverter.ToInt32(reply, 1);
            time = BitConverter.ToInt32(reply, 5);
            return true;
        }

        /// <summary>
        /// バージョンアップ開始：ユニット、デバイス、DSPフラグ、総バイト数
        /// </summary>
        public bool VersionUpStart(byte unit, byte device, byte dspFlag, int totalLength)
        {
            // The payload is code, unit, device, DSP flag and four length bytes in machine order;
            // on a little-endian machine 0x00012345 is sent as 45 23 01 00.
            byte[] length = BitConverter.GetBytes(totalLength);
            return CommandOk(CMD_VERSION_UP_START, unit, device, dspFlag, length[0], length[1], length[2], length[3]);
        }

        /// <summary>
        /// バージョンアップデータ：アドレスとデータ
        /// </summary>
        public bool VersionUpData(uint address, byte[] data)
        {
            // Five header bytes, the code and a 4-byte address in machine order, come before the
            // data; with the length prefix the wire frame is 7 plus data.Length bytes.
            byte[] command = new byte[5 + data.Length];
            command[0] = CMD_VERSION_UP_DATA;
            Array.Copy(BitConverter.GetBytes(address), 0, command, 1, 4);
            Array.Copy(data, 0, command, 5, data.Length);
            return CommandOk(command);
        }

        public bool VersionUpEnd()
        {
            // Same result check as CommandOk, with the longer timeout for the end of an update.
            byte[] reply = Command(CMD_VERSION_UP_END, VERSION_UP_END_TIMEOUT, CMD_VERSION_UP_END);
            return reply != null && reply.Length >= 2 && reply[1] == 0;
        }
        #endregion
    }
}
