/*
 * Supplies Oracle-specific code completion on top of DbCompletionProvider. GetObjects fills the
 * top-level cache by running one data-dictionary query per object kind, and GetObjectList turns
 * each result set into a sorted list of CodeCompletion entries. Each list carries a delegate
 * chosen by object type, so children such as columns, package members, arguments and synonym
 * targets are fetched lazily by the private Get* methods when an entry is expanded. Synonyms
 * resolve through GetSynonym, which re-enters Find; the shared synonymNesting counter stops the
 * chain after ten hops.
 */
using System;
using System.Collections;
using System.Data;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.Oracle;
using VelneNo.Syntax;

namespace JallaRel.DbTools.IntelliSense.Oracle
{
	internal class OracleCompletionProvider : DbCompletionProvider
	{
		/// <summary>
		/// Member-type values local to this provider: every table or view column entry gets
		/// _Column, object-type attributes get _Attribute, and nested table types are cached under
		/// _TableType.
		/// </summary>
		private const long _Attribute		= 2L;
		private const long _Column			= 32L;
		private const long _TableType		= 262144L;

		/// <summary>
		/// Set from outside the class; GetTableMembers only divides string sizes by the character
		/// lengths when this is not null.
		/// </summary>
		private OracleServerInformation _serverInformation;

