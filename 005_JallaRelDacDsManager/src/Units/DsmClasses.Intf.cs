using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac.DsManager.Units;

///<summary>
/// DsmClasses.IDsmDataSetList
///</summary>
public interface IDsmDataSetList
{

	/// <summary>
	/// Number of datasets in the list.
	/// </summary>
	public int Count
	{
		// Same value as GetCount.
		get;
	}

	/// <summary>
	/// Number of connections in the list.
	/// </summary>
	public int ConnectionCount
	{
		get;
	}

	/// <summary>
	/// ConfigurationService - (IDsmConfigurationService, Read-only)
	/// </summary>
	public IDsmConfigurationService ConfigurationService
	{
		// May be null until RegisterConfigurationService has been called.
		get;
	}

	/// <summary>
	/// Get the item (dataset) at the given index.
	/// </summary>
	public void GetItem(int Index, out IDsmDataSetAttr pRetVal);

	/// <summary>
	/// Определяет источник главного запроса
	/// </summary>
	[return: HRESULT]
	public int GetMasterDataSet(IDsmDataSetAttr Source, out IDsmDataSetAttr pRetVal);

	/// <summary>
	/// IDsmDataSetList::GetCount method
	/// </summary>
	public int GetCount();

	/// <summary>
	/// Register an instance of EventSink to receive events
	/// </summary>
	[return: HRESULT]
	public int RegisterEvents(IDsmEvents IEvents);

	/// <summary>
	/// Scans the active project for datasets
	/// </summary>
	public void BuildDataSetList(Borland.Delphi.WordBool AClear);

	/// <summary>
	/// Select specified FieldDefs
	/// </summary>
	public void SelectFieldDefs(IDsmFieldDefAttr Intf, Borland.Delphi.WordBool AddToSelection); 

	/// <summary>
	/// Resignate extension
	/// </summary>
	public void GoDormant();

	/// <summary>
	/// Return extension to work
	/// </summary>
	public void Resurrect();

	/// <summary>
	/// IDsmDataSetList::SetActiveDesignerModified method
	/// </summary>
	[return: HRESULT]
	public int SetActiveDesignerModified();

	/// <summary>
	/// IDsmDataSetList::EnableEvents method
	/// </summary>
	[return: HRESULT]
	public int EnableEvents(byte Event);

	/// <summary>
	/// IDsmDataSetList::DisableEvents method
	/// </summary>
	[return: HRESULT]
	public int DisableEvents(byte Event);

	/// <summary>
	/// IDsmDataSetList::RegisterProjectNotifier method
	/// </summary>
	public void RegisterProjectNotifier();

	/// <summary>
	/// IDsmDataSetList::DestroyObject method
	/// </summary>
	public void DestroyObject();

	/// <summary>
	/// IDsmDataSetList::PreferencesWasChanged method
	/// </summary>
	public void PreferencesWasChanged();

	/// <summary>
	/// IDsmDataSetList::GetClassTypeByName method
	/// </summary>
	public void GetClassTypeByName(string ClassName, out TControlType ClassType);

	/// <summary>
	/// IDsmDataSetList::RegisterConfigurationService method
	/// </summary>
	public void RegisterConfigurationService(IDsmConfigurationService Service);

	/// <summary>
	/// IDsmDataSetList::CreateSelectionList method
	/// </summary>
	public void CreateSelectionList(out IDsmSelectionList SelList);

	/// <summary>
	/// IDsmDataSetList::SetSelections method
	/// </summary>
	public void SetSelections(IDsmSelectionList SelList);

	/// <summary>
	/// IDsmDataSetList::GetActiveProjectName method
	/// </summary>
	public void GetActiveProjectName(out string Name);

	/// <summary>
	/// IDsmDataSetList::IsModuleFromProject method
	/// </summary>
	public Borland.Delphi.WordBool IsModuleFromProject(string FileName);
}
