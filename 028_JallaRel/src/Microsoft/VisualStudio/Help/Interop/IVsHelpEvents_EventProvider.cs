namespace Microsoft.VisualStudio.Help.Interop {
    using System;
    using System.Runtime.InteropServices;
    using System.Collections;

    /// <summary>
    /// Adapts a COM connection point container to .NET events. Each subscribed delegate gets its
    /// own sink helper and its own Advise cookie.
    /// </summary>
    internal sealed class IVsHelpEvents_EventProvider : IVsHelpEvents_Event, IDisposable {
        public IVsHelpEvents_EventProvider(object obj1) {
            // The cast fails with InvalidCastException when obj1 does not expose
            // IConnectionPointContainer.
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(obj1));
        }

        /// <summary>
        /// Lets connections that are still advised be unadvised when the provider is collected
        /// without Dispose.
        /// </summary>
        ~IVsHelpEvents_EventProvider() {
            this.Dispose();
        }

        // implement a standard dispose function
        public void Dispose() {
            // Takes the same lock as the event accessors, so the unadvise loop never overlaps an
            // add or remove.
            lock(this) {
                try {
                    // check if we can Unadvise
                    if(this.m_ConnectionPoint == null)
                        return;

                    // get the number of sinks
                    int iEventSinkNo = this.m_aEventSinkHelpers.Count;
                    if(iEventSinkNo <= 0)
                        return;

                    for(int i = 0; i < iEventSinkNo; i++) {
                        IVsHelpEvents_SinkHelper oEventSinkHelper = (IVsHelpEvents_SinkHelper)(this.m_aEventSinkHelpers[i]);
                        // Unadvise needs the cookie that this sink's own Advise call returned.
                        this.m_ConnectionPoint.Unadvise(oEventSinkHelper.m_dwCookie);
                    }
                }
                catch(System.Exception) { return; } // do not care which exception
            }
            // Any early return or caught exception skips this, so finalization stays registered in
            // those cases.
            GC.SuppressFinalize(this);
        }

        // handle connections
        public event IVsHelpEvents_OnCollectionChangedEventHandler OnCollectionChanged {
            add {
                lock(this) {
                    // make sure we are inited
                    if(this.m_ConnectionPoint == null)
                        this.Init();

                    // create a new object that stores the connection info and the delegate
                    IVsHelpEvents_SinkHelper oSink = new IVsHelpEvents_SinkHelper();

                    // now perform the actual com registration
                    System.Int32 iCookie = 0;
                    // Advise runs before the sink is stored. If it throws, the sink is never added
                    // to the list.
                    this.m_ConnectionPoint.Advise(oSink, out iCookie);
                    // The cookie is kept so that remove and Dispose can unadvise this sink.
                    oSink.m_dwCookie = iCookie;

                    // add the delegate to the delegate to the delegate info
                    oSink.m_OnCollectionChangedDelegate = value;

                    // add the sink to the list of sinks
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove {
                lock(this) {
                    IVsHelpEvents_SinkHelper oEventSinkHelper;

                    // get the number of sinks
                    int iEventSinkNo = this.m_aEventSinkHelpers == null ? 0 : this.m_aEventSinkHelpers.Count;

                    for(int i = 0; i < iEventSinkNo; i++) {
                        oEventSinkHelper = (IVsHelpEvents_SinkHelper)(this.m_aEventSinkHelpers[i]);

                        // Only the first equal delegate is removed. A handler subscribed twice
                        // needs two removals.
                        if(oEventSinkHelper.m_OnCollectionChangedDelegate != null && oEventSinkHelper.m_OnCollectionChangedDelegate.Equals(value)) {
                            // Remove the delegate and Unadvise if aplicable
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(oEventSinkHelper.m_dwCookie);

                            // if there are no more events clear out the array list and the connection point
                            if(iEventSinkNo <= 1) {
                                // iEventSinkNo was counted before RemoveAt, so reaching here means
                                // the list is now empty. The next add calls Init and fetches a
                                // fresh connection point.
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }

                            // get out of the loop
                            break;
                        }
                    }
                }
            }
        }

        // handle connections
        public event IVsHelpEvents_OnFilterChangedEventHandler OnFilterChanged {
            add {
                lock(this) {
                    // make sure we are inited
                    if(this.m_ConnectionPoint == null)
                        this.Init();

                    // create a new object that stores the connection info and the delegate
                    IVsHelpEvents_SinkHelper oSink = new IVsHelpEvents_SinkHelper();

                    // now perform the actual com registration
                    System.Int32 iCookie = 0;
                    this.m_ConnectionPoint.Advise(oSink, out iCookie);
                    oSink.m_dwCookie = iCookie;

                    // add the delegate to the delegate to the delegate info
                    oSink.m_OnFilterChangedDelegate = value;

                    // add the sink to the list of sinks
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            // Works like OnCollectionChanged.remove, with the same shared sink list.
            remove {
                lock(this) {
                    IVsHelpEvents_SinkHelper oEventSinkHelper;

                    // get the number of sinks
                    int iEventSinkNo = this.m_aEventSinkHelpers == null ? 0 : this.m_aEventSinkHelpers.Count;

                    for(int i = 0; i < iEventSinkNo; i++) {
                        oEventSinkHelper = (IVsHelpEvents_SinkHelper)(this.m_aEventSinkHelpers[i]);

                        if(oEventSinkHelper.m_OnFilterChangedDelegate != null && oEventSinkHelper.m_OnFilterChangedDelegate.Equals(value)) {
                            // Remove the delegate and Unadvise if aplicable
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(oEventSinkHelper.m_dwCookie);

                            // if there are no more events clear out the array list and the connection point
                            if(iEventSinkNo <= 1) {
                                // The count covers sinks of both events. The connection point is
                                // cleared only when no sink of either kind remains.
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }

                            // get out of the loop
                            break;
                        }
                    }
                }
            }
        }

        // try to init the connection point
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
            // Identifies the outgoing interface whose connection point is requested. Guid(byte[])
            // requires exactly 16 bytes.
            byte[] abID = {0x90, 0x44, 0x7E, 0x50, 0x8C, 0x5A, 0xD3, 0x11, 0xB8, 0x97, 0x00, 0xC0, 0x4F, 0x79, 0xF8, 0x02};
            System.Guid g = new System.Guid(abID);
            // A failing lookup throws before the list is created, leaving m_ConnectionPoint null
            // so a later add retries.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref g, out pCP);
            this.m_ConnectionPoint = pCP;

            // create a new ArrayList for storing the EventSinkHelper objects
            this.m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Holds sinks for both events. It is null until the first add and again after the last
        /// remove.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;

        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    }
}
