using System;
using System.Collections.Generic;

namespace JallaRel.MySql
{
  /// <summary>
  /// Represents a collection of MySqlStatement objects to be used with a MySqlScript.
  /// </summary>
  public class MySqlStatementCollection : Common.SqlStatementCollection
  {
    /// <summary>
    /// Initializes a new instance of MySqlStatementCollection.
    /// </summary>
    public MySqlStatementCollection()
    {
    }

    /// <summary>
    /// Provides direct, indexed access to members of the collection. 
    /// </summary>
    /// <param name="index">An index to the location of a particular object in the collection.</param>
    /// <value>A MySqlStatement to be stored at the specified location.</value>
    /// <returns>A MySqlStatement at the indexed location.</returns>
    public new MySqlStatement this[int index]
    {
      get
      {
        // The base list is untyped. A non-MySqlStatement stored there through the base class makes
        // this cast throw InvalidCastException.
        return (MySqlStatement)base.List[index];
      }
      set
      {
        // Through this indexer only a MySqlStatement can be stored; it hides the untyped one.
        base.List[index] = value;
      }
    }

    /// <summary>
    /// Adds a MySqlStatement object to the end of the collection.
    /// </summary>
    /// <param name="value">The MySqlStatement to be added to the end of the collection.</param>
    /// <returns>The position into which the new element was inserted</returns>
    public int Add(MySqlStatement value)
    {
      // Returns the zero-based index of the new element. Duplicates are not rejected here.
      return base.List.Add(value);
    }

    /// <summary>
    /// Inserts a MySqlStatement object in the collection at the specified index.
    /// </summary>
    /// <param name="index">The index at which value should be inserted.</param>
    /// <param name="value">The MySqlStatement object to insert into the collection.</param>
    public void Insert(int index, MySqlStatement value)
    {
      // Elements at and after index move up by one. An index equal to the count appends.
      base.List.Insert(index, value);
    }

    /// <summary>
    /// Determines the index of a specific MySqlStatement object in the collection.
    /// </summary>
    /// <param name="value">The object to search for.</param>
    /// <returns>The index of the object if it is found in the collection; otherwise, -1.</returns>
    public int IndexOf(MySqlStatement value)
    {
      return base.List.IndexOf(value);
    }

    /// <summary>
    /// Determines whether a MySqlStatement object exists within the collection.
    /// </summary>
    /// <param name="value">The MySqlStatement object.</param>
    /// <returns>True if the MySqlStatement is in the collection. Otherwise, false.</returns>
    public bool Contains(MySqlStatement value)
    {
      return base.List.Contains(value);
    }

    /// <summary>
    /// Removes the first occurrence of a specific object from the collection.
    /// </summary>
    /// <param name="value">The object to remove from the collection.</param>
    public void Remove(MySqlStatement value)
    {
      base.List.Remove(value);
    }

    /// <summary>
    /// Copies the entire collection to a compatible one-dimensional Array, starting at the specified index of the target Array.
    /// </summary>
    /// <param name="array">The one-dimensional Array that is the destination of the elements copied from Collection. The Array must have zero-based indexing.</param>
    /// <param name="index">The zero-based index in dstArray at which copying begins.</param>
    public void CopyTo(MySqlStatement[] array, int index)
    {
      // The target must have room for every element from index onward, or the copy throws.
      base.List.CopyTo(array, index);
    }

  }
}
