/*
 * Models a quota on one tablespace as a name and a decimal byte amount, plus a list of such quotas
 * that tracks whether it has been filled. GetTablespaceQuota builds one entry from a reader row.
 * The list's string indexer finds entries by name, and list equality uses that lookup to compare
 * contents regardless of order. The list's CopyTo clones each entry, while its Clone shares them.
 */
using System;
using System.Text;
using System.Collections;
using System.Data;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security.Oracle {
  public class TablespaceQuota: ICloneable { 
    /// <summary>
    /// Reads the current row's tablespace_name and max_bytes columns. GetOrdinal throws if the
    /// reader has no column of that name.
    /// </summary>
    public static TablespaceQuota GetTablespaceQuota(IDataReader reader){
      TablespaceQuota tablespaceQuota = new TablespaceQuota();
      tablespaceQuota.Tablespace   = reader.GetString(reader.GetOrdinal("tablespace_name"));
      tablespaceQuota.Quota      = reader.GetDecimal(reader.GetOrdinal("max_bytes"));
      return tablespaceQuota;
    }

    public TablespaceQuota(){
    }

    public TablespaceQuota(string tablespace) : this(){
      this.tablespace = tablespace;
    }

    public TablespaceQuota(string tablespace, decimal quota) : this(tablespace){
      this.quota = quota;
    }

    private string tablespace = String.Empty;
    public string Tablespace {
      get {
        return tablespace;
      }
      set {
        tablespace = value;
      }
    }
    
    private decimal quota = -1;
    public decimal Quota{
      get {
        return quota;
      }
      set {
        quota = value;
      }
    }

    /// <summary>
    /// Clone makes a new object and fills both fields through CopyTo, so later changes to the clone
    /// leave this object as it was.
    /// </summary>
    public object Clone()
    {
      TablespaceQuota tablespaceQuota = new TablespaceQuota();
      this.CopyTo(tablespaceQuota);
      return tablespaceQuota;
    }

    public void CopyTo(TablespaceQuota tablespaceQuota)
    {
      tablespaceQuota.Tablespace  = this.Tablespace;
      tablespaceQuota.Quota     = this.Quota;
    }

    public override bool Equals(object obj)
    { 
      // Requires the exact same runtime type, so a subclass instance never equals a
      // TablespaceQuota. After that, both quota and name must match, and names are compared
      // case-sensitively.
      if ((object)this == obj)
        return true;
      if (obj == null || !this.GetType().Equals(obj.GetType()))
        return false;
      TablespaceQuota t = (TablespaceQuota) obj;
      return this.quota.Equals(t.Quota) &&
             this.tablespace.Equals(t.Tablespace);
    }

    /// <summary>
    /// The hash is built from name and quota, so two equal quotas give the same hash code.
    /// </summary>
    public override int GetHashCode()
    {
      return (this.tablespace == null ? 0 : this.tablespace.GetHashCode()) ^ this.quota.GetHashCode();
    }

    public override string ToString()
    {
      return this.tablespace.ToString()+" "+this.quota.ToString();
    }
  }

  public class TablespaceQuotaList : ArrayList{
    private bool filled = false;
    public TablespaceQuotaList() : base(){
    }

    public bool Filled{
      get{
        return filled;
      }
      set{
        filled = value;
      }
    }

    public void CopyTo(IList list){
      list.Clear();
      foreach(TablespaceQuota tablespaceQuota in this)
        list.Add(tablespaceQuota.Clone());
    }

    /// <summary>
    /// The getter returns the first entry whose name equals tablespace exactly, or null. The setter
    /// replaces the first match and throws ArgumentException carrying the name when there is none,
    /// so it never adds an entry.
    /// </summary>
    public TablespaceQuota this[string tablespace]
    {
      get
      {
        foreach (TablespaceQuota tablespaceQuota in this)
        {
          if (tablespaceQuota.Tablespace == tablespace)
            return tablespaceQuota;
        }

        return null;
      }
      set
      {
        for (int i = 0; i < Count; i++)
        {
          TablespaceQuota tablespaceQuota = (TablespaceQuota) this[i];
          if (tablespaceQuota.Tablespace == tablespace)
          {
            this[i] = value;
            return;
          }
        }

        throw new ArgumentException(tablespace);
      }
    }

    public override bool Equals(object obj)
    {
      if ((object)this == obj)
        return true;
      if (obj == null || !this.GetType().Equals(obj.GetType()))
        return false;
      TablespaceQuotaList list = (TablespaceQuotaList)obj;
      if (this.Count != list.Count)
        return false;
      // Counts are checked first, then each entry is looked up by name in the other list, so order
      // does not matter, e.g. [A 10, B 5] equals [B 5, A 10]. With duplicate names, only the first
      // entry of that name is found.
      foreach (TablespaceQuota tablespaceQuota in this)
      {
        TablespaceQuota otablespaceQuota = list[tablespaceQuota.Tablespace];
        if (otablespaceQuota == null || !tablespaceQuota.Equals(otablespaceQuota))
          return false;
      }
      return true;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Any Add marks the list filled and Clear resets it, so an emptied list reads as not filled.
    /// </summary>
    public override int Add(object value)
    {
      filled = true;
      return base.Add (value);
    }

    public override void Clear()
    {
      base.Clear ();
      filled = false;
    }

    public override object Clone()
    {
      TablespaceQuotaList cla = new TablespaceQuotaList();
      // The new list holds the same entry objects, not copies, so editing an entry through one
      // list shows in the other. The filled flag is copied separately so it stays as it was.
      cla.AddRange(this);
      cla.filled = this.filled;
      return cla;
    }

  }
}
