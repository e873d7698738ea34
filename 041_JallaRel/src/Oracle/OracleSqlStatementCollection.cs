using System;
using System.Data.Common;
using JallaRel.Common;

namespace JallaRel.Oracle
{
    /// <summary>
    /// Represents a collection of <see cref="OracleSqlStatement"/> objects.
    /// </summary>
    public class OracleSqlStatementCollection : SqlStatementCollection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OracleSqlStatementCollection"/> class.
        /// </summary>
        public OracleSqlStatementCollection()
        {
        }

        /// <summary>
        /// Gets or sets the <see cref="OracleSqlStatement"/> at the specified index.
        /// </summary>
        /// <param name="index">The index in the collection of the <see cref="OracleSqlStatement"/>.</param>
        /// <returns>The <see cref="OracleSqlStatement"/> at the specified index.</returns>
        public new OracleSqlStatement this[int index]
        {
            get
            {
                // The getter casts, so any item in List that is not an OracleSqlStatement throws
                // InvalidCastException here.
                return (OracleSqlStatement)List[index];
            }
            set
            {
                // The setter accepts only OracleSqlStatement by its signature.
                List[index] = value;
            }
        }

        /// <summary>
        /// Adds a <see cref="OracleSqlStatement"/> to the collection.
        /// </summary>
        /// <param name="value">The <see cref="OracleSqlStatement"/> to add to the collection.</param>
        /// <returns>The position in the collection where the <see cref="OracleSqlStatement"/> was added.</returns>
        public int Add(OracleSqlStatement value)
        {
            // The typed members of this class accept OracleSqlStatement only. The returned value
            // is the index that List assigns.
            return List.Add(value);
        }

        /// <summary>
        /// Inserts a <see cref="OracleSqlStatement"/> into the collection at the specified position.
        /// </summary>
        /// <param name="index">The position within the collection where the <see cref="OracleSqlStatement"/> is to be inserted.</param>
        /// <param name="value">The <see cref="OracleSqlStatement"/> to insert in the collection.</param>
        public void Insert(int index, OracleSqlStatement value)
        {
            List.Insert(index, value);
        }

        /// <summary>
        /// Returns the index of the specified <see cref="OracleSqlStatement"/> in the collection, or -1 if it is not in the collection.
        /// </summary>
        /// <param name="value">The <see cref="OracleSqlStatement"/> to locate in the collection.</param>
        /// <returns>The index of the <see cref="OracleSqlStatement"/> value.</returns>
        public int IndexOf(OracleSqlStatement value)
        {
            // Returns -1 when the statement is not in the collection.
            return List.IndexOf(value);
        }

        /// <summary>
        /// Returns a value indicating whether a <see cref="OracleSqlStatement"/> is in the collection.
        /// </summary>
        /// <param name="value">The <see cref="OracleSqlStatement"/> to locate in the collection.</param>
        /// <returns>True if the <see cref="OracleSqlStatement"/> is in the collection; otherwise false.</returns>
        public bool Contains(OracleSqlStatement value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Removed the specified <see cref="OracleSqlStatement"/> from the collection.
        /// </summary>
        /// <param name="value">The <see cref="OracleSqlStatement"/> to remove from the collection.</param>
        public void Remove(OracleSqlStatement value)
        {
            List.Remove(value);
        }

        /// <summary>
        /// Copies the elements into an array, starting at the specified index.
        /// </summary>
        /// <param name="array">Specifies an array (rank-1) to copy the elements into.</param>
        /// <param name="index">Specifies the starting index in the array.</param>
        public void CopyTo(OracleSqlStatement[] array, int index)
        {
            // The array must be rank-1 and have room for every element starting at index.
            List.CopyTo(array, index);
        }
    }
}
