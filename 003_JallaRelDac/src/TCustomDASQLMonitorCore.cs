using System;

namespace JallaRel.Dac
{
	// The fields of TCustomDASQLMonitor (TCustomDASQLMonitor.cs holds its methods), which no copy declares:
	// written from the methods that use them. Built with that file.
	public partial class TCustomDASQLMonitor
	{
		protected internal bool FActive;
		protected internal bool FStreamedActive;
		protected internal TMonitorOptions FOptions;
		protected internal TDATraceFlags FTraceFlags;
		protected internal TOnSQLEvent FOnSQLEvent;
		protected internal IDBMonitor FDBMonitor;
		protected internal bool Disposed_;
		public partial class Meta
		{
			public static Meta Instance;
			public virtual object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner) => Activator.CreateInstance(InstanceType(), Owner);
		}
	}
}
