/*
 * Lists PostgreSQL functions, and tables or views, for the shared command text frame by querying
 * the system catalogs. Each method picks one of two catalog queries, opens the supplied connection
 * and runs the query. It then replaces the caller's list with the first column of each row, in
 * sorted order. With the "all" flag set, objects from every schema appear schema-qualified;
 * otherwise only schemas visible to the current user are listed.
 */
using System.Data;
using System.Collections;
using System.Resources;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Design;

using JallaRel.Common.Design;
using JallaRel.PostgreSql;


namespace JallaRel.PostgreSql.Design
{
	public class PgSqlCommandTextFrame : CommandTextFrame
	{
		private System.ComponentModel.Container components = null;

		public PgSqlCommandTextFrame()
		{
			InitializeComponent();
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		protected override void GetStoredProcList(IDbConnection connection, IList list, bool allProcedures)
		{
			// Without the "all" flag, the query keeps schemas that are owned by the current user,
			// named public, or named after the user, and drops any schema starting with pg_. Names
			// in the schema named after the user appear bare, while other names keep their schema
			// prefix, so a function f in public still shows as public.f.
			string cmd;
			
			// The all-procedures query leaves out aggregates and security-definer functions and
			// always prefixes the schema name.
			if(allProcedures)
				cmd = @"SELECT DISTINCT n.nspname || '.' || p.proname AS object_name " +
							"FROM pg_proc p INNER JOIN pg_namespace n ON (p.pronamespace = n.oid) " +
							"WHERE NOT (p.proisagg or p.prosecdef) " +
							"ORDER BY 1";
			else								
				cmd = @"SELECT DISTINCT CASE WHEN n.nspname = user THEN p.proname " +
										"ELSE n.nspname || '.' || p.proname END AS object_name " +
							"FROM pg_namespace n " +
							"INNER JOIN pg_shadow u ON (n.nspowner = u.usesysid AND " +
								"(u.usename = user OR n.nspname = 'public' OR n.nspname = user) " +
								"AND n.nspname NOT LIKE 'pg_%') " +
							"INNER JOIN pg_proc p ON (p.pronamespace = n.oid) " +
							"ORDER BY 1";

			// A null connection leaves the list untouched and nothing is queried.
			if(connection != null)
			{
				connection.Open();

				PgSqlCommand command = new PgSqlCommand(cmd, (PgSqlConnection)connection);
				PgSqlDataReader reader = command.ExecuteReader();
				
				if(reader != null)
				{
					// The list is cleared only once a reader exists, so an empty result set still
					// leaves it empty rather than holding old entries.
					list.Clear();
					
					while(reader.Read())
						list.Add(reader.GetString(0));
					
					reader.Close();
				}
			}
		}

		protected override void GetTableList(IDbConnection connection, IList list, bool allTables)
		{
			string cmd;
			
			// relkind 'r' and 'v' select ordinary tables and views in both queries. The restricted
			// query applies the same schema filter and bare-name rule as the procedure list.
			if(allTables)
				cmd = @"SELECT n.nspname || '.' || c.relname AS object_name " +
							"FROM pg_class c INNER JOIN pg_namespace n on (c.relnamespace = n.oid) " +
							"WHERE c.relkind = 'r' OR c.relkind = 'v' " +
							"ORDER BY 1";
			else								
				cmd = @"SELECT CASE WHEN n.nspname = user THEN c.relname " +
										"ELSE n.nspname || '.' || c.relname END AS object_name " +
							"FROM pg_namespace n " +
							"INNER JOIN pg_shadow u ON (n.nspowner = u.usesysid AND " +
								"(u.usename = user OR n.nspname = 'public' OR n.nspname = user) " +
								"AND n.nspname NOT LIKE 'pg_%') " +
							"INNER JOIN pg_class c ON (c.relnamespace = n.oid) " +
							"WHERE c.relkind = 'r' OR c.relkind = 'v' " +
							"ORDER BY 1";

			if(connection != null)
			{
				connection.Open();

				PgSqlCommand command = new PgSqlCommand(cmd, (PgSqlConnection)connection);
				PgSqlDataReader reader = command.ExecuteReader();
				
				if(reader != null)
				{
					list.Clear();
					
					while(reader.Read())
						list.Add(reader.GetString(0));
					
					reader.Close();
				}
			}
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
