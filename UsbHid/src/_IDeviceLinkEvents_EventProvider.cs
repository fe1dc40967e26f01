/*
 * Bridges COM connection-point events from a device-link object to .NET delegates for four events:
 * DeviceConnected, DeviceDisconnected, RxAvailable and FwuStatus. The constructor keeps the
 * object's connection-point container. The first add_ call looks up one connection point from it.
 * Every add_ call then advises a fresh sink helper that carries a single delegate, and every
 * remove_ call unadvises one matching helper. The connection point and helper list are shared by
 * all four events and are guarded by locking this instance. They are released once the last helper
 * is removed, so a later add_ starts over through Init.
 */
namespace UsbHid {
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    internal sealed partial class _IDeviceLinkEvents_EventProvider : _IDeviceLinkEvents_Event, System.IDisposable {
        
        /// <summary>
        /// Set by the constructor and used only by Init to find the connection point; it is never
        /// cleared here.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Holds one sink helper per add_ call, in subscription order. It is null before the first
        /// add_ and again after the last helper is removed, and remove_ treats null as nothing to
        /// remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Shared by all four events. Null means Init must run before the next Advise.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Runs lazily from the add_ methods under the lock. The connection point is assigned only
        /// after the lookup returns, so if the lookup throws, m_ConnectionPoint stays null and the
        /// next add_ tries again.
        /// </summary>
        private void Init() {
            IConnectionPoint pCP = null;
            // The fixed interface id of the event interface whose connection point is requested
            // from the container.
            System.Guid tmp = new System.Guid(0x3a1031bfu, (ushort)(0x1d1b), (ushort)(0x47cd), ((byte)(0x8d)), ((byte)(0xc9)), ((byte)(0x46)), ((byte)(0x12)), ((byte)(0x7f)), ((byte)(0xe5)), ((byte)(0xf5)), ((byte)(0x8a)));
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out pCP);
            this.m_ConnectionPoint = pCP;
            // A new, empty list replaces any earlier one, which is null by then anyway because
            // Init runs only after the connection point has been released.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Registers a delegate to be called when the source fires the
        ///  event.
        /// </summary>
        public void add_DeviceConnected(_IDeviceLinkEvents_DeviceConnectedEventHandler eventSink) {
            // All add_ and remove_ calls lock the same object, so Init, Advise and list changes
            // from different threads never interleave.
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                // Each subscription gets its own helper and its own Advise cookie, even when
                // several delegates are added for the same event.
                _IDeviceLinkEvents_SinkHelper sinkHelper = new _IDeviceLinkEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                // The cookie is what remove_ later passes to Unadvise. Without it, this one advise
                // could not be undone.
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_DeviceConnectedDelegate = eventSink;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Unregisters a delegate.
        /// </summary>
        public void remove_DeviceConnected(_IDeviceLinkEvents_DeviceConnectedEventHandler eventSink) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    // The count is taken before any removal. The loop stops right after the first
                    // match, so the shift caused by RemoveAt never matters.
                    int helperCount = this.m_aEventSinkHelpers.Count;
                    int i = 0;
                    for (; (i < helperCount); i = (i + 1)) {
                        _IDeviceLinkEvents_SinkHelper sinkHelper = ((_IDeviceLinkEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        // Only helpers created for this event have this delegate set, so helpers
                        // for the other three events are skipped. A delegate that was added twice
                        // needs two remove_ calls, and a delegate that was never added is silently
                        // ignored.
                        if (((sinkHelper.m_DeviceConnectedDelegate != null) 
                                    && sinkHelper.m_DeviceConnectedDelegate.Equals(eventSink))) {
                            // The helper leaves the list before Unadvise. If Unadvise throws, the
                            // list no longer holds the helper even though its advise may remain.
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // helperCount is the size before removal, across all four events. For
                            // example, with 2 helpers, removing one leaves 1 and keeps the
                            // connection point.
                            if ((helperCount > 1)) {
                                break;
                            }
                            else {
                                // The list held only this helper, so nothing is advised any more.
                                // The connection point is released, and both fields are reset so
                                // the next add_ calls Init again.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Registers a delegate to be called when the source fires the
        ///  event.
        /// </summary>
        public void add_DeviceDisconnected(_IDeviceLinkEvents_DeviceDisconnectedEventHandler eventSink) {
            // Same flow as add_DeviceConnected, except the delegate is stored in the helper's
            // DeviceDisconnected slot.
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDeviceLinkEvents_SinkHelper sinkHelper = new _IDeviceLinkEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_DeviceDisconnectedDelegate = eventSink;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Unregisters a delegate.
        /// </summary>
        public void remove_DeviceDisconnected(_IDeviceLinkEvents_DeviceDisconnectedEventHandler eventSink) {
            // Same search and release steps as remove_DeviceConnected, matching on the
            // DeviceDisconnected slot only.
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int helperCount = this.m_aEventSinkHelpers.Count;
                    int i = 0;
                    for (; (i < helperCount); i = (i + 1)) {
                        _IDeviceLinkEvents_SinkHelper sinkHelper = ((_IDeviceLinkEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        if (((sinkHelper.m_DeviceDisconnectedDelegate != null) 
                                    && sinkHelper.m_DeviceDisconnectedDelegate.Equals(eventSink))) {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((helperCount > 1)) {
                                break;
                            }
                            else {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Registers a delegate to be called when the source fires the
        ///  event.
        /// </summary>
        public void add_RxAvailable(_IDeviceLinkEvents_RxAvailableEventHandler eventSink) {
            // Same flow as add_DeviceConnected, except the delegate is stored in the RxAvailable
            // slot.
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDeviceLinkEvents_SinkHelper sinkHelper = new _IDeviceLinkEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_RxAvailableDelegate = eventSink;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Unregisters a delegate.
        /// </summary>
        public void remove_RxAvailable(_IDeviceLinkEvents_RxAvailableEventHandler eventSink) {
            // Same search as remove_DeviceConnected, matching only helpers whose RxAvailable slot
            // equals the given delegate.
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int helperCount = this.m_aEventSinkHelpers.Count;
                    int i = 0;
                    for (; (i < helperCount); i = (i + 1)) {
                        _IDeviceLinkEvents_SinkHelper sinkHelper = ((_IDeviceLinkEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        if (((sinkHelper.m_RxAvailableDelegate != null) 
                                    && sinkHelper.m_RxAvailableDelegate.Equals(eventSink))) {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((helperCount > 1)) {
                                break;
                            }
                            else {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Registers a delegate to be called when the source fires the
        ///  event.
        /// </summary>
        public void add_FwuStatus(_IDeviceLinkEvents_FwuStatusEventHandler eventSink) {
            // Same flow as add_DeviceConnected, except the delegate is stored in the FwuStatus
            // slot.
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDeviceLinkEvents_SinkHelper sinkHelper = new _IDeviceLinkEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_FwuStatusDelegate = eventSink;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Unregisters a delegate.
        /// </summary>
        public void remove_FwuStatus(_IDeviceLinkEvents_FwuStatusEventHandler eventSink) {
            // Same search as remove_DeviceConnected, matching only on the FwuStatus slot.
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int helperCount = this.m_aEventSinkHelpers.Count;
                    int i = 0;
                    for (; (i < helperCount); i = (i + 1)) {
                        _IDeviceLinkEvents_SinkHelper sinkHelper = ((_IDeviceLinkEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        if (((sinkHelper.m_FwuStatusDelegate != null) 
                                    && sinkHelper.m_FwuStatusDelegate.Equals(eventSink))) {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // As in the other remove_ methods, the last removal for any event
                            // releases the connection point that all four events share.
                            if ((helperCount > 1)) {
                                break;
                            }
                            else {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// The cast throws if pInterface does not support IConnectionPointContainer. Nothing is
        /// advised until the first add_ call.
        /// </summary>
        public _IDeviceLinkEvents_EventProvider(object pInterface) {
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(pInterface));
        }
        
        /// <summary>
        /// Calls Release and then suppresses finalization, so the cleanup runs at most once through
        /// the finalizer path after an explicit Dispose.
        /// </summary>
        public void Dispose() {
            this.Release();
            System.GC.SuppressFinalize(this);
        }
    }
}
