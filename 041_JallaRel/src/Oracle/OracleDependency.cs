/*
 * Subscribes to database change notifications through the native OCI layer and raises OnChange
 * when the database reports changes. AddCommandDependency ties the dependency to one command,
 * Register allocates and configures a subscription handle, sets a native callback pointer and
 * registers it, and BindToStatement attaches that handle to a statement. When a notification
 * arrives, OnCommandExecuting reads the table and row details into event args and raises the
 * event. Register must run before BindToStatement or the callback, because it fills Connection,
 * OciApi and Session. The static Port and Enabled settings are shared by every instance.
 */
using System;
using System.Runtime.InteropServices;

namespace JallaRel.Oracle
{
	public class OracleDependency : IDisposable
	{
		/// <summary>
		/// Process-wide port shared by all instances; 0 means Register leaves the port attribute
		/// unset.
		/// </summary>
		private static int s_port = 0;
		internal HandleRef NotificationHandle;
		internal OciContext Connection;
		internal OciNativeApi OciApi;
		internal OciSession Session;
		/// <summary>
		/// Kept in a field so the delegate stays reachable while native code holds the function
		/// pointer made from it.
		/// </summary>
		private OciNativeApi.OciNotifyCallback _callback;
		internal bool IsGroupingEnabled = false;
		internal bool NotifyOnce = false;
		internal bool Persistent = false;
		internal int Timeout;
		private EventHandler _onCommandExecuting;
		internal bool IsRegistered = false;
		private OnChangeEventHandler _eventOnChange;
		private GCHandle _handle;
		private IntPtr _callbackPointer;

		public OracleDependency()
		{
		}

		public OracleDependency(OracleCommand cmd)
			: this(cmd, false, 50000, false)
		{
		}

		/// <summary>
		/// The single-argument constructor passes notify-once false, timeout 50000 and persistent
		/// false.
		/// </summary>
		public OracleDependency(OracleCommand cmd, bool isNotifiedOnce, Int32 timeout, bool isPersistent)
			: this()
		{
			NotifyOnce = isNotifiedOnce;
			Timeout = timeout;
			Persistent = isPersistent;
			AddCommandDependency(cmd);
		}

		#region Jump thunk 
		private static byte[] jumpThunk = {
			0x55, 0x8b, 0xec,
			0x51,       // push        ecx  
			0x8b, 0x45, 0x1c, // mov         eax,dword ptr [ebp+1Ch]  
			0x50,       // push        eax
			0x8b, 0x45, 0x18, // mov         eax,dword ptr [ebp+18h]  
			0x50,       // push        eax
			0x8b, 0x45, 0x14, // mov         eax,dword ptr [ebp+14h]  
			0x50,       // push        eax
			0x8b, 0x45, 0x10, // mov         eax,dword ptr [ebp+10h]  
			0x50,       // push        eax
			0x8b, 0x45, 0x0c, // mov         eax,dword ptr [ebp+0Ch]  
			0x50,       // push        eax
			0x8b, 0x45, 0x08, // mov         eax,dword ptr [ebp+8]  
			0x50,       // push        eax
			0xb8, 0x00, 0x00, 0x00, 0x00, // mov         eax,0  
			0xff, 0xd0, // call        eax  
			0x89, 0x45, 0xfc, // mov         dword ptr [ebp-4],eax  
			0x8b, 0x45, 0xfc, // mov         eax,dword ptr [ebp-4]  
			0x59,       // pop         ecx  
			0x5d,       // pop         ebp  
			0xc3,       // ret   
		};
		#endregion

		/// <summary>
		/// A command carries at most one notification request, so a second dependency on the same
		/// command throws. The command's handler is kept so Dispose can call it later.
		/// </summary>
		public void AddCommandDependency(OracleCommand cmd)
		{
		    if (cmd == null)
		    {
		        throw new ArgumentNullException("cmd");
		    }

		    if (cmd._notificationRequest != null)
		        throw new Exception("Cannot bind more than one OracleDependency to OracleCommand");

		    var request = new OracleNotificationRequest(this);
		    _onCommandExecuting += cmd.OnCommandExecuting;
		    cmd._notificationRequest = request;
		}

