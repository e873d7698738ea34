/*
 * Extends three types of the Ora unit. TOraUpdateSQL overrides the base choice of dataset and SQL
 * classes with Ora ones. TOraUtils gives other units static accessors to internal fields and
 * protected methods of sessions, datasets, traces and session options, plus TObject-style class
 * helpers that delegate to TObjectHelper. TBFileStream is a blob stream that opens the field's
 * TOraFile when it is created and closes it in Destroy, skipping both steps for cached files. Each
 * static constructor runs the Ora unit's class constructor first, so unit-level setup happens
 * before these types are used.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Odac;

namespace JallaRel.Odac {
	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraUpdateSQL : TCustomDAUpdateSQL {

		/// <summary>
		/// Overrides the base dataset class with the value taken from TOraDataSet's metaclass.
		/// </summary>
		[return: TAliasType(typeof(JallaRel.Dac.TCustomDADataSet.__n4af6c788baceba2201b1ceba))]
		protected override TCustomDADataSet.MetaTCustomDADataSet DataSetClass() {
			JallaRel.Dac.TCustomDADataSet.__n4af6c788baceba2201b1ceba result = default;
			result = JallaRel.Odac.TOraDataSet.MetaTOraDataSet.nw;
			return result;
		}

		/// <summary>
		/// Overrides the base SQL class in the same way, taking the value from TOraSQL.
		/// </summary>
		[return: TAliasType(typeof(TCustomDASQL.__n7ddd0d0dea864927315cdf14))]
		protected override TCustomDASQL.MetaTCustomDASQL SQLClass() {
			TCustomDASQL.__n7ddd0d0dea864927315cdf14 result = default;
			result = JallaRel.Odac.TOraSQL.eg.od;
			return result;
		}

		/// <summary>
		/// Forces the Ora unit's class constructor to run before this type is first used.
		/// </summary>
		static TOraUpdateSQL() {
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.Ora).TypeHandle);
		}

		public TOraUpdateSQL(System.ComponentModel.Component Owner)
			: base(Owner) {
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraUtils {

		///<summary>
		/// Accessors for Field access emulation
		///</summary>
		[TMethod(4u)]
		public static TOCIConnection GetIConnection(TOraUtils.MetaTOraUtils Self, TOraSession Obj) {
			// Self only selects the class; the value comes straight from the session's
			// FIConnection field, with no checks.
			TOCIConnection result = default;
			result = Obj.FIConnection;
			return result;
		}
		[TMethod(4u)]
		public static void SetIConnection(TOraUtils.MetaTOraUtils Self, TOraSession Obj, TOCIConnection Value) {
			Obj.FIConnection = Value;
		}

		///<summary>
		/// Accessors for protected members access emulation
		///</summary>
		[TMethod(4u)]
		public static void GetObjectList(TOraUtils.MetaTOraUtils Self, TOraSession Obj, TStrings List, string SQL) {
			Obj.GetObjectList(List, SQL);
		}
		[TMethod(4u)]
		public static string GetCachedSchema(TOraUtils.MetaTOraUtils Self, TOraSession Obj) {
			string result = default;
			result = Obj.GetCachedSchema();
			return result;
		}
		[TMethod(4u)]
		public static TOraSession FOwner(TOraUtils.MetaTOraUtils Self, TOraSessionOptions Obj) {
			TOraSession result = default;
			// Delegates to TDBAccessUtils and casts with as, so an owner that is not a TOraSession
			// comes back as null.
			result = TDBAccessUtils.FOwner(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, Obj) as TOraSession;
			return result;
		}
		[TMethod(4u)]
		public static TOCICommand GetICommand(TOraUtils.MetaTOraUtils Self, TOraDataSet Obj) {
			TOCICommand result = default;
			result = Obj.FICommand;
			return result;
		}

		///<summary>
		/// Calls ICommand's GetRowId for both TOraDataSet and TOraSQL
		///</summary>
		[TMethod(4u)]
		public static string GetRowId(TOraUtils.MetaTOraUtils Self, System.ComponentModel.Component Obj) {
			// A null Obj is reported as an assertion failure before the type dispatch below.
			if (Obj == null) Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Ora.pas", 8544);
			string result = default;
			// Only TOraDataSet and TOraSQL are handled, and each reads the row id from its own
			// FICommand.
			if (Obj is TOraDataSet) {
				result = (Obj as TOraDataSet).FICommand.GetRowId();
			} else if (Obj is TOraSQL) {
				result = (Obj as TOraSQL).FICommand.GetRowId();
			} else
				Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(Borland.Delphi.TObjectHelper.ClassName(
					Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc((object)Obj)), "D:\\Projects\\Delphi\\Odac\\Source\\Ora.pas", 8551);
			return result;
		}
		[TMethod(4u)]
		public static void SetDesignCreate(TOraUtils.MetaTOraUtils Self, TOraTrace Obj, bool Value) {
			Obj.FDesignCreate = Value;
		}
		[TMethod(4u)]
		public static bool GetDesignCreate(TOraUtils.MetaTOraUtils Self, TOraTrace Obj) {
			bool result = default;
			result = Obj.FDesignCreate;
			return result;
		}
		[TMethod(4u)]
		public static void SetKeyFields(TOraUtils.MetaTOraUtils Self, TOraDataSet Obj, string Value) {
			Obj.KeyFields = Value;
		}
		[TMethod(4u)]
		public static string GetKeyFields(TOraUtils.MetaTOraUtils Self, TOraDataSet Obj) {
			string result = default;
			result = Obj.KeyFields;
			return result;
		}
		/// <summary>
		/// Free and the class helpers below give this class TObject-style members; the static
		/// helpers cast the metaclass Self to the class-reference type before delegating.
		/// </summary>
		public void Free() {
			TObjectHelper.Free(this);
		}
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public __na21253d601aa31a4612b438b ClassType() {
			return TObjectHelper.ClassType(this);
		}
		[TMethod(4u)]
		public static string ClassName(TOraUtils.MetaTOraUtils Self) {
			return TObjectHelper.ClassName((__na21253d601aa31a4612b438b)Self);
		}
		[TMethod(4u)]
		public static bool ClassNameIs(TOraUtils.MetaTOraUtils Self, [In()] string Name) {
			return TObjectHelper.ClassNameIs((__na21253d601aa31a4612b438b)Self, Name);
		}
		[TMethod(4u)]
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public static __na21253d601aa31a4612b438b ClassParent(TOraUtils.MetaTOraUtils Self) {
			return TObjectHelper.ClassParent((__na21253d601aa31a4612b438b)Self);
		}
		[TMethod(4u)]
		public static Type ClassInfo(TOraUtils.MetaTOraUtils Self) {
			return TObjectHelper.ClassInfo((__na21253d601aa31a4612b438b)Self);
		}
		[TMethod(4u)]
		public static bool InheritsFrom(TOraUtils.MetaTOraUtils Self, __na21253d601aa31a4612b438b AClass) {
			return TObjectHelper.InheritsFrom((__na21253d601aa31a4612b438b)Self, AClass);
		}
		[TMethod(4u)]
		public static System.Reflection.MemberInfo MethodAddress(TOraUtils.MetaTOraUtils Self, [In()] string AName) {
			return TObjectHelper.MethodAddress((__na21253d601aa31a4612b438b)Self, AName);
		}
		[TMethod(4u)]
		public static string MethodName(TOraUtils.MetaTOraUtils Self, System.Reflection.MemberInfo ACode) {
			return TObjectHelper.MethodName((__na21253d601aa31a4612b438b)Self, ACode);
		}
		public Object FieldAddress([In()] string AName) {
			return TObjectHelper.FieldAddress(this, AName);
		}
		public void Dispatch(ref Object Message) {
			TObjectHelper.Dispatch(this, ref Message);
		}
		static TOraUtils() {
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.Ora).TypeHandle);
		}
		public TOraUtils() {
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TBFileStream : JallaRel.Dac.TBlobStream {
		public TBFileStream(Borland.Vcl.TBlobField Field, Borland.Vcl.TBlobStreamMode Mode)
			: base(Field, Mode) {
			// The base constructor sets FOpened; it is cleared here and set again only when the
			// file is usable. For example, a file that is neither cached nor existing leaves
			// FOpened false and nothing is opened.
			if (FOpened) {
				FOpened = false;
				// Gets the TOraFile for this field from the dataset's record set, using the
				// current record buffer; FDataSet must be a TOraDataSet.
				TOraFile File = (TOraFile)((JallaRel.Dac.TData)(FDataSet as TOraDataSet).FIRecordSet)
					.GetObject((ushort)FFieldNo, FBuffer);
				// A cached file needs no Open call and counts as opened at once.
				if (File.Cached) {
					FOpened = true;
				} else if (File.Exists()) {
						File.Open();
						FOpened = true;
				}
			}
		}

		public override void Destroy() {
			// Disposed_ guards the body, so a second Destroy call does nothing.
			if (!Disposed_) {
				if (FOpened) {
					TOraFile File = (TOraFile)((JallaRel.Dac.TData)(FDataSet as TOraDataSet).FIRecordSet)
						.GetObject((ushort)FFieldNo, FBuffer);
					// Only non-cached files are closed, matching the constructor, which opened
					// only those.
					if (!File.Cached) {
						File.Close();
					}
				}
				// The base teardown runs after the file is closed, and only then is the object
				// marked disposed.
				base.Destroy();
				Disposed_ = true;
			}
		}

		static TBFileStream() {
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.Ora).TypeHandle);
		}
	}
}
