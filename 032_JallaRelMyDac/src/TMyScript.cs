/*
 * Runs SQL scripts through a TMyCommand with AutoCommit off, using TMyParser for both parsing and
 * macros and ";" as the default delimiter. The base script engine calls CheckLexem on each token;
 * it tracks the previous and current token codes to switch delimiter state or set the statement
 * type. CanOptimize allows the base optimization only when the underlying TMySQLConnection reports
 * both IsClient41 and IsServer41. Execute restores Delimiter and ExecuteNext restores the
 * dataset's CommandTimeout afterwards.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.MyDac;

namespace JallaRel.MyDac
{
	public class TMyScript : TDAScript
	{

		/// <summary>
		/// Codes of the previous and current tokens; ExecuteNext resets FCurrCode to 0 so codes do
		/// not carry over between statements.
		/// </summary>
		internal Int32 FPrevCode;
		internal Int32 FCurrCode;

		public TMyScript(Component Owner)
			: base(Owner)
		{
			(FCommand as TMyCommand).AutoCommit = false;
			FMacros.SetParserClass(TMyParser.MetaTMyParser.Instance);
			FDelimiter = ";";
		}

		protected internal TCustomMyConnection GetConnection()
		{
			return base.Connection as TCustomMyConnection;
		}

		protected internal void SetConnection(TCustomMyConnection Value)
		{
			base.Connection = Value;
		}

		protected internal TCustomMyDataSet GetDataSet()
		{
			return base.DataSet as TCustomMyDataSet;
		}

		protected internal void SetDataSet([In] TCustomMyDataSet Value)
		{
			base.DataSet = Value;
		}

		protected override TParser.__n73a5d83052b67db37e7d5dc5 GetParserClass()
		{
			return TMyParser.MetaTMyParser.Instance;
		}

		protected override TCustomDASQL CreateCommand()
		{
			return new TMyCommand(null);
		}

		protected override void CheckLexem(Int32 Code, ref Int32 StatementType, ref Boolean Omit)
		{
			// These two codes are skipped without updating the tracked codes, so they do not count
			// as the previous token.
			if ((Code == (-107)) || (Code == (-108)))
				return;
			FPrevCode = FCurrCode;
			FCurrCode = Code;
			// This code switches the parser to delimiter state and sets statement type 1.
			if (FCurrCode == 16)
			{
				FDelimiterState = TDelimiterState.dsDelimiter;
				StatementType = 1;
			}
			// With ";" as the delimiter, the listed codes right after code 13 set statement type
			// 32768.
			if ((FCurrDelimiter == ";") && (FPrevCode == 13))
			{
				switch (FCurrCode)
				{
					case 23:
					case 39:
					case 47:
						StatementType = 32768;
						break;
				}
			}
			return;
		}

		protected override Boolean CanOptimize([In] String SQL, [In] Int32 StatementType)
		{
			Boolean Result_ = false;
			// Fails with an assertion error unless the connection in use is a TCustomMyConnection.
			if (!(UsedConnection() is TCustomMyConnection))
			{
				throw new EAssertionFailed("Assertion failure");
			}
			TMySQLConnection C = (TMySQLConnection)TDBAccessUtils.GetIConnection(TDBAccessUtils.TDBAccessUtilsClass.Instance, UsedConnection());
			if ((C.IsClient41 && C.IsServer41) && base.CanOptimize(SQL, StatementType))
			{
				Result_ = true;
			}
			else
			{
				Result_ = false;
			}
			return Result_;
		}

		protected override Boolean IsBlankEndsDelimeter()
		{
			return true;
		}

		public override Boolean ExecuteNext()
		{
			Boolean Result_;
			FCurrCode = 0;
			Int32 oldTimeout = 0;
			// The dataset's CommandTimeout is saved here and restored even when the statement
			// fails.
			if (DataSet != null)
			{
				oldTimeout = DataSet.CommandTimeout;
			}
			try
			{
				Result_ = base.ExecuteNext();
			}
			finally
			{
				if (DataSet != null)
				{
					DataSet.CommandTimeout = oldTimeout;
				}
			}
			return Result_;
		}

		public override void Execute()
		{
			// The delimiter may change while the script runs; it is put back afterwards, even on
			// error.
			String oldDelimiter = base.Delimiter;
			try
			{
				base.Execute();
			}
			finally
			{
				base.Delimiter = oldDelimiter;
			}
		}

		[Browsable(true)]
		public TCustomMyConnection Connection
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
		public TCustomMyDataSet DataSet
		{
			get
			{
				return GetDataSet();
			}
			[param: In]
			set
			{
				SetDataSet(value);
			}
		}

		[Browsable(true)]
		[DefaultValue(false)]
		public Boolean UseOptimization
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