		/// <summary>
		/// Configures the shared base-class statics for Oracle: PUBLIC as the additional schema, a
		/// three-placeholder parameter display pattern, and the Oracle name converter used for
		/// every Validate and ClearQuotes call below.
		/// </summary>
		static OracleCompletionProvider()
		{
			additionalDatabase			= "PUBLIC";
			methodParameterFormat		= "{0} {1} {2}";
			nameConverter				= OracleNameConverter.Instance;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OracleCompletionProvider"/> class.
		/// </summary>
		public OracleCompletionProvider()
		{
		}

		#region [ public ]

		/// <summary>
		/// Gets or sets the server infomation.
		/// </summary>
		/// <value>The server infomation.</value>
		public OracleServerInformation ServerInformation
		{
			set { _serverInformation = value; }
			get { return _serverInformation; }
		}

		#endregion

		#region [ protected ]

		/// <summary>
		/// Determines whether object at the specified path is a definite object.
		/// </summary>
		/// <param name="names">The path.</param>
		/// <param name="current">The current.</param>
		/// <returns><see langword="true"/> if is a definite object; otherwise <see langword="false"/>.</returns>
		protected override bool IsDefiniteObject(string[] names, int current)
		{
			// A synonym scope gets its members resolved the first time it is checked. GetSynonym
			// increments synonymNesting on every call, so once ten synonym hops have been taken no
			// path counts as definite.
			if (scope != null && scope.Type == _Synonym && 
				scope.Members == null)
				scope.Members		= GetSynonym(scope);
			return synonymNesting < 10 && base.IsDefiniteObject(names, current);
		}

		/// <summary>
		/// Determines whether node involves code completion.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="childNode">The child node.</param>
		/// <param name="completionType">Type of the completion.</param>
		/// <returns><see langword="true"/> if node involves code completion; otherwise <see langword="false"/>.</returns>
		protected override bool IsNodeInvolveCodeCompletion(ref INode node, INode childNode, out long completionType)
		{
			// Schema nodes bypass the base rules: the child itself becomes the node to complete,
			// and the completion type is forced to schema.
			if (childNode is OracleSchemaNode)
			{
				node			= childNode;
				completionType	= _Schema;
				return true;
			}
			else
				return base.IsNodeInvolveCodeCompletion(ref node, childNode, out completionType);
		}

		/// <summary>
		/// Gets the objects.
		/// </summary>
		protected override void GetObjects()
		{
			// Any failure while building the cache is traced and rethrown, so the caller still
			// sees it; unlike the member loaders, no OnLoadError is raised here.
			try
			{	
				base.GetObjects();
				#region [ Schema ]
				// Each query is gated by its own progress step, with indices 0 to 12 used in this
				// order. The schema query returns a single column, so its entries get no parent
				// schema.
				if (CheckAndAdvanceUpdateCacheProgress(0))
					AddCollection(_Schema, GetObjectList(_Schema, 
						"SELECT owner FROM sys.all_objects group by owner order by owner"));
				#endregion
				#region [ Table ]
				// The table query text depends on the version number parsed from the connection's
				// RemoteVersion. The connection is cast to OracleConnection here and at the
				// type-query check below.
				if (CheckAndAdvanceUpdateCacheProgress(1))
					AddCollection(_Table, GetObjectList(_Table, 
						OracleMetaDataSql.GetTableNamesSqlText(
							OracleServerInformation.GetServerVersionNumber(((OracleConnection) connection).RemoteVersion))));
				#endregion
				#region [ View ]
				if (CheckAndAdvanceUpdateCacheProgress(2))
					AddCollection(_View, GetObjectList(_View, 
						"SELECT view_name, owner FROM sys.all_views ORDER BY 1"));
				#endregion
				#region [ Procedure ]
				if (CheckAndAdvanceUpdateCacheProgress(3))
					AddCollection(_Procedure, GetObjectList(_Procedure, 
						"SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PROCEDURE' ORDER BY 1"));
				#endregion
				#region [ Function ]
				if (CheckAndAdvanceUpdateCacheProgress(4))
					AddCollection(_Function, GetObjectList(_Function, 
						"SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'FUNCTION' ORDER BY 1"));
				#endregion
				#region [ Package ]
				if (CheckAndAdvanceUpdateCacheProgress(5))
					AddCollection(_Package, GetObjectList(_Package, 
						"SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PACKAGE' ORDER BY 1"));
				#endregion
				#region [ PackageBody ]
				if (CheckAndAdvanceUpdateCacheProgress(6))
					AddCollection(_PackageBody, GetObjectList(_PackageBody, 
						"SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PACKAGE BODY' ORDER BY 1"));
				#endregion
				#region [ Sequence ]
				if (CheckAndAdvanceUpdateCacheProgress(7))
					AddCollection(_Sequence, GetObjectList(_Sequence, 
						"SELECT sequence_name, sequence_owner FROM sys.all_sequences ORDER BY 1"));
				#endregion
				#region [ Synonym ]
				// Synonyms whose target table_name contains a slash are filtered out by the LIKE
				// clause.
				if (CheckAndAdvanceUpdateCacheProgress(8))
					AddCollection(_Synonym, GetObjectList(_Synonym, 
						"SELECT synonym_name, owner FROM sys.all_synonyms WHERE table_name NOT LIKE '%/%' ORDER BY 1"));
				#endregion
				#region [ ObjectType ]
				// Object types, type bodies, varying arrays and nested table types are queried
				// only when the version number is at least 80000; below that, progress steps 9 to
				// 12 are never reached.
				if (OracleServerInformation.GetServerVersionNumber(((OracleConnection) connection).RemoteVersion) >= 80000)
				{
					#region [ Object ]
					if (CheckAndAdvanceUpdateCacheProgress(9))
						AddCollection(_Object, GetObjectList(_Object, 
							"SELECT type_name, owner FROM sys.all_types WHERE typecode = 'OBJECT' ORDER BY 1"));
					#endregion
					#region [ TypeBody ]
					// This query and the two collection queries have no ORDER BY, which is
					// harmless because GetObjectList sorts every list after reading it.
					if (CheckAndAdvanceUpdateCacheProgress(10))
						AddCollection(_TypeBody, GetObjectList(_TypeBody,
							"SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'TYPE BODY'"));
					#endregion
					#region [ Array ]
					if (CheckAndAdvanceUpdateCacheProgress(11))
						AddCollection(_Array, GetObjectList(_Array,
							"SELECT type_name, owner FROM sys.all_coll_types WHERE coll_type = 'VARYING ARRAY'"));
					#endregion
					#region [ TableType ]
					if (CheckAndAdvanceUpdateCacheProgress(12))
						AddCollection(_TableType, GetObjectList(_TableType,
							"SELECT type_name, owner FROM sys.all_coll_types WHERE coll_type = 'TABLE'"));
					#endregion
				}
				#endregion
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				throw;
			}
		}

		/// <summary>
		/// Falls back to the Oracle-only type names only when the base mapping returns 0; any name
		/// not listed here still yields 0.
		/// </summary>
		protected override long GetMemberType(string objectType)
		{
			long _mType		= base.GetMemberType(objectType);
			if (_mType == 0)
				switch (objectType)
				{
					case "Package": return _Package;
					case "Package Body": return _PackageBody;
					case "Sequence": return _Sequence;
					case "Synonym": return _Synonym;
					case "Object Type": return _Object;
					case "Type Body": return _TypeBody;
					case "Array Type": return _Array;
					case "Table Type": return _TableType;
				}
			return _mType;
		}
		#endregion

		#region [ private ]

		/// <summary>
		/// Doubles single quotes so that names can sit inside the quoted literals built with
		/// string.Format below; null passes through, and string.Format renders a null argument as
		/// an empty string.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Runs sql and builds one CodeCompletion per row, with column 0 as the name and column 1,
		/// when the query has one, as the owner. The delegate chosen by type is stored in the list
		/// so that each entry's children load on demand; kinds without a case, such as schema,
		/// package body, type body and both collection types, get a null delegate.
		/// CheckCancelRequest runs between steps so a cancel can stop a long read, and the reader
		/// is closed even when reading fails.
		/// </summary>
		private DbListMemberCollection GetObjectList(long type, string sql)
		{
			GetSubItemsDelegate _subItemHandler	= null;

			switch(type)
			{
				case _Package:		_subItemHandler = new GetSubItemsDelegate(GetPackageMembers); break;
				case _Object:		_subItemHandler = new GetSubItemsDelegate(GetTypeMembers); break;
				case _Procedure:
				case _Function: _subItemHandler = new GetSubItemsDelegate(GetProcedure); break;
				case _Sequence: _subItemHandler = new GetSubItemsDelegate(GetSequeceMembers); break;
				case _Table:	
				case _View:
							_subItemHandler	= new GetSubItemsDelegate(GetTableMembers); break;
				case _Synonym:_subItemHandler	= new GetSubItemsDelegate(GetSynonym); break;
			}

			DbListMemberCollection _list	= null;
			CheckCancelRequest();
			_list		= new DbListMemberCollection(_subItemHandler);
			// Only schema entries are top-level; every other kind sits under an owner.
			_list.HasParent				= type != _Schema;
			
			IDataReader _reader = null;
			try
			{
				_reader					= ExecuteReader(sql); 
				CheckCancelRequest();
				while (_reader.Read())
				{
					CheckCancelRequest();
					string _Name		= _reader.GetString(0);
					string _Schema		= null;
					if (_reader.FieldCount > 1)
						_Schema			= _reader.GetString(1);
					// Schema and name are stored in the converter's validated form, while
					// DisplayText keeps the raw dictionary name. The member loaders match on
					// DisplayText and apply ClearQuotes to Parent when they build their dictionary
					// queries.
					CodeCompletion _Compl = new CodeCompletion(nameConverter.Validate(_Schema, ValidateOptions.Database), 
						nameConverter.Validate(_Name, ValidateOptions.Database), type, null);
					_Compl.DisplayText	= _Name;
					_Compl.ConnectionSupport		= ConnectionSupport;
					_list.Add(_Compl);
					CheckCancelRequest();
				}
				CheckCancelRequest();
				_list.Sort();
			}
			finally
			{
				if (_reader != null && !_reader.IsClosed)
					_reader.Close();
			}
			return _list;
		}

		/// <summary>
		/// Returns the four collection methods as function entries under the scope. They are listed
		/// in alphabetical order, so Sorted is set instead of sorting them.
		/// </summary>
		private DbListMemberCollection GetCollectionMembers(CodeCompletion Scope)
		{
			string[] _Items			= new string[] {"COUNT", "FIRST", "LAST", "LIMIT"};
			DbListMemberCollection _list	= new DbListMemberCollection();
			foreach (string _Item in _Items)
			{
				CodeCompletion _compl	= new CodeCompletion(Scope.Parent, Scope.Name, _Item, _Function, null);
				_compl.ParentCompletion	= Scope;
				_list.Add(_compl);
			}
			_list.Sorted		= true;
			return _list;
		}

		/// <summary>
		/// Offers CURRVAL and NEXTVAL as function entries. It uses the constructor without the
		/// Scope.Parent argument that the package and type loaders pass.
		/// </summary>
		private DbListMemberCollection GetSequeceMembers(CodeCompletion Scope)
		{
			string[] _Items			= new string[] {"CURRVAL", "NEXTVAL"};
			DbListMemberCollection _list	= new DbListMemberCollection();
			foreach (string _Item in _Items)
			{
				_list.Add(new CodeCompletion(Scope.Name, _Item, _Function, null));
				((CodeCompletion) _list[_list.Count - 1]).ParentCompletion = Scope;
			}
			_list.Sorted		= true;
			return _list;
		}

		/// <summary>
		/// Lists the columns of a table or view from all_tab_columns, matched by owner (the scope's
		/// parent without quotes) and by the scope's display name. Errors are traced and reported
		/// through OnLoadError, and the columns read before the error are still returned.
		/// </summary>
		private DbListMemberCollection GetTableMembers(CodeCompletion Scope)
		{
			string _sql			= string.Format(
				@"SELECT column_name, data_type, data_length, data_precision, data_scale 
FROM sys.all_tab_columns WHERE owner = '{0}' AND table_name = '{1}'", EscapeLiteral(nameConverter.ClearQuotes(Scope.Parent)), EscapeLiteral(Scope.DisplayText));
			DbListMemberCollection _list	= new DbListMemberCollection();
			IDataReader _reader			= null;
			try
			{
				_reader					= ExecuteReader(_sql);
				// One type object is reused for every row; only its Name is replaced each time.
				OracleColumnType _type = new OracleColumnType();	//create default type
				while (_reader.Read())
				{
					string _name	= nameConverter.Validate(_reader.GetString(0), ValidateOptions.Database);
					int _size		= 0;
					int _precision	= 0;
					int _scale		= 0;
				
					_type.Name		= _reader.GetString(1);
					if (_type.IsString)
					{
						_size		= _reader.GetInt32(2);
						if (_serverInformation != null)
						{
							if (_type.Name ==  "CHAR" || _type.Name == "VARCHAR2")
								_size	/= _serverInformation.CharLength;
							else
								_size	/= _serverInformation.NCharLength;
						}
					}
					else if ((string) _type == "RAW" || (string) _type == "UROWID")
						_size		= _reader.GetInt32(2);
					else if (_type.IsFloat || _type.IsTimeStamp || _type.IsInterval)
					{
						_precision	= _reader.IsDBNull(3) ? 0 : _reader.GetInt32(3);	
						if (_type.IsFloat && _precision == 0)					// float without precision
							_precision	= 38;

						_scale		= _reader.IsDBNull(4) ? 0 : _reader.GetInt32(4);
					}
					OracleColumn.GetColumnTypeString(_type, _size, _precision, _scale);
					// Each column becomes a _Column entry under the table, carrying only its
					// validated name.
					_list.Add(new CodeCompletion(Scope.Name, _name, _Column, null));
					((CodeCompletion) _list[_list.Count - 1]).ParentCompletion = Scope;
				}
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
				OnLoadError(new System.Threading.ThreadExceptionEventArgs(e));
			}
			finally
			{
				if (_reader != null && !_reader.IsClosed)
					_reader.Close();
			}
			// The entries keep the order in which the query returned them, because sorting is
			// switched off for this list.
			_list.Sortable		= false;
			return _list;
		}

		/// <summary>
		/// Builds one entry per packaged subprogram from all_arguments, grouped by name and
		/// overload. min(position) is 0 only when the group has a return-value row, which makes the
		/// entry a function; otherwise it is a procedure. An entry is created for a null overload
		/// or overload '1', and each later overload row increments Overloads on the most recent
		/// entry; ORDER BY object_name, overload keeps those rows adjacent.
		/// </summary>
		private DbListMemberCollection GetPackageMembers(CodeCompletion Scope)
		{
			string _sql			= string.Format(
				@"SELECT a.object_name, min(a.position) AS object_type, overload 
FROM sys.all_arguments a 
WHERE a.owner = '{0}' AND a.package_name = '{1}' 
GROUP BY object_name, overload 
ORDER BY object_name, overload", EscapeLiteral(nameConverter.ClearQuotes(Scope.Parent)), EscapeLiteral(Scope.DisplayText));
			IDataReader _reader			= null;
			DbListMemberCollection _list= new DbListMemberCollection(false, true);
			try
			{
				_reader				= ExecuteReader(_sql);
				CodeCompletion _compl	= null;
				while (_reader.Read())
				{
					string _name	= nameConverter.Validate(_reader.GetString(0), ValidateOptions.Database);
					long _type		= _Procedure;
					if (_reader.GetInt16(1) == 0)
						_type		= _Function;
					if (_reader.IsDBNull(2) ||
						_reader.GetString(2) == "1")
					{
						_compl	= new CodeCompletion(Scope.Parent, Scope.Name, _name, _type, null);
						_compl.ParentCompletion	= Scope;
						// The arguments of each subprogram load lazily through GetProcMembers when
						// it is expanded.
						_compl.Members	= new DbListMemberCollection(new GetSubItemsDelegate(GetProcMembers));
						_list.Add(_compl);
					}
					else if (_compl != null)
						_compl.Overloads++;
				}
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
				OnLoadError(new System.Threading.ThreadExceptionEventArgs(e));
			}
			finally
			{
				if (_reader != null && !_reader.IsClosed)
					_reader.Close();
			}
			_list.Sorted			= true;
			return _list;
		}

		/// <summary>
		/// Unions the type's own non-inherited methods with its attributes, giving attributes a
		/// constant 2 in the second column. The switch therefore maps results 0 to procedure, 1 to
		/// function and anything else to attribute. Consecutive rows with the same name and type
		/// count as overloads of the first, which works because ORDER BY 1 sorts the rows by name.
		/// </summary>
		DbListMemberCollection GetTypeMembers(CodeCompletion Scope)
		{
			string _sql			= string.Format(
				@"SELECT m.method_name, results, m.method_type FROM all_type_methods m 
WHERE type_name = '{1}' AND owner = '{0}' AND inherited = 'NO' UNION ALL 
SELECT a.attr_name, 2, a.attr_type_name FROM all_type_attrs a WHERE type_name = '{1}' AND owner = '{0}' ORDER BY 1",
					EscapeLiteral(nameConverter.ClearQuotes(Scope.Parent)), EscapeLiteral(Scope.DisplayText));
			IDataReader _reader	= null;
			DbListMemberCollection _list = new DbListMemberCollection(false, true);
			try
			{
				_reader			= ExecuteReader(_sql);
				CodeCompletion _compl	= null;
				while (_reader.Read())
				{
					string _name = nameConverter.Validate(_reader.GetString(0), ValidateOptions.Database);
					long _type		= 0;
					switch (_reader.GetInt32(1))
					{
						case 0: _type = _Procedure; break;
						case 1: _type = _Function; break;
						default: _type = _Attribute; break;
					}
					if (_compl != null && _type == _compl.Type &&
						String.Compare(_name, _compl.Name) == 0)
						_compl.Overloads++;
					else
					{
						_compl		= new CodeCompletion(Scope.Parent, Scope.Name, _name, _type, null);
						_compl.ParentCompletion	= Scope;
						// Only methods get a lazily loaded argument list; attributes have no
						// members.
						if (_type != _Attribute)
							_compl.Members = new DbListMemberCollection(new GetSubItemsDelegate(GetFuncMembers));
						_list.Add(_compl);
					}
				}
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
				OnLoadError(new System.Threading.ThreadExceptionEventArgs(e));
			}
			finally
			{
				if (_reader != null && !_reader.IsClosed)
					_reader.Close();
			}
			_list.Sorted			= true;
			return _list;
		}

		/// <summary>
		/// Functions share the procedure argument loader, which separates the nameless return-value
		/// row from the parameters.
		/// </summary>
		DbListMemberCollection GetFuncMembers(CodeCompletion Scope)
		{
			return GetProcMembers(Scope);
		}

		/// <summary>
		/// Loads the top-level arguments (data_level 0) of a packaged subprogram: the object name
		/// comes from DisplayText, the owner from Scope.Schema and the package from Scope.Parent.
		/// Rows are bucketed by overload, with an empty-string key when overload is null. Each
		/// bucket becomes one copy of the scope carrying that overload's parameters, and a nameless
		/// row in a bucket supplies the return DataType.
		/// </summary>
		DbListMemberCollection GetProcMembers(CodeCompletion Scope)
		{
			IDataReader _reader	= null;
			string _sql			= string.Format(
@"SELECT argument_name, data_type, in_out, overload FROM all_arguments WHERE data_level = 0 AND object_name = '{0}' 
AND owner = '{1}' AND {2} order by position",
			EscapeLiteral(Scope.DisplayText), EscapeLiteral(nameConverter.ClearQuotes(Scope.Schema)), 
			String.Format("package_name = '{0}'", EscapeLiteral(nameConverter.ClearQuotes(Scope.Parent))));
			DbListMemberCollection _list= new DbListMemberCollection(false, true);
			Hashtable _Overload	= new Hashtable();
			try
			{
				_reader			= ExecuteReader(_sql);
				while (_reader.Read())
				{
					string _over		= string.Empty;
					if (!_reader.IsDBNull(3))
						_over			= _reader.GetString(3);
					if (!_Overload.ContainsKey(_over))
						_Overload[_over]	= new System.Collections.ArrayList();
					string _name	= _reader.IsDBNull(0) ? String.Empty : _reader.GetString(0);
					  ((ArrayList) _Overload[_over]).Add(
						  new DbParameterMember(_name, _reader.GetString(1), _reader.GetString(2)));
				}
			}
			catch (Exception e)
			{
				// Null marks a failed read, so the method returns null instead of a partial
				// overload set.
				_Overload			= null;
				Tracer.WriteException(e);
				OnLoadError(new System.Threading.ThreadExceptionEventArgs(e));
			}
			finally
			{
				if (_reader != null && !_reader.IsClosed)
					_reader.Close();
			}
			if (_Overload == null)
				return null;
			// Hashtable key order is not the overload order, so the entries can come out in any
			// sequence.
			foreach (string s in _Overload.Keys)
			{
				ArrayList _over = (ArrayList) _Overload[s];
				CodeCompletion _comp = new CodeCompletion(Scope);
				_comp.Overload = true;
				bool retVal	= false;
				foreach (DbParameterMember p in _over)
				{
					if (p.Name == String.Empty)
					{
						_comp.DataType = p.DataType;
						retVal = true;
					}
				}
				// Removes element 0 as the return value. Rows are ordered by position, and the
				// nameless return row comes first in its bucket.
				if (retVal)
					_over.RemoveAt(0);
				_comp.Parameters = new ParameterMember[_over.Count];
				// Every entry records the total bucket count; for example, three overloads give
				// Overloads = 3 on each of the three entries.
				_comp.Overloads = _Overload.Count;
				_over.CopyTo(_comp.Parameters);
				_list.Add(_comp);
			}
			return _list;
		}
		
		/// <summary>
		/// Loads the arguments of a standalone procedure or function (package_name is NULL) owned
		/// by Scope.Parent into a single entry. A nameless row sets the return DataType instead of
		/// adding a parameter. Any read error makes the method return null.
		/// </summary>
		DbListMemberCollection GetProcedure(CodeCompletion Scope)
		{
			IDataReader _reader	= null;
			System.Collections.ArrayList _Parameters	= new System.Collections.ArrayList();
			string _sql			= string.Format(
				@"SELECT argument_name, data_type, in_out, overload FROM all_arguments WHERE data_level = 0 AND object_name = '{0}' 
AND owner = '{1}' AND {2} order by position",
				EscapeLiteral(Scope.DisplayText), EscapeLiteral(nameConverter.ClearQuotes(Scope.Parent)), 
				"package_name is NULL");
			CodeCompletion _comp = new CodeCompletion(Scope);
			_comp.Overload = true;
			try
			{
				_reader			= ExecuteReader(_sql);
				while (_reader.Read())
				{
					if (_reader.IsDBNull(0))
						_comp.DataType = _reader.GetString(1);
					else
					{
						string _name	= _reader.GetString(0);
						DbParameterMember _parameter = new DbParameterMember(_name, _reader.GetString(1), _reader.GetString(2));
						_Parameters.Add(_parameter);
					}
				}
				// The wrapping runs inside the try, before Parameters are assigned below.
				_comp.ParamText = string.Format("({0})", _comp.ParamText);
			}
			catch (Exception e)
			{
				_Parameters			= null;
				Tracer.WriteException(e);
				OnLoadError(new System.Threading.ThreadExceptionEventArgs(e));
			}
			finally
			{
				if (_reader != null && !_reader.IsClosed)
					_reader.Close();
			}
			if (_Parameters == null)
				return null;

			_comp.Parameters = new ParameterMember[_Parameters.Count];
			_Parameters.CopyTo(_comp.Parameters);
			DbListMemberCollection _ret = new DbListMemberCollection(false, true);
			_ret.Add(_comp);
			return _ret;
		}

		/// <summary>
		/// Resolves a synonym through the GetSynonymObject query. The first row's second column
		/// becomes the first element of the path passed to Find, and its first column becomes the
		/// second element.
		/// </summary>
		DbListMemberCollection GetSynonym(CodeCompletion Scope)
		{
			string[] _Pair		= null;
			IDataReader _reader	= null;
			string _sql			= string.Format(OracleMetaDataSql.GetSynonymObject, EscapeLiteral(nameConverter.ClearQuotes(Scope.Parent)), EscapeLiteral(Scope.DisplayText));
			try
			{
				_reader			= ExecuteReader(_sql);
				if (_reader.Read())
					_Pair		= new string[] {nameConverter.Validate(_reader.GetString(1), ValidateOptions.Database), 
											   nameConverter.Validate(_reader.GetString(0), ValidateOptions.Database)};
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
				OnLoadError(new System.Threading.ThreadExceptionEventArgs(e));
			}
			finally
			{
				if (_reader != null && !_reader.IsClosed)
					_reader.Close();
			}
			DbListMemberCollection _list = null;
			// synonymNesting rises on every call, and Find is tried only while it stays below 10,
			// which bounds recursion through chains of synonyms. If nothing is found, an empty
			// list is returned.
			if ((++synonymNesting) < 10)
				_list			= Find(_Pair, 281474976710655L) as DbListMemberCollection;
			if (_list == null)
				_list			= new DbListMemberCollection(false, true);
			else
				Scope.RealCompletion	= scope;
			scope				= Scope;
			return _list;
		}

		#endregion
	}
}
