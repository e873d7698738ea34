/*
 * Holds the MySQL connection options UseUnicode, Charset and NumericType. Each setter ignores an
 * unchanged value, then calls CheckInactive on the owner connection, stores the value, and passes
 * it through SetProp when the owner's IConnection() is non-null. FOwner is cast to
 * TCustomMyConnection, so an owner of another type makes these setters throw an
 * InvalidCastException. Derived classes supply SetAPI.
 */
using System;
using Borland.Delphi;
using JallaRel.MyDac;
using JallaRel.Dac;
using JallaRel.Dac.Utils;
namespace JallaRel.MyDac
{
[Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.MyAccess")]
    /// <summary>
    /// This is a base class for connection-specific options.
    /// </summary>
public abstract partial class TCustomMyConnectionOptions : JallaRel.Dac.TDAConnectionOptions
	{
		protected internal bool FUseUnicode;

		protected internal string FCharset;

		protected internal JallaRel.Dac.TDANumericType FNumericType;


		/// <summary>
		/// Assigning through the properties sends UseUnicode and Charset through the destination's
		/// setters, so each value that differs also runs CheckInactive on the destination's owner.
		/// </summary>
		protected override void AssignTo(System.MarshalByRefObject Dest)
		{
			base.AssignTo(Dest);
			if (Dest is JallaRel.MyDac.TCustomMyConnectionOptions)
			{
				(Dest as JallaRel.MyDac.TCustomMyConnectionOptions).UseUnicode = this.UseUnicode;
				(Dest as JallaRel.MyDac.TCustomMyConnectionOptions).Charset = this.Charset;
			}
		}

		protected internal void SetUseUnicode(bool Value)
		{
			// An unchanged value returns early, so setting the current value works even while the
			// connection is active.
			if (FUseUnicode != Value)
			{
				((JallaRel.MyDac.TCustomMyConnection)(FOwner)).CheckInactive();
				FUseUnicode = Value;
				// Without a live IConnection the value is only kept in the field.
				if (((JallaRel.MyDac.TCustomMyConnection)(FOwner)).IConnection() != null)
					((JallaRel.MyDac.TCustomMyConnection)(FOwner)).IConnection().SetProp(1018, Value);
			}
		}

		protected internal void SetCharset(string Value)
		{
			// The comparison is case-sensitive, so a change in letter case alone counts as a new
			// charset.
			if (String.Compare(FCharset, Value) != 0)
			{
				((JallaRel.MyDac.TCustomMyConnection)(FOwner)).CheckInactive();
				FCharset = Value;
				if (((JallaRel.MyDac.TCustomMyConnection)(FOwner)).IConnection() != null)
					((JallaRel.MyDac.TCustomMyConnection)(FOwner)).IConnection().SetProp(1009, Value);
			}
		}

		protected internal void SetNumericType(JallaRel.Dac.TDANumericType Value)
		{
			if (FNumericType != Value)
			{
				((JallaRel.MyDac.TCustomMyConnection)(FOwner)).CheckInactive();
				FNumericType = Value;
				if (((JallaRel.MyDac.TCustomMyConnection)(FOwner)).IConnection() != null)
					((JallaRel.MyDac.TCustomMyConnection)(FOwner)).IConnection().SetProp(1013, (int)(Value));
			}
		}


		[System.ComponentModel.Browsable(false)]
		public bool UseUnicode
		{
			 get
			{
				return FUseUnicode;
			}
			set
			{
				SetUseUnicode(value);
			}
		}

		[System.ComponentModel.Browsable(false)]
		public string Charset
		{
			 get
			{
				return FCharset;
			}
			set
			{
				SetCharset(value);
			}
		}

		/// <summary>
		/// Delegates to the base property and only adds Browsable(false).
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool KeepDesignConnected
		{
			 get
			{
				return base.KeepDesignConnected;
			}
			set
			{
				base.KeepDesignConnected = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public JallaRel.Dac.TDANumericType NumericType
		{
			 get
			{
				return FNumericType;
			}
			set
			{
				SetNumericType(value);
			}
		}

	    /// <summary>
	    /// Abstract, so each concrete options class must implement it.
	    /// </summary>
	    protected internal abstract void SetAPI();

		public TCustomMyConnectionOptions(JallaRel.Dac.TCustomDAConnection Owner) : base(Owner)
		{
		}

	}

}
