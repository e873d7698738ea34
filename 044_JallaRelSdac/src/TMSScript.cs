/*
 * Runs SQL scripts over a SQL Server connection, using the SQL Server parser and a TMSSQL command
 * per statement. During scanning, CheckLexem keeps the three most recent lexeme codes. When the
 * delimiter is ";", it marks certain code patterns with statement type 32768, and CanOptimize
 * refuses to optimize those statements. ExecuteNext clears the code window before each statement
 * and restores the dataset's CommandTimeout afterwards.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using JallaRel.Dac;
using Borland.Delphi;
using Borland.Delphi.Units;
using JallaRel.Sdac.Units;

namespace JallaRel.Sdac
{
	[TUnitName("JallaRel.Sdac.MSScript")]
	public partial class TMSScript : TDAScript
	{

		/// <summary>
		/// Sliding window of the last three lexeme codes, oldest at index 0 and newest at index 2.
		/// </summary>
		internal int[] FCodes;


		protected internal TMSConnection GetConnection()
		{
			return base.Connection as TMSConnection;
		}


		protected internal void SetConnection(TMSConnection Value)
		{
			base.Connection = Value;
		}


		protected internal TCustomMSDataSet GetDataSet()
		{
			return base.DataSet as TCustomMSDataSet;
		}


		protected internal void SetDataSet(TCustomMSDataSet Value)
		{
			base.DataSet = Value;
		}


		[return: TAliasType(typeof(TParser.__n73a5d83052b67db37e7d5dc5))]
		protected override TParser.__n73a5d83052b67db37e7d5dc5 GetParserClass()
		{
			return TMSParser.an.hd;
		}


		protected override TCustomDASQL CreateCommand()
		{
			return new TMSSQL(null);
		}


		/// <summary>
		/// Codes -107 and -108 leave the window unchanged. Example: after codes 0, 13, 22 the
		/// window is [0, 13, 22], which matches the second test and sets 32768.
		/// </summary>
		protected override void CheckLexem(int Code, ref int StatementType, ref bool Omit)
		{
			int I;
			if ((Code != -107) && (Code != -108))
			{
				// Shifts every entry one slot toward index 0, dropping the oldest.
				for (I = 0; I <= this.FCodes.Length - 1 - 1; I++)
					this.FCodes[I] = this.FCodes[I + 1];
				this.FCodes[2] = Code;
				if (this.FCurrDelimiter == ";")
				{
					switch (this.FCodes[2])
					{
						case 10:
						case 15:
						{
							StatementType = 32768;
							break;
						}
						case 22:
						case 36:
						case 42:
						{
							if (((this.FCodes[1] == 13) && (this.FCodes[0] == 0)) || ((this.FCodes[1] == 8) && (this.FCodes[0] == 0)))
								StatementType = 32768;
							break;
						}
					}
				}
			}
		}


		protected override bool GetReady(int Code)
		{
			// Only code 23 signals readiness.
			bool Result =Code == 23;
			return Result;
		}


		protected override bool CanOptimize([In] string SQL, [In] int StatementType)
		{
			// Statements marked 32768 are never optimized, whatever the base decides.
			bool Result =(StatementType != 32768) && base.CanOptimize(SQL, StatementType);
			return Result;
		}

		public TMSScript(Component Owner)
			: base(Owner)
		{
			// CheckLexem writes index 2, so the window needs exactly three slots.
			Array.Resize(ref FCodes, 3);
			FMacros.SetParserClass(TMSParser.an.hd);
			Delimiter = ";";
		}

		public override void Destroy()
		{
			if (!Disposed_)
			{
				FCodes = new int[0];
				base.Destroy();
				Disposed_ = true;
			}
		}

		public override bool ExecuteNext()
		{
			int I;
			int OldTimeout;
			bool Result;
			// Zeroed so codes from the previous statement cannot complete a pattern.
			for (I = 0; I <= FCodes.Length - 1; I++)
				FCodes[I] = 0;
			OldTimeout = 0;
			if (DataSet != null)
				OldTimeout = DataSet.CommandTimeout;
			try
			{
				Result = base.ExecuteNext();
			}
			finally
			{
				// The saved timeout is restored even if the base ExecuteNext throws.
				if (DataSet != null)
					DataSet.CommandTimeout = OldTimeout;
			}
			return Result;
		}


		[Browsable(true)]
		public TMSConnection Connection
		{
			get
			{
			 	return GetConnection();
			}
			set
			{
				SetConnection(value);
			}
		}


		[Browsable(true)]
		public TCustomMSDataSet DataSet
		{
			get
			{
			 	return GetDataSet();
			}
			set
			{
				SetDataSet(value);
			}
		}


		[DefaultValue((short)0)]
		[Browsable(true)]
		public bool UseOptimization
		{
			get
			{
				return base.UseOptimization;
			}
			set
			{
				base.UseOptimization = value;
			}
		}
	}
}
