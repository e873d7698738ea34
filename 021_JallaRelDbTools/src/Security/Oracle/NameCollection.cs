using System.Collections.Specialized;

namespace JallaRel.DbTools.Security.Oracle
{
	/// <summary>
	/// Colección base para los nombres predefinidos en Oracle.
	/// </summary>
	public abstract class NameCollection : StringCollection
	{
		/// <summary>
		/// Redefine la conexión a la base de datos.
		/// </summary>
		protected JallaRel.DbTools.IDataConnectionSupport connectionSupport;

		/// <summary>
		/// Inicializa una nueva instancia de la clase <c>NameCollection</c>.
		/// </summary>
		/// <param name="connectionSupport">Soporte de conexión.</param>
		public NameCollection(JallaRel.DbTools.IDataConnectionSupport connectionSupport)
		{
			// Each collection keeps its own connection reference; changing it later does not
			// reload the names.
			this.connectionSupport = connectionSupport;
		}

		/// <summary>
		/// Obtiene o establece el soporte de conexión
		/// </summary>
		public JallaRel.DbTools.IDataConnectionSupport ConnectionSupport
		{
			get
			{
				return connectionSupport;
			}
			set
			{
				connectionSupport = value;
			}
		}

		/// <summary>
		/// Carga la colección en base a los datos del tns activo 
		/// </summary>
		public virtual void Load()
		{
		}
	}
}