		~OracleDependency()
		{
			Dispose(false);
		}

		/// <summary>
		/// The finalizer calls Dispose(false), which does nothing, so the native handle is released
		/// and unregistered only by an explicit Dispose.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				// A zero handle means Register never ran or Dispose already ran, so repeated calls
				// are no-ops once the handle is reset below.
				if (NotificationHandle.Handle != System.IntPtr.Zero)
				{
					if (_onCommandExecuting != null)
					{
						// Tells the bound command that the dependency is going away before the
						// subscription is torn down.
						_onCommandExecuting(this, null);
					}

					// This is skipped when a notify-once callback has already cleared
					// IsRegistered.
					if (IsRegistered)
					{
						OciApi.SubscriptionUnregister(Session.ConnectionHandle(), NotificationHandle, Connection.ErrorHandle(), 0);
					}

					Connection.Check(OciApi.HandleFree(NotificationHandle, 13));

					// Resetting to an empty HandleRef makes later Dispose and Register calls see a
					// zero handle.
					this.NotificationHandle = new HandleRef();
				}
			}
		}

		/// <summary>
		/// Returns early if a handle already exists, so a second call keeps the first subscription.
		/// </summary>
		internal void Register(OciSession session)
		{
			if (NotificationHandle.Handle != System.IntPtr.Zero)
				return;

			if (session == null)
			{
				throw new Exception("Database Change Notification supported in OCI mode only");
			}

			Session = session;
			Connection = Session.HandleObj();
			OciApi = Connection.Oci();
			IntPtr ociHandleLocal = new IntPtr();
			Connection.Check(OciApi.HandleAlloc(Connection.Environment(), out ociHandleLocal, 13, 0, 0));
			this.NotificationHandle = new HandleRef(this, ociHandleLocal);

			// subscription namespace
			int mode = 2;
			// Each attribute is set on the handle type passed as 13. Every native call is passed
			// to Connection.Check.
			Connection.Check(OciApi.AttributeSet(NotificationHandle, 13,
				ref mode, 4, 98, Connection.ErrorHandle()));

			if (s_port != 0)
			{
				Connection.Check(OciApi.AttributeSet(NotificationHandle, 13,
				ref s_port, 0, 390, Connection.ErrorHandle()));
			}

			int isGrouping = IsGroupingEnabled ? 1 : 0;
			Connection.Check(OciApi.AttributeSet(NotificationHandle, 13,
				ref isGrouping, 4, 402, Connection.ErrorHandle()));

			// On 64-bit the delegate's function pointer is used directly. On 32-bit the delegate
			// is written into unmanaged memory through CallbackHolder and the pointer is read back
			// from there. The GCHandle keeps the delegate alive.
			_callback = new OciNativeApi.OciNotifyCallback(OnCommandExecuting);

			// On 64-bit the delegate's marshalled function pointer is used. On 32-bit the pointer comes from
			// marshalling the delegate.
			if (System.IntPtr.Size != 4)
				_callbackPointer = Marshal.GetFunctionPointerForDelegate(_callback);
			else
			{
				_callbackPointer = Marshal.AllocHGlobal(jumpThunk.Length);
				Marshal.Copy(jumpThunk, 0, _callbackPointer, jumpThunk.Length);

				// This is scratch space for the marshalled struct, freed in the finally block once
				// the pointer has been read.
				IntPtr vt = Marshal.AllocHGlobal(20);

				try
				{
					CallbackHolder vt2;
					vt2.Callback = _callback;
					_handle = GCHandle.Alloc(vt2.Callback, GCHandleType.Normal);
					Marshal.StructureToPtr(vt2, vt, false);
					_callbackPointer = Marshal.ReadIntPtr(vt);
				}
				finally
				{
					Marshal.FreeHGlobal(vt);
				}
			}
			// This registers the chosen pointer as the native notification callback.
			Connection.Check(OciApi.AttributeSet(NotificationHandle, 13,
				_callbackPointer, 0, 95, Connection.ErrorHandle()));

			// register type
			mode = (NotifyOnce ? 16 : 0) |
					(Persistent ? 1 : 0);
			Connection.Check(OciApi.AttributeSet(NotificationHandle, 13,
					ref mode, 4, 225,
					Connection.ErrorHandle()));

			// A timeout of 0 leaves the attribute unset.
			if (Timeout != 0)
			{
				Connection.Check(OciApi.AttributeSet(NotificationHandle, 13,
					ref Timeout, 4, 227,
					Connection.ErrorHandle()));
			}
			// register
			Connection.Check(OciApi.SubscriptionRegister(Session.ConnectionHandle(), ref ociHandleLocal,
					1, Connection.ErrorHandle(), 0));
			// Set only after SubscriptionRegister passes Check, so Dispose unregisters only a
			// subscription that succeeded.
			IsRegistered = true;
		}

		/// <summary>
		/// Native code calls this for each notification. It always returns 0.
		/// </summary>
		private short OnCommandExecuting(IntPtr v, IntPtr h, IntPtr opinfo,
									uint typeinfo, IntPtr descriptor, uint mode)
		{
			// Clearing the flag first makes the Dispose call below skip unregistering the
			// subscription the notification has already used up.
			if (NotifyOnce)
				IsRegistered = false;

			OracleNotificationEventArgs args = new OracleNotificationEventArgs();

			// get notification info
			OCIInternalGetNotificationInfo(descriptor, args);

			if (_eventOnChange != null)
				_eventOnChange(this, args);

			if (NotifyOnce)
				Dispose();

			return 0;
		}

		/// <summary>
		/// Fills args with the notification type, then one entry for each changed table and one for
		/// each changed row in that table. A null element sets the type to Error and stops early,
		/// keeping the entries already added. Any exception also sets Error instead of passing out
		/// to the native caller.
		/// </summary>
		private void OCIInternalGetNotificationInfo(IntPtr descriptor, OracleNotificationEventArgs args)
		{
			try
			{
				HandleRef hrDescriptor = new HandleRef(this, descriptor);

				IntPtr attr;
				IntPtr attrsize;
				Connection.Check(OciApi.AttributeGet(hrDescriptor, 77,
					out attr, out attrsize, 406, Connection.ErrorHandle()));

				args.Type = (OracleNotificationType)(int)attr;


				IntPtr tablelistptr;
				Connection.Check(OciApi.AttributeGet(hrDescriptor, 77,
					out tablelistptr, out attrsize, 408, Connection.ErrorHandle()));

				HandleRef tablelist = new HandleRef(this, tablelistptr);

				int tablecount;

				// A null table list is treated as zero tables.
				if (tablelistptr != IntPtr.Zero)
					Connection.Check(OciApi.CollectionSize(Connection.Environment(), Connection.ErrorHandle(),
					tablelist, out tablecount));
				else
					tablecount = 0;

				for (int index = 0; index < tablecount; ++index)
				{
					bool tableexist;
					IntPtr tableelem;
					IntPtr tableindp;
					Connection.Check(OciApi.CollectionGetElem(Connection.Environment(), Connection.ErrorHandle(),
						tablelist, index, out tableexist, out tableelem, out tableindp));

					if (tableelem == IntPtr.Zero)
					{
						args.Type = OracleNotificationType.Error;
						return;
					}

					// Each collection element points to a descriptor pointer, so it is
					// dereferenced once before its attributes are read.
					tableelem = Marshal.ReadIntPtr(tableelem);
					HandleRef hrTable = new HandleRef(this, tableelem);

					IntPtr tableName;
					Connection.Check(OciApi.AttributeGet(hrTable, 78,
						out tableName, out attrsize, 409, Connection.ErrorHandle()));

					string tableNameString = null;
					if (tableName != IntPtr.Zero)
						tableNameString = Marshal.PtrToStringAnsi(tableName);

					IntPtr tableopflags;
					Connection.Check(OciApi.AttributeGet(hrTable, 78,
						out tableopflags, out attrsize, 410,
						Connection.ErrorHandle()));

					OracleNotificationInfo tableopflagsEnum = (OracleNotificationInfo)(int)tableopflags;
					args.Add(tableNameString, tableopflagsEnum);

					IntPtr rowlistptr;
					Connection.Check(OciApi.AttributeGet(hrTable, 78,
					   out rowlistptr, out attrsize, 411,
					   Connection.ErrorHandle()));

					HandleRef rowlist = new HandleRef(this, rowlistptr);

					int rowcount;
					// A null row list means there are no row entries for this table.
					if (rowlistptr != IntPtr.Zero)
						Connection.Check(OciApi.CollectionSize(Connection.Environment(), Connection.ErrorHandle(),
						rowlist, out rowcount));
					else
						rowcount = 0;

					for (int rowindex = 0; rowindex < rowcount; ++rowindex)
					{
						IntPtr rowelem;

						OciApi.CollectionGetElem(Connection.Environment(), Connection.ErrorHandle(),
						rowlist, rowindex, out tableexist, out rowelem, out tableindp);

						if (rowelem == IntPtr.Zero)
						{
							args.Type = OracleNotificationType.Error;
							return;
						}

						rowelem = Marshal.ReadIntPtr(rowelem);
						HandleRef hrrow = new HandleRef(this, rowelem);

						IntPtr rowid;
						OciApi.AttributeGet(hrrow, 79,
							out rowid, out attrsize, 412, Connection.ErrorHandle());

						string rowidString = null;
						if (rowid != IntPtr.Zero)
							rowidString = Marshal.PtrToStringAnsi(rowid);

						IntPtr rowopflags;
						Connection.Check(OciApi.AttributeGet(hrrow, 79,
							out rowopflags, out attrsize, 413,
							Connection.ErrorHandle()));

						tableopflagsEnum = (OracleNotificationInfo)(int)rowopflags;
						// Row entries reuse the table name and add the row id, which is null if
						// the native pointer is zero.
						args.Add(tableNameString, tableopflagsEnum, rowidString);
					}
				}
			}
			catch
			{
				args.Type = OracleNotificationType.Error;
			}
		}
		/// <summary>
		/// Requires Register to have run, since it uses Connection, OciApi and the notification
		/// handle.
		/// </summary>
		internal void BindToStatement(OciStatement statement)
		{
			Connection.Check(OciApi.AttributeSet(statement.Handle(),
				4, this.NotificationHandle.Handle, 0,
				414, Connection.ErrorHandle()));
		}

		internal void AttachRequest(OracleNotificationRequest request)
		{
		}

		internal void DetachRequest(OracleNotificationRequest request)
		{
		}
		#region Properties

		/// <summary>
		/// Static, so a change applies to every subscription registered afterwards.
		/// </summary>
		public static int Port
		{
			get { return s_port; }
			set { s_port = value; }
		}

		#endregion


		#region Events
		public event OnChangeEventHandler OnChange
		{
			add
			{
				_eventOnChange += value;
			}
			remove
			{
				_eventOnChange -= value;
			}
		}
		#endregion

		/// <summary>
		/// Holds one delegate field so StructureToPtr writes the delegate's native function pointer
		/// as the struct's first field, where Register reads it.
		/// </summary>
		private struct CallbackHolder
		{
			public OciNativeApi.OciNotifyCallback Callback;
		}

		private static bool s_isEnabled = true;
		/// <summary>
		/// Static flag shared by every instance.
		/// </summary>
		public static bool Enabled
		{
			get { return s_isEnabled; }
			set { s_isEnabled = value; }
		}
	}
}
