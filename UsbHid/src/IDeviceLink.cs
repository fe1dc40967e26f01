namespace UsbHid {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// デバイスリンク（HIDユニットへの窓口）。
    /// The device link: opens a unit by its USB id (vendor id in the upper 16 bits, product id
    /// in the lower), writes and reads its reports, and fires _IDeviceLinkEvents.
    /// </summary>
    [Guid("5e0c1a47-2b3d-4c8e-9f61-7d2a4b8c0e13")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDeviceLink {
        
        /// <summary>
        /// Starts watching for a unit with usbId (or with reconnectId after a reset). The link
        /// fires DeviceConnected when such a unit is there. Returns 0 on success.
        /// </summary>
        int Open(uint usbId, uint reconnectId);
        
        /// <summary>
        /// Stops watching and drops the unit; no event is fired.
        /// </summary>
        void Close();
        
        /// <summary>
        /// Writes one output report. Returns the number of bytes written, or -1.
        /// </summary>
        int Write(byte[] data, int length);
        
        /// <summary>
        /// Takes the oldest input report into buffer, waiting at most timeout ms. Returns its
        /// byte count, or 0 when none is waiting.
        /// </summary>
        int Read(byte[] buffer, int timeout);
    }
}
