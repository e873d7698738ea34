/*
 * Keeps a process-wide registry of smart query datasets and the uppercased event names each
 * depends on, served by one shared RefreshAlerter. RegisterDataSet adds an entry and merges its
 * event names into the alerter's Events. On first use it starts the alerter on that dataset's
 * session. SendRefreshEvent posts an event through the alerter; outside a transaction it also
 * refreshes other matching datasets directly and commits. UnregisterDataSet removes an entry and
 * stops the alerter once none remain. ResetState nulls the shared state at load time, and
 * Finalization frees it.
 */
namespace JallaRel.Odac.Units {
    using System;
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using JallaRel.Dac.Units;
    
    
    public sealed partial class OraSmart {
        
        /// <summary>
        /// Defaults to 5. A value of 0 makes RegisterDataSet use TimeOut -1 instead of 0. The value
        /// is copied into the alerter only at the moment it is started.
        /// </summary>
        public static int RefreshInterval;
        
        /// <summary>
        /// List of ap entries, each pairing a dataset with its uppercased event list.
        /// RegisterDataSet creates it lazily.
        /// </summary>
        internal static TList RefreshInfoList;
        
        internal static TSmartState OldSmartState;
        
        static OraSmart() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraSmart).TypeHandle);
            RefreshInterval = 5;
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Db).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraCall).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemDS).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemData).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CRAccess).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ora).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraServices).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraAlerter).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Variants).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraConsts).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DAConsts).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraError).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CRParser).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DBMonitorIntf).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraSQLMonitor).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DASQLMonitor).TypeHandle);
            // Finalization is registered before ResetState nulls the shared fields.
            Borland.Delphi.Units.System.AddFinalization(new _FinalizeHandler(Finalization));
            JallaRel.Odac.Units.OraSmart.ResetState();
        }
        
        /// <summary>
        /// Each call appends a new entry, even for a dataset already registered. UnregisterDataSet
        /// removes only the first match, so a dataset registered twice needs two unregister calls.
        /// </summary>
        internal static void RegisterDataSet(TCustomSmartQuery DataSet, string DependEvents) {
            if ((RefreshInfoList == null)) {
                RefreshInfoList = new TList();
            }
            // Uppercased so that SendRefreshEvent, which uppercases its event too, matches
            // regardless of case.
            DependEvents = Borland.Vcl.Units.SysUtils.UpperCase(DependEvents);
            ap Info = new ap();
            Info.DataSet = DataSet;
            Info.DependEvents = DependEvents;
            RefreshInfoList.Add(Info);
            if ((RefreshAlerter == null)) {
                RefreshAlerter = new SmartRefreshAlerter(null);
            }
            string Events = RefreshAlerter.Events;
            int Pos;
            string EventName;
            // Splits on ';'. For "A;B", the first pass finds Pos 2, takes "A" and removes "A;"
            // through the semicolon. The second pass finds Pos 0, takes "B" and ends the loop.
            // Spaces around names are not trimmed.
            do {
                Pos = Borland.Delphi.Units.System.Pos(";", DependEvents);
                if ((Pos > 0)) {
                    EventName = Borland.Delphi.Units.System.Copy(DependEvents, 1, (Pos - 1));
                    DependEvents = DependEvents.Remove(0, Pos);
                }
                else {
                    EventName = DependEvents;
                }
                // Both sides are wrapped in "; " so only whole names match. If Events is "AB" and
                // the name is "A", "; A; " is not found in "; AB; ", so "A" is appended, giving
                // "AB; A".
                if ((Borland.Delphi.Units.System.Pos(("; " + (EventName + "; ")), ("; " + (Events + "; "))) == 0)) {
                    if ((Borland.Delphi.Units.System.CompareStr(Events, "") != 0)) {
                        Events = (Events + "; ");
                    }
                    Events = (Events + EventName);
                }
            }
            while ((Pos != 0));
            RefreshAlerter.Events = Events;
            // Starts only an inactive alerter that has at least one event. An active alerter is
            // not restarted; only its Events is reassigned above.
            if ((!RefreshAlerter.Active
                        && (Borland.Delphi.Units.System.CompareStr(Events, "") != 0))) {
                RefreshAlerter.Session = DataSet.Session;
                if ((RefreshInterval == 0)) {
                    RefreshAlerter.TimeOut = -1;
                }
                else {
                    RefreshAlerter.TimeOut = 0;
                }
                RefreshAlerter.Interval = RefreshInterval;
                // Left false while the alerter runs; UnregisterDataSet sets it back to true before
                // calling Stop.
                RefreshAlerter.AutoCommit = false;
                RefreshAlerter.Start();
            }
        }
        
        /// <summary>
        /// Searches linearly and removes and frees the first entry whose DataSet equals the
        /// argument, then breaks. Event names added for that dataset remain in
        /// RefreshAlerter.Events. Does nothing if no dataset has ever been registered.
        /// </summary>
        internal static void UnregisterDataSet(TCustomSmartQuery DataSet) {
            if ((RefreshInfoList != null)) {
                int I;
                ap Item;
                {
                    int __1dStop = (RefreshInfoList.Count - 1);
                    I = 0;
                    if ((__1dStop >= I)) {
                        int __1dDiff = (__1dStop - I);
                        do {
                            Item = RefreshInfoList.get_Items(I) as ap;
                            if (object.Equals(Item.DataSet, DataSet)) {
                                RefreshInfoList.Delete(I);
                                Item.Free();
                                break;
                            }
                            ++I;
                        }
                        while ((0 != __1dDiff--));
                    }
                }
                // When the last entry is gone, the alerter is stopped but not freed, so a later
                // RegisterDataSet reuses it.
                if ((RefreshInfoList.Count == 0)) {
                    RefreshAlerter.AutoCommit = true;
                    RefreshAlerter.Stop();
                }
            }
        }
        
        /// <summary>
        /// SelfEvents is false only when AutoCommit is true and the alerter's session has no open
        /// transaction. In that case this method itself refreshes every other registered dataset
        /// whose event list contains the event, then commits. Otherwise it only posts the event.
        /// </summary>
        internal static void SendRefreshEvent(TCustomSmartQuery DataSet, string Event, bool AutoCommit) {
            Event = Borland.Vcl.Units.SysUtils.UpperCase(Event);
            bool SelfEvents;
            if ((AutoCommit 
                        && !RefreshAlerter.Session.InTransaction)) {
                SelfEvents = false;
            }
            else {
                SelfEvents = true;
            }
            string Msg = "";
            RefreshAlerter.SelfEvents = SelfEvents;
            RefreshAlerter.SendEvent(Event, Msg);
            if (!SelfEvents) {
                int __1dStop = (RefreshInfoList.Count - 1);
                int I = 0;
                if ((__1dStop >= I)) {
                    int __1dDiff = (__1dStop - I);
                    do {
                        // The match is a substring test, so the event "EMP" also matches a dataset
                        // that depends on "EMPLOYEE". The sending dataset is skipped.
                        if ((!object.Equals((RefreshInfoList.get_Items(I) as ap).DataSet, DataSet) 
                                    && (Borland.Delphi.Units.System.Pos(Event, (RefreshInfoList.get_Items(I) as ap).DependEvents) > 0))) {
                            (RefreshInfoList.get_Items(I) as ap).DataSet.DoSmartRefresh();
                        }
                        ++I;
                    }
                    while ((0 != __1dDiff--));
                }
                // Commits on the alerter's session, not on the sending dataset's session.
                RefreshAlerter.Session.Commit();
            }
        }
        
        /// <summary>
        /// Frees the list object and the alerter when they exist.
        /// </summary>
        public static void Finalization() {
            if ((RefreshInfoList != null)) {
                RefreshInfoList.Free();
            }
            if ((RefreshAlerter != null)) {
                RefreshAlerter.Free();
            }
        }
        
        /// <summary>
        /// Runs at the end of the static constructor, so the first RegisterDataSet creates a new
        /// list and a new alerter.
        /// </summary>
        public static void ResetState() {
            RefreshInfoList = null;
            RefreshAlerter = null;
        }
    }
}
