using System.Data;

namespace JallaRel.DbTools.Security.Oracle
{
	/// <summary>
	/// Enumera todos los Tablespaces de un usuario.
	/// </summary>
	public class AllTablespaces : NameCollection
	{

		/// <summary>
		/// Inicializa una nueva instancia de la clase <c>AllTablespaces</c>.
		/// </summary>
		/// <param name="connectionSupport">Soporte de conexión.</param>
		public AllTablespaces(JallaRel.DbTools.IDataConnectionSupport connectionSupport) : base (connectionSupport) 
		{
		}

		/// <summary>
		/// Carga la colección en base a los datos del tns activo 
		/// </summary>
		public override void Load()
		{
			// Clear first so that calling Load again replaces the list; reading dba_tablespaces
			// needs access to the DBA views.
			Clear();
			IDataReader rdr = null;
			try
			{
				rdr = JallaRel.DbTools.QueryHelper.ExecuteReader(ConnectionSupport, 
					"SELECT tablespace_name FROM dba_tablespaces ORDER BY tablespace_name");
				
				while(rdr.Read())
				{
					Add(rdr.GetString(rdr.GetOrdinal("tablespace_name")));
				}
			}
			finally
			{
				if (rdr != null && !rdr.IsClosed)
					rdr.Close();
			}
		}
	}
}
