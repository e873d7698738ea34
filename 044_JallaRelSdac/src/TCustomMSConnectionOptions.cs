/*
 * Holds the connection options of an owning TCustomMSConnection. Each setter returns early when
 * the value is unchanged and otherwise stores the new value. If the owner already has a low-level
 * connection, the setter also passes the value on as a numbered property. Encrypt, NumericType and
 * Provider first call the owner's CheckInactive, so they can only change while the connection is
 * closed. QuotedIdentifier has no such check.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.Sdac
{
	
	public partial class TCustomMSConnectionOptions : TDAConnectionOptions
	{
		protected internal bool FQuotedIdentifier;

		protected internal bool FEncrypt;

		protected internal TDANumericType FNumericType;

		protected internal TOLEDBProvider FProvider;

		protected internal void SetQuotedIdentifier(bool Value)
		{
			// Comparing first means assigning the current value does nothing and sends nothing to
			// the connection.
			if (FQuotedIdentifier != Value)
			{
				FQuotedIdentifier = Value;
				// With no low-level connection yet, only the field changes and nothing is sent
				// from here.
				if (((TCustomMSConnection)FOwner).IConnection() != null)
				{
					((TCustomMSConnection)FOwner).IConnection().SetProp(1016, Value);
				}
			}
		}

		protected internal void SetEncrypt(bool Value)
		{
			// The CheckInactive call comes before the field is assigned, so if it rejects the
			// change the stored value stays as it was.
			if (FEncrypt != Value)
			{
				((TCustomMSConnection)FOwner).CheckInactive();
				FEncrypt = Value;
				if (((TCustomMSConnection)FOwner).IConnection() != null)
				{
					((TCustomMSConnection)FOwner).IConnection().SetProp(1018, Value);
				}
			}
		}

		protected internal void SetNumericType(TDANumericType Value)
		{
			if (FNumericType != Value)
			{
				((TCustomMSConnection)FOwner).CheckInactive();
				// Unlike the other setters, this one only stores the value and sends nothing to
				// the connection.
				FNumericType = Value;
			}
		}

		protected internal virtual void SetProvider(TOLEDBProvider Value)
		{
			if (FProvider != Value)
			{
				((TCustomMSConnection)FOwner).CheckInactive();
				FProvider = Value;
				// The enum is cast to int before it is passed to the connection.
				if (((TCustomMSConnection)FOwner).IConnection() != null)
				{
					((TCustomMSConnection)FOwner).IConnection().SetProp(1028, (int)Value);
				}
			}
		}

		/// <summary>
		/// Copies through the target's public properties, so the target's own setters run,
		/// including their CheckInactive calls. NumericType is not copied here.
		/// </summary>
		protected override void AssignTo(MarshalByRefObject Dest)
		{
			base.AssignTo(Dest);
			if (Dest is TCustomMSConnectionOptions)
			{
				((TCustomMSConnectionOptions)Dest).QuotedIdentifier = QuotedIdentifier;
				((TCustomMSConnectionOptions)Dest).Encrypt = Encrypt;
				((TCustomMSConnectionOptions)Dest).Provider = Provider;
			}
		}

		public TCustomMSConnectionOptions(TCustomMSConnection Owner) : base(Owner)
		{
			// New instances default to QuotedIdentifier true and to the prAuto provider.
			FQuotedIdentifier = true;
			FProvider = TOLEDBProvider.prAuto;
		}

		[BrowsableAttribute(false)]
		public bool QuotedIdentifier
		{
			get { return FQuotedIdentifier; }
			set { SetQuotedIdentifier(value); }
		}

		[BrowsableAttribute(false)]
		public bool Encrypt
		{
			get { return FEncrypt; }
			set { SetEncrypt(value); }
		}

		[BrowsableAttribute(false)]
		public TDANumericType NumericType
		{
			get { return FNumericType; }
			set { SetNumericType(value); }
		}

		[BrowsableAttribute(false)]
		public TOLEDBProvider Provider
		{
			get { return FProvider; }
			set { SetProvider(value); }
		}

		/// <summary>
		/// Re-declared only to attach Browsable(false); get and set go straight to the base member.
		/// </summary>
		[BrowsableAttribute(false)]
		public new bool KeepDesignConnected
		{
			get { return base.KeepDesignConnected; }
			set { base.KeepDesignConnected = value; }
		}

		[BrowsableAttribute(false)]
		public new bool DisconnectedMode
		{
			get { return base.DisconnectedMode; }
			set { base.DisconnectedMode = value; }
		}

		[BrowsableAttribute(false)]
		public new bool LocalFailover
		{
			get { return base.LocalFailover; }
			set { base.LocalFailover = value; }
		}

		static TCustomMSConnectionOptions()
		{
			// Forces the static constructor of Units.MSAccess to run before this type is used.
			RuntimeHelpers.RunClassConstructor(typeof(Units.MSAccess).TypeHandle);
		}
	}
}
