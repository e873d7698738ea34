/*
 * Typed view over DbLoaderColumnCollection for PostgreSQL loader columns. The indexers by position
 * and by name cast the stored items to PgSqlLoaderColumn, and Add builds a column from name, type,
 * size, precision and scale and returns the base collection's result.
 */
using System.ComponentModel;
using JallaRel.Common;

namespace JallaRel.PostgreSql
{
    [ListBindable(false)]
    public class PgSqlLoaderColumnCollection : DbLoaderColumnCollection
    {
        public new PgSqlLoaderColumn this[int index]
        {
            get
            {
                // Throws InvalidCastException if the stored item is not a PgSqlLoaderColumn.
                return (PgSqlLoaderColumn)base[index];
            }
            set
            {
                base[index] = value;
            }
        }

        public new PgSqlLoaderColumn this[string name]
        {
            get
            {
                return (PgSqlLoaderColumn)base[name];
            }
            set
            {
                base[name] = value;
            }
        }

        public int Add(string name, PgSqlType dbType, int size, int precision, int scale)
        {
            var column = new PgSqlLoaderColumn(name, dbType, size, precision, scale);
            return base.Add(column);
        }
    }
}
