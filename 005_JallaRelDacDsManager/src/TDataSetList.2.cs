/*
 * Keeps the design-time list of datasets, connections and forms for the open project in step with
 * the IDE. The constructor wires the service manager's project, file, module and designer
 * callbacks to the handlers here. Those handlers add, rename, re-index and delete entries in FItem
 * (datasets, DA SQL and script components), FConnectionItem and FFormItem, and report each change
 * through the FEvents sink. BuildDataSetList fills the lists by scanning modules through
 * GetDsListFromModule, and the public lookups find entries by name, object or interface with
 * linear scans. The 32-bit mask FDisabledEvents lets callers switch off single handlers, and most
 * handlers test it through IsEventEnabled before doing anything.
 */
namespace JallaRel.Dac.DsManager
{
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Reflection;
	using System;
	using Borland.Delphi;
	using Borland.Vcl;
	using Borland.Vcl.Units;
	using Borland.Vcl.Design;
	using Borland.Vcl.Design.Units;
	using ToolsAPI = Borland.Studio.ToolsAPI;
	using JallaRel.Dac.DsManager.Units;
	
    [global::Borland.Delphi.TUnitName("JallaRel.Dac.DsManager.DsmClasses")]
    public partial class TDataSetList : MarshalByRefObject, IDsmDataSetList, IDisposable
    
    {
		/// <summary>
		/// Bit values tested against the component state set: 8 is the csDestroying flag (bit 3)
		/// and 32 is the csAncestor flag (bit 5), which marks a component inherited from an
		/// ancestor form.
		/// </summary>
		private const int csDestroyingMask = 8;
		private const int csAncestorMask = 32;
		
		/// <summary>
		/// The as-cast returns null if the entry at Index is not a TDataSetAttr. An out-of-range
		/// Index is left to the list.
		/// </summary>
		internal TDataSetAttr GetItem ( int Index ) {
			TDataSetAttr result;
			result = FItem[Index] as TDataSetAttr;
			return result;
		}

		internal int GetItemCount ( ) {
			int result;
			result = FItem.Count;
			return result;
		}

		/// <summary>
		/// Refreshes the field attributes and field defs of one dataset entry, and raises
		/// OnRefershChildObject when the field defs changed or ForceUpdate is set. DataSetAttr must
		/// not be null, and _Assert is called if it is.
		/// </summary>
		internal void InternalUpdateFieldDefs ( TDataSetAttr DataSetAttr, [DefaultParameterValue(false)] bool ForceUpdate, [DefaultParameterValue(false)] bool NoClear ) {
			Borland.Vcl.TDataSet VARDataSet;
			if (DataSetAttr == null)
				Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DatasetManager\\DsmClasses.pas", 1974);
			VARDataSet = (Borland.Vcl.TDataSet) ((TDataSetAttr)DataSetAttr).GetDataSetComponent( );
			// Resyncs the entry indexes before DataSetAttr.Index is read for the event below, so
			// the event reports the entry's current position.
			FItem.ResyncIndex( 0);
			// A dataset whose state has the csDestroying bit set is skipped entirely, so nothing
			// is read from a component that is being freed.
			if ((((int) TComponentHelper.get_ComponentState( VARDataSet)) & csDestroyingMask) == 0) {
				RefreshFieldAttr( VARDataSet, (TDataSetAttr)DataSetAttr, TRefreshMode.rmInclude);
				// UpdateFieldDefs is on the left of the ||, so it always runs. ForceUpdate only
				// decides whether the event fires when nothing changed.
				if ((((TDataSetAttr)DataSetAttr).UpdateFieldDefs( NoClear) || ForceUpdate))
					FEvents.OnRefershChildObject(((TDataSetAttr)DataSetAttr).Index, "", 0);
			}
		}

		internal TConnectionAttr GetConnection ( int Index ) {
			TConnectionAttr result;
			result = FConnectionItem[Index] as TConnectionAttr;
			return result;
		}

		internal int GetConnectionCount ( ) {
			int result;
			result = FConnectionItem.Count;
			return result;
		}

		/// <summary>
		/// Handles a rename of a dataset, DA SQL or script component by finding its entry through
		/// old name and owner form. Field renames go to DoRefreshChildObject with action 1.
		/// </summary>
		protected internal void DoComponentRename ( object Sender, Component Component, [In] string OldName, [In] string NewName ) {
			if (IsEventEnabled( TDsListDisabledEvent.deComponentRename)) {
				if ((Component is Borland.Vcl.TDataSet || (Component is TCustomDASQL || Component is TDAScript))) {
					int I;
					string T;
					string FormName;
					string OwnerName = TComponentHelper.get_Name(TComponentHelper.get_Owner( Component));
					int stop1 = FItem.Count - 1;
					I = 0;
					// Delphi-style counted loop: stop1 becomes Count, so the body runs for I = 0
					// .. Count-1 and is skipped when the list is empty. For example, Count 3 gives
					// stop1 3 and runs I = 0, 1, 2. The other loops of this shape work the same
					// way.
					if (stop1 >= I) {
						stop1++;
						do {
							T = (FItem[I] as TCustomComponentAttr).ComponentName;
							FormName = (FItem[I] as TCustomComponentAttr).FormName;
							
							// Matching here uses SameText and is case-insensitive, unlike
							// IndexOfName, which compares ordinally. Only the first match is
							// renamed.
							if (SysUtils.SameText( T, OldName) && SysUtils.SameText( FormName, OwnerName)) {
								// The event fires before ComponentName is changed and carries the
								// qualified new name. For example, OldName "Query1" on form
								// "Form1" renamed to "Query2" reports "Form1.Query2".
								FEvents.OnComponentRename(OldName, SysUtils.Format( "%s.%s", new object[] { FormName, NewName }), I);
								(FItem[I] as TCustomComponentAttr).ComponentName = NewName;
								break;
							}
							I++;
						} while (I != stop1);
					}
				}
				if (Component is Borland.Vcl.TField)
					DoRefreshChildObject( Sender, Component, NewName, 1);
			}
		}

		/// <summary>
		/// Creates a list entry for a newly inserted dataset-like component or connection and
		/// returns it. The result is null when inserting is disabled, no project is active, or the
		/// component is neither kind.
		/// </summary>
		protected internal TCustomComponentAttr DoComponentInserted ( object Sender, Component Component, [In] string Name, [In] string UnitName ) {
			TCustomComponentAttr result;
			TDataSetAttr DataSetAttr;
			TConnectionAttr ConnectionAttr;
			result = null;
			if (IsEventEnabled( TDsListDisabledEvent.deComponentInsert)) {
				if ((Component is Borland.Vcl.TDataSet || (Component is TCustomDASQL || Component is TDAScript))) {
					if (FSvcManager.ActiveProject != null) {
						// New entries take their class from the component's runtime class and are
						// tied to this list and the shared service manager.
						DataSetAttr = new TDataSetAttr( null, TObjectHelper.ClassType( Component), FSvcManager, this);
						DataSetAttr.FormName = TComponentHelper.get_Name(TComponentHelper.get_Owner( Component));
						DataSetAttr.UnitName = UnitName;
						DataSetAttr.Component = Component;
						DataSetAttr.SessionName = TDsmUtils.ExtractConnectionName( Component);
						DataSetAttr.ComponentName = Name;
						FItem.Add(DataSetAttr);
						// FItem is re-sorted after every add, so the new entry's index is only
						// final after this call. OnComponentInsert receives the entry itself
						// rather than an index.
						FItem.Sort();
						FEvents.OnComponentInsert( DataSetAttr);
						result = DataSetAttr;
					}
				}
				if (Component is Borland.Vcl.TCustomConnection) {
					if (FSvcManager.ActiveProject != null) {
						ConnectionAttr = new TConnectionAttr( null, TObjectHelper.ClassType( Component), FSvcManager, this);
						ConnectionAttr.FormName = TComponentHelper.get_Name(TComponentHelper.get_Owner( Component));
						ConnectionAttr.UnitName = UnitName;
						ConnectionAttr.Component = Component;
						ConnectionAttr.ComponentName = Name;
						FConnectionItem.Add(ConnectionAttr);
						// Connections are announced under the "Name {Owner}" form that
						// MakeSessionName also builds, for example "Conn1 {DataModule1}".
						// FConnectionItem is not sorted.
						FEvents.OnNewSessionAdded( SysUtils.Format( "%s {%s}", new object[] { Name, TComponentHelper.get_Name(TComponentHelper.get_Owner( Component)) }));
						result = ConnectionAttr;
					}
				}
				// Action 0 means "add". DoRefreshChildObject only acts on fields and datasets, so
				// other components pass through it without effect.
				DoRefreshChildObject( Sender, Component, Name, 0);
			}
			return result;
		}

