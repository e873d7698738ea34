/*
 * Keeps a design-time registry of dataset, SQL, script, connection and form attribute objects for
 * the active IDE project, and keeps it in step with designer and IDE notifications. The
 * constructor creates three TDsmObjectList collections: FItem for datasets, FConnectionItem for
 * connections and FFormItem for forms. It also creates a TSvcManager whose notifications are
 * routed to the On... handlers here. BuildDataSetList and OnFileNotification fill the lists from
 * module form editors; insert, delete, modify and rename handlers then add, remove or update
 * entries and report each change to the IDsmEvents sink set by RegisterEvents. Single
 * notifications can be switched off through a bit set of disabled events, and GoDormant makes the
 * designer item handlers ignore work until Resurrect rebuilds the list.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Studio.ToolsAPI;
using Borland.Vcl;
using Borland.Vcl.Design;
using Borland.Vcl.Design.Units;
using Borland.Vcl.Units;
using JallaRel.Dac.DsManager.Units;

namespace JallaRel.Dac.DsManager;

public partial class TDataSetList : MarshalByRefObject, IDsmDataSetList, IDisposable, IPersistentHelper
{
	/// <summary>
	/// Bit mask tested against a component's ComponentState; while it is set,
	/// InternalUpdateFieldDefs leaves the dataset's field attributes untouched.
	/// </summary>
	private const int ComponentStateDestroying = 8;
	/// <summary>
	/// Bit mask tested against ComponentState to tell inherited components apart;
	/// DoRefreshChildObject, OnItemDeleted and FindDataSetAncestor take a different path when it is
	/// set.
	/// </summary>
	private const int ComponentStateAncestor = 32;

	///<summary>
	/// DsmClasses.TDataSetList.GetItem
	///</summary>
	/// <summary>
	/// GetItem method
	/// </summary>
	internal TDataSetAttr GetItem(int Index)
	{
		// Backs the indexer used by every scan below; the as cast yields null instead of throwing
		// when the stored entry is not a TDataSetAttr.
		TDataSetAttr result = FItem.get_Items(Index) as TDataSetAttr;
		return result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.GetItemCount
	///</summary>
	internal int GetItemCount()
	{
		// Backs the Count property that bounds the loops over the dataset list.
		int result = FItem.Count;
		return result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.InternalUpdateFieldDefs
	///</summary>
	internal void InternalUpdateFieldDefs(TDataSetAttr DataSetAttr, bool ForceUpdate = false, bool NoClear = false)
	{
		// ASSERT Assigned(DataSetAttr)
		if (DataSetAttr is null)
		{
			// Guards the precondition that a dataset attribute is passed in; the callers get
			// theirs from GetDataSetAttrForComponent, GetDataSetAttrByObj or
			// GetDataSetAttrByFieldDefObj.
			Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DatasetManager\\DsmClasses.pas", 2035);
		}
		// Live dataset component described by the attribute; its field list is matched against the
		// attribute's field entries by RefreshFieldAttr.
		TDataSet CurDataSet = DataSetAttr.GetDataSetComponent();
		FItem.ResyncIndex(0);
		// When open dataset, all changes in dataset (deleting or adding
		// fields etc.) - will stop changes of Items list in TDataSetAttr
		// For it in situation when list of fields isn't changed, we not
		// need call to update FIndex property.
		if (((int)TComponentHelper.get_ComponentState(CurDataSet) & ComponentStateDestroying) == 0)
		{
			// Adds attributes for fields not yet known and updates index and component name of
			// known ones, then repeats this down the Descendant chain.
			RefreshFieldAttr(CurDataSet, DataSetAttr, TRefreshMode.rmInclude);
			// Listeners hear of the change only when UpdateFieldDefs reports one or the caller
			// forces it. Connection changes pass ForceUpdate true, so a reconnect is always
			// reported even with unchanged definitions.
			if (DataSetAttr.UpdateFieldDefs(NoClear) || ForceUpdate)
			{
				FEvents.OnRefershChildObject(DataSetAttr, "", 0);
			}
		}
	}

	///<summary>
	/// DsmClasses.TDataSetList.GetConnection
	///</summary>
	internal TConnectionAttr GetConnection(int Index)
	{
		// Same lookup as GetItem but on the connection list; an entry that is not a
		// TConnectionAttr comes back as null.
		TConnectionAttr result = FConnectionItem.get_Items(Index) as TConnectionAttr;
		return result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.GetConnectionCount
	///</summary>
	internal int GetConnectionCount()
	{
		int result = FConnectionItem.Count;
		return result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.InternalOnItemModified
	///</summary>
	internal void InternalOnItemModified([In] IDesigner ADesigner, IDesignerSelections DesignerSelections)
	{
		// Each selected object goes through a row of independent type tests rather than an else-if
		// chain, so an object matching more than one test is handled by each block that matches.
		for (int SelIndex = 0; SelIndex <= DesignerSelections.GetCount() - 1; SelIndex++)
		{
			MarshalByRefObject Persistent = DesignerSelections.Get(SelIndex);
			TDataSetAttr DataSetAttr;
			// A changed field definition is traced back through its owning TFieldDefs collection
			// to the dataset, and that dataset's field definitions are refreshed.
			if (Persistent is TFieldDef)
			{
				TDataSet DataSet = ((TFieldDefs)(Persistent as TFieldDef).Collection).DataSet;
				if (DataSet is not null)
				{
					// Registers the dataset first when it is not yet in the list, so a dataset
					// seen for the first time still gets an attribute to refresh.
					DataSetAttr = GetDataSetAttrForComponent(ADesigner, DataSet);
					InternalUpdateFieldDefs(DataSetAttr, false, false);
				}
			}
			if (Persistent is TDataSet || Persistent is TCustomDASQL || Persistent is TDAScript)
			{
				DataSetAttr = GetDataSetAttrForComponent(ADesigner, (Component)Persistent);
				if (DataSetAttr is null)
				{
					// A component that could not be registered ends the whole selection loop, not
					// just this item, so later selections in the same notification are not looked
					// at.
					break;
				}
				// A stored name that differs from the current one means the component was renamed
				// in the designer; the rename is passed on and each field gets its component name
				// rewritten.
				if (DataSetAttr.ComponentName != TComponentHelper.get_Name((Component)Persistent))
				{
					DoComponentRename(this, (Component)Persistent, DataSetAttr.ComponentName, TComponentHelper.get_Name((Component)Persistent));
					RefreshFieldNames(Persistent, DataSetAttr);
				}
				// Connection name the component is linked to right now; it is compared below with
				// the stored SessionName of this attribute and of every attribute on its
				// Descendant chain.
				string SessName = TDsmUtils.ExtractConnectionName((Component)Persistent);
				if (Persistent is TDataSet)
				{
					InternalUpdateFieldDefs(DataSetAttr, false, false);
					// After the refresh, the field definitions are validated and
					// IsMasterSourcePresent is recomputed from the published MasterSource
					// property.
					DataSetAttr.ValidateFieldDefs();
					DataSetAttr.IsMasterSourcePresent = GetMasterSource((Component)Persistent) is not null;
					// Descendant links to a further TDataSetAttr; the loop below follows these
					// links until it reaches null.
					TDataSetAttr AncestorItem = DataSetAttr.Descendant;
					if (AncestorItem is not null)
					{
						// A deferred update of kind ukFieldDefs is started once per modification,
						// and only when there is at least one descendant.
						StartUpdateProcess(DataSetAttr, TUpdateKinds.ukFieldDefs);
					}
					if (!(AncestorItem is null))
					{
						do
						{
							if (!(AncestorItem.Component is null))
							{
								// Only descendants that are data-access datasets, SQL or script
								// components get their connection reassigned.
								if (AncestorItem.Component is TCustomDADataSet || AncestorItem.Component is TCustomDASQL || AncestorItem.Component is TDAScript)
								{
									TCustomDAConnection Connection = TDsmUtils.ExtractConnection(DataSetAttr.Component);
									TCustomDAConnection CurConnection = TDsmUtils.ExtractConnection(AncestorItem.Component);
									// Case: this dataset has a connection, and the descendant has
									// none or shares the same session name. The descendant is then
									// linked to the connection of the same name on the
									// descendant's own form, if that connection is registered.
									// Example: a dataset on form A uses Conn1; its descendant on
									// form B with no connection gets form B's Conn1.
									if (!(Connection is null) && (CurConnection is null || (!(CurConnection is null) && SysUtils.SameText(AncestorItem.SessionName, DataSetAttr.SessionName))))
									{
										TConnectionAttr CA = GetConnectionAttr(AncestorItem.FormName, Connection.Name);
										if (!(CA is null))
										{
											TDsmUtils.AssignConnections(AncestorItem.Component, (TCustomDAConnection)CA.Component);
										}
									}
									else
									{
										// Case: this dataset has no connection and the
										// descendant's session matched, so the descendant's
										// connection is cleared as well.
										if (Connection is null && SysUtils.SameText(AncestorItem.SessionName, DataSetAttr.SessionName))
										{
											TDsmUtils.AssignConnections(AncestorItem.Component, null);
										}
									}
								}
							}
							// Session names are compared case-insensitively; only a real
							// difference updates the descendant and raises OnSessionChanged for
							// it.
							if (!SysUtils.SameText(AncestorItem.SessionName, SessName))
							{
								AncestorItem.SessionName = SessName;
								FEvents.OnSessionChanged(AncestorItem);
							}
							AncestorItem = AncestorItem.Descendant;
						}
						while (!(AncestorItem is null));
					}
				}
				// Same rule for the attribute itself, checked after its descendants so each
				// changed item is reported once.
				if (SysUtils.SameText(DataSetAttr.SessionName, SessName) == false)
				{
					DataSetAttr.SessionName = SessName;
					FEvents.OnSessionChanged(DataSetAttr);
				}
			}
			// For a modified field, an unknown attribute makes the field register as new (action
			// 0). A known one whose stored index or FieldName differs gets FieldName copied and a
			// rename refresh (action 1).
			if (Persistent is TField)
			{
				DataSetAttr = GetDataSetAttrForComponent(ADesigner, (Persistent as TField).DataSet);
				TFieldAttr FA = DataSetAttr.FieldAttrByObject((Component)Persistent);
				int NewIndex = (Persistent as TField).Index;
				if (FA is null)
				{
					DoRefreshChildObject(this, (Component)Persistent, TComponentHelper.get_Name((Component)Persistent), 0);
				}
				else
				{
					if (FA.FIndex != NewIndex || FA.FieldName != (Persistent as TField).FieldName)
					{
						FA.FieldName = (Persistent as TField).FieldName;
						DoRefreshChildObject(this, (Component)Persistent, TComponentHelper.get_Name((Component)Persistent), 1);
					}
				}
			}
			// For a form or data module, every dataset it owns whose FormName differs takes the
			// new name. OldFormName keeps the last replaced name, so listeners are told once after
			// the loop. Example: renaming Form1 to MainForm updates all its datasets and fires
			// OnFormRenamed("Form1", "MainForm") once.
			if (Persistent is TForm || Persistent is TDataModule)
			{
				string OldFormName = "";
				for (int i = 0; i <= Count - 1; i++)
				{
					if (Object.Equals(TComponentHelper.get_Owner(this[i].Component), Persistent) && SysUtils.SameText(this[i].FormName, TComponentHelper.get_Name((Component)Persistent)) == false)
					{
						OldFormName = this[i].FormName;
						this[i].FormName = TComponentHelper.get_Name((Component)Persistent);
					}
				}
				if (OldFormName != "")
				{
					FEvents.OnFormRenamed(OldFormName, TComponentHelper.get_Name((Component)Persistent));
				}
			}
			// For a connection, a change in the Connected state is stored and triggers a forced
			// refresh of field definitions, grouped into one BeginUpdate/EndUpdate batch for the
			// listeners.
			if (Persistent is TCustomConnection)
			{
				TConnectionAttr CA = GetConnectionAttrByObj((Component)Persistent);
				if (CA is not null)
				{
					if (CA.Connected != (Persistent as TCustomConnection).Connected)
					{
						CA.Connected = (Persistent as TCustomConnection).Connected;
						FEvents.BeginUpdate();
						try
						{
							// A data-access connection refreshes only the datasets in its own
							// DataSets list; any other connection type refreshes every registered
							// entry that is not a TCustomDADataSet.
							if (Persistent is TCustomDAConnection)
							{
								for (int i = 0; i <= (Persistent as TCustomConnection).DataSetCount - 1; i++)
								{
									DataSetAttr = GetDataSetAttrByObj((Persistent as TCustomConnection).get_DataSets(i));
									if (!(DataSetAttr is null))
									{
										InternalUpdateFieldDefs(DataSetAttr, true, false);
									}
								}
							}
							else
							{
								for (int i = 0; i <= Count - 1; i++)
								{
									if (!(this[i].Component is TCustomDADataSet))
									{
										InternalUpdateFieldDefs(this[i], true, false);
									}
								}
							}
						}
						finally
						{
							// EndUpdate sits in finally so the batch is closed even when a refresh
							// throws.
							FEvents.EndUpdate();
						}
					}
				}
				// Datasets linked to this connection whose stored session name differs take the
				// connection's current name. NewName is built from the old session name and the
				// connection's owner, in the same "name {owner}" shape that MakeSessionName
				// produces.
				string NewName = "";
				for (int i = 0; i <= Count - 1; i++)
				{
					if (Object.Equals(TDsmUtils.ExtractConnection(this[i].Component), Persistent) && this[i].SessionName != TComponentHelper.get_Name((Component)Persistent))
					{
						NewName = SysUtils.Format("%s {%s}", new object[] {this[i].SessionName, TDsmUtils.GetOwnerName((Component)Persistent)});
						this[i].SessionName = TComponentHelper.get_Name((Component)Persistent);
					}
				}
				if (NewName != "")
				{
					// OnSessionRenamed receives the old and new "name {owner}" keys and fires only
					// when they differ case-insensitively. Example: Conn1 renamed to Db, with
					// owner name Main, gives "Conn1 {Main}" and "Db {Main}".
					if (SysUtils.SameText(NewName, MakeSessionName((TCustomDAConnection)Persistent)) == false)
					{
						FEvents.OnSessionRenamed(NewName, MakeSessionName((TCustomDAConnection)Persistent));
					}
				}
			}
		}
	}

	/// <summary>
	/// The rename event gets the old bare name and the new name qualified by form, for example
	/// "Form1.Query2". ComponentName is updated only after the event, so listeners still read the
	/// old name on the attribute. A renamed field becomes a refresh with action 1.
	/// </summary>
	protected internal void DoComponentRename(System.Object Sender, Component Component, System.String OldName, System.String NewName)
	{
		if (IsEventEnabled(TDsListDisabledEvent.deComponentRename))
		{
			if (Component is TDataSet || Component is TCustomDASQL || Component is TDAScript)
			{
				TDataSetAttr DA = GetDataSetAttrByObj(Component);
				if (!(DA is null))
				{
					FEvents.OnComponentRename(OldName, SysUtils.Format("%s.%s", new object[] {DA.FormName, NewName}), DA);
					DA.ComponentName = NewName;
				}
			}
			if (Component is TField)
			{
				DoRefreshChildObject(Sender, Component, NewName, 1);
			}
		}
	}

	/// <summary>
	/// Creates and registers the attribute for an inserted component, returning it, or null when
	/// insert events are off, no project is active or the type is not tracked. Datasets, SQL and
	/// script components go into FItem, which is re-sorted after each add; connections go into
	/// FConnectionItem and are announced as a new session "Name {OwnerName}". DoRefreshChildObject
	/// runs for every inserted component, but it only acts on fields and datasets.
	/// </summary>
	protected internal TCustomComponentAttr DoComponentInserted(System.Object Sender, Component Component, System.String Name, System.String UnitName)
	{
		TCustomComponentAttr Result = null;
		if (IsEventEnabled(TDsListDisabledEvent.deComponentInsert))
		{
			if (Component is TDataSet || Component is TCustomDASQL || Component is TDAScript)
			{
				if (!(FSvcManager.ActiveProject is null))
				{
					TDataSetAttr DA = new TDataSetAttr(null, TObjectHelper.ClassType(Component), FSvcManager, this)
					{
						FormName = TComponentHelper.get_Name(TComponentHelper.get_Owner(Component)),
						UnitName = UnitName,
						Component = Component,
						SessionName = TDsmUtils.ExtractConnectionName(Component),
						ComponentName = Name
					};
					FItem.Add(DA);
					FItem.Sort();
					FEvents.OnComponentInsert(DA);
					Result = DA;
				}
			}
			if (Component is TCustomConnection)
			{
				if (!(FSvcManager.ActiveProject is null))
				{
					TConnectionAttr CA = new TConnectionAttr(null, TObjectHelper.ClassType(Component), FSvcManager, this)
					{
						FormName = TComponentHelper.get_Name(TComponentHelper.get_Owner(Component)),
						UnitName = UnitName,
						Component = Component,
						ComponentName = Name
					};
					FConnectionItem.Add(CA);
					FEvents.OnNewSessionAdded(SysUtils.Format("%s {%s}", new object[] {Name, TComponentHelper.get_Name(TComponentHelper.get_Owner(Component))}));
					Result = CA;
				}
			}
			DoRefreshChildObject(Sender, Component, Name, 0);
		}
		return Result;
	}

	protected internal void DoComponentDelete(System.Object Sender, Component Component)
	{
		if (IsEventEnabled(TDsListDisabledEvent.deComponentDelete))
		{
			// The selection cache is emptied on every delete, whatever the component's type.
			FSelectionChache.Clear();
			if (Component is TDataSet || Component is TCustomDASQL || Component is TDAScript)
			{
				// The attribute's own Index is used to remove it, so the list's index data is
				// resynced before the lookup.
				FItem.ResyncIndex(0);
				TDataSetAttr DA = GetDataSetAttrByObj(Component);
				if (!(DA is null))
				{
					// Listeners are notified while the attribute is still in the list, then it is
					// removed.
					FEvents.OnComponentDelete(DA);
					FItem.Delete(DA.Index);
				}
			}
			if (Component is TCustomConnection)
			{
				// IndexOf gives -1 when no attribute wraps this connection, and then nothing is
				// removed or refreshed.
				int X = FConnectionItem.IndexOf(GetConnectionAttrByObj(Component));
				if (X != -1)
				{
					FConnectionItem.Delete(X);
					// излучение события "изменились свойства компонентов соединения"
					IDesignerSelections DS = DesignIntf.CreateSelectionList();
					try
					{
						// Datasets are matched by the connection's bare component name, the same
						// form InternalOnItemModified stores in SessionName.
						for (int i = 0; i <= Count - 1; i++)
						{
							if (SysUtils.SameText(this[i].SessionName, TComponentHelper.get_Name(Component)))
							{
								DS.Add(this[i].Component);
							}
						}
						// Re-running InternalOnItemModified on those datasets lets them pick up
						// the lost connection; without a root designer for the connection the
						// collected list is dropped unused.
						IDesigner Desigr = (IDesigner)Classes.FindRootDesigner(Component);
						if (!(Desigr is null))
						{
							InternalOnItemModified(Desigr, DS);
						}
					}
					finally
					{
						DS = null;
					}
				}
			}
			// A delete refresh (action 2) follows for every component type, which removes the
			// attribute when the deleted component is a field.
			DoRefreshChildObject(Sender, Component, TComponentHelper.get_Name(Component), 2);
		}
	}

	/// <summary>
	/// Keeps one field's attribute in step with its component. Action 0 adds, 1 renames and 2
	/// deletes, and other values do nothing. A dataset component only triggers OnRefreshFieldDefs.
	/// </summary>
	protected internal void DoRefreshChildObject(System.Object Sender, Component Component, System.String ComponentName, int Action = 0)
	{
		TDataSetAttr DataSetAttr;
		if (IsEventEnabled(TDsListDisabledEvent.deRefershChildObject))
		{
			if (Component is TField Field)
			{
				TDataSet DataSet = null;
				// For an inherited field, the field of the same name is looked up on the ancestor
				// form. This field's Name and FieldName are copied from it while event bits 5 and
				// 13 are switched off, and the bits are switched back on in finally. The dataset
				// is then resolved by the ancestor dataset's name on the current designer.
				if (((int)TComponentHelper.get_ComponentState(Field) & ComponentStateAncestor) != 0)
				{
					IDesigner Desigr = (IDesigner)Classes.FindRootDesigner(Field);
					IDesigner PrevDesigner = ((IDesigner60)Desigr).GetAncestorDesigner();
					if (!(PrevDesigner is null))
					{
						TField PrevField = (TField)((IDesigner60)PrevDesigner).GetComponent(ComponentName);
						if (!(PrevField is null))
						{
							DisableEvents(5);
							DisableEvents(13);
							DataSet = (TDataSet)((IDesigner60)Desigr).GetComponent(PrevField.DataSet.Name);
							try
							{
								Field.Name = ComponentName;
								Field.FieldName = PrevField.FieldName;
							}
							finally
							{
								EnableEvents(5);
								EnableEvents(13);
							}
						}
					}
				}
				else
				{
					// A field not inherited uses its own DataSet directly.
					DataSet = Field.DataSet;
				}
				if (!(DataSet is null))
				{
					DataSetAttr = GetDataSetAttrByObj(DataSet);
					if (!(DataSetAttr is null))
					{
						switch (Action)
						{
							case 0 :
							{
								// UpdateFieldDefs runs even when AddField returns null; the new
								// attribute's ComponentName and the listener event are only
								// handled when an attribute was created.
								TFieldAttr FieldAttr = DataSetAttr.AddField(Component, ComponentName);
								DataSetAttr.UpdateFieldDefs(false);
								if (!(FieldAttr is null))
								{
									FieldAttr.ComponentName = ComponentName;
									FEvents.OnRefershChildObject(DataSetAttr, ComponentName, Action);
								}
								break;
							}

							case 1 :
							{
								// Renames the field's existing attribute in this dataset and
								// reports action 1.
								DataSetAttr.FieldAttrByObject(Component).ComponentName = ComponentName;
								FEvents.OnRefershChildObject(DataSetAttr, ComponentName, Action);
								break;
							}

							case 2 :
							{
								DeleteFieldAttr(DataSetAttr, Component, Action);
								break;
							}

						}
					}
					else
					{
						// When the field's dataset is no longer registered, a delete still finds
						// the owning attribute by searching every dataset for the field object.
						if (Action == 2)
						{
							int FieldIndex = 0;
							DataSetAttr = FindDataSetByFieldObj(Component, ref FieldIndex);
							if (!(DataSetAttr is null))
							{
								DeleteFieldAttr(DataSetAttr, Component, Action);
							}
						}
					}
				}
			}
			if (Component is TDataSet)
			{
				DataSetAttr = GetDataSetAttrByObj(Component);
				if (!(DataSetAttr is null))
				{
					FEvents.OnRefreshFieldDefs(DataSetAttr);
				}
			}
		}
	}

	/// <summary>
	/// Linear search over all datasets. It returns the first attribute that holds a field attribute
	/// for Component and sets Index to its position, or returns null with Index -1.
	/// </summary>
	protected internal TDataSetAttr FindDataSetByFieldObj(Component Component, ref int Index)
	{
		Index = -1;
		TDataSetAttr Result = null;
		// Should I use FField or FieldObject to field identify?
		// I can't use FieldObject - because it may ref to destroyed TField!
		// I can't use FField - because if user Rename or Drag it component
		// on other form - this is new object - and method EnabledInfo will set
		// field to dirty!
		for (int i = 0; i <= Count - 1; i++)
		{
			TFieldAttr FA = this[i].FieldAttrByObject(Component);
			if (!(FA is null))
			{
				Index = i;
				Result = this[i];
				break;
			}
		}
		return Result;
	}

	/// <summary>
	/// Renames are picked up instead in InternalOnItemModified, which compares stored and current
	/// names; here only a catch that logs the parameters remains.
	/// </summary>
	protected internal void OnComponentRenamed(System.Object Sender, TOTAHandle ComponentHandle, [In] string OldName, [In] string NewName)
	{
		try
		{
			// Decevent is meaningless for this method (because user can't
			// rename component if form isn't visible)
		}
		catch (Exception E)
		{
			TDsmUtils.AddLogMessage("TDataSetList.OnComponentRenamed - failed!");
			TDsmUtils.AddLogMessage("Exception.Message is '" + E.Message + "'");
			string ClassName = "<unsupported>";
			TDsmUtils.AddLogMessage(SysUtils.Format("Params: OldName is %s, NewName is %s;" + "\r\n\t\t\t\tClassType is %s", new object[] {OldName, NewName, ClassName}));
		}
	}

	protected internal void OnPackageInstalled(System.Object Sender)
	{
		if (IsEventEnabled(TDsListDisabledEvent.dePackageInstalled))
		{
		}
	}

	/// <summary>
	/// When a Pascal or C++ source file of the project is opened, its datasets and connections are
	/// read into the lists and listeners get an add refresh for that file. Nothing is read while
	/// BuildDataSetList has FBuildInProgress set.
	/// </summary>
	protected internal void OnFileNotification(System.Object Sender, OTAFileNotification NotifyCode, [In] string FileName, ref bool Cancel)
	{
		if (IsEventEnabled(TDsListDisabledEvent.deFileNotification))
		{
			if (NotifyCode == OTAFileNotification.ofnFileOpened)
			{
				if (SysUtils.SameText(SysUtils.ExtractFileExt(FileName), DsmConst.sPAS) || SysUtils.SameText(SysUtils.ExtractFileExt(FileName), DsmConst.sCPP))
				{
					if (FSvcManager.IsModuleFromProject(FileName))
					{
						IOTAModule Module = FSvcManager.ModuleService.FindModule(FileName);
						if (!(Module is null))
						{
							// Temporary list for the read; it is freed in finally whether the read
							// succeeds or not.
							TComponentList ComponentList = new TComponentList(FSvcManager, this)
							{
								ComponentAttr = TDataSetAttr.Class
							};
							try
							{
								if (FBuildInProgress == false)
								{
									GetDsListFromModule(Module, ComponentList);
									FEvents.OnRefreshDataSetList(FileName, TDsmRefreshMode.rmAdd);
								}
							}
							finally
							{
								ComponentList.Free();
							}
						}
					}
				}
			}
		}
	}

	protected internal void OnProjectClose(System.Object Sender)
	{
		if (IsEventEnabled(TDsListDisabledEvent.deProjectClose))
		{
			// All three lists are emptied before listeners are told the project closed.
			Clear();
			FEvents.OnProjectClosed();
		}
	}

	/// <summary>
	/// Runs whatever the disabled events or the dormant flag. It makes an exact, case-sensitive
	/// UnitName match and updates dataset entries only; connection and form entries keep the old
	/// unit name.
	/// </summary>
	protected internal void OnModuleRenamed(System.Object Sender, [In] string OldName, [In] string NewName)
	{
		for (int i = 0; i <= Count - 1; i++)
		{
			if (this[i].UnitName == OldName)
			{
				this[i].UnitName = NewName;
			}
		}
	}

	/// <summary>
	/// Designer modified notification. It acts only with an active project, the event enabled, a
	/// designer given and the list not dormant, and it then processes a copy of the designer's
	/// current selection.
	/// </summary>
	protected internal void OnItemModified(System.Object Sender, [In] IDesigner ADesigner)
	{
		try
		{
			if (FSvcManager.ActiveProject != null)
			{
				if (IsEventEnabled(TDsListDisabledEvent.deOnItemModified))
				{
					if (!(ADesigner is null))
					{
						if (FDormant == false)
						{
							IDesignerSelections DS = DesignIntf.CreateSelectionList();
							((IDesigner60)ADesigner).GetSelections(DS);
							InternalOnItemModified(ADesigner, DS);
						}
					}
				}
			}
		}
		catch (Exception E)
		{
			// Failures are logged together with the class name of each selected object; an
			// exception while logging these details is swallowed.
			TDsmUtils.AddLogMessage("TDataSetList.OnItemModified - failed!");
			try
			{
				TDsmUtils.AddLogMessage("Exception.Message is '" + E.Message + "'");
				if (!(ADesigner is null))
				{
					IDesignerSelections DS = DesignIntf.CreateSelectionList();
					((IDesigner60)ADesigner).GetSelections(DS);
					TDsmUtils.AddLogMessage("Contents designer selection is: ");
					for (int i = 0; i <= DS.GetCount() - 1; i++)
					{
						TDsmUtils.AddLogMessage(SysUtils.Format("SelectionList[%d].ClassName: %s", new object[] {i, TObjectHelper.ClassName(DS.Get(i))}));
					}
				}
			}
			catch (Exception E1)
			{
				;
			}
		}
	}

	/// <summary>
	/// Handles inserted datasets, SQL, script and field components while the event is enabled and
	/// the list not dormant; inserted connections are not registered here.
	/// </summary>
	protected internal void OnItemInserted(System.Object Sender, [In] IDesigner ADesigner, MarshalByRefObject AItem)
	{
		try
		{
			if (IsEventEnabled(TDsListDisabledEvent.deOnItemInserted) == false || FDormant)
			{
			}
			else
			{
				if (AItem is TDataSet || AItem is TCustomDASQL || AItem is TField || AItem is TDAScript)
				{
					string FormUnitName = null, FormClassName = null, DFMName = null;
					((IDesigner60)ADesigner).ModuleFileNames(ref FormUnitName, ref FormClassName, ref DFMName);
					// The name passed is empty, so a new dataset attribute starts with an empty
					// ComponentName; for a dataset attribute with a component, a deferred update
					// of kind ukComponentName is then started.
					TCustomComponentAttr IMessage = DoComponentInserted(this, (Component)AItem, "", FormUnitName);
					if (IMessage is TDataSetAttr && (IMessage as TDataSetAttr).Component is not null)
					{
						StartUpdateProcess((TDataSetAttr)IMessage, TUpdateKinds.ukComponentName);
					}
				}
			}
		}
		catch (Exception E)
		{
			TDsmUtils.AddLogMessage("TDataSetList.OnItemInserted - failed!");
			try
			{
				TDsmUtils.AddLogMessage("Exception.Message is '" + E.Message + "'");
				if (AItem is not null)
				{
					TDsmUtils.AddLogMessage("AItem class name is " + TObjectHelper.ClassName(AItem));
				}
			}
			catch (Exception E1)
			{
				;
			}
		}
	}

	/// <summary>
	/// Designer deleted notification. Tracked components are removed through DoComponentDelete,
	/// then field definitions and fields get the extra handling below, all inside a catch that logs
	/// the failure.
	/// </summary>
	protected internal void OnItemDeleted(System.Object Sender, [In] IDesigner ADesigner, MarshalByRefObject AItem)
	{
		MarshalByRefObject TempObject = null;
		try
		{
			if (IsEventEnabled(TDsListDisabledEvent.deOnItemDeleted) == false || FDormant)
			{
				return;
			}
			if (AItem is TDataSet || AItem is TCustomDASQL || AItem is TField || AItem is TDAScript || AItem is TCustomConnection)
			{
				DoComponentDelete(Sender, (Component)AItem);
			}
			TempObject = AItem;
			if (TempObject is TFieldDef)
			{
				// ситуация когда мы удаляем компонент
				// RefreshFields и т.п. для него уже не производился, поэтому
				// удалить все еще ненужные поля невозможно
				// Решение -
				// глобально отследить такие ситуации, и если обнаружены
				// изменения в FieldDefs, то строить комп. список - если это
				// виртуальная таблица без MemData - условие - (DataSet != 0)...
				TDataSetAttr DataSetAttr = GetDataSetAttrByFieldDefObj(TempObject as TFieldDef);
				// The owner's class name is compared as text, case-insensitively, and only a
				// TVirtualTable gets the forced rebuild.
				if (DataSetAttr is not null && SysUtils.SameText(TObjectHelper.ClassName(DataSetAttr.GetDataSetComponent()), "TVirtualTable"))
				{
					InternalUpdateFieldDefs(DataSetAttr, true, false);
				}
			}
			TDataSetAttr DA_ = null;
			if (TempObject is TField && TempObject as TField is not null)
			{
				DA_ = GetDataSetAttrByObj((TempObject as TField).DataSet);
				if (DA_ is not null)
				{
					// For an inherited field, the dataset's field information is rebuilt, but only
					// while the attribute still has fields; any deleted field with a registered
					// dataset then raises OnRefreshFieldDefs.
					if (((int)TComponentHelper.get_ComponentState((Component)TempObject) & ComponentStateAncestor) != 0)
					{
						FItem.ResyncIndex(0);
						if (DA_.FieldCount > 0)
						{
							UpdateFieldsInfo(DA_);
						}
					}
					FEvents.OnRefreshFieldDefs(DA_);
				}
			}
		}
		catch (Exception E)
		{
			TDsmUtils.AddLogMessage("TDataSetList.OnItemDeleted failed!");
			try
			{
				TDsmUtils.AddLogMessage("Exception.Message is '" + E.Message + "'");
				if (TempObject is not null)
				{
					TDsmUtils.AddLogMessage("AItem class name is " + TObjectHelper.ClassName(TempObject));
				}
			}
			catch (Exception E1)
			{
				;
			}
		}
	}

	/// <summary>
	/// Matches each field of the live dataset to an attribute by Name. Unknown names are added
	/// through action 0 unless the mode is rmNone, and a field with an empty Name is skipped. A
	/// known attribute has a moved index reported before FieldIndex is stored, and its
	/// ComponentName is rewritten.
	/// </summary>
	protected internal void RefreshFieldAttr([In] TDataSet DataSet, TDataSetAttr DataSetAttr, TRefreshMode RefreshMode = TRefreshMode.rmInclude)
	{
		if (IsEventEnabled(TDsListDisabledEvent.deRefreshFieldAttr))
		{
			if (!(DataSet is null))
			{
				if (!(DataSetAttr is null))
				{
					for (int i = 0; i <= DataSet.FieldCount - 1; i++)
					{
						TFieldAttr FA = DataSetAttr.FieldByName(DataSet.Fields.get_Fields(i).Name, TSearchMode.smName);
						if (FA is null)
						{
							if (RefreshMode != TRefreshMode.rmNone)
							{
								string FieldName = DataSet.Fields.get_Fields(i).Name;
								if (FieldName != "")
								{
									DoRefreshChildObject(this, DataSet.Fields.get_Fields(i), FieldName, 0);
								}
							}
						}
						else
						{
							if (FA.FIndex != DataSet.Fields.get_Fields(i).Index)
							{
								// The event receives the old and new positions before the stored
								// index changes. Example: a field moved from position 2 to 0 fires
								// OnFieldIndexModified(attr, fa, 2, 0).
								FEvents.OnFieldIndexModified(DataSetAttr, FA, FA.FIndex, DataSet.Fields.get_Fields(i).Index);
								FA.FieldIndex = DataSet.Fields.get_Fields(i).Index;
							}
							FA.ComponentName = DataSet.Fields.get_Fields(i).Name;
						}
					}
					if (!(DataSetAttr.Descendant is null))
					{
						// The same refresh repeats down the Descendant chain, always in rmInclude
						// mode whatever mode the caller used.
						RefreshFieldAttr(DataSetAttr.Descendant.DataSetComponent, DataSetAttr.Descendant, TRefreshMode.rmInclude);
					}
				}
			}
		}
	}

	protected internal void OnSelectionChanged(System.Object Sender, [In] IDesignerSelections ASelection)
	{
	}

	/// <summary>
	/// Attaches the opened designer to every dataset attribute whose UnitName equals the designer's
	/// unit file name exactly.
	/// </summary>
	protected internal void DesignerOpened(System.Object Sender, IDesigner Designer)
	{
		string FormUnit = null, FormClass = null, FormDfm = null;
		((IDesigner60)Designer).ModuleFileNames(ref FormUnit, ref FormClass, ref FormDfm);
		for (int i = 0; i <= Count - 1; i++)
		{
			if (this[i].UnitName == FormUnit)
			{
				this[i].FormDesigner = Designer;
			}
		}
	}

	protected internal void DesignerClosed(System.Object Sender, IDesigner Designer)
	{
		// AttrDsg is reset at the end of each pass, so after a loop with no match it is null and
		// no module is reopened; otherwise the first match's unit is opened.
		TDataSetAttr AttrDsg = null;
		for (int i = 0; i <= Count - 1; i++)
		{
			AttrDsg = this[i];
			if (AttrDsg.FormDesigner == Designer)
			{
				break;
			}
			AttrDsg = null;
		}
		if (!(AttrDsg is null))
		{
			OpenModule(AttrDsg.UnitName);
		}
	}

	/// <summary>
	/// Reads one module's form editor in two passes with the same ComponentList. Datasets, SQL and
	/// script components are merged into FItem, which is sorted afterwards, then connections into
	/// FConnectionItem. A module without a form editor adds nothing.
	/// </summary>
	protected internal void GetDsListFromModule(IOTAModule Module, TComponentList ComponentList)
	{
		IOTAFormEditor Editor = (IOTAFormEditor)FSvcManager.GetEditorInterface(Module, typeof(IOTAFormEditor).TypeHandle);
		// The first form editor read becomes the active one when none is set; BuildDataSetList
		// clears it before a scan.
		if (FSvcManager.ActiveFormEditor is null)
		{
			FSvcManager.SetActiveFormEditor(Editor);
		}
		if (!(Editor is null))
		{
			// The list is cleared and its attribute class switched before each pass, so each pass
			// builds entries of its own attribute type and none carry over.
			ComponentList.Clear();
			ComponentList.ComponentAttr = TDataSetAttr.Class;
			ComponentList.BuildComponentList(Editor, new TClass[] {TDataSet.Class, TCustomDASQL.Class, TDAScript.Class});
			ComponentList.AddOrReplace(FItem);
			FItem.Sort();
			ComponentList.Clear();
			ComponentList.ComponentAttr = TConnectionAttr.Class;
			ComponentList.BuildComponentList(Editor, new TClass[] {TCustomConnection.Class});
			ComponentList.AddOrReplace(FConnectionItem);
		}
	}

	/// <summary>
	/// Display key of a connection in the "name {owner}" form, or an empty string for null.
	/// </summary>
	protected internal string MakeSessionName(TCustomDAConnection Session)
	{
		string Result;
		if (Session is not null)
		{
			Result = SysUtils.Format("%s {%s}", new object[] {Session.Name, TDsmUtils.GetOwnerName(Session)});
		}
		else
		{
			Result = "";
		}
		return Result;
	}

	/// <summary>
	/// Both parts must be non-empty, otherwise the result is empty. Example: ("Conn1",
	/// "DataModule1") gives "Conn1 {DataModule1}", while ("Conn1", "") gives "".
	/// </summary>
	protected internal string MakeSessionName(string SessionName, string OwnerName)
	{
		string Result;
		if (SessionName != "" && OwnerName != "")
		{
			Result = SysUtils.Format("%s {%s}", new object[] {SessionName, OwnerName});
		}
		else
		{
			Result = "";
		}
		return Result;
	}

	/// <summary>
	/// Reads the published MasterSource property through RTTI, so it works for any class that
	/// declares it. A class without the property, or any exception while reading or casting, gives
	/// null.
	/// </summary>
	protected internal TDataSource GetMasterSource(Component Component)
	{
		TDataSource Result;
		try
		{
			if (TypInfo.GetPropInfo(Component, "MasterSource", default(TTypeKinds)) is not null)
			{
				Result = (TDataSource)TypInfo.GetObjectProp(Component, "MasterSource", null);
			}
			else
			{
				Result = null;
			}
		}
		catch (Exception E)
		{
			Result = null;
		}
		return Result;
	}

	/// <summary>
	/// Case-insensitive lookup by form name that returns the first match or null.
	/// </summary>
	protected internal TFormAttr GetFormAttr([In] string Name)
	{
		int i;
		TFormAttr Result = null;
		for (i = 0; i <= FFormItem.Count - 1; i++)
		{
			if (SysUtils.SameText((FFormItem.get_Items(i) as TFormAttr).FormName, Name))
			{
				Result = FFormItem.get_Items(i) as TFormAttr;
				break;
			}
		}
		return Result;
	}

	/// <summary>
	/// A connection is identified by component name and form name together, both compared
	/// case-insensitively, because names repeat across forms.
	/// </summary>
	protected internal TConnectionAttr GetConnectionAttr([In] string FormName, [In] string ComponentName)
	{
		int i;
		TConnectionAttr Result = null;
		for (i = 0; i <= FConnectionItem.Count - 1; i++)
		{
			if (SysUtils.SameText((FConnectionItem.get_Items(i) as TConnectionAttr).ComponentName, ComponentName) && SysUtils.SameText((FConnectionItem.get_Items(i) as TConnectionAttr).FormName, FormName))
			{
				Result = FConnectionItem.get_Items(i) as TConnectionAttr;
				break;
			}
		}
		return Result;
	}

	/// <summary>
	/// FormName and ComponentName both take the form's own name; the attribute is appended without
	/// checking for an existing entry.
	/// </summary>
	protected internal TFormAttr CreateFormAttr(Component Form)
	{
		TFormAttr FA = new TFormAttr(null, TObjectHelper.ClassType(Form), FSvcManager, this)
		{
			Component = Form,
			UnitName = TDsmUtils.ExtractUnitName(Form),
			FormName = TComponentHelper.get_Name(Form),
			ComponentName = TComponentHelper.get_Name(Form)
		};
		FFormItem.Add(FA);
		return FA;
	}

	/// <summary>
	/// Unlike DoComponentInserted, this path fires no event and takes the unit name from the
	/// component itself.
	/// </summary>
	protected internal TConnectionAttr CreateConnectionAttr(Component Connection)
	{
		TConnectionAttr CA = new TConnectionAttr(null, TObjectHelper.ClassType(Connection), FSvcManager, this)
		{
			FormName = TComponentHelper.get_Name(TComponentHelper.get_Owner(Connection)),
			UnitName = TDsmUtils.ExtractUnitName(Connection),
			Component = Connection,
			ComponentName = TComponentHelper.get_Name(Connection)
		};
		FConnectionItem.Add(CA);
		return CA;
	}

	/// <summary>
	/// Resyncs field attributes with the dataset, then issues a rename refresh (action 1) for every
	/// field attribute so each stored ComponentName is rewritten from the field component's current
	/// name.
	/// </summary>
	protected internal void UpdateFieldsInfo(TDataSetAttr DataSetAttr)
	{
		RefreshFieldAttr(DataSetAttr.DataSetComponent, DataSetAttr, TRefreshMode.rmInclude);
		for (int i = 0; i <= DataSetAttr.FieldCount - 1; i++)
		{
			DoRefreshChildObject(this, DataSetAttr[i].GetFieldComponent(), TComponentHelper.get_Name(DataSetAttr[i].Component), 1);
		}
	}

	/// <summary>
	/// Only for an inherited component: the component with the given Name on the ancestor designer
	/// is looked up and its registered attribute returned; otherwise the result is null.
	/// </summary>
	protected internal TDataSetAttr FindDataSetAncestor([In] Component Component, String Name)
	{
		TDataSetAttr Result = null;
		if (((int)TComponentHelper.get_ComponentState(Component) & ComponentStateAncestor) != 0)
		{
			IDesigner Desigr = (IDesigner)Classes.FindRootDesigner(Component);
			if (!(Desigr is null))
			{
				if (((IDesigner60)Desigr).GetAncestorDesigner() != null)
				{
					Desigr = ((IDesigner60)Desigr).GetAncestorDesigner();
					Component PrevComponent = ((IDesigner60)Desigr).GetComponent(Name);
					if (!(PrevComponent is null))
					{
						Result = GetDataSetAttrByObj(PrevComponent);
					}
				}
			}
		}
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.Create
	///</summary>
	/// <summary>
	/// Create constructor
	/// </summary>
	public TDataSetList()
	{
		TPersistentHelper.Create(this);
		TDsmUtils.AddLogMessage("Try create TDataSetList instance...");
		// All lists are created before the service manager and its handlers are wired, since the
		// handlers read them.
		FDormant = false;
		FItem = new TDsmObjectList();
		FFormItem = new TDsmObjectList();
		FConnectionItem = new TDsmObjectList();
		FCreationLogEnabled = false;
		FSelectionChache = new TDsmObjectList();
		// когда производится обновление списка - задаем флаг,
		// чтобы в событие OnComponentInsert не производилась обработка
		FBuildInProgress = false;
		FEvents = null;
		// No event starts disabled.
		FDisabledEvents = default(TDsListDisabledEvents);
		FSvcManager = new TSvcManager(null, this);
		TSvcManager LBSvcManager = FSvcManager;
		LBSvcManager.set_OnComponentRenamed(new TNotifyComponentRenamed(OnComponentRenamed));
		LBSvcManager.set_OnPackageInstalled(new TNotifyEvent(OnPackageInstalled));
		LBSvcManager.set_OnFileNotification(new TOnFileNotification(OnFileNotification));
		LBSvcManager.set_OnProjectClose(new TNotifyEvent(OnProjectClose));
		LBSvcManager.set_OnModuleRenamed(new TNotifyModuleRenamed(OnModuleRenamed));
		LBSvcManager.set_OnSelectionChanged(new TNotifySelectionChanged(OnSelectionChanged));
		LBSvcManager.set_OnDesignerOpened(new TNotifyDesigner(DesignerOpened));
		LBSvcManager.set_OnDesignerClosed(new TNotifyDesigner(DesignerClosed));
		// The designer item notifications come from the service manager's DesignNotifier, while
		// the other notifications are raised by the manager itself.
		LBSvcManager.DesignNotifier.set_OnItemsModified(new TNotifyItemsModified(OnItemModified));
		LBSvcManager.DesignNotifier.set_OnItemDeleted(new TNotifyItemDeleted(OnItemDeleted));
		LBSvcManager.DesignNotifier.set_OnItemInserted(new TNotifyItemInserted(OnItemInserted));
		TDsmUtils.AddLogMessage("TDataSetList instance created");
	}


	///<summary>
	/// DsmClasses.TDataSetList.Dispose
	///</summary>
	/// <summary>
	/// Destroy destructor
	/// </summary>
	public virtual void Dispose()
	{
		// Disposed_ makes a second call do nothing; the lists are emptied before the service
		// manager and the lists themselves are freed.
		if (Disposed_ == false)
		{
			FSelectionChache.Free();
			Clear();
			FSvcManager.Free();
			FItem.Free();
			FFormItem.Free();
			FConnectionItem.Free();
			Disposed_ = true;
		}
	}

	///<summary>
	/// DsmClasses.TDataSetList.Clear
	///</summary>
	public void Clear()
	{
		// Only empties the lists and tells no listener; OnProjectClose adds the event.
		FItem.Clear();
		FConnectionItem.Clear();
		FFormItem.Clear();
	}

	///<summary>
	/// DsmClasses.TDataSetList.Select
	///</summary>
	public void Select(MarshalByRefObject Obj, bool AddToSelection = false)
	{
		// Event bit 17 is switched off while the component is selected and restored in finally,
		// even on an exception.
		DisableEvents(17);
		try
		{
			TDsmUtils.SelectComponent(FSvcManager.ActiveDesigner, Obj, AddToSelection);
		}
		finally
		{
			EnableEvents(17);
		}
	}

	///<summary>
	/// DsmClasses.TDataSetList.IndexOfName
	///</summary>
	public int IndexOfName([In] string FormName, [In] string DataSetName)
	{
		// Exact, case-sensitive match on both names, unlike the SameText lookups elsewhere; it
		// gives -1 when nothing matches.
		int i;
		int Result = -1;
		for (i = 0; i <= Count - 1; i++)
		{
			if (this[i].ComponentName == DataSetName && this[i].FormName == FormName)
			{
				Result = i;
				break;
			}
		}
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.GetMasterDataSet
	///</summary>
	public IDsmDataSetAttr GetMasterDataSet(IDsmDataSetAttr IDataSetAttr)
	{
		TDataSetAttr DataSetAttr;
		int Idx;
		TDataSource MasterSource;
		TDataSet MasterDataSet;
		IDsmDataSetAttr Result = null;
		// The interface is resolved to its list entry by reference. For a data-access dataset,
		// MasterSource.DataSet is followed back to a registered entry; the result is null when
		// there is no master or it is not registered.
		DataSetAttr = IndexOfIntf(IDataSetAttr);
		if (DataSetAttr.InheritsFrom(TCustomDADataSet.Class))
		{
			MasterSource = ((TCustomDADataSet)DataSetAttr.DataSetComponent).MasterSource;
			if (MasterSource is not null && MasterSource.DataSet is not null)
			{
				MasterDataSet = MasterSource.DataSet;
				Idx = IndexOfObject(MasterDataSet);
				if (Idx != -1)
				{
					Result = this[Idx];
				}
				else
				{
					Result = null;
				}
			}
		}
		return Result;
	}

	public IOTAModule OpenModule(IOTAModuleInfo ModuleInfo)
	{
		// Both overloads delegate to the service manager; BuildDataSetList opens by module info
		// and DesignerClosed by file name.
		IOTAModule Result = FSvcManager.OpenModule(ModuleInfo);
		return Result;
	}

	public IOTAModule OpenModule(String FileName)
	{
		IOTAModule Result = FSvcManager.OpenModule(FileName);
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.GetFieldAttrByObj
	///</summary>
	public TFieldAttr GetFieldAttrByObj([In] Component Obj)
	{
		// The first dataset whose field attributes include Obj wins; null when none does.
		int i;
		TFieldAttr Result = null;
		for (i = 0; i <= Count - 1; i++)
		{
			Result = this[i].FieldAttrByObject(Obj);
			if (Result is not null)
			{
				break;
			}
		}
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.GetDataSetAttrByObj
	///</summary>
	public TDataSetAttr GetDataSetAttrByObj([In] Component Obj)
	{
		int i;
		TDataSetAttr Result = null;
		for (i = 0; i <= Count - 1; i++)
		{
			// Reference match through Object.Equals over the whole list; the first equal entry
			// wins.
			if (Object.Equals(this[i].Component, Obj))
			{
				Result = this[i];
				break;
			}
		}
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.GetDataSetAttrByFieldDefObj
	///</summary>
	public TDataSetAttr GetDataSetAttrByFieldDefObj(TFieldDef Obj)
	{
		int i;
		int j;
		TDataSetAttr Result = null;
		for (i = 0; i <= Count - 1; i++)
		{
			// Compares Obj with the field definition wrapped by each field-definition attribute of
			// every dataset.
			for (j = 0; j <= this[i].FFieldDefsList.Count - 1; j++)
			{
				if (Object.Equals((this[i].FFieldDefsList.get_Items(j) as TFieldDefsAttr).GetFieldDefComponent(), Obj))
				{
					Result = this[i];
					break;
				}
			}
		}
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.GetConnectionAttrByObj
	///</summary>
	public TConnectionAttr GetConnectionAttrByObj(Component Obj)
	{
		int i;
		TConnectionAttr Result = null;
		for (i = 0; i <= ConnectionCount - 1; i++)
		{
			// Same reference search over the connection list, returning null when no connection
			// matches.
			if (object.Equals(get_Connections(i).Component, Obj))
			{
				Result = get_Connections(i);
				break;
			}
		}
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.IndexOfIntf
	///</summary>
	public TDataSetAttr IndexOfIntf(IDsmDataSetAttr Intf)
	{
		int i;
		TDataSetAttr Result = null;
		for (i = 0; i <= Count - 1; i++)
		{
			// Compared by object reference, so only an entry that is itself the given interface
			// object matches.
			if ((object)this[i] == (object)Intf)
			{
				Result = this[i];
				break;
			}
		}
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.IndexOfObject
	///</summary>
	public int IndexOfObject([In] Component ObjPtr)
	{
		int i;
		int Result = -1;
		for (i = 0; i <= Count - 1; i++)
		{
			// Position of the entry wrapping ObjPtr, or -1; GetMasterDataSet uses it to reach the
			// master's entry.
			if (Object.Equals(ObjPtr, this[i].Component))
			{
				Result = i;
				break;
			}
		}
		return Result;
	}

	/// <summary>
	/// Select data source component
	///On enter:
	/// Designer - designer where a new datasource is created if none is found
	/// DataSet - current dataset, that will be attached to datasource
	/// On exit:
	/// the ret. value - TDatasource instance linked to the dataset
	/// </summary>
	public TDataSource GetDataSource(IDesigner Designer, TDataSet DataSet, TControl Dest, int X, int Y)
	{
		TDataSource Result;
		IDesigner CurDesigner = (IDesigner)Classes.FindRootDesigner(TComponentHelper.get_Owner(DataSet));
		// ASSERT CurDesigner != NULL
		if (CurDesigner is null)
		{
			Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DatasetManager\\DsmClasses.pas", 3071);
		}
		// An existing datasource bound to DataSet is searched first on the designer of the
		// dataset's owner, then on the given Designer.
		Result = FindDataSource(DataSet, CurDesigner);
		if (Result is null)
		{
			Result = FindDataSource(DataSet, Designer);
			if (Result is null)
			{
				// Only when neither has one is a new datasource created on Designer, offset from
				// the drop point and 30 by 30. Example: a drop at (100, 50) places it at (118,
				// 73). It is bound to the dataset and the designer is marked modified.
				Result = (TDataSource)((IDesigner60)Designer).CreateComponent(TDataSource.Class, Dest, X + 18, Y + 23, 30, 30);
				Result.DataSet = DataSet;
				((IDesigner60)Designer).Modified();
			}
		}
		return Result;
	}

	/// <summary>
	/// Delete records, with state Deleted = True
	/// </summary>
	public void DeleteItems()
	{
		// Iterates from the end so each deletion leaves the indexes still to be visited unchanged.
		for (int i = Count - 1; i >= 0; i--)
		{
			if (this[i].Deleted)
			{
				FItem.Delete(i);
			}
		}
	}

	/// <summary>
	/// Set Deleted = TRUE for all datarecords, which 'UnitName' property
	///equal to FileName argument
	/// </summary>
	public void PrepareDelete([In] string FileName)
	{
		// Case-insensitive UnitName match; entries are only marked, and DeleteItems does the
		// removal.
		for (int i = 0; i <= Count - 1; i++)
		{
			if (SysUtils.SameText(this[i].UnitName, FileName))
			{
				this[i].Deleted = true;
			}
		}
	}

	///<summary>
	/// DsmClasses.TDataSetList.CLRGetActiveDesigner
	///</summary>
	/// <summary>
	/// Searching CurrentDesigner in DataSets list
	/// </summary>
	public IDesigner CLRGetActiveDesigner()
	{
		int i;
		IDesigner Result = null;
		// The first dataset entry in the current module's unit supplies the designer; when there
		// is none, or its FormDesigner is null, the active designer is used.
		string CurrentUnit = FSvcManager.ModuleService.CurrentModule.FileName;
		for (i = 0; i <= Count - 1; i++)
		{
			if (this[i].UnitName == CurrentUnit)
			{
				Result = this[i].FormDesigner;
				break;
			}
		}
		// Если модуль с данными и которая не в списке (ничо похожего) - тогда
		// выбираем активный дизайнер
		if (Result is null)
		{
			Result = FSvcManager.ActiveDesigner;
		}
		return Result;
	}

	public bool IsEventEnabled([In] TDsListDisabledEvent Event)
	{
		// An event counts as disabled when its bit in FDisabledEvents is set; values of 32 and
		// above are never stored, so they always count as enabled. Example: after
		// DisableEvents(17), bit 1<<17 is set and event 17 reports false until EnableEvents(17).
		bool Result = !((uint)(byte)Event < (uint)32 && ((int)FDisabledEvents & (1 << (byte)Event)) != 0);
		return Result;
	}

	/// <summary>
	/// Items - TDataSetAttr, (TDataSetAttr, Read-only)
	/// </summary>
	[IndexerName("Items")]
	[Browsable(false)]
	public TDataSetAttr this[int Index]
	{
		get
		{
			TDataSetAttr Result = GetItem(Index);
			return Result;
		}
	}

	/// <summary>
	/// Get count
	/// </summary>
	[Browsable(false)]
	public int Count
	{
		get
		{
			int Result = GetItemCount();
			return Result;
		}
	}

	public TConnectionAttr get_Connections(int Index)
	{
		TConnectionAttr Result = GetConnection(Index);
		return Result;
	}

	/// <summary>
	/// Get connections count
	/// </summary>
	[Browsable(false)]
	public int ConnectionCount
	{
		get
		{
			int Result = GetConnectionCount();
			return Result;
		}
	}

	/// <summary>
	/// ConfigurationService - (IDsmConfigurationService, Read-only)
	/// </summary>
	[Browsable(false)]
	public IDsmConfigurationService ConfigurationService
	{
		get
		{
			IDsmConfigurationService Result = FConfigurationService;
			return Result;
		}
	}

	/// <summary>
	/// Get the item (dataset) at the given index.
	/// </summary>
	public void GetItem(int Index, out IDsmDataSetAttr pRetVal)
	{
		// Interface form of the indexer.
		pRetVal = this[Index];
	}

	[return: HRESULT]
	public int GetMasterDataSet([In] IDsmDataSetAttr Source, out IDsmDataSetAttr pRetVal)
	{
		// Always returns 0; a missing master shows up as a null pRetVal, not as an error code.
		pRetVal = GetMasterDataSet(Source);
		return 0;
	}

	/// <summary>
	/// IDsmDataSetList::GetCount method
	/// </summary>
	public int GetCount()
	{
		int Result = Count;
		return Result;
	}

	/// <summary>
	/// Register an instance of EventSink to receive events
	/// </summary>
	[return: HRESULT]
	public int RegisterEvents([In] IDsmEvents IEvents)
	{
		// The sink is passed on to the service manager as well, so both report to one listener; a
		// later call replaces the sink in both.
		FEvents = IEvents;
		if (!(FSvcManager is null))
		{
			FSvcManager.RegisterEvents(FEvents);
		}
		return 0;
	}

	/// <summary>
	/// Scans the active project for datasets
	/// </summary>
	public void BuildDataSetList(Borland.Delphi.WordBool AClear)
	{
		// Does nothing while dormant. Without AClear the existing entries stay and the scan adds
		// to them.
		if (FDormant == false)
		{
			if ((bool)AClear)
			{
				Clear();
			}
			IOTAProject LBProject = FSvcManager.ActiveProject;
			if (!(LBProject is null))
			{
				FSvcManager.OpenFirstModule();
				TComponentList ComponentList = new TComponentList(FSvcManager, this)
				{
					ComponentAttr = TDataSetAttr.Class
				};
				FSvcManager.ClearActiveFormEditor();
				FBuildInProgress = true;
				// ScanAll comes from the configuration service. It chooses between every module of
				// the project and only the modules open in the IDE, which also decides the loop
				// bound.
				bool ScanAll = DsmClasses._GetScanAll(FConfigurationService);
				int count;
				if (ScanAll)
				{
					count = LBProject.ModuleCount;
				}
				else
				{
					count = FSvcManager.ModuleService.ModuleCount;
				}
				try
				{
					for (int i = 0; i <= count - 1; i++)
					{
						IOTAModule Module_;
						if (ScanAll)
						{
							// Every Pascal or C++ module of the project is opened and read; other
							// file types are skipped.
							IOTAModuleInfo LBModuleInfo = LBProject.GetModuleInfo(i);
							if (SysUtils.SameText(SysUtils.ExtractFileExt(LBModuleInfo.FileName), DsmConst.sPAS) || SysUtils.SameText(SysUtils.ExtractFileExt(LBModuleInfo.FileName), DsmConst.sCPP))
							{
								Module_ = OpenModule(LBModuleInfo);
								if (!(Module_ is null))
								{
									GetDsListFromModule(Module_, ComponentList);
								}
							}
						}
						else
						{
							// An open module is read only if it belongs to the project, after
							// module and form notifiers are attached to it.
							Module_ = FSvcManager.ModuleService.GetModule(i);
							if (FSvcManager.IsModuleFromProject(Module_.FileName))
							{
								FSvcManager.CLRAddModuleNotifier(Module_);
								FSvcManager.AddFormNotifier(Module_);
								GetDsListFromModule(Module_, ComponentList);
							}
						}
					}
				}
				finally
				{
					// FBuildInProgress covers the whole scan, so OnFileNotification skips reading
					// modules opened during it; finally resets it even on an exception.
					FBuildInProgress = false;
				}
				if (IsEventEnabled(TDsListDisabledEvent.deDataSetListLoad))
				{
					// Listeners get OnProjectOpened only while the load event is enabled.
					FEvents.OnProjectOpened();
				}
			}
		}
	}

	/// <summary>
	/// Select specified FieldDefs
	/// </summary>
	public void SelectFieldDefs(IDsmFieldDefAttr Intf, Borland.Delphi.WordBool AddToSelection)
	{
		// Selects the component behind the field definitions through Select, then marks the active
		// designer modified.
		Intf.GetFieldDefsProxy(out MarshalByRefObject O_Component);
		Select(O_Component, (bool)AddToSelection);
		SetActiveDesignerModified();
	}

	/// <summary>
	/// Resignate extension
	/// </summary>
	public void GoDormant()
	{
		// Only sets the flag; the lists are kept, and the designer item handlers and
		// BuildDataSetList ignore work until Resurrect.
		FDormant = true;
	}

	/// <summary>
	/// Return extension to work
	/// </summary>
	public void Resurrect()
	{
		// Acts only when dormant: it rebuilds without clearing, then asks listeners for a full
		// refresh if a sink is registered.
		if (FDormant)
		{
			FDormant = false;
			BuildDataSetList(false);
			if (FEvents != null)
			{
				FEvents.OnRefreshDataSetList("", TDsmRefreshMode.rmFullRefresh);
			}
		}
	}

	/// <summary>
	/// IDsmDataSetList::SetActiveDesignerModified method
	/// </summary>
	[return: HRESULT]
	public int SetActiveDesignerModified()
	{
		((IDesigner60)FSvcManager.ActiveDesigner).Modified();
		return 0;
	}

	/// <summary>
	/// IDsmDataSetList::EnableEvents method
	/// </summary>
	[return: HRESULT]
	public int EnableEvents(byte Event)
	{
		TDsListDisabledEvent Event_ = (TDsListDisabledEvent)Event;
		// Values of 32 and above fall outside the 32-bit set and are ignored. Example:
		// EnableEvents(5) clears mask 1<<5, which is 32.
		if ((uint)(byte)Event_ < (uint)32)
		{
			FDisabledEvents = (TDsListDisabledEvents)((int)FDisabledEvents & ~(1 << (byte)Event_));
		}
		return 0;
	}

	/// <summary>
	/// IDsmDataSetList::DisableEvents method
	/// </summary>
	[return: HRESULT]
	public int DisableEvents(byte Event)
	{
		TDsListDisabledEvent Event_ = (TDsListDisabledEvent)Event;
		// Same range rule as EnableEvents; the bit is ORed in, so disabling twice is the same as
		// disabling once.
		if ((uint)(byte)Event_ < (uint)32)
		{
			FDisabledEvents = (TDsListDisabledEvents)((int)FDisabledEvents | (1 << (byte)Event_));
		}
		return 0;
	}

	/// <summary>
	/// IDsmDataSetList::RegisterProjectNotifier method
	/// </summary>
	public void RegisterProjectNotifier()
	{
		FSvcManager.RegisterProjectNotifier();
	}

	/// <summary>
	/// IDsmDataSetList::DestroyObject method
	/// </summary>
	public void DestroyObject()
	{
		Free();
	}

	/// <summary>
	/// IDsmDataSetList::PreferencesWasChanged method
	/// </summary>
	public void PreferencesWasChanged()
	{
		// Every field attribute, field-definition attribute and the dataset attribute itself
		// re-enumerates its control list, for each dataset in the list.
		for (int i = 0; i <= Count - 1; i++)
		{
			// EnabledInfo не тронул массив FFieldControls контрола - поэтому
			// нужно очистить его, чтобы избежать locate контрола - который
			// не связан с компонентом
			// По локейту - будет - AV ACCESS VIOLATION
			for (int j = 0; j <= this[i].FieldCount - 1; j++)
			{
				this[i][j].EnumDBControlList();
			}
			// Чистим также массив FFieldControls в FieldDefsProxy
			for (int j = 0; j <= this[i].FFieldDefsList.Count - 1; j++)
			{
				(this[i].FFieldDefsList.get_Items(j) as TFieldDefsAttr).EnumDBControlList();
			}
			// чистим массив FDataSetControls
			this[i].EnumDBControlList();
		}
	}

	/// <summary>
	/// IDsmDataSetList::GetClassTypeByName method
	/// </summary>
	public void GetClassTypeByName(string ClassName, out TControlType ClassType)
	{
		// Walks up from the registered class towards the root. The first ancestor named TDataSet
		// or TField, compared case-insensitively, gives the type. Unregistered names, classes
		// outside both hierarchies and lookup exceptions all give ctOther. Example: a class two
		// levels below TDataSet yields ctDataSet on the third step.
		ClassType = TControlType.ctOther;
		try
		{
			TClass AClass = Classes.FindClass(ClassName);
			if (AClass is not null)
			{
				do
				{
					if (SysUtils.SameText(TObjectHelper.ClassName(AClass), "TDataSet"))
					{
						ClassType = TControlType.ctDataSet;
						break;
					}
					else
					{
						if (SysUtils.SameText(TObjectHelper.ClassName(AClass), "TField"))
						{
							ClassType = TControlType.ctField;
							break;
						}
					}
					AClass = TObjectHelper.ClassParent(AClass);
				}
				while (!(AClass is null));
			}
		}
		catch (Exception E)
		{
			ClassType = TControlType.ctOther;
		}
	}

	/// <summary>
	/// IDsmDataSetList::RegisterConfigurationService method
	/// </summary>
	public void RegisterConfigurationService(IDsmConfigurationService Service)
	{
		// The service is stored here, in the service manager and in the shared DsmClasses.Cfg, so
		// BuildDataSetList and the manager read the same configuration.
		FConfigurationService = Service;
		FSvcManager.ConfigurationService = Service;
		DsmClasses.Cfg = Service;
	}

	/// <summary>
	/// IDsmDataSetList::CreateSelectionList method
	/// </summary>
	public void CreateSelectionList(out IDsmSelectionList SelList)
	{
		SelList = new TDsmSelectionList();
	}

	/// <summary>
	/// IDsmDataSetList::SetSelections method
	/// </summary>
	public void SetSelections(IDsmSelectionList SelList)
	{
		// Does nothing without an active designer. A single item is selected in its own root
		// designer, falling back to the active one, which is activated first.
		if (FSvcManager.ActiveDesigner is not null)
		{
			int DSL = SelList.GetSelCount();
			if (DSL == 1)
			{
				SelList.GetSelItem(0, out IDsmCustomComponentAttr TempO);
				TempO.GetPersistent(out MarshalByRefObject TempObj);
				IDesigner TempDesigner = (IDesigner)Classes.FindRootDesigner(TempObj);
				if (TempDesigner is null)
				{
					TempDesigner = FSvcManager.ActiveDesigner;
				}
				((IDesigner60)TempDesigner).Activate();
				((IDesigner60)TempDesigner).SelectComponent(TempObj);
			}
			else
			{
				((IDesigner60)FSvcManager.ActiveDesigner).Activate();
				// With several items, one designer selection list is built and applied to the
				// active designer with event bit 17 off. Any exception from applying it is
				// swallowed, and an empty list only activates the designer.
				IDesignerSelections IHlpList = DesignIntf.CreateSelectionList();
				for (int i = 0; i <= DSL - 1; i++)
				{
					SelList.GetSelItem(i, out IDsmCustomComponentAttr TempO);
					TempO.GetPersistent(out MarshalByRefObject TempObj);
					IHlpList.Add(TempObj);
				}
				try
				{
					DisableEvents(17);
					try
					{
						if (DSL > 0)
						{
							((IDesigner60)FSvcManager.ActiveDesigner).SetSelections(IHlpList);
						}
					}
					finally
					{
						EnableEvents(17);
					}
				}
				catch (Exception E)
				{
					;
				}
			}
		}
	}

	/// <summary>
	/// IDsmDataSetList::GetActiveProjectName method
	/// </summary>
	public void GetActiveProjectName(out string Name)
	{
		// The active project is refreshed in the service manager before its FProjectName is read.
		FSvcManager.GetActivePrj();
		Name = FSvcManager.FProjectName;
	}

	/// <summary>
	/// IDsmDataSetList::IsModuleFromProject method
	/// </summary>
	public Borland.Delphi.WordBool IsModuleFromProject(string FileName)
	{
		// WordBool convention: -1 stands for true and 0 for false.
		Borland.Delphi.WordBool Result = (Borland.Delphi.WordBool)(FSvcManager.IsModuleFromProject(FileName) ? -1 : 0);
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.StartUpdateProcess
	///</summary>
	/// <summary>
	/// Start one shot timer for updateing link properties (field defs and session property).
	///</summary>
	public void StartUpdateProcess(TDataSetAttr DataSetAttr, TUpdateKinds UpdateKinds)
	{
		// The TWatchDogUpdate object is created with this list and the kinds of update, and no
		// reference to it is kept here.
		new TWatchDogUpdate(DataSetAttr, this, UpdateKinds);
	}

	///<summary>
	/// DsmClasses.TDataSetList.AssignTo
	///</summary>
	protected internal virtual void AssignTo(MarshalByRefObject Dest)
	{
		// These virtual persistence members delegate to TPersistentHelper, and the explicit
		// IPersistentHelper members forward to them.
		TPersistentHelper.AssignTo(this, Dest);
	}

	void IPersistentHelper.AssignTo(MarshalByRefObject Dest)
	{
		AssignTo(Dest);
	}

	///<summary>
	/// DsmClasses.TDataSetList.DefineProperties
	///</summary>
	protected internal virtual void DefineProperties(TFiler Filer)
	{
		TPersistentHelper.DefineProperties(this, Filer);
	}

	void IPersistentHelper.DefineProperties(TFiler Filer)
	{
		DefineProperties(Filer);
	}

	///<summary>
	/// DsmClasses.TDataSetList.GetOwner
	///</summary>
	protected internal virtual MarshalByRefObject GetOwner()
	{
		MarshalByRefObject Result = TPersistentHelper.GetOwner(this);
		return Result;
	}

	MarshalByRefObject IPersistentHelper.GetOwner()
	{
		return GetOwner();
	}

	///<summary>
	/// DsmClasses.TDataSetList.Assign
	///</summary>
	public virtual void Assign(MarshalByRefObject Source)
	{
		TPersistentHelper.Assign(this, Source);
	}

	///<summary>
	/// DsmClasses.TDataSetList.GetNamePath
	///</summary>
	public virtual string GetNamePath()
	{
		return TPersistentHelper.GetNamePath(this);
	}

	///<summary>
	/// DsmClasses.TDataSetList.GetRootDesigner
	///</summary>
	public virtual IDesignerNotify GetRootDesigner()
	{
		return TPersistentHelper.GetRootDesigner(this);
	}

	///<summary>
	/// DsmClasses.TDataSetList.Free
	///</summary>
	public void Free()
	{
		// Instance helpers delegate to TObjectHelper with this list as the object.
		TObjectHelper.Free(this);
	}

	///<summary>
	/// DsmClasses.TDataSetList.ClassType
	///</summary>
	[return: TAliasType(typeof(TClass))]
	public TClass ClassType()
	{
		TClass Result = TObjectHelper.ClassType(this);
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.ClassName
	///</summary>
	[TMethod(4)]
	public static string ClassName(TDataSetListMeta Self)
	{
		// Class-level helpers take the metaclass as Self and delegate to TObjectHelper.
		string Result = TObjectHelper.ClassName(Self);
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.ClassNameIs
	///</summary>
	[TMethod(4)]
	public static bool ClassNameIs(TDataSetListMeta Self, [In] string Name)
	{
		bool Result = TObjectHelper.ClassNameIs(Self, Name);
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.ClassParent
	///</summary>
	[TMethod(4)]
	[return: TAliasType(typeof(TClass))]
	public static TClass ClassParent(TDataSetListMeta Self)
	{
		TClass Result = TObjectHelper.ClassParent(Self);
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.ClassInfo
	///</summary>
	[TMethod(4)]
	public static Type ClassInfo(TDataSetListMeta Self)
	{
		Type Result = TObjectHelper.ClassInfo(Self);
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.InheritsFrom
	///</summary>
	[TMethod(4)]
	public static bool InheritsFrom(TDataSetListMeta Self, TClass AClass)
	{
		bool Result = TObjectHelper.InheritsFrom(Self, AClass);
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.MethodAddress
	///</summary>
	[TMethod(4)]
	public static MemberInfo MethodAddress(TDataSetListMeta Self, [In] string AName)
	{
		MemberInfo Result = TObjectHelper.MethodAddress(Self, AName);
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.MethodName
	///</summary>
	[TMethod(4)]
	public static string MethodName(TDataSetListMeta Self, MemberInfo ACode)
	{
		string Result = TObjectHelper.MethodName(Self, ACode);
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList.FieldAddress
	///</summary>
	public object FieldAddress([In] string AName)
	{
		return TObjectHelper.FieldAddress(this, AName);
	}

	///<summary>
	/// DsmClasses.TDataSetList.Dispatch
	///</summary>
	public void Dispatch(ref object Message)
	{
		TObjectHelper.Dispatch(this, ref Message);
	}

	/// <summary>
	/// Removes the field attribute linked to the component and notifies listeners.
	/// </summary>
	private void DeleteFieldAttr(TDataSetAttr DataSetAttr, Component Component, int Action)
	{
		// Listeners hear of the deletion with the stored component name before the attribute goes;
		// DeleteField and the field-definition update run even when no attribute matched.
		TFieldAttr FieldAttr = DataSetAttr.FieldAttrByObject(Component);
		if (!(FieldAttr is null))
		{
			FEvents.OnRefershChildObject(DataSetAttr, FieldAttr.ComponentName, Action);
		}
		DataSetAttr.DeleteField(Component as TField);
		DataSetAttr.UpdateFieldDefs(false);
	}

	/// <summary>
	/// Refreshes the names of the dataset's fields.
	/// </summary>
	private void RefreshFieldNames(MarshalByRefObject Persistent, TDataSetAttr DataSetAttr)
	{
		// Issues a rename refresh (action 1) for the dataset's fields by position, each with its
		// current Name.
		for (int i = 0; i <= DataSetAttr.FieldCount - 1; i++)
		{
			DoRefreshChildObject(this, ((TDataSet)Persistent).FieldList.get_Fields(i), ((TDataSet)Persistent).FieldList.get_Fields(i).Name, 1);
		}
	}

	/// <summary>
	/// Returns the dataset attribute of the component, registering the component first if needed.
	/// </summary>
	private TDataSetAttr GetDataSetAttrForComponent(IDesigner ADesigner, Component Component)
	{
		// The designer's unit file name is only requested when registration is needed. The lookup
		// is repeated after DoComponentInserted, since that call can return null or a connection
		// attribute.
		TDataSetAttr Result = GetDataSetAttrByObj(Component);
		string FormUnitName = null, FormClassName = null, DFMName = null;
		if (Result is null)
		{
			((IDesigner60)ADesigner).ModuleFileNames(ref FormUnitName, ref FormClassName, ref DFMName);
			DoComponentInserted(this, Component, TComponentHelper.get_Name(Component), FormUnitName);
			Result = GetDataSetAttrByObj(Component);
		}
		return Result;
	}

	/// <summary>
	/// Searches the designer's root for a datasource linked to the dataset.
	/// </summary>
	private static TDataSource FindDataSource(TDataSet DataSet, IDesigner CurDesigner)
	{
		// Scans only components owned directly by the designer's root; the first TDataSource whose
		// DataSet is this dataset wins.
		TDataSource Result = null;
		Component Root = ((IDesigner60)CurDesigner).GetRoot();
		for (int i = 0; i <= TComponentHelper.get_ComponentCount(Root) - 1; i++)
		{
			Component Item = TComponentHelper.get_Components(Root, i);
			if (Item is TDataSource && Object.Equals(((TDataSource)Item).DataSet, DataSet))
			{
				Result = (TDataSource)Item;
				break;
			}
		}
		return Result;
	}

	///<summary>
	/// DsmClasses.TDataSetList metaclass
	///</summary>
	[ComVisible(false)]
	[CLSCompliant(false)]
	public class TDataSetListMeta : TClass
	{
		///<summary>
		/// DsmClasses.TDataSetList metaclass Create
		///</summary>
		public TDataSetListMeta()
		{
			// Binds the metaclass to TDataSetList so class-level helpers resolve to this type.
			FInstanceTypeHandle = typeof(TDataSetList).TypeHandle;
		}

		///<summary>
		/// Creates a new TDataSetList instance
		///</summary>
		public virtual object CreateInstance()
		{
			// Each call builds a fresh list, which creates and wires its own service manager.
			object Result = new TDataSetList();
			return Result;
		}

	}



}
