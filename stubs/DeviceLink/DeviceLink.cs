// Stand-in for the HID device-link COM server and the HID unit behind it (mic or PS unit),
// for machines without the driver or the unit. A plain replay device: Open reads the scenario
// file named by USBHID_SCENARIO. A line "> text" starts a block: when a command text sent in the
// 0x44 frame (ID, length LE, text) begins with that text, each "< text" line that follows is
// delivered as one report in the same 3-byte header, firing RxAvailable, after the unit's answer
// time (20 ms). "< !reset" drops the link (DeviceDisconnected) and brings it back
// (DeviceConnected) a moment later. A line "~ MS" holds back the replies after it by MS
// milliseconds. In texts, \r, \n, \\ and \xHH are escapes. Lines starting with '#' are comments.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Threading;
using UsbHid;

namespace UsbHidStub
{
    [ProgId("UsbHid.DeviceLink")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DeviceLink : IDeviceLink, IConnectionPointContainer, IConnectionPoint
    {
        private const int ResetMilliseconds = 300;
        private const int AnswerMilliseconds = 20;
        private const string Pause = "\0pause ";

        private sealed class Block
        {
            public string Match;
            public readonly List<string> Replies = new List<string>();
        }

        private readonly object _lock = new object();
        private readonly Dictionary<int, _IDeviceLinkEvents> _sinks = new Dictionary<int, _IDeviceLinkEvents>();
        private readonly Queue<byte[]> _reports = new Queue<byte[]>();
        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        private List<Block> _blocks = new List<Block>();
        private int _nextCookie = 1;
        private bool _open;

        public DeviceLink()
        {
            var worker = new Thread(() => { foreach (Action action in _work.GetConsumingEnumerable()) action(); });
            worker.IsBackground = true;
            worker.Start();
        }

        #region IDeviceLink
        public int Open(uint usbId, uint reconnectId)
        {
            string path = Environment.GetEnvironmentVariable("USBHID_SCENARIO");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return -1;
            }
            List<Block> blocks = Load(path);
            lock (_lock)
            {
                _blocks = blocks;
                _reports.Clear();
                _open = true;
            }
            _work.Add(() => { if (_open) Fire(s => s.DeviceConnected()); });
            return 0;
        }

        public void Close()
        {
            lock (_lock)
            {
                _open = false;
                _reports.Clear();
            }
        }

        public int Write(byte[] data, int length)
        {
            if (!_open || data == null || length < 3 || data[0] != 0x44)
            {
                return -1;
            }
            int textLength = Math.Min(data[1] | (data[2] << 8), length - 3);
            string text = Encoding.ASCII.GetString(data, 3, textLength);
            Block match = null;
            lock (_lock)
            {
                foreach (Block block in _blocks)
                {
                    if (text.StartsWith(block.Match, StringComparison.Ordinal))
                    {
                        match = block;
                        break;
                    }
                }
            }
            if (match != null)
            {
                _work.Add(() => Thread.Sleep(AnswerMilliseconds));
                foreach (string reply in match.Replies)
                {
                    string r = reply;
                    if (r.StartsWith(Pause, StringComparison.Ordinal)) _work.Add(() => Thread.Sleep(int.Parse(r.Substring(Pause.Length))));
                    else _work.Add(() => Deliver(r));
                }
            }
            return length;
        }

        public int Read(byte[] buffer, int timeout)
        {
            DateTime limit = DateTime.Now.AddMilliseconds(timeout);
            lock (_lock)
            {
                while (_reports.Count == 0)
                {
                    int left = (int)(limit - DateTime.Now).TotalMilliseconds;
                    if (left <= 0) return 0;
                    Monitor.Wait(_lock, left);
                }
                byte[] report = _reports.Dequeue();
                int count = Math.Min(report.Length, buffer.Length);
                Array.Copy(report, buffer, count);
                return count;
            }
        }
        #endregion

        #region 再生
        private void Deliver(string reply)
        {
            if (!_open) return;
            if (reply == "!reset")
            {
                Fire(s => s.DeviceDisconnected());
                Thread.Sleep(ResetMilliseconds);
                if (_open) Fire(s => s.DeviceConnected());
                return;
            }
            byte[] text = Encoding.ASCII.GetBytes(Unescape(reply));
            byte[] report = new byte[text.Length + 3];
            report[0] = 0x44;
            report[1] = (byte)(text.Length & 0xff);
            report[2] = (byte)(text.Length >> 8);
            Array.Copy(text, 0, report, 3, text.Length);
            lock (_lock)
            {
                _reports.Enqueue(report);
                Monitor.PulseAll(_lock);
            }
            Fire(s => s.RxAvailable());
        }

        private void Fire(Action<_IDeviceLinkEvents> call)
        {
            List<_IDeviceLinkEvents> sinks;
            lock (_lock)
            {
                sinks = new List<_IDeviceLinkEvents>(_sinks.Values);
            }
            foreach (_IDeviceLinkEvents sink in sinks)
            {
                try
                {
                    call(sink);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("DeviceLink stub: sink threw " + ex);
                }
            }
        }

        private static List<Block> Load(string path)
        {
            var blocks = new List<Block>();
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.TrimStart();
                if (line.StartsWith(">"))
                {
                    blocks.Add(new Block { Match = Unescape(line.Substring(1).Trim()) });
                }
                else if (line.StartsWith("<") && blocks.Count > 0)
                {
                    blocks[blocks.Count - 1].Replies.Add(line.Substring(1).Trim());
                }
                else if (line.StartsWith("~") && blocks.Count > 0)
                {
                    blocks[blocks.Count - 1].Replies.Add(Pause + int.Parse(line.Substring(1).Trim()));
                }
            }
            return blocks;
        }

        private static string Unescape(string text)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c != '\\' || i + 1 >= text.Length)
                {
                    sb.Append(c);
                    continue;
                }
                char e = text[++i];
                if (e == 'r') sb.Append('\r');
                else if (e == 'n') sb.Append('\n');
                else if (e == 'x' && i + 2 < text.Length)
                {
                    sb.Append((char)Convert.ToByte(text.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else sb.Append(e);
            }
            return sb.ToString();
        }
        #endregion

        #region IConnectionPointContainer / IConnectionPoint
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            // This stub throws NotSupportedException, whereas a COM connection point container
            // returns an enumerator of its connection points; only FindConnectionPoint reaches the
            // events here.
            throw new NotSupportedException();
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(_IDeviceLinkEvents).GUID)
            {
                throw new COMException("no connection point", unchecked((int)0x80040200));
            }
            ppCP = this;
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            pIID = typeof(_IDeviceLinkEvents).GUID;
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            ppCPC = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (_lock)
            {
                pdwCookie = _nextCookie++;
                // A sink lacking the events interface fails here with InvalidCastException, where
                // IConnectionPoint.Advise returns CONNECT_E_CANNOTCONNECT.
                _sinks.Add(pdwCookie, (_IDeviceLinkEvents)pUnkSink);
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (_lock)
            {
                // An unknown cookie is silently ignored in this stub, where
                // IConnectionPoint.Unadvise returns CONNECT_E_NOCONNECTION.
                _sinks.Remove(dwCookie);
            }
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            // This stub throws instead of returning an enumerator of the current sinks as
            // IConnectionPoint does.
            throw new NotSupportedException();
        }
        #endregion
    }
}