		/// <summary>
		/// Removes the entry of a deleted component and tells listeners. The selection cache is
		/// cleared first whether or not the component is tracked.
		/// </summary>
		protected internal void DoComponentDelete ( object Sender, Component Component ) {
			int Index;
			if (IsEventEnabled( TDsListDisabledEvent.deComponentDelete)) {
				FSelectionChache.Clear();
				if ((Component is Borland.Vcl.TDataSet || (Component is TCustomDASQL || Component is TDAScript))) {
					FItem.ResyncIndex( 0);
					TDataSetAttr DataSetAttr = GetDataSetAttrByObj( Component);
					if (DataSetAttr != null) {
						// OnComponentDelete fires while the entry is still in FItem, so listeners
						// can still resolve the index. ResyncIndex above makes sure that index is
						// current.
						FEvents.OnComponentDelete(DataSetAttr.Index);
						FItem.Delete((DataSetAttr).Index);
					}
				}
				if (Component is Borland.Vcl.TCustomConnection) {
					// IndexOf is given the lookup result directly; only a found position (not -1)
					// leads to a delete.
					Index = FConnectionItem.IndexOf( GetConnectionAttrByObj( Component));
					if (Index != -1)
						FConnectionItem.Delete( Index);
				}
				// Action 2 means "delete", so a deleted field is removed from its dataset entry.
				DoRefreshChildObject( Sender, Component, TComponentHelper.get_Name(Component), 2);
			}
		}

		/// <summary>
		/// Applies a field-level change to the owning dataset entry. Action 0 adds the field, 1
		/// updates its component name and 2 deletes it. For a dataset component it only asks
		/// listeners to refresh its field defs.
		/// </summary>
		protected internal void DoRefreshChildObject ( object Sender, Component Component, [In] string ComponentName, int Action ) {
			int Index;
			TDataSetAttr DataSetAttr;
			TFieldAttr FieldAttr;
			if (IsEventEnabled( TDsListDisabledEvent.deRefershChildObject)) {
				if (Component is Borland.Vcl.TField) {
					Borland.Vcl.TField VARField = (Borland.Vcl.TField) Component;
					Borland.Vcl.TDataSet VARDataSet;
					Borland.Vcl.TField VARFieldAncestor;
					string S;
					string T;
					// An inherited field is matched by name in the ancestor designer. Its Name and
					// FieldName are copied from the ancestor field, and the dataset is taken from
					// that ancestor field.
					if ((((int) TComponentHelper.get_ComponentState( VARField)) & csAncestorMask) != 0) {
						VARDataSet = null;
						Borland.Vcl.Design.IDesigner AncsDesigner = ((IDesigner60) Classes.FindRootDesigner( VARField)).GetAncestorDesigner();
						if (AncsDesigner != null) {
							VARFieldAncestor = (Borland.Vcl.TField) ((IDesigner60) AncsDesigner).GetComponent( ComponentName);
							if (VARFieldAncestor != null) {
								VARDataSet = VARFieldAncestor.DataSet;
								// Event ordinals 5 and 13 are switched off only while Name and
								// FieldName are assigned. The finally block switches them back on
								// even if an assignment throws.
								DisableEvents(5);
								DisableEvents(13);
								try {
									VARField.Name = ComponentName;
									VARField.FieldName = VARFieldAncestor.FieldName;
								}
								finally
								{
									EnableEvents( 5);
									EnableEvents( 13);
								}
							}
						}
					}
					else
						VARDataSet = VARField.DataSet;
					if (VARDataSet != null) {
						S = TComponentHelper.get_Name(TComponentHelper.get_Owner(VARField));
						T = VARDataSet.Name;
						// The entry is looked up by the field owner's name plus the dataset's name
						// with an ordinal match. Index -1 means no entry carries that pair.
						Index = IndexOfName( S, T);
						if (Index != -1) {
							DataSetAttr = FItem[Index] as TDataSetAttr;
							switch (Action) {
								case 0:
									FieldAttr = DataSetAttr.AddField(Component, ComponentName);
									// Field defs are refreshed after the add. The event only fires
									// when AddField returned an attribute.
									DataSetAttr.UpdateFieldDefs( false);
									if (FieldAttr != null) {
										FieldAttr.ComponentName = ComponentName;
										FEvents.OnRefershChildObject(Index, ComponentName, Action);
									}
									break;
								case 1:
									DataSetAttr.FieldAttrByObject(Component).ComponentName = ComponentName;
									FEvents.OnRefershChildObject(Index, ComponentName, Action);
									break;
								case 2:
									DeleteField(DataSetAttr, Component, Index, Action);
									break;
							}
						}
						else
							if (Action == 2)
							{
								DataSetAttr = FindDataSetByFieldObj(Component, ref Index);
								if (DataSetAttr != null)
									DeleteField(DataSetAttr, Component, Index, Action);
							}
					}
				}
				if (Component is Borland.Vcl.TDataSet) {
					Index = IndexOfName(TComponentHelper.get_Name(TComponentHelper.get_Owner(Component)), TComponentHelper.get_Name(Component));
					if (Index >= 0)
						FEvents.OnRefreshFieldDefs(Index);
				}
			}
		}

