using System.Data;

namespace JallaRel.DbTools.Security.Oracle
{
	/// <summary>
	/// Enumera todos los System Privileges de un usuario.
	/// </summary>
	public class AllSystemPrivileges : NameCollection
	{
		/// <summary>
		/// Inicializa una nueva instancia de la clase <c>AllSystemPrivileges</c>.
		/// </summary>
		/// <param name="connectionSupport">Soporte de conexión.</param>
		public AllSystemPrivileges(JallaRel.DbTools.IDataConnectionSupport connectionSupport) : base (connectionSupport) 
		{
		}

		/// <summary>
		/// Carga la colección en base a los datos del tns activo 
		/// </summary>
		public override void Load()
		{
			// Clear first so that calling Load again replaces the list instead of adding
			// duplicates.
			Clear();
			IDataReader rdr = null;
			try
			{
				// Only privileges of the current session are listed, ordered by name, with the
				// fixed debug and label privileges filtered out.
				rdr = JallaRel.DbTools.QueryHelper.ExecuteReader(ConnectionSupport, 
					"SELECT privilege FROM session_privs \r\n" +
                    "WHERE privilege NOT IN (\r\n" +
					"'DEBUG CONNECT ANY', \r\n" +
					"'DEBUG CONNECT USER', \r\n" +
					"'READUP', \r\n" +
					"'READUP DBHIGH', \r\n" +
					"'WRITEUP', \r\n" +
					"'WRITEUP DBHIGH', \r\n" +
					"'WRITEDOWN', \r\n" +
					"'WRITEDOWN DBLOW') ORDER BY privilege");
				
				while(rdr.Read())
				{
					Add(rdr.GetString(rdr.GetOrdinal("privilege")));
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
