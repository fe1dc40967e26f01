/*
 * Runs the HID link, the CDC link and the HID event provider against scenario replays. Each test
 * points a process-wide environment variable at a scenario file before creating the object that
 * reads it. The HID tests wait on semaphores released from the link's events rather than polling,
 * and one CDC test also checks that collecting a second instance leaves the shared library mapped.
 * Every class is in the links collection, so xUnit never runs them in parallel while they change
 * those variables.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The two link parts over their stand-ins: UsbHidNet.UsbCommunication with the device-link
    /// replay, UsbCDC.UsbCommunication with the loader shim and the CU replay device.
    /// </summary>
    [Collection("links")]
    public class LinkTests
    {
        /// <summary>
        /// Resolved beside the test assembly rather than the working directory, so "hid_link.txt"
        /// becomes &lt;assembly folder&gt;/scenarios/hid_link.txt however the runner is started.
        /// </summary>
        internal static string Scenario(string name)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(LinkTests).Assembly.Location), "scenarios", name);
        }

        private static byte[] Frame(string text)
        {
            byte[] t = Encoding.ASCII.GetBytes(text);
            byte[] b = new byte[t.Length + 3];
            // The high length byte is fixed at 0, so this suits texts up to 255 bytes; "ver\r\n"
            // gives 44 05 00 plus five text bytes, 8 in all, the length passed to Send below.
            b[0] = 0x44; b[1] = (byte)t.Length; b[2] = 0;
            Array.Copy(t, 0, b, 3, t.Length);
            return b;
        }

        [Fact]
        public void HidLink_InitSendReceiveResetFinish()
        {
            // Must be set before Init, because the replay device reads the path when it opens.
            Environment.SetEnvironmentVariable("USBHID_SCENARIO", Scenario("hid_link.txt"));
            var usb = new UsbHidNet.UsbCommunication();
            var connected = new SemaphoreSlim(0);
            var disconnected = new SemaphoreSlim(0);
            var rx = new SemaphoreSlim(0);
            // Handlers are attached before Init so the connect event queued on opening is not
            // missed; each Wait consumes one counted event.
            usb.DeviceConnected += () => connected.Release();
            usb.DeviceDisconnected += () => disconnected.Release();
            usb.RxAvailable += () => rx.Release();

            usb.Init(0x04DA105E, 0x04DA105E);
            Assert.True(connected.Wait(5000));

            Assert.True(usb.Send(Frame("ver\r\n"), 8));
            Assert.True(rx.Wait(5000));
            var buffer = new byte[256];
            int n = usb.Receive(buffer, 1000);
            // n includes the 3-byte header, so the text is n - 3 bytes from offset 3; "V1.23\r\n"
            // is 7 bytes, matching the length byte checked next.
            Assert.Equal("V1.23\r\n", Encoding.ASCII.GetString(buffer, 3, n - 3));
            Assert.Equal(new byte[] { 0x44, 7, 0 }, new[] { buffer[0], buffer[1], buffer[2] });
            // The same command yields a second report with its own RxAvailable, so the test waits
            // again before reading it.
            Assert.True(rx.Wait(5000));
            n = usb.Receive(buffer, 1000);
            Assert.Equal("BBIC 4.56\r", Encoding.ASCII.GetString(buffer, 3, n - 3));
            // With the queue drained and a zero timeout, Receive returns 0 at once instead of
            // blocking.
            Assert.Equal(0, usb.Receive(buffer, 0));

            usb.Send(Frame("rst\r\n"), 8);
            // The reply to "rst" is expected to drop the link and bring it back, so a disconnect
            // and then a connect must both arrive.
            Assert.True(disconnected.Wait(5000));
            Assert.True(connected.Wait(5000));

            usb.Finish();
            // After Finish, Send must report failure.
            Assert.False(usb.Send(Frame("ver\r\n"), 8));
        }
    }
}

namespace Tests
{
    [Collection("links")]
    public class CdcLinkTests
    {
        [Theory]
        [InlineData(UsbCDC.UsbDevice.WX_CX200)]
        [InlineData(UsbCDC.UsbDevice.WX_SR204_SR202)]
        public void CdcLink_OpenSendsIn64ByteBlocksReceivesCloses(UsbCDC.UsbDevice device)
        {
            Environment.SetEnvironmentVariable("USBCDC_SCENARIO", LinkTests.Scenario("cdc_link.txt"));
            Assert.True(UsbCDC.UsbCommunication.Load());
            var usb = new UsbCDC.UsbCommunication();
            usb.SelectDevice(device);
            Assert.True(usb.Open());
            // another instance made and dropped meanwhile leaves this one's drivers loaded
            NewInstance();
            // Forcing a collection and waiting for finalizers lets the dropped instance finalize
            // now, so the maps check sees whether that unloaded anything this open instance needs.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // /proc/self/maps lists the objects mapped into this process, so this check needs
            // Linux.
            Assert.Contains("libSRCOMLib.so", File.ReadAllText("/proc/self/maps"));

            // 150 bytes in 64-byte blocks give three writes of 64, 64 and 22; the values 0..149
            // keep every block's content distinct.
            var data = new byte[150];
            for (int i = 0; i < data.Length; i++) data[i] = (byte)i;
            Assert.Equal(150, usb.Send(data));

            // one reply per write: 64, 64 and 22 bytes each matched its own block
            var buffer = new byte[64];
            int n = usb.Receive(ref buffer);
            Assert.Equal(4, n);
            Assert.Equal(new byte[] { 0xA1, 0xA2, 0xA3, 0xA3 }, new[] { buffer[0], buffer[1], buffer[2], buffer[3] });
            // Once the replies are read, a second Receive gives 0.
            Assert.Equal(0, usb.Receive(ref buffer));

            usb.Close();
            // After Close, Send gives 0 and Receive gives -1.
            Assert.Equal(0, usb.Send(data));
            Assert.Equal(-1, usb.Receive(ref buffer));
        }

        /// <summary>
        /// NoInlining keeps the new object out of the test method's frame, so the collection above
        /// can reclaim it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void NewInstance()
        {
            new UsbCDC.UsbCommunication();
        }

        [Fact]
        public void CdcLink_OpenFailsWithoutUnit()
        {
            // A path that does not exist means no scenario: Open fails and Send on the unopened
            // link gives 0.
            Environment.SetEnvironmentVariable("USBCDC_SCENARIO", "/nonexistent/scenario.txt");
            var usb = new UsbCDC.UsbCommunication();
            usb.SelectDevice(UsbCDC.UsbDevice.WX_CX200);
            Assert.False(usb.Open());
            Assert.Equal(0, usb.Send(new byte[] { 1 }));
        }
    }
}

namespace Tests
{
    [Collection("links")]
    public class EventProviderTests
    {
        [Fact]
        public void Provider_AddTwiceNeedsTwoRemoves_OtherEventsStayDelivered()
        {
            Environment.SetEnvironmentVariable("USBHID_SCENARIO", LinkTests.Scenario("hid_link.txt"));
            var link = (UsbHid.IDeviceLink)Microsoft.VisualBasic.Interaction.CreateObject("UsbHid.DeviceLink");
            var provider = new UsbHid._IDeviceLinkEvents_EventProvider(link);
            int rx = 0, connected = 0;
            var rxSignal = new SemaphoreSlim(0);
            var connectedSignal = new SemaphoreSlim(0);
            UsbHid._IDeviceLinkEvents_RxAvailableEventHandler onRx = () => { Interlocked.Increment(ref rx); rxSignal.Release(); };
            provider.add_DeviceConnected(() => { Interlocked.Increment(ref connected); connectedSignal.Release(); });
            provider.add_RxAvailable(onRx);
            // The same delegate added twice counts twice: two reports per ver command times two
            // registrations gives the 4 calls awaited below.
            provider.add_RxAvailable(onRx);

            Assert.Equal(0, link.Open(1, 1));
            Assert.True(connectedSignal.Wait(5000));
            byte[] ver = { 0x44, 5, 0, (byte)'v', (byte)'e', (byte)'r', 13, 10 };
            link.Write(ver, ver.Length);
            for (int i = 0; i < 4; i++) Assert.True(rxSignal.Wait(5000));   // 2 reports x 2 sinks
            Assert.Equal(4, rx);

            // One remove drops only one registration, so the next write adds 2 calls for 6; the
            // 300 ms wait confirms no third.
            provider.remove_RxAvailable(onRx);
            link.Write(ver, ver.Length);
            for (int i = 0; i < 2; i++) Assert.True(rxSignal.Wait(5000));
            Assert.False(rxSignal.Wait(300));
            Assert.Equal(6, rx);

            // the DeviceConnected handler is still delivered after the RxAvailable removals
            provider.remove_RxAvailable(onRx);
            link.Write(ver, ver.Length);
            // With both registrations gone, the write raises no handler, while the reopen still
            // delivers DeviceConnected, making connected 2.
            link.Open(1, 1);
            Assert.True(connectedSignal.Wait(5000));
            Assert.False(rxSignal.Wait(300));
            Assert.Equal(2, connected);
            link.Close();
        }
    }
}
