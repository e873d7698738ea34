/*
 * Models a stored procedure or function, told apart by IsFunction. Setting IsFunction also sets
 * TypeName and the single type keyword that DbSourceObject's header check expects. Parameters live
 * in a lazily created DbObjectCollection that loads through the CreateParameters hook, and
 * CreateChildren and ClearChildren forward to it. GetPath places the routine under its owner and a
 * Functions or Procedures label.
 */
using System;
using System.Collections;
using System.ComponentModel;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.CommonRes;

namespace JallaRel.DbTools.DbObjects
{
	public class DbStoredProcedure : DbSourceObject
	{
		private bool isFunction;
		private DbObjectCollection parameters;

		public DbStoredProcedure(string procedureName, string owner, 
			bool isFunction, IDataConnectionSupport connectionSupport):
			base(procedureName, owner, connectionSupport)
		{
			IsFunction = isFunction;
                  ObjectType = IsFunction? "Function": "Procedure";
		}

		[Browsable(false)]
		public virtual bool IsFunction
		{
			get {return isFunction;}
			set 
			{
				isFunction = value;
				if(isFunction)
				{
					TypeName = "FUNCTION";
				}
				else
				{
					TypeName = "PROCEDURE";
				}
				// The array is allocated once and its single entry is overwritten on each change,
				// so the header check then accepts only FUNCTION or only PROCEDURE to match the
				// current flag.
				if(typeLexems == null)
				{
					typeLexems = new string[1];
				}
				typeLexems[0] = TypeName;
			}
		}
		
        public virtual string GetExecutableName()
        {
            return FullName;
        }

		public override string GetPath(SchemaType schemaType)
		{
			string objName;
			// For the Logical schema type, the leaf is the converter's combined owner-and-name
			// form; otherwise it is the bare Name. The first segment is the Owner string itself,
			// not a parent path.
			if(schemaType == SchemaType.Logical)
			{
				SchemaObjectNameConverter converter = ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter") as SchemaObjectNameConverter;
                objName = converter.Build(Owner, Name);
			}
			else
			{
				objName	 = Name;
			}

            string typeStr;
			if(IsFunction)
			{
				typeStr = GlossaryRes.Functions;
			}
			else
			{
				typeStr = GlossaryRes.Procedures;
			}
			return string.Format("{1}{0}{2}{0}{3}", '\u0001', Owner, typeStr, objName);
		}

          public override void CopyTo(DbObject o)
          {
               base.CopyTo (o);

               DbStoredProcedure proc = (DbStoredProcedure) o;

               // The copy goes through the IsFunction setter, so the target's TypeName and type
               // keyword follow. The source text is written straight to the field, which skips the
               // header check.
               proc.IsFunction = isFunction;
               proc.sourceText = sourceText;

               // Each parameter is rebuilt as a new DbParameter with only its name, DataType and
               // Direction, bound to this procedure's connection support.
               proc.Parameters.Clear();
               foreach(DbParameter parameter in Parameters)
               {
				DbParameter newParameter = new DbParameter(parameter.Name, ConnectionSupport);
				newParameter.DataType = parameter.DataType;
				newParameter.Direction = parameter.Direction;
                    proc.Parameters.Add(newParameter);
               }
          }

		protected DbObjectCollection Parameters
		{
			get
			{
				if(parameters == null)
				{
					// Created on first access with an empty name, and loading is delegated to
					// CreateParameters, which subclasses override.
					parameters = new DbObjectCollection("", new CreateObjectsDelegate(CreateParameters));
				}
				return parameters;
			}
		}

		protected virtual void CreateParameters(IList list, IDbCommandWrapper command, 
			SchemaType schemaType, IAsyncOperation asyncOperation)
		{
		}

		public override void CreateChildren(IList list, IDbCommandWrapper command, bool force, 
			SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			Parameters.CreateChildren(list, command, force, schemaType, asyncOperation);
		}

		public override void ClearChildren()
		{
			Parameters.ClearChildren();
		}
	}
}
