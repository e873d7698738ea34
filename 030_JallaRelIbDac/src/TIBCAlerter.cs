using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Units;

namespace JallaRel.IbDac
{
	/// <summary>
	/// Waits for the server's POST_EVENT notifications of the names in Events on Connection and raises OnEvent for each
	/// one that fired, with the number of times it fired. The names are registered in groups of 15 (TIBCEventGroup).
	/// </summary>
	[TUnitName("JallaRel.IbDac.IBCAlerter")]
	public partial class TIBCAlerter : TComponent
	{
		internal TStrings FEvents = new TStringList();
		internal TIBCConnection FConnection;
		List<TIBCEventGroup> FGroups;

		public TIBCAlerter(Component Owner) : base(Owner) { }

		public TStrings Events { get => FEvents; set => FEvents.Assign(value); }
		public TIBCConnection Connection { get => FConnection; set { Active = false; FConnection = value; } }
		public TIBCAlertEvent OnEvent;

		public bool Active { get => FGroups != null; set { if (value) Start(); else Stop(); } }

		public void Start()
		{
			if (FGroups != null || FEvents.Count == 0)
				return;
			if (FConnection == null)
				Units.IBCError.RaiseError("Connection is not defined");
			FConnection.Connect();
			FGroups = new List<TIBCEventGroup>();
			for (int g = 0; g * 15 < FEvents.Count; g++)
				FGroups.Add(new TIBCEventGroup(this, g));
		}

		public void Stop()
		{
			if (FGroups == null)
				return;
			foreach (TIBCEventGroup g in FGroups)
				g.Dispose();
			FGroups = null;
		}

		internal void DoOnEvent(string EventName, int EventCount) => OnEvent?.Invoke(this, EventName, EventCount);
	}

	public partial class TIBCEventGroup
	{
		internal TIBCAlerter FParent;
	}

	/// <summary>The InterBase helper that reaches the native connection of a TIBCConnection.</summary>
	public partial class TIBCUtils
	{
		public class MetaTIBCUtils : __na21253d601aa31a4612b438b
		{
			public static MetaTIBCUtils Instance = new MetaTIBCUtils();
			public MetaTIBCUtils() { FInstanceTypeHandle = typeof(TIBCUtils).TypeHandle; }
		}

		[TMethod(4)]
		public static TGDSConnection GetIConnection(MetaTIBCUtils Self, TIBCConnection Obj) => Obj.FIConnection;
	}
}

namespace JallaRel.IbDac.Units
{
	/// <summary>
	/// The event unit: the native callback the client library calls when an event group's events fire. It copies the updated
	/// counts and, off the library's thread and under the group's lock (which Dispose takes too, so the group's buffers are
	/// not freed in between), hands them to the group, raises the group's events and queues the group again.
	/// </summary>
	public sealed class IBCAlerter
	{
		static readonly TISC_CALLBACK Callback = ISCCallback;
		public static readonly IntPtr ISCCallbackPtr = Marshal.GetFunctionPointerForDelegate(Callback);

		static void ISCCallback(IntPtr P, short Length, IntPtr Updated)
		{
			var group = MemUtils.GetGCHandleTarget(P) as TIBCEventGroup;
			if (group == null || Updated == IntPtr.Zero || group.Disposed_)
				return;
			var counts = new byte[Length];
			Marshal.Copy(Updated, counts, 0, Length);
			ThreadPool.QueueUserWorkItem(_ =>
			{
				lock (group)
				{
					if (group.Disposed_)
						return;
					group.UpdateResultBuffer(counts);
					group.CheckEvents();
					group.QueueEvents();
				}
			});
		}
	}
}
