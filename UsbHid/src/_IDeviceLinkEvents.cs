/*
 * Declares the COM event side of the device link: the dispatch interface it calls with four
 * events, one delegate type per event, the add/remove contract for subscribing, the sink object
 * registered for each subscription, and the event provider's finalizer and release logic. A sink
 * turns each incoming dispatch call into a call to its delegate when one is set. The provider
 * keeps its sinks with their connection cookies. When the provider is finalized, Release withdraws
 * every sink from the connection point by cookie, releases the connection point and clears both
 * fields, so a second Release does nothing.
 */
namespace UsbHid {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// デバイスリンクの送出インターフェース（ディスパッチ）。
    /// The outgoing interface of the device link; its IID is the one the provider asks the
    /// container for in Init().
    /// </summary>
    [Guid("3a1031bf-1d1b-47cd-8dc9-46127fe5f58a")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IDeviceLinkEvents {
        
        /// <summary>
        /// Through IDispatch the source calls these methods by DispId, not by their order in the
        /// interface, so changing an ID breaks delivery of that event.
        /// </summary>
        [DispId(1)]
        void DeviceConnected();
        
        [DispId(2)]
        void DeviceDisconnected();
        
        [DispId(3)]
        void RxAvailable();
        
        /// <summary>
        /// UsbCommunication subscribes only the first three events, so this one reaches a handler
        /// only if some other code calls add_FwuStatus.
        /// </summary>
        [DispId(4)]
        void FwuStatus();
    }
    
    public delegate void _IDeviceLinkEvents_DeviceConnectedEventHandler();
    
    public delegate void _IDeviceLinkEvents_DeviceDisconnectedEventHandler();
    
    public delegate void _IDeviceLinkEvents_RxAvailableEventHandler();
    
    public delegate void _IDeviceLinkEvents_FwuStatusEventHandler();
    
    /// <summary>
    /// イベントの登録・解除（プロバイダが書く add_/remove_ の形）。
    /// The add_/remove_ methods in the form the provider writes them.
    /// </summary>
    public interface _IDeviceLinkEvents_Event {
        
        /// <summary>
        /// Each add_ and remove_ pair takes one delegate; the sink built for it carries that
        /// delegate and its cookie.
        /// </summary>
        void add_DeviceConnected(_IDeviceLinkEvents_DeviceConnectedEventHandler eventSink);
        
        void remove_DeviceConnected(_IDeviceLinkEvents_DeviceConnectedEventHandler eventSink);
        
        void add_DeviceDisconnected(_IDeviceLinkEvents_DeviceDisconnectedEventHandler eventSink);
        
        void remove_DeviceDisconnected(_IDeviceLinkEvents_DeviceDisconnectedEventHandler eventSink);
        
        void add_RxAvailable(_IDeviceLinkEvents_RxAvailableEventHandler eventSink);
        
        void remove_RxAvailable(_IDeviceLinkEvents_RxAvailableEventHandler eventSink);
        
        void add_FwuStatus(_IDeviceLinkEvents_FwuStatusEventHandler eventSink);
        
        void remove_FwuStatus(_IDeviceLinkEvents_FwuStatusEventHandler eventSink);
    }
    
    /// <summary>
    /// 1購読につき1つ作られるシンク。設定されたデリゲートだけを呼ぶ。
    /// One sink per subscription; each call invokes its delegate when it is set.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class _IDeviceLinkEvents_SinkHelper : _IDeviceLinkEvents {
        
        /// <summary>
        /// The cookie from advising this sink; Release hands it back to Unadvise to withdraw
        /// exactly this sink.
        /// </summary>
        public int m_dwCookie;
        
        public _IDeviceLinkEvents_DeviceConnectedEventHandler m_DeviceConnectedDelegate;
        
        public _IDeviceLinkEvents_DeviceDisconnectedEventHandler m_DeviceDisconnectedDelegate;
        
        public _IDeviceLinkEvents_RxAvailableEventHandler m_RxAvailableDelegate;
        
        public _IDeviceLinkEvents_FwuStatusEventHandler m_FwuStatusDelegate;
        
        /// <summary>
        /// A null delegate means this sink was not made for this event, so the call is dropped
        /// silently.
        /// </summary>
        public void DeviceConnected() {
            if ((this.m_DeviceConnectedDelegate != null)) {
                this.m_DeviceConnectedDelegate();
            }
        }
        
        public void DeviceDisconnected() {
            if ((this.m_DeviceDisconnectedDelegate != null)) {
                this.m_DeviceDisconnectedDelegate();
            }
        }
        
        public void RxAvailable() {
            if ((this.m_RxAvailableDelegate != null)) {
                this.m_RxAvailableDelegate();
            }
        }
        
        public void FwuStatus() {
            if ((this.m_FwuStatusDelegate != null)) {
                this.m_FwuStatusDelegate();
            }
        }
    }
    
    internal sealed partial class _IDeviceLinkEvents_EventProvider {
        
        /// <summary>
        /// ファイナライザ：残っているシンクを解除し、接続ポイントを解放する。
        /// Withdraws every sink still advised and releases the connection point.
        /// </summary>
        ~_IDeviceLinkEvents_EventProvider() {
            // Finalizers run on the finalizer thread, which is why Release takes a lock.
            this.Release();
        }
        
        private void Release() {
            lock (this) {
                // A null connection point means Release already ran or nothing was ever advised;
                // the whole block is then skipped.
                if ((this.m_ConnectionPoint != null)) {
                    foreach (_IDeviceLinkEvents_SinkHelper sinkHelper in this.m_aEventSinkHelpers) {
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    }
                    // ReleaseComObject throws for an object that is not a COM object, so the call
                    // is guarded.
                    if (Marshal.IsComObject(this.m_ConnectionPoint)) {
                        Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    }
                    this.m_ConnectionPoint = null;
                    // Both fields are cleared together, so after this the provider holds no sinks
                    // and no COM reference.
                    this.m_aEventSinkHelpers = null;
                }
            }
        }
    }
}
