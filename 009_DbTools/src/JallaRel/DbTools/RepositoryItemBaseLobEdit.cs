using DevExpress.XtraEditors.Repository;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Base of the grid's large-object repository items: a button edit that carries the object
	/// data its editor dialog edits; each kind says which data a new value starts from.
	/// </summary>
	internal abstract class RepositoryItemBaseLobEdit : RepositoryItemButtonEdit
	{
		private object lobData;

		public object LobData
		{
			get { return lobData; }
			set { lobData = value; }
		}

		public abstract object DefaultLobData { get; }
	}
}
