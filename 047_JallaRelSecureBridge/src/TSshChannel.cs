/*
 * Defines the shared base of channels carried over a TSshConnection, with subclasses supplying
 * Transmit, SendEOF and Close. Constructing a channel registers it with its connection, which
 * hands back the local ID. When TSshConnection.UnregisterChannel removes the channel, it clears
 * FConnection, so IsClosed reports true, and frees the channel if BelongToConnection is set. Each
 * of the three events holds a single handler instead of a delegate chain, and the accessors
 * synchronize on the instance.
 */
namespace JallaRel.SecureBridge
{
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using JallaRel.SecureBridge.Units;
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScChannel")]
    public abstract partial class TSshChannel
    {
        /// <summary>
        /// The same receiver that was passed to RegisterChannel at construction.
        /// </summary>
        internal ISSHChannelEventReceiver FevHandler;
        internal int FTimeout;
        internal TScData FOnDataFromClient;
        internal TScData FOnDataToClient;
        /// <summary>
        /// When true, UnregisterChannel frees this channel after detaching it from the connection.
        /// </summary>
        internal bool FBelongToConnection;
        internal TNotifyEvent FOnDisconnect;
        protected internal ChannelType FType;
        protected internal int FLocalID;
        protected internal int FRemoteID;
        /// <summary>
        /// Starts false; GetClosed also consults the connection, so this flag alone does not decide
        /// IsClosed.
        /// </summary>
        protected internal bool FClosed;
        /// <summary>
        /// Set to null by TSshConnection.UnregisterChannel; GetClosed treats null as closed.
        /// </summary>
        protected internal TSshConnection FConnection;
        protected internal TScSSHChannelInfo FChannelInfo;

        public abstract int Transmit([In] byte[] Data, int Offset, int Length);
        public abstract void SendEOF();
        public abstract void Close();

        /// <summary>
        /// True when there is no connection, when this channel is flagged closed, or when its
        /// connection reports closed; false only when all three checks pass.
        /// </summary>
        protected internal bool GetClosed()
        {
            bool Result;
            if (FConnection == null)
                Result = true;
            else
            {
                if (!FClosed && !FConnection.IsClosed)
                    return false;
                else
                    return true;
            }
            return Result;
        }

        /// <summary>
        /// con must not be null because RegisterChannel is called on it; as a base constructor,
        /// this runs before any subclass constructor body, so the channel is already in the
        /// connection's table while the subclass is still initializing. IDs start at 1 on each
        /// connection.
        /// </summary>
        public TSshChannel(TSshConnection con, ISSHChannelEventReceiver r, ChannelType chType)
        {
            FConnection = con;
            FevHandler = r;
            FType = chType;
            FClosed = false;
            // RegisterChannel takes the connection's channel lock and may wait for a concurrent
            // register or unregister to finish.
            FLocalID = con.RegisterChannel(this, r);
        }

        [Browsable(false)]
        public int LocalChannelID
        {
            get
            {
                return FLocalID;
            }
        }

        [Browsable(false)]
        public int RemoteChannelID
        {
            get
            {
                return FRemoteID;
            }
        }

        [Browsable(false)]
        public TSshConnection Connection
        {
            get
            {
                return FConnection;
            }
        }

        [Browsable(false)]
        public ChannelType ChannelType
        {
            get
            {
                return FType;
            }
        }

        [Browsable(false)]
        public ISSHChannelEventReceiver EventReceiver
        {
            get
            {
                return FevHandler;
            }
        }

        [Browsable(false)]
        public bool IsClosed
        {
            get
            {
                return GetClosed();
            }
        }

        [Browsable(false)]
        public int Timeout
        {
            get
            {
                // Only stored and returned here.
                return FTimeout;
            }
            set
            {
                FTimeout = value;
            }
        }

        [Browsable(false)]
        public bool BelongToConnection
        {
            get
            {
                return FBelongToConnection;
            }
            set
            {
                FBelongToConnection = value;
            }
        }

        [Browsable(false)]
        public TScSSHChannelInfo ChannelInfo
        {
            get
            {
                return FChannelInfo;
            }
        }
        /// <summary>
        /// add replaces any current handler instead of combining, so only the last subscriber is
        /// called; remove clears the handler only when the given delegate equals the current one.
        /// </summary>
        [Browsable(false)]
        public event TScData OnDataFromClient
        {
            // On instance members, MethodImplOptions.Synchronized locks this instance, so these
            // accessors and the matching get_ and set_ methods exclude each other.
            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                set_OnDataFromClient(value);
            }
            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                if (get_OnDataFromClient() == value)
                    set_OnDataFromClient(null);
            }
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public TScData get_OnDataFromClient()
        {
            return FOnDataFromClient;
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void set_OnDataFromClient(TScData Value)
        {
            FOnDataFromClient = Value;
        }
        /// <summary>
        /// Same single-handler behavior as OnDataFromClient.
        /// </summary>
        [Browsable(false)]
        public event TScData OnDataToClient
        {
            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                set_OnDataToClient(value);
            }
            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                if (get_OnDataToClient() == value)
                    set_OnDataToClient(null);
            }
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public TScData get_OnDataToClient()
        {
            return FOnDataToClient;
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void set_OnDataToClient(TScData Value)
        {
            FOnDataToClient = Value;
        }
        /// <summary>
        /// UnregisterChannel invokes this handler with the connection, not the channel, as sender,
        /// while it holds the connection's channel lock.
        /// </summary>
        [Browsable(false)]
        public event TNotifyEvent OnDisconnect
        {
            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                set_OnDisconnect(value);
            }
            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                if (get_OnDisconnect() == value)
                    set_OnDisconnect(null);
            }
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public TNotifyEvent get_OnDisconnect()
        {
            return FOnDisconnect;
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void set_OnDisconnect(TNotifyEvent Value)
        {
            FOnDisconnect = Value;
        }

        /// <summary>
        /// This and the following members forward to TObjectHelper; the static ones take the class
        /// reference as Self.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }

        [return: TAliasType(typeof(ClassReference))]
        public ClassReference ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        [TMethod(4u)]
        public static string ClassName(ChannelFactory Self)
        {
            return TObjectHelper.ClassName(Self);
        }

        [TMethod(4u)]
        public static bool ClassNameIs(ChannelFactory Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [TMethod(4u)]
        [return: TAliasType(typeof(ClassReference))]
        public static ClassReference ClassParent(ChannelFactory Self)
        {
            return TObjectHelper.ClassParent(Self);
        }

        [TMethod(4u)]
        public static Type ClassInfo(ChannelFactory Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }

        [TMethod(4u)]
        public static bool InheritsFrom(ChannelFactory Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }

        [TMethod(4u)]
        public static MemberInfo MethodAddress(ChannelFactory Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [TMethod(4u)]
        public static string MethodName(ChannelFactory Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }

        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }

        static TSshChannel()
        {
            // Forces the ScChannel type initializer to run before this class is used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScChannel).TypeHandle);
        }
    }
}
