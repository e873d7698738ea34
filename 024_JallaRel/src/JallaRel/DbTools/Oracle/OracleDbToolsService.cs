/*
 * Oracle-specific service that plugs Oracle parameter types, compilation and editor opening into
 * DbToolsService. Parameter types pass through the base class as plain ints holding OracleDbType
 * values. AddCommandParamter turns them into an enum when building a parameter, and
 * GetParameterType turns them back. Compile works only on procedures, and it raises a package
 * compile when the procedure lives in a package.
 */
using System;
using System.Data;

using JallaRel.DbTools;
using JallaRel.Oracle;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Common;
using JallaRel.DbTools.DbEditors.Oracle;

namespace JallaRel.DbTools.Oracle
{
	/// <summary>
	/// OracleService is An Oracle implementation of the <see cref="IDbToolsService"/> interface.
	/// </summary>
	[System.Runtime.InteropServices.GuidAttribute("6244D51C-2431-4929-9BDC-F334C9AFD080")]
	[System.Runtime.InteropServices.ComVisibleAttribute(true)]
	public class OracleDbToolsService : DbToolsService
	{
		static OracleDbToolsService instance;

		/// <summary>
		/// Creates one shared service on the first read and returns that same object afterwards.
		/// </summary>
		public static OracleDbToolsService Instance
		{
			get
			{
				if (instance == null)
					instance = new OracleDbToolsService();

				return instance;
			}
		}


		public OracleDbToolsService()
		{
			this.dbObjectDebuggerId = new Guid("0D9E5319-4918-444f-9A23-BA43F86AF55F");
		}

		protected override Guid ProviderId
		{
			get { return typeof(OracleProviderModule).GUID; }
		}

		/// <summary>
		/// The int type is cast straight to OracleDbType, so callers pass the enum's numeric value.
		/// The new parameter is appended to the given collection.
		/// </summary>
		protected override void AddCommandParamter(System.Data.IDataParameterCollection parameters, string name, int type, System.Data.ParameterDirection dir, object val)
		{
			OracleParameter p = new OracleParameter();
			p.ParameterName = name;
			p.OracleDbType = (OracleDbType) type;
			p.Direction = dir;
			p.Value = val;
			parameters.Add(p);
		}

		/// <summary>
		/// Gives back the numeric OracleDbType for Oracle parameters. Any other parameter is left
		/// to the base class.
		/// </summary>
		protected override int GetParameterType(System.Data.IDbDataParameter parameter)
		{
			OracleParameter p = parameter as OracleParameter; ;
			if (p != null) return (int) p.OracleDbType;
			return base.GetParameterType(parameter);
		}
	
		/// <summary>
		/// Any object that is not an OracleProcedure throws DbToolsException with its full name.
		/// </summary>
		protected override void Compile(IDbObject dbObject, bool debug)
		{
			OracleProcedure procedure = dbObject as OracleProcedure;
			if (procedure == null)
				throw new DbToolsException(string.Format(ErrorsRes.ObjectNotExists, dbObject.FullName));

			IOracleObject oracleObject = procedure;
			string typeName = procedure.TypeName;
			// A packaged procedure cannot be compiled alone. The user must agree to compile the
			// whole package, and declining throws OperationAbortedException. After that, the
			// package object and its type name are compiled instead.
			if (procedure.Package != null)
			{
				if (!ServiceManager.Messages.AskQuestion(ServiceManager.MainWindow, String.Format(WizardText.PromptMsgCompilePackage, procedure.Package.Name)))
					throw new OperationAbortedException();
				typeName = procedure.Package.TypeName;
				oracleObject = procedure.Package;
			}
			
			OracleConnectionSupport.CompileOracleObject(oracleObject, typeName, debug);
		}

		protected override void OpenDbObjectEditor(IDataConnectionSupport connection, string[] objectTypes, string fullName)
		{
			if (ArrayContains(objectTypes, "Procedure") || ArrayContains(objectTypes, "Function"))
			{
				IDbObject dbObject = ((DataConnectionSupport)connection).DescribeDatabaseObject(fullName, true, objectTypes);
				OracleProcedure procedure = dbObject as OracleProcedure;
				// Procedures and functions that are parts of a procedure or a package get no
				// editor at all. The method returns silently without calling the base class.
				if (OracleObjectHelper.IsProcedurePart(procedure) || OracleObjectHelper.IsPackagePart(procedure))
					return;
			}
			base.OpenDbObjectEditor(connection, objectTypes, fullName);
		}

		/// <summary>
		/// Case-insensitive linear search, so "procedure" matches "Procedure". A null array throws.
		/// </summary>
		static private bool ArrayContains(string[] arr, string value)
		{
			for (int i = 0; i < arr.Length; i++)
			{
				if (String.Compare(arr[i], value, true) == 0)
					return true;
			}
			return false;
		}

	}
}