		/// <summary>
		/// Returns the first dataset entry that has a field attribute for Component, and sets Index
		/// to its position. When none matches it returns null with Index -1.
		/// </summary>
		protected internal TDataSetAttr FindDataSetByFieldObj ( [In] Component Component, ref int Index ) {
			TDataSetAttr result;
			int I;
			TFieldAttr VARFieldAttr;
			result = null;
			Index = -1;
			int stop1 = Count - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					VARFieldAttr = this[I].FieldAttrByObject( Component);
					if (VARFieldAttr != null) {
						Index = I;
						result = this[I];
						break;
					}
					I++;
				} while (I != stop1);
			}
			return result;
		}

		protected internal void OnComponentRenamed ( object Sender, ToolsAPI.TOTAHandle ComponentHandle, [In] string OldName, [In] string NewName ) {
		}

		protected internal void OnPackageInstalled ( object Sender ) {
			// Only the enabled check is done here; the handler has no other effect.
			if (IsEventEnabled( TDsListDisabledEvent.dePackageInstalled)) {
			}
		}

		/// <summary>
		/// When a .pas or .cpp module of the active project is opened, its datasets and connections
		/// are merged into the lists. Extensions are compared case-insensitively with the resource
		/// strings sPAS and sCPP.
		/// </summary>
		protected internal void OnFileNotification ( object Sender, ToolsAPI.OTAFileNotification NotifyCode, [In] string FileName, ref bool Cancel ) {
			if (IsEventEnabled( TDsListDisabledEvent.deFileNotification) && NotifyCode == ToolsAPI.OTAFileNotification.ofnFileOpened) {
				if (SysUtils.SameText( SysUtils.ExtractFileExt(FileName), Borland.Delphi.Units.System.LoadResString(typeof(DsmConst), "JallaRel.Dac.DsManager.DsmConst:sPAS")) || SysUtils.SameText( SysUtils.ExtractFileExt(FileName), Borland.Delphi.Units.System.LoadResString(typeof(DsmConst), "JallaRel.Dac.DsManager.DsmConst:sCPP"))) {
					ToolsAPI.IOTAModule VARModule;
					if (FSvcManager.IsModuleFromProject(FileName)) {
						TComponentList ComponentList;
						VARModule = FSvcManager.ModuleService.FindModule( FileName);
						if (VARModule != null) {
							ComponentList = new TComponentList( FSvcManager, this);
							ComponentList.ComponentAttr = TDataSetAttr.MetaTDataSetAttr.Instance;
							try {
								// While BuildDataSetList runs, FBuildInProgress is true and the
								// opened file is not scanned here, because the build pass scans
								// every module itself.
								if (!FBuildInProgress) {
									GetDsListFromModule(VARModule, ComponentList);
									FEvents.OnRefreshDataSetList(FileName, TDsmRefreshMode.rmAdd);
								}
							}
							finally
							{
								// The temporary component list is freed in finally, so it is
								// released even when scanning throws.
								ComponentList.Free();
							}
						}
					}
				}
			}
		}

		protected internal void OnProjectClose ( object Sender ) {
			if (IsEventEnabled( TDsListDisabledEvent.deProjectClose)) {
				// All three lists are emptied before listeners hear that the project closed.
				Clear();
				FEvents.OnProjectClosed();
			}
		}

		/// <summary>
		/// Rewrites UnitName on every dataset entry whose unit equals OldName exactly (ordinal).
		/// Connection and form entries keep their old UnitName.
		/// </summary>
		protected internal void OnModuleRenamed ( object Sender, [In] string OldName, [In] string NewName ) {
			int I;
			int stop1 = Count - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					if (StrEqual(this[I].UnitName, OldName))
						this[I].UnitName = NewName;
					I++;
				} while (I != stop1);
			}
		}
		
		/// <summary>
		/// Re-syncs the list with everything selected in the designer after a modification. Each
		/// selected object is checked by kind (field def, dataset-like component, field, form or
		/// data module, connection), and one object can match several kinds.
		/// </summary>
		protected internal void OnItemModified(object Sender, [In] Borland.Vcl.Design.IDesigner ADesigner)
		{
			MarshalByRefObject Persistent;
			if (FSvcManager.ActiveProject != null && IsEventEnabled(TDsListDisabledEvent.deOnItemModified) && ADesigner != null) {
				int I;
				string T;
				TDataSetAttr DataSetAttr;
				TDataSetAttr Descendant;
				TFieldAttr FieldAttr;
				int FieldIndex;
				Borland.Vcl.TDataSet VARParentDataSet;
				string OldSessionName;
				TConnectionAttr ConnectionAttr;
				TCustomDAConnection OldConnection;
				TCustomDAConnection NewConnection;
				int stop1;
				int J;
				Borland.Vcl.Design.IDesignerSelections VARSelection = DesignIntf.CreateSelectionList();
				((IDesigner60)ADesigner).GetSelections( VARSelection);
				J = 0;
				// GetCount() - 1 is the last selection index. The loop below runs over every
				// selected object in order.
				stop1 = VARSelection.GetCount() - 1;
				if (stop1 >= J) {
					stop1++;
					do {
						Persistent = VARSelection.Get( J);
						if (Persistent is TFieldDef) {
							// A field def reaches its dataset through its owning TFieldDefs
							// collection, and the dataset entry is created if it does not exist
							// yet.
							VARParentDataSet = ((TFieldDefs)((TFieldDef)Persistent).Collection).DataSet;
							if (VARParentDataSet != null) {
								DataSetAttr = GetOrInsertDataSetAttr(ADesigner, VARParentDataSet);
								if (DataSetAttr != null)
									InternalUpdateFieldDefs(DataSetAttr, false, false);
							}
						}
						if ((Persistent is Borland.Vcl.TDataSet || (Persistent is TCustomDASQL || Persistent is TDAScript))) {
							DataSetAttr = GetOrInsertDataSetAttr(ADesigner, (Component)Persistent);
							if (DataSetAttr == null)
								break;
							// A name that differs from the stored ComponentName means the
							// component was renamed. The rename is announced and every field is
							// re-reported under action 1.
							if (!StrEqual(DataSetAttr.ComponentName, TComponentHelper.get_Name((Component)Persistent))) {
								DoComponentRename(this, (Component)Persistent, DataSetAttr.ComponentName, TComponentHelper.get_Name((Component)Persistent));
								RefreshDataSetFields(Persistent, DataSetAttr);
							}
							// T holds the connection name the component currently uses. It is
							// compared against the stored SessionName below.
							T = TDsmUtils.ExtractConnectionName((Component)Persistent);
							if (Persistent is Borland.Vcl.TDataSet) {
								InternalUpdateFieldDefs(DataSetAttr, false, false);
								DataSetAttr.ValidateFieldDefs();
								DataSetAttr.IsMasterSourcePresent = GetMasterSource((Component)Persistent) != null;
								Descendant = DataSetAttr.Descendant;
								// A descendant chain starts a field-defs watchdog update for this
								// entry before the chain is walked.
								if (Descendant != null)
									StartUpdateProcess(DataSetAttr, TUpdateKinds.ukFieldDefs);
								if (Descendant != null) {
									do {
										if (Descendant.Component != null) {
											if (Descendant.Component is TCustomDADataSet || (Descendant.Component is TCustomDASQL || Descendant.Component is TDAScript)) {
												OldConnection = TDsmUtils.ExtractConnection(DataSetAttr.Component);
												NewConnection = TDsmUtils.ExtractConnection(Descendant.Component);
												// If this dataset has a connection and the
												// descendant has none or shares the same session
												// name, the descendant gets the connection of the
												// same name on its own form. That connection is
												// found by the descendant's form name and the
												// connection's name.
												if (OldConnection != null && (NewConnection == null || SysUtils.SameText(Descendant.SessionName, DataSetAttr.SessionName))) {
													ConnectionAttr = GetConnectionAttr(Descendant.FormName, ((Borland.Vcl.TCustomConnection)OldConnection).Name);
													if (ConnectionAttr != null)
														TDsmUtils.AssignConnections(Descendant.Component, (TCustomDAConnection)ConnectionAttr.Component);
												}
												else if (OldConnection == null && SysUtils.SameText(Descendant.SessionName, DataSetAttr.SessionName))
													TDsmUtils.AssignConnections(Descendant.Component, null);
											}
										}
										// Every descendant in the chain takes this dataset's
										// connection name as its session. OnSessionChanged fires
										// only for descendants whose session actually changed.
										if (!SysUtils.SameText(Descendant.SessionName, T))
										{
											Descendant.SessionName = T;
											FEvents.OnSessionChanged(Descendant);
										}
										Descendant = Descendant.Descendant;
									} while (Descendant != null);
								}
							}
							// The entry's own session is also rewritten when it is empty, even if
							// T matches, so an empty session name is always replaced and
							// announced.
							if (!SysUtils.SameText( T, DataSetAttr.SessionName) || StrEqual(DataSetAttr.SessionName, "")) {
								DataSetAttr.SessionName = T;
								FEvents.OnSessionChanged(DataSetAttr);
							}
						}
						if (Persistent is Borland.Vcl.TField) {
							DataSetAttr = GetOrInsertDataSetAttr(ADesigner, ((Borland.Vcl.TField)Persistent).DataSet);
							if (DataSetAttr != null) {
								FieldAttr = DataSetAttr.FieldAttrByObject( (Component)Persistent);
								FieldIndex = ((Borland.Vcl.TField)Persistent).Index;
								// A field without an attribute is added (action 0). One whose
								// index or FieldName drifted is updated (action 1).
								if (FieldAttr == null) {
									DoRefreshChildObject(this, (Component)Persistent, TComponentHelper.get_Name((Component)Persistent), 0);
								}
								else if (FieldAttr.FIndex != FieldIndex || !StrEqual(FieldAttr.FieldName, ((Borland.Vcl.TField)Persistent).FieldName))
								{
									FieldAttr.FieldName = ((Borland.Vcl.TField)Persistent).FieldName;
									DoRefreshChildObject(this, (Component)Persistent, TComponentHelper.get_Name((Component)Persistent), 1);
								}
							}
						}
						if (Persistent is Borland.Vcl.TForm || Persistent is Borland.Vcl.TDataModule) {
							string OldFormName = "";
							int VarStop = Count - 1;
							I=0;
							if (VarStop >= I) {
								VarStop++;
								do {
									// A form or data module change renames FormName on every entry
									// owned by it. Only one OnFormRenamed fires, carrying the last
									// old name seen.
									if (object.Equals(TComponentHelper.get_Owner(this[I].Component), Persistent) && !StrEqual(this[I].FormName, TComponentHelper.get_Name((Component)Persistent)))
									{
										OldFormName = this[I].FormName;
										this[I].FormName = TComponentHelper.get_Name((Component)Persistent);
									}
									I++;
								} while (I != VarStop);
							}
							if (!StrEqual(OldFormName, ""))
								FEvents.OnFormRenamed(OldFormName, TComponentHelper.get_Name((Component)Persistent));
						}
						if (Persistent is Borland.Vcl.TCustomConnection) {
							ConnectionAttr = GetConnectionAttrByObj( (Component)Persistent);
							// A change in Connected triggers a forced field-defs refresh. For a DA
							// connection only its own datasets are refreshed; for any other
							// connection, every entry that is not a DA dataset is refreshed.
							if (ConnectionAttr != null && ConnectionAttr.Connected != ((Borland.Vcl.TCustomConnection)Persistent).Connected) {
								ConnectionAttr.Connected = ((Borland.Vcl.TCustomConnection)Persistent).Connected;
								if (Persistent is TCustomDAConnection) {
									int VarStop1 = ((Borland.Vcl.TCustomConnection)Persistent).DataSetCount - 1;
									I=0;
									if (VarStop1 >= I) {
										VarStop1++;
										do {
											DataSetAttr = GetDataSetAttrByObj(((Borland.Vcl.TCustomConnection)Persistent).get_DataSets(I));
											if (DataSetAttr != null)
												InternalUpdateFieldDefs(DataSetAttr, true, false);
											I++;
										} while (I != VarStop1);
									}
								}
								else {
									int VarStop2 = Count - 1;
									I=0;
									if (VarStop2 >= I) {
										VarStop2++;
										do {
											if (!(this[I].Component is TCustomDADataSet))
												InternalUpdateFieldDefs(this[I], true, false);
											I++;
										} while (I != VarStop2);
									}
								}
							}
							OldSessionName = "";
							int VarStop3 = Count - 1;
							I=0;
							if (VarStop3 >= I) {
								VarStop3++;
								do {
									DataSetAttr = this[I];
									// Entries whose connection is this component take its current
									// name as their session. The rename event compares the old
									// name with the "Name {Owner}" form, so an owner-qualified
									// match does not fire it.
									if (object.Equals(TDsmUtils.ExtractConnection(DataSetAttr.Component), Persistent) && !StrEqual(DataSetAttr.SessionName, TComponentHelper.get_Name((Component)Persistent)))
									{
										OldSessionName = DataSetAttr.SessionName;
										DataSetAttr.SessionName = TComponentHelper.get_Name((Component)Persistent);
									}
									I++;
								} while (I != VarStop3);
							}
							if (!StrEqual(OldSessionName, "") && !SysUtils.SameText(OldSessionName, MakeSessionName((TCustomDAConnection)Persistent)))
								FEvents.OnSessionRenamed(OldSessionName, MakeSessionName((TCustomDAConnection)Persistent));
						}
						J++;
					} while (J != stop1);
				}
			}
		}
		
		/// <summary>
		/// Registers a newly inserted dataset-like component or field under the designer's unit
		/// file name. A dataset entry with a component then starts a watchdog update of kind
		/// ukComponentName.
		/// </summary>
		protected internal void OnItemInserted(object Sender, [In] Borland.Vcl.Design.IDesigner ADesigner, MarshalByRefObject AItem)
		{
			TCustomComponentAttr CustomComponentAttr;
			string UnitFileName = ""; string FormFileName = ""; string HeaderFileName = "";
			if (IsEventEnabled(TDsListDisabledEvent.deOnItemInserted)) {
				if (AItem is Borland.Vcl.TDataSet || (AItem is TCustomDASQL || AItem is Borland.Vcl.TField || AItem is TDAScript)) {
					((IDesigner60) ADesigner).ModuleFileNames( ref UnitFileName, ref FormFileName, ref HeaderFileName);
					// The name is passed empty here. For a dataset entry, the ukComponentName
					// watchdog update started below follows.
					CustomComponentAttr = DoComponentInserted(this, (Component) AItem, "", UnitFileName);
					if (CustomComponentAttr is TDataSetAttr && ((TDataSetAttr)CustomComponentAttr).Component != null)
						StartUpdateProcess((TDataSetAttr) CustomComponentAttr, TUpdateKinds.ukComponentName);
				}
			}
		}
		
		/// <summary>
		/// Mirrors an item deletion into the lists. Dataset-like components and fields are removed,
		/// and deleting a field def forces a field-defs refresh only when the owning component's
		/// class name is TVirtualTable.
		/// </summary>
		protected internal void OnItemDeleted(object Sender, [In] Borland.Vcl.Design.IDesigner ADesigner, MarshalByRefObject AItem)
		{
			MarshalByRefObject APersistent;
			TDataSetAttr DataSetAttr;
			if (IsEventEnabled(TDsListDisabledEvent.deOnItemDeleted)) {
				if (AItem is Borland.Vcl.TDataSet || (AItem is TCustomDASQL || AItem is Borland.Vcl.TField || AItem is TDAScript))
					DoComponentDelete(Sender, (Component) AItem);
				APersistent = AItem;
				if (APersistent is TFieldDef) {
					DataSetAttr = GetDataSetAttrByFieldDefObj((TFieldDef) APersistent);
					if (DataSetAttr != null && SysUtils.SameText( TObjectHelper.ClassName(TObjectHelper.ClassType(DataSetAttr.GetDataSetComponent())), "TVirtualTable"))
						InternalUpdateFieldDefs(DataSetAttr, true, false);
				}
				if (APersistent is Borland.Vcl.TField) {
					DataSetAttr = GetDataSetAttrByObj( (APersistent as Borland.Vcl.TField).DataSet);
					// For an inherited field, indexes are resynced and the remaining fields are
					// re-reported, or listeners are told to refresh field defs when none are left.
					if ((((int) TComponentHelper.get_ComponentState( (Component) APersistent)) & csAncestorMask) != 0 && DataSetAttr != null) {
						FItem.ResyncIndex( 0);
						if (DataSetAttr.FieldCount > 0)
							UpdateFieldsInfo(DataSetAttr);
						else
							FEvents.OnRefreshFieldDefs(DataSetAttr.Index);
					}
					// OnRefreshFieldDefs fires here whenever the dataset entry exists, including
					// after the inherited branch above has run.
					if (DataSetAttr != null)
						FEvents.OnRefreshFieldDefs(DataSetAttr.Index);
				}
			}
		}

		/// <summary>
		/// Walks the dataset's live fields and reconciles the entry's field attributes by name. The
		/// same refresh is then repeated down the Descendant chain with rmInclude.
		/// </summary>
		protected internal void RefreshFieldAttr ( [In] Borland.Vcl.TDataSet DataSet, TDataSetAttr DataSetAttr, [DefaultParameterValue(TRefreshMode.rmInclude)] TRefreshMode RefreshMode ) {
			int I;
			TFieldAttr VARFieldAttr;
			if (IsEventEnabled( TDsListDisabledEvent.deRefreshFieldAttr) && DataSet != null && DataSetAttr != null) {
				int stop1 = DataSet.FieldCount - 1;
				I=0;
				if (stop1 >= I) {
					stop1++;
					do {
						VARFieldAttr = DataSetAttr.FieldByName(DataSet.Fields[I].Name, TSearchMode.smName);
						if (VARFieldAttr == null) {
							// Unknown fields are added through action 0 unless RefreshMode is
							// rmNone. Fields with an empty Name are never added.
							if (RefreshMode != TRefreshMode.rmNone) {
								string name=DataSet.Fields[I].Name;
								if (!StrEqual(name, ""))
									DoRefreshChildObject(this, DataSet.Fields[I], name, 0);
							}
						}
						else {
							// A moved field reports old and new positions before FieldIndex is
							// updated. For example, a field moved from position 2 to 0 fires
							// OnFieldIndexModified with 2 and 0.
							if (VARFieldAttr.FIndex != DataSet.Fields[I].Index) {
								FEvents.OnFieldIndexModified(DataSetAttr, VARFieldAttr, VARFieldAttr.FIndex, DataSet.Fields[I].Index);
								VARFieldAttr.FieldIndex = DataSet.Fields[I].Index;
							}
							VARFieldAttr.ComponentName = DataSet.Fields[I].Name;
						}
						I++;
					} while (I != stop1);
				}
				if (DataSetAttr.Descendant != null)
					RefreshFieldAttr(DataSetAttr.Descendant.DataSetComponent, DataSetAttr.Descendant, TRefreshMode.rmInclude);
			}
		}

		protected internal void OnSelectionChanged ( object Sender, [In] Borland.Vcl.Design.IDesignerSelections ASelection ) {
		}

		/// <summary>
		/// Attaches the opened designer to each entry whose UnitName equals the designer's unit
		/// file name. The form and header names are fetched but not used.
		/// </summary>
		protected internal void DesignerOpened ( object Sender, Borland.Vcl.Design.IDesigner Designer ) {
			int I;
			string S=""; string none1=""; string none2="";
			((IDesigner60) Designer).ModuleFileNames(ref S, ref none1, ref none2);
			int stop1 = Count - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					if (StrEqual(this[I].UnitName, S))
						this[I].FormDesigner = Designer;
					I++;
				} while (I != stop1);
			}
		}

		/// <summary>
		/// Finds the first entry bound to the closing designer and reopens its unit module.
		/// DataSetAttr is reset on each miss, so it is null after the loop when nothing matched.
		/// </summary>
		protected internal void DesignerClosed ( object Sender, Borland.Vcl.Design.IDesigner Designer ) {
			TDataSetAttr DataSetAttr = null;
			int I;
			int stop1 = Count - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					DataSetAttr = this[I];
					if (DataSetAttr.FormDesigner == Designer)
						break;
					DataSetAttr = null;
					I++;
				} while (I != stop1);
			}
			if (DataSetAttr != null)
				OpenModule(DataSetAttr.UnitName);
		}

		/// <summary>
		/// Merges one module's components into the lists through its form editor. The first form
		/// editor seen also becomes the active one if none is set yet.
		/// </summary>
		protected internal void GetDsListFromModule ( ToolsAPI.IOTAModule Module, TComponentList ComponentList ) {
			ToolsAPI.IOTAFormEditor FormEditor = (ToolsAPI.IOTAFormEditor) FSvcManager.GetEditorInterface( Module, typeof(ToolsAPI.IOTAFormEditor).TypeHandle);
			if (FSvcManager.ActiveFormEditor == null)
				FSvcManager.SetActiveFormEditor(FormEditor);
			if (FormEditor != null) {
				ComponentList.Clear();
				ComponentList.ComponentAttr = TDataSetAttr.MetaTDataSetAttr.Instance;
				// Datasets, DA SQL and DA script components are collected first and merged into
				// FItem, which is then re-sorted.
				ComponentList.BuildComponentList( FormEditor, new TClass[] { Borland.Vcl.TDataSet.MetaTDataSet.Instance, TCustomDASQL.MetaTCustomDASQL.Instance, TDAScript.MetaTDAScript.Instance });
				ComponentList.AddOrReplace(FItem);
				FItem.Sort();
				ComponentList.Clear();
				// The same component list is then reused for connections, with the attribute class
				// switched, and merged into FConnectionItem.
				ComponentList.ComponentAttr = TConnectionAttr.MetaTConnectionAttr.Instance;
				ComponentList.BuildComponentList( FormEditor, new TClass[] { Borland.Vcl.TCustomConnection.MetaTCustomConnection.Instance });
				ComponentList.AddOrReplace(FConnectionItem);
			}
		}

		/// <summary>
		/// Builds a session key as "Name {Owner}", for example "Conn1 {DataModule1}". A null
		/// session gives an empty string.
		/// </summary>
		protected internal string MakeSessionName ( TCustomDAConnection Session ) {
			string result;
			if (Session != null)
				result = SysUtils.Format( "%s {%s}", new object[] { Session.Name, TDsmUtils.GetOwnerName(Session) });
			else
				result = "";
			return result;
		}

		/// <summary>
		/// Returns an empty string unless both parts are non-empty (ordinal test, null counts as
		/// empty).
		/// </summary>
		protected internal string MakeSessionName ( [In] string SessionName, [In] string OwnerName ) {
			string result;
			if (!StrEqual(SessionName, "") && !StrEqual(OwnerName, ""))
				result = SysUtils.Format( "%s {%s}", new object[] { SessionName, OwnerName });
			else
				result = "";
			return result;
		}

		/// <summary>
		/// Reads a MasterSource property through RTTI when the component publishes one. A missing
		/// property or any exception gives null.
		/// </summary>
		protected internal Borland.Vcl.TDataSource GetMasterSource ( Component Component ) {
			Borland.Vcl.TDataSource result;
			try
			{
				if (TypInfo.GetPropInfo( Component, "MasterSource", default(TTypeKinds)) != null)
					result = ( Borland.Vcl.TDataSource) TypInfo.GetObjectProp(Component, "MasterSource", null);
				else
					result = null;
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Case-insensitive lookup of the first form entry with that name, or null.
		/// </summary>
		protected internal TFormAttr GetFormAttr ( [In] string Name ) {
			TFormAttr result;
			int I;
			result = null;
			int stop1 = FFormItem.Count - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					if (SysUtils.SameText( (FFormItem[I] as TFormAttr).FormName, Name)) {
						result = FFormItem[I] as TFormAttr;
						break;
					}
					I++;
				} while (I != stop1);
			}
			return result;
		}

		/// <summary>
		/// Case-insensitive lookup of the first connection entry matching both component and form
		/// name, or null.
		/// </summary>
		protected internal TConnectionAttr GetConnectionAttr ( [In] string FormName, [In] string ComponentName ) {
			TConnectionAttr result;
			int I;
			result = null;
			int stop1 = FConnectionItem.Count - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					if (SysUtils.SameText( (FConnectionItem[I] as TConnectionAttr).ComponentName, ComponentName) && SysUtils.SameText( (FConnectionItem[I] as TConnectionAttr).FormName, FormName)) {
						result = FConnectionItem[I] as TConnectionAttr;
						break;
					}
					I++;
				} while (I != stop1);
			}
			return result;
		}

		/// <summary>
		/// Builds a form entry named after the form itself (FormName and ComponentName are equal)
		/// and appends it to FFormItem.
		/// </summary>
		protected internal TFormAttr CreateFormAttr ( Component Form ) {
			TFormAttr result = new TFormAttr(null, TObjectHelper.ClassType(Form), FSvcManager, this);
			result.Component = Form;
			result.UnitName = TDsmUtils.ExtractUnitName(Form);
			result.FormName = TComponentHelper.get_Name(Form);
			result.ComponentName = TComponentHelper.get_Name(Form);
			FFormItem.Add(result);
			return result;
		}

		/// <summary>
		/// Builds a connection entry from its owner's name, unit and component name and appends it
		/// to FConnectionItem. No existing entry is checked for first.
		/// </summary>
		protected internal TConnectionAttr CreateConnectionAttr ( Component Connection ) {
			TConnectionAttr result = new TConnectionAttr(null, TObjectHelper.ClassType(Connection), FSvcManager, this);
			result.FormName = TComponentHelper.get_Name(TComponentHelper.get_Owner(Connection));
			result.UnitName = TDsmUtils.ExtractUnitName(Connection);
			result.Component = Connection;
			result.ComponentName = TComponentHelper.get_Name(Connection);
			FConnectionItem.Add(result);
			return result;
		}

		/// <summary>
		/// Reconciles field attributes with the live fields, then re-reports every field attribute
		/// with action 1.
		/// </summary>
		protected internal void UpdateFieldsInfo ( TDataSetAttr DataSetAttr ) {
			int I;
			RefreshFieldAttr((DataSetAttr).DataSetComponent, DataSetAttr, TRefreshMode.rmInclude);
			int stop1 = DataSetAttr.FieldCount - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					DoRefreshChildObject(this, DataSetAttr[I].GetFieldComponent(), TComponentHelper.get_Name(DataSetAttr[I].Component), 1);
					I++;
				} while (I != stop1);
			}
		}

		/// <summary>
		/// For an inherited component, returns the entry of the same-named component on the
		/// ancestor form. It returns null when the component is not inherited, when no ancestor
		/// designer exists, or when no entry is found.
		/// </summary>
		protected internal TDataSetAttr FindDataSetAncestor ( [In] Component Component, string Name ) {
			TDataSetAttr result;
			Component AncsComponent;
			result = null;
			if ((((int) TComponentHelper.get_ComponentState( Component)) & csAncestorMask) != 0) {
				Borland.Vcl.Design.IDesigner Designer = (Borland.Vcl.Design.IDesigner) Classes.FindRootDesigner( Component);
				if (Designer != null && ((IDesigner60) Designer).GetAncestorDesigner() != null) {
					Designer = ((IDesigner60) Designer).GetAncestorDesigner();
					AncsComponent = ((IDesigner60) Designer).GetComponent( Name);
					if (AncsComponent != null)
						result = GetDataSetAttrByObj(AncsComponent);
				}
			}
			return result;
		}

		/// <summary>
		/// FEvents stays null until RegisterEvents is called. Handlers call it without a null
		/// check, so events need to be registered before IDE notifications arrive.
		/// </summary>
		public TDataSetList ( ) {
			TPersistentHelper.Create(this);
			FItem = new TDsmObjectList();
			FFormItem = new TDsmObjectList();
			FConnectionItem = new TDsmObjectList();
			FCreationLogEnabled = false;
			FSelectionChache = new TDsmObjectList();
			FBuildInProgress = false;
			FEvents = null;
			FDisabledEvents = (TDsListDisabledEvents)0;
			// The service manager is owned by this list and freed in Dispose. Every IDE callback
			// it relays is routed to a handler here.
			FSvcManager = new TSvcManager(null, this);
			FSvcManager.OnComponentRenamed = OnComponentRenamed;
			FSvcManager.OnPackageInstalled = OnPackageInstalled;
			FSvcManager.OnFileNotification = OnFileNotification;
			FSvcManager.OnProjectClose = OnProjectClose;
			FSvcManager.OnModuleRenamed = OnModuleRenamed;
			FSvcManager.OnSelectionChanged = OnSelectionChanged;
			FSvcManager.OnDesignerOpened = DesignerOpened;
			FSvcManager.OnDesignerClosed = DesignerClosed;
			FSvcManager.DesignNotifier.OnItemsModified = OnItemModified;
			FSvcManager.DesignNotifier.OnItemDeleted = OnItemDeleted;
			FSvcManager.DesignNotifier.OnItemInserted = OnItemInserted;
		}
		
		/// <summary>
		/// Disposed_ guards against freeing twice. The selection cache and service manager are
		/// freed before the lists are emptied and released.
		/// </summary>
		public virtual void Dispose()
		{
			if (!Disposed_) {
				FSelectionChache.Free();
				Clear();
				FSvcManager.Free();
				FItem.Free();
				FFormItem.Free();
				FConnectionItem.Free();
				Disposed_ = true;
			}
		}
		
		/// <summary>
		/// Empties the dataset, connection and form lists. The selection cache is left untouched.
		/// </summary>
		public void Clear()
		{
			FItem.Clear();
			FConnectionItem.Clear();
			FFormItem.Clear();
		}
		
		/// <summary>
		/// Selection-change handling is switched off while the component is selected and switched
		/// on again in finally.
		/// </summary>
		public void Select(MarshalByRefObject Obj, [DefaultParameterValue(false)] bool AddToSelection)
		{
			DisableEvents((int) TDsListDisabledEvent.deOnSelectionChanged);
			try
			{
				TDsmUtils.SelectComponent(FSvcManager.ActiveDesigner, Obj, AddToSelection);
			}
			finally
			{
				EnableEvents((int) TDsListDisabledEvent.deOnSelectionChanged);
			}
		}

		/// <summary>
		/// Returns the position of the first entry whose component and form names both match
		/// ordinally, which is case-sensitive, or -1.
		/// </summary>
		public int IndexOfName ( [In] string FormName, [In] string DataSetName ) {
			int result;
			int I;
			result = -1;
			int stop1 = Count - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					if (StrEqual(this[I].ComponentName, DataSetName) && StrEqual(this[I].FormName, FormName)) {
						result = I;
						break;
					}
					I++;
				} while (I != stop1);
			}
			return result;
		}

		/// <summary>
		/// Resolves the dataset that feeds a DA dataset through MasterSource. The result is null
		/// when the dataset is not a DA dataset, has no master dataset, or that master is not in
		/// the list.
		/// </summary>
		public IDsmDataSetAttr GetMasterDataSet(IDsmDataSetAttr IDataSetAttr) {
			IDsmDataSetAttr result;
			Borland.Vcl.TDataSource MasterSource;
			int Index;
			Borland.Vcl.TDataSet ADataSet;
			result = null;
			// The interface is matched to an entry by reference identity.
			TDataSetAttr DataSet = IndexOfIntf( IDataSetAttr);
			if (DataSet.InheritsFrom(TCustomDADataSet.MetaTCustomDADataSet.Instance)) {
				MasterSource = ((TCustomDADataSet) DataSet.DataSetComponent).MasterSource;
				if (MasterSource != null && MasterSource.DataSet != null) {
					ADataSet = (Borland.Vcl.TDataSet) MasterSource.DataSet;
					Index = IndexOfObject( ADataSet);
					if (Index != -1)
						result = this[Index];
					else
						result = null;
				}
			}
			return result;
		}

		public Borland.Studio.ToolsAPI.IOTAModule OpenModule ( ToolsAPI.IOTAModuleInfo ModuleInfo ) {
			ToolsAPI.IOTAModule result;
			result = FSvcManager.OpenModule( ModuleInfo);
			return result;
		}

		public Borland.Studio.ToolsAPI.IOTAModule OpenModule ( string FileName ) {
			ToolsAPI.IOTAModule result;
			result = FSvcManager.OpenModule(FileName);
			return result;
		}
		
		/// <summary>
		/// Returns the first field attribute found for Obj in any dataset entry, scanning entries
		/// in list order.
		/// </summary>
		public TFieldAttr GetFieldAttrByObj ( [In] Component Obj )
		{
			TFieldAttr result;
			int I;
			result = null;
			int stop1 = Count - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					result = this[I].FieldAttrByObject(Obj);
					if (result != null)
						break;
					I++;
				} while (I != stop1);
			}
			return result;
		}

		/// <summary>
		/// Finds the entry holding Obj, using default equality on Component.
		/// </summary>
		public TDataSetAttr GetDataSetAttrByObj ( [In] Component Obj ) {
			TDataSetAttr result;
			int I;
			result = null;
			int stop1 = Count - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					if (System.Collections.Generic.EqualityComparer<Component>.Default.Equals(this[I].Component, Obj)) {
						result = this[I];
						break;
					}
					I++;
				} while (I != stop1);
			}
			return result;
		}

		/// <summary>
		/// Returns the dataset entry owning the field def. The inner break only ends the scan of
		/// one entry's field defs, so if several entries hold it, the last one scanned is returned.
		/// </summary>
		public TDataSetAttr GetDataSetAttrByFieldDefObj (TFieldDef Obj) {
			TDataSetAttr result;
			int I;
			int J;
			result = null;
			int VarStop1 = Count - 1;
			I=0;
			if (VarStop1 >= I) {
				VarStop1++;
				do {
					int VarStop2 = this[I].FFieldDefsList.Count - 1;
					J=0;
					if (VarStop2 >= J) {
						VarStop2++;
						do {
							if (System.Collections.Generic.EqualityComparer<TFieldDef>.Default.Equals((this[I].FFieldDefsList[J] as TFieldDefsAttr).GetFieldDefComponent(), Obj)) {
								result = this[I];
								break;
							}
							J++;
						} while (J != VarStop2);
					}
					I++;
				} while (I != VarStop1);
			}
			return result;
		}

		public TConnectionAttr GetConnectionAttrByObj ( Component Obj ) {
			TConnectionAttr result;
			int I;
			result = null;
			int stop1 = ConnectionCount - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					if (System.Collections.Generic.EqualityComparer<Component>.Default.Equals(get_Connections(I).Component, Obj)) {
						result = get_Connections(I);
						break;
					}
					I++;
				} while (I != stop1);
			}
			return result;
		}

		/// <summary>
		/// Identity comparison between the stored entry and the interface pointer; no interface
		/// query is made.
		/// </summary>
		public TDataSetAttr IndexOfIntf ( IDsmDataSetAttr Intf ) {
			TDataSetAttr result;
			int I;
			result = null;
			int stop1 = Count - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					if ((object)this[I] == (object)Intf) {
						result = this[I];
						break;
					}
					I++;
				} while (I != stop1);
			}
			return result;
		}

		public int IndexOfObject ( [In] Component ObjPtr ) {
			int result;
			int I;
			result = -1;
			int stop1 = Count - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					if (System.Collections.Generic.EqualityComparer<Component>.Default.Equals(ObjPtr, this[I].Component)) {
						result = I;
						break;
					}
					I++;
				} while (I != stop1);
			}
			return result;
		}

		/// <summary>
		/// Finds a TDataSource for DataSet on the dataset owner's root designer, then on Designer.
		/// If neither has one, a new source is created on Dest 18 and 23 pixels right of and below
		/// X, Y, linked to DataSet, and the designer is marked modified.
		/// </summary>
		public Borland.Vcl.TDataSource GetDataSource ( Borland.Vcl.Design.IDesigner Designer, Borland.Vcl.TDataSet DataSet, Borland.Vcl.TControl Dest, int X, int Y ) {
			Borland.Vcl.TDataSource result;
			// The owner's root designer must exist, and _Assert is called when it is null.
			Borland.Vcl.Design.IDesigner Ancestor = (Borland.Vcl.Design.IDesigner) Classes.FindRootDesigner( TComponentHelper.get_Owner( DataSet));
			if (Ancestor == null)
				Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DatasetManager\\DsmClasses.pas", 2926);
			result = FindDataSource(Ancestor, DataSet);
			if (result == null) {
				result = FindDataSource(Designer, DataSet);
				if (result == null && result == null) {
					result = (Borland.Vcl.TDataSource) ((IDesigner60) Designer).CreateComponent(Borland.Vcl.TDataSource.MetaTDataSource.Instance, Dest, X + 18, Y + 23, 30, 30);
					result.DataSet = DataSet;
					((IDesigner60) Designer).Modified();
				}
			}
			return result;
		}

		/// <summary>
		/// Removes every dataset entry from the given unit file (case-insensitive). The scan runs
		/// from the end so deleting shifts only entries already visited.
		/// </summary>
		public void DeleteItems ( [In] string FileName ) {
			int I;
			int stop1 = Count - 1;
			I = stop1;
			if (stop1 >= 0) {
				do {
					if (SysUtils.SameText( this[I].UnitName, FileName))
						FItem.Delete(I);
					I--;
				} while (I != -1);
			}
		}

		/// <summary>
		/// Prefers the designer stored on the first entry whose unit is the current module's file,
		/// and falls back to the service manager's active designer.
		/// </summary>
		public Borland.Vcl.Design.IDesigner CLRGetActiveDesigner ( ) {
			int I;
			Borland.Vcl.Design.IDesigner result;
			result = null;
			string UnitName = FSvcManager.ModuleService.CurrentModule.FileName;
			int stop1 = Count - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					if (StrEqual(this[I].UnitName, UnitName)) {
						result = this[I].FormDesigner;
						break;
					}
					I++;
				} while (I != stop1);
			}
			if (result == null)
				result = FSvcManager.ActiveDesigner;
			return result;
		}

		/// <summary>
		/// Enabled means the event's bit is clear in FDisabledEvents. For example, ordinal 3 tests
		/// mask 8. Ordinals 32 and above cannot be disabled and always report enabled.
		/// </summary>
		public bool IsEventEnabled ( [In] TDsListDisabledEvent Event ) {
			bool result;
			result = !((byte) Event < 32 && ((uint) FDisabledEvents & (1u << (byte) Event)) != 0);
			return result;
		}

		[System.Runtime.CompilerServices.IndexerName("Items")]
		[System.ComponentModel.Browsable(false)]
		public TDataSetAttr this[int Index]
		{
			get {
				TDataSetAttr result = GetItem(Index);
				return result;
			}
		}
		[System.ComponentModel.Browsable(false)]
		public int Count
		{
			get {
				int result = GetItemCount();
				return result;
			}
		}
		public TConnectionAttr get_Connections ( int Index ) {
			TConnectionAttr result;
			result = GetConnection(Index);
			return result;
		}

		[System.ComponentModel.Browsable(false)]
		public int ConnectionCount
		{
			get {
				int result = GetConnectionCount();
				return result;
			}
		}
		[System.ComponentModel.Browsable(false)]
		public IDsmConfigurationService ConfigurationService
		{
			get {
				IDsmConfigurationService result = FConfigurationService;
				return result;
			}
		}

		/// <summary>
		/// Stores the event sink and hands it to the service manager. It always returns 0 (S_OK).
		/// </summary>
		[return: Borland.Vcl.HRESULT]
		public int RegisterEvents ( [In] IDsmEvents IEvents ) {
			int result;
			FEvents = IEvents;
			if (FSvcManager != null)
				FSvcManager.RegisterEvents(FEvents);
			result = 0;
			return result;
		}

		/// <summary>
		/// Rebuilds the lists from the active project, clearing them first when AClear is non-zero.
		/// With the scan-all setting every .pas/.cpp project module is opened and scanned;
		/// otherwise only modules already open and belonging to the project are scanned, each
		/// gaining module and form notifiers.
		/// </summary>
		public void BuildDataSetList ( WordBool AClear ) {
			if ((int) AClear != 0)
				Clear();
			int I;
			bool AllModuleScan;
			TComponentList ComponentList;
			int stop1;
			ToolsAPI.IOTAProject Project = FSvcManager.ActiveProject;
			if (Project != null) {
				FSvcManager.OpenFirstModule();
				ComponentList = new TComponentList(FSvcManager, this);
				ComponentList.ComponentAttr = TDataSetAttr.MetaTDataSetAttr.Instance;
				FSvcManager.ClearActiveFormEditor();
				// The flag makes OnFileNotification skip files opened during this pass. The
				// finally block clears it even if a scan throws.
				FBuildInProgress = true;
				AllModuleScan = JallaRel.Dac.DsManager.Units.DsmClasses._GetScanAll(FConfigurationService);
				if (AllModuleScan)
					stop1= Project.ModuleCount;
				else
					stop1= FSvcManager.ModuleService.ModuleCount;
				try {
					int stop2 = stop1 - 1;
					I=0;
					if (stop2 >= I) {
						stop2++;
						do {
							if (AllModuleScan) {
								ToolsAPI.IOTAModuleInfo ModuleInfo = Project.GetModuleInfo( I);
								if (SysUtils.SameText(SysUtils.ExtractFileExt(ModuleInfo.FileName), Borland.Delphi.Units.System.LoadResString(typeof(DsmConst), "JallaRel.Dac.DsManager.DsmConst:sPAS")) || SysUtils.SameText( SysUtils.ExtractFileExt(ModuleInfo.FileName), Borland.Delphi.Units.System.LoadResString(typeof(DsmConst), "JallaRel.Dac.DsManager.DsmConst:sCPP"))) {
									ToolsAPI.IOTAModule Module = OpenModule(ModuleInfo);
									if (Module != null)
										GetDsListFromModule(Module, ComponentList);
								}
							}
							else
							{
								ToolsAPI.IOTAModule Module = FSvcManager.ModuleService.GetModule( I);
								if (FSvcManager.IsModuleFromProject(Module.FileName))
								{
									FSvcManager.CLRAddModuleNotifier(Module);
									FSvcManager.AddFormNotifier(Module);
									GetDsListFromModule(Module, ComponentList);
								}
							}
							I++;
						} while (I != stop2);
					}
				}
				finally
				{
					FBuildInProgress = false;
				}
				// OnProjectOpened fires once after the whole pass, only when the list-load event
				// is enabled.
				if (IsEventEnabled(TDsListDisabledEvent.deDataSetListLoad))
					FEvents.OnProjectOpened();
			}
		}

		/// <summary>
		/// Selects the field def's proxy object in the designer, then marks the active designer
		/// modified.
		/// </summary>
		public void SelectFieldDefs ( IDsmFieldDefAttr Intf, WordBool AddToSelection ) {
			MarshalByRefObject FieldDefProxy;
			Intf.GetFieldDefsProxy( out FieldDefProxy);
			Select( FieldDefProxy, (int) AddToSelection != 0);
			SetActiveDesignerModified();
		}

		/// <summary>
		/// A single item is selected through its own root designer, falling back to the active
		/// designer. Several items are gathered into one selection list applied to the active
		/// designer with selection events off. Exceptions from that call are swallowed, and zero
		/// items only activate the designer.
		/// </summary>
		public void SetSelections(IDsmSelectionList SelList)
		{
			if (FSvcManager.ActiveDesigner != null) {
				int I;
				int stop1 = SelList.GetSelCount();
				if (stop1 == 1) {
					IDsmCustomComponentAttr SelItem;
					SelList.GetSelItem(0, out SelItem);
					MarshalByRefObject ActivePersistent;
					SelItem.GetPersistent(out ActivePersistent);
					Borland.Vcl.Design.IDesigner ActiveRootDesigner = (Borland.Vcl.Design.IDesigner) Classes.FindRootDesigner(ActivePersistent);
					if (ActiveRootDesigner == null)
						ActiveRootDesigner = FSvcManager.ActiveDesigner;
					((IDesigner60) ActiveRootDesigner).Activate();
					((IDesigner60) ActiveRootDesigner).SelectComponent(ActivePersistent);
				}
				else {
					((IDesigner60) FSvcManager.ActiveDesigner).Activate();
					Borland.Vcl.Design.IDesignerSelections SelectionList = DesignIntf.CreateSelectionList();
					int stop2 = stop1 - 1;
					I=0;
					if (stop2 >= I) {
						stop2++;
						do {
							IDsmCustomComponentAttr SelItem;
							SelList.GetSelItem(I, out SelItem);
							MarshalByRefObject ActivePersistent;
							SelItem.GetPersistent(out ActivePersistent);
							SelectionList.Add(ActivePersistent);
							I++;
						} while (I != stop2);
					}

					try
					{
						DisableEvents((int) TDsListDisabledEvent.deOnSelectionChanged);
						try
						{
							if (stop1 > 0)
								((IDesigner60) FSvcManager.ActiveDesigner).SetSelections(SelectionList);
						}
						finally
						{
							EnableEvents((int) TDsListDisabledEvent.deOnSelectionChanged);
						}
					}
					catch (Exception)
					{
					}

				}
			}
		}

		/// <summary>
		/// Walks the named class and its parents until one is named TDataSet or TField, and the
		/// first hit decides. Unknown names or any exception give ctOther.
		/// </summary>
		public void GetClassTypeByName ( string ClassName, out TControlType ClassType ) {
			ClassType = TControlType.ctOther;
			try
			{
				TClass MyClass = Classes.FindClass( ClassName);
				if (MyClass != null) {
					do {
						if (SysUtils.SameText( TObjectHelper.ClassName(MyClass), "TDataSet")) {
							ClassType = TControlType.ctDataSet;
							break;
						}
						if (SysUtils.SameText( TObjectHelper.ClassName(MyClass), "TField")) {
							ClassType = TControlType.ctField;
							break;
						}
						MyClass = TObjectHelper.ClassParent(MyClass);
					} while (MyClass != null);
				}
			}
			catch (Exception)
			{
				ClassType = TControlType.ctOther;
			}
		}

		/// <summary>
		/// GetActivePrj must run first so that FProjectName holds the current project's name.
		/// </summary>
		public void GetActiveProjectName ( out string Name ) {
			FSvcManager.GetActivePrj();
			Name = FSvcManager.FProjectName;
		}

		/// <summary>
		/// Returns -1 (all bits set) for true and 0 for false, the COM boolean convention.
		/// </summary>
		public WordBool IsModuleFromProject ( string FileName ) {
			WordBool result = (WordBool) (-(FSvcManager.IsModuleFromProject(FileName) != false ? 1 : 0));
			return result;
		}

		/// <summary>
		/// The service is kept here for BuildDataSetList's scan-all setting and also passed to the
		/// service manager.
		/// </summary>
		public void RegisterConfigurationService ( IDsmConfigurationService Service ) {
			FConfigurationService = Service;
			FSvcManager.ConfigurationService = FConfigurationService;
		}
		
		public void CreateSelectionList([Out] out IDsmSelectionList SelList)
		{
			SelList = new TDsmSelectionList();
		}
		
		public void StartUpdateProcess(TDataSetAttr DataSetAttr, TUpdateKinds UpdateKinds)
		{
			// The TWatchDogUpdate is constructed for the entry and update kinds, and no reference
			// to it is kept here.
			new TWatchDogUpdate(DataSetAttr, this, UpdateKinds);
		}

		
		public void GetItem(int Index, out IDsmDataSetAttr pRetVal)
		{
			pRetVal = this[Index];
		}

		public void DestroyObject()
		{
			TObjectHelper.Free(this);
		}

		[return: Borland.Vcl.HRESULT]
		public int SetActiveDesignerModified()
		{
			((IDesigner60) FSvcManager.ActiveDesigner).Modified();
			int result = 0;
			return result;
		}

		public int GetCount()
		{
			int result = Count;
			return result;
		}

		[return: Borland.Vcl.HRESULT]
		public int GetMasterDataSet([In] IDsmDataSetAttr Source, out IDsmDataSetAttr pRetVal)
		{
			pRetVal = GetMasterDataSet(Source);
			int result = 0;
			return result;
		}

		/// <summary>
		/// Re-enumerates the DB control lists of every field, every field def and every dataset
		/// entry.
		/// </summary>
		public void PreferencesWasChanged()
		{
			int I, J;
			int stop1 = Count - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					int VarStop = this[I].FieldCount - 1;
					J=0;
					if (VarStop >= J) {
						VarStop++;
						do {
							this[I][J].EnumDBControlList();
							J++;
						} while (J != VarStop);
					}
					int VarStop1 = this[I].FFieldDefsList.Count - 1;
					J=0;
					if (VarStop1 >= J) {
						VarStop1++;
						do {
							(this[I].FFieldDefsList[J] as TFieldDefsAttr).EnumDBControlList();
							J++;
						} while (J != VarStop1);
					}
					this[I].EnumDBControlList();
					I++;
				} while (I != stop1);
			}
		}

		/// <summary>
		/// Sets the event's bit in FDisabledEvents. For example, Event 4 ORs in 0x10. Values 32 and
		/// above are ignored, and 0 is always returned.
		/// </summary>
		[return: Borland.Vcl.HRESULT]
		public int DisableEvents(byte Event)
		{
			int result;
			if (Event < 32)
				this.FDisabledEvents = (TDsListDisabledEvents) ((uint) FDisabledEvents | (1u << Event));
			result = 0;
			return result;
		}
		
		[return: Borland.Vcl.HRESULT]
		public int EnableEvents(byte Event)
		{
			int result;
			if (Event < 32)
				this.FDisabledEvents = (TDsListDisabledEvents) ((uint) FDisabledEvents & ~(1u << Event));
			result = 0;
			return result;
		}

		public void RegisterProjectNotifier()
		{
			FSvcManager.RegisterProjectNotifier();
		}

		/// <summary>
		/// The delete event fires while the field attribute still exists, so its ComponentName can
		/// be reported. Then the field is removed and field defs are refreshed.
		/// </summary>
		private void DeleteField(TDataSetAttr DataSetAttr, Component Component, int Index, int Action)
		{
			TFieldAttr FieldAttr = DataSetAttr.FieldAttrByObject(Component);
			if (FieldAttr != null)
				FEvents.OnRefershChildObject(Index, FieldAttr.ComponentName, Action);
			DataSetAttr.DeleteField(Component as Borland.Vcl.TField);
			DataSetAttr.UpdateFieldDefs(false);
		}

		/// <summary>
		/// Re-reports every field of the dataset's FieldList with action 1, so listeners receive
		/// the fields' current names.
		/// </summary>
		private void RefreshDataSetFields(MarshalByRefObject Persistent, TDataSetAttr DataSetAttr)
		{
			int I;
			int stop1 = ((Borland.Vcl.TDataSet)Persistent).FieldList.Count - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					DoRefreshChildObject(this, ((Borland.Vcl.TDataSet)Persistent).FieldList[I], ((Borland.Vcl.TDataSet)Persistent).FieldList[I].Name, 1);
					I++;
				} while (I != stop1);
			}
		}

		/// <summary>
		/// Looks the component up and inserts it under the designer's unit file when missing, then
		/// looks again. The result can still be null when inserting is disabled, no project is
		/// active, or the component is a connection.
		/// </summary>
		private TDataSetAttr GetOrInsertDataSetAttr(Borland.Vcl.Design.IDesigner ADesigner, Component Component)
		{
			TDataSetAttr result = GetDataSetAttrByObj(Component);
			string UnitFileName = ""; string FormFileName = ""; string HeaderFileName = "";
			if (result == null) {
				((IDesigner60) ADesigner).ModuleFileNames(ref UnitFileName, ref FormFileName, ref HeaderFileName);
				DoComponentInserted(this, Component, TComponentHelper.get_Name(Component), UnitFileName);
				result = GetDataSetAttrByObj(Component);
			}
			return result;
		}

		/// <summary>
		/// Returns the first TDataSource directly owned by the designer's root whose DataSet is the
		/// given dataset, or null.
		/// </summary>
		private static Borland.Vcl.TDataSource FindDataSource(Borland.Vcl.Design.IDesigner CurDesigner, Borland.Vcl.TDataSet DataSet)
		{
			Borland.Vcl.TDataSource result = null;
			Component VARComponent;
			int I;
			Component Root = ((IDesigner60) CurDesigner).GetRoot();
			int stop1 = TComponentHelper.get_ComponentCount(Root) - 1;
			I=0;
			if (stop1 >= I) {
				stop1++;
				do {
					VARComponent = TComponentHelper.get_Components(Root, I);
					if (VARComponent is Borland.Vcl.TDataSource && object.Equals(((Borland.Vcl.TDataSource) VARComponent).DataSet, DataSet)) {
						result = (Borland.Vcl.TDataSource) VARComponent;
						break;
					}
					I++;
				} while (I != stop1);
			}
			return result;
		}

		/// <summary>
		/// Ordinal, case-sensitive comparison that treats null as an empty string.
		/// </summary>
		private static bool StrEqual(string S1, string S2)
		{
			return string.CompareOrdinal(S1 ?? "", S2 ?? "") == 0;
		}
    }
}
