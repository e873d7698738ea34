/*
 * Extends the shared parameter-editor frame for Oracle parameters that can hold a PL/SQL table,
 * which is an array of values. The constructor registers the data types and the IN/OUT directions
 * the editor offers. The overrides take part in the base frame's select and store cycle.
 * ItemToControls shows a table parameter as a joined list of its values. StoreItemValue and
 * ControlsToItem keep the single-value editor from overwriting the array. UpdateControlsState
 * allows the table checkbox only for simple types, and clears the array when the type changes.
 */
using global::System;
using global::JallaRel.Odac;
using global::Borland.Vcl;
using global::Borland.Delphi;
using global::Borland.Delphi.Units;
using global::Borland.Vcl.Units;
using global::JallaRel.Dac;
using global::JallaRel.Dac.Design;
namespace JallaRel.Odac{
	namespace Design
	{
			[Borland.Delphi.TUnitNameAttribute("JallaRel.Odac.Design.OraParamsFrame")]
			public partial class TOraParamsFrame : JallaRel.Dac.Design.TDAParamsFrame {/* JallaRel.Odac.Design.OraParamsFrame.TOraParamsFrame */
				/// <summary>
				/// These constants are made by casting integers to TFieldType. They are used only
				/// as type keys in the AddDataType calls in the constructor.
				/// </summary>
				private const Borland.Vcl.TFieldType ftBFile = (Borland.Vcl.TFieldType)100;
				private const Borland.Vcl.TFieldType ftIntervalYM = (Borland.Vcl.TFieldType)103;
				private const Borland.Vcl.TFieldType ftIntervalDS = (Borland.Vcl.TFieldType)104;
				private const Borland.Vcl.TFieldType ftTimeStampTZ = (Borland.Vcl.TFieldType)105;
				private const Borland.Vcl.TFieldType ftTimeStampLTZ = (Borland.Vcl.TFieldType)106;
				private const Borland.Vcl.TFieldType ftNumber = (Borland.Vcl.TFieldType)107;
				private const Borland.Vcl.TFieldType ftXML = (Borland.Vcl.TFieldType)108;
				public Borland.Vcl.TCheckBox cbTable;
				public Borland.Vcl.TLabel lbPLSQLTable;
				public Borland.Vcl.TLabel lbLength;
				public Borland.Vcl.TEdit edLength;
				public void cbTableClick(object Sender) {
					// A click that happens while the base frame is storing or selecting an item
					// comes from code and is ignored. So is a click when no parameter is selected.
					// Otherwise the item is stored and then reselected, which reloads the controls
					// from the changed parameter.
					if (!base.FInStoreItem && ! FInSelectItem && lbItemName.ItemIndex != -1) {
						base.Modified = true;
						base.StoreItem();
						base.SelectItem();
					}
				}
				protected internal override void UpdateControlsState() {
					// Only the string, integer, float, date-time, fixed-char and wide-string types
					// can be tables. When no data type is selected the checkbox is disabled, and
					// then unchecked by the next step.
					cbTable.Enabled = cbDataType.ItemIndex != -1 && (FDataTypeInfos[cbDataType.ItemIndex].DataType == Borland.Vcl.TFieldType.ftString || FDataTypeInfos[cbDataType.ItemIndex].DataType == Borland.Vcl.TFieldType.ftInteger || FDataTypeInfos[cbDataType.ItemIndex].DataType == Borland.Vcl.TFieldType.ftFloat || FDataTypeInfos[cbDataType.ItemIndex].DataType == Borland.Vcl.TFieldType.ftDateTime || FDataTypeInfos[cbDataType.ItemIndex].DataType == Borland.Vcl.TFieldType.ftFixedChar || FDataTypeInfos[cbDataType.ItemIndex].DataType == Borland.Vcl.TFieldType.ftWideString);
					if (!cbTable.Enabled && cbTable.Checked) {
						cbTable.Checked = false;
					}
					edLength.Enabled = cbTable.Checked;
					if (lbItemName.ItemIndex != -1) {
						JallaRel.Odac.TOraParam Param = ((object) base.Items.get_Items(lbItemName.ItemIndex)) as JallaRel.Odac.TOraParam;
						// Because cbTable is unchecked whenever ItemIndex is -1, the short-circuit
						// check on cbTable.Checked means FDataTypeInfos is never indexed with -1
						// here. Array elements are 1-based, running from 1 through Length. They
						// are reset to Null when the type changes, because the old values were
						// held under the previous type.
						if (Param.Table && cbTable.Checked && ((JallaRel.Dac.TDAParam) Param).DataType != FDataTypeInfos[cbDataType.ItemIndex].DataType) {
							for (int I = 1; I < Param.Length + 1; I ++) {
								Param.set_ItemValue(I, (object) Borland.Vcl.Units.Variants.Null());
							}
							base.StoreItem();
							base.SelectItem();
						}
					}
					base.UpdateControlsState();
					// This runs after the base update so that it overrides it. A table's values
					// are shown as read-only text, so the single-value editor and the null
					// checkbox stay disabled.
					if (cbTable.Checked) {
						edValue.Enabled = false;
						cbNullValue.Enabled = false;
						edValue.Color = Borland.Vcl.Units.Graphics.clBtnFace;
					}
				}
				protected internal override void ItemToControls(Borland.Vcl.TCollectionItem Item) {
					JallaRel.Odac.TOraParam Param = ((object) Item) as JallaRel.Odac.TOraParam;
					cbTable.Checked = Param.Table;
					edLength.Enabled = Param.Table;
					// The table controls are set before the base call. After the base call,
					// edValue is disabled again and its text is replaced with the value list,
					// because the base code filled edValue as if it held a single value.
					if (Param.Table) {
						cbNullValue.Enabled = false;
						edValue.Enabled = false;
						edLength.Text = Borland.Vcl.Units.SysUtils.IntToStr(Param.Length);
					}
					base.ItemToControls(Item);
					if (Param.Table) {
						edValue.Enabled = false;
						edValue.Text = TableParamToText(Param);
					}
				}
				protected internal override void StoreItemValue(Borland.Vcl.TCollectionItem Item) {
					// Table parameters skip the base store, so the text in edValue never
					// overwrites the array elements.
					if (!((object) Item as JallaRel.Odac.TOraParam).Table) {
						base.StoreItemValue(Item);
					}
				}
				protected internal override void ControlsToItem(Borland.Vcl.TCollectionItem Item) {
					JallaRel.Odac.TOraParam Param = ((object) Item) as JallaRel.Odac.TOraParam;
					TWinControl CurrentControl = null;
					try {
						// Table is cleared before the base call so the base stores a plain
						// parameter. It is set again only after the base call.
						if (Param.Table && !cbTable.Checked) {
							Param.Table = false;
						}
						base.ControlsToItem(Item);
						CurrentControl = cbTable;
						if (!Param.Table && cbTable.Checked) {
							Param.Table = true;
						}
						// CurrentControl records which control was being read. A blank length
						// becomes 1, and text that is not a number makes StrToInt throw.
						CurrentControl = edLength;
						if (Param.Table) {
							if (Borland.Vcl.Units.SysUtils.Trim(edLength.Text) == "") {
								Param.Length = 1;
							}
							else {
								Param.Length = Borland.Vcl.Units.SysUtils.StrToInt(edLength.Text);
							}
						}
					} catch (System.Exception) {
						// While this frame's page is active, a failure brings back the previous
						// list selection. It also focuses the control that failed and selects its
						// text, then rethrows the exception. A failure inside the base call leaves
						// CurrentControl null, so only the selection is restored.
						if (object.Equals(base.Page.PageControl.ActivePage, base.Page)) {
							lbItemName.ItemIndex = FOldItemIndex;
							if (CurrentControl != null) {
								CurrentControl.SetFocus();
								if (CurrentControl is Borland.Vcl.TCustomEdit) {
									(CurrentControl as Borland.Vcl.TCustomEdit).SelectAll();
								}
							}
						}
						throw;
					}
				}
				protected internal override void InitItems() {
					base.InitItems();
				}
				protected internal string TableParamToText(JallaRel.Odac.TOraParam Param) {
					// Joins elements 1 through Length with "; ". A null element becomes "(null)",
					// and string or date-time values are put in single quotes. For example, values
					// a, null and b of type string give "'a'; (null); 'b'". A length of 0 gives
					// "".
					string Result = "";
					int Count = Param.Length;
					for (int I = 1; I <= Count; I ++) {
						if (I > 1) {
							Result += "; ";
						}
						if (Param.get_ItemIsNull(I)) {
							Result += "(null)";
						}
						else {
							Borland.Vcl.TFieldType TempDataType = ((JallaRel.Dac.TDAParam) Param).DataType;
							if (TempDataType == Borland.Vcl.TFieldType.ftString || TempDataType == Borland.Vcl.TFieldType.ftDateTime) {
								Result += "'" + Param.get_ItemText(I) + "'";
							}
							else {
								Result += Param.get_ItemText(I);
							}
						}
					}
					return Result;
				}
				public TOraParamsFrame(System.ComponentModel.Component AOwner) : base(AOwner) {
					base.AddDataType("String", Borland.Vcl.TFieldType.ftString, false, true, true, "");
					base.AddDataType("WideString", Borland.Vcl.TFieldType.ftWideString, false, true, true, "");
					base.AddDataType("Integer", Borland.Vcl.TFieldType.ftInteger, true, true, false, "0");
					base.AddDataType("Float", Borland.Vcl.TFieldType.ftFloat, true, true, false, "0");
					base.AddDataType("Number", ftNumber, true, true, false, "");
					base.AddDataType("Date", Borland.Vcl.TFieldType.ftDateTime, true, true, false, "");
					base.AddDataType("FixedChar", Borland.Vcl.TFieldType.ftFixedChar, true, true, false, "");
					base.AddDataType("FixedWideChar", Borland.Vcl.TFieldType.ftFixedWideChar, true, true, false, "");
					base.AddDataType("Memo", Borland.Vcl.TFieldType.ftMemo, true, true, false, "");
					base.AddDataType("WideMemo", Borland.Vcl.TFieldType.ftWideMemo, true, true, false, "");
					base.AddDataType("Blob", Borland.Vcl.TFieldType.ftBlob, true, true, false, "");
					base.AddDataType("OraClob", Borland.Vcl.TFieldType.ftOraClob, true, true, false, "");
					base.AddDataType("OraBlob", Borland.Vcl.TFieldType.ftOraBlob, true, true, false, "");
					base.AddDataType("Cursor", Borland.Vcl.TFieldType.ftCursor, true, false, false, "");
					base.AddDataType("Object", Borland.Vcl.TFieldType.ftADT, true, false, false, "");
					base.AddDataType("XML", ftXML, true, true, false, "");
					base.AddDataType("Reference", Borland.Vcl.TFieldType.ftReference, true, false, false, "");
					base.AddDataType("Array", Borland.Vcl.TFieldType.ftArray, true, false, false, "");
					base.AddDataType("Table", Borland.Vcl.TFieldType.ftDataSet, true, true, false, "");
					base.AddDataType("BFile", ftBFile, false, false, false, "");
					base.AddDataType("Boolean", Borland.Vcl.TFieldType.ftBoolean, true, true, false, "");
					base.AddDataType("Timestamp", Borland.Vcl.TFieldType.ftTimeStamp, true, true, false, "");
					base.AddDataType("TimestampTZ", ftTimeStampTZ, true, true, false, "");
					base.AddDataType("TimestampLTZ", ftTimeStampLTZ, true, true, false, "");
					base.AddDataType("IntervalYM", ftIntervalYM, true, true, false, "");
					base.AddDataType("IntervalDS", ftIntervalDS, true, true, false, "");
					base.AddDataType("VarBytes", Borland.Vcl.TFieldType.ftVarBytes, true, true, false, "");
					base.AddParamType("IN", Borland.Vcl.TParamType.ptInput);
					base.AddParamType("OUT", Borland.Vcl.TParamType.ptOutput);
					base.AddParamType("IN/OUT", Borland.Vcl.TParamType.ptInputOutput);
				}
				/// <summary>
				/// Forces the OraParamsFrame unit's type initializer to run before this frame type
				/// is used.
				/// </summary>
				static TOraParamsFrame(){
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraParamsFrame).TypeHandle);
				}
			} /* TOraParamsFrame */
	} // namespace Design
} // namespace JallaRel.Odac
