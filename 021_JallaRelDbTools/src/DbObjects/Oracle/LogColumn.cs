/*
 * Holds a column name with a primary-key flag; equality, hashing and display all depend on the
 * name alone.
 */
namespace JallaRel.DbTools.DbObjects.Oracle
{
    public class LogColumn : System.ICloneable
    {
        public string Name;
        public bool WithPrimaryKey;

        public LogColumn(string name, bool withPrimaryKey)
        {
            Name = name;
            WithPrimaryKey = withPrimaryKey;
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            // WithPrimaryKey is ignored here, and any object whose ToString returns the same text,
            // such as a plain string, compares equal.
            return obj != null
                   && obj.ToString() == Name;
        }

        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.GetHashCode();
        }

        public object Clone()
        {
            return new LogColumn(Name, WithPrimaryKey);
        }
    }
}
