/*
 * Wraps a SelectTable, forwarding schema, name and alias to it while keeping the link name itself.
 * It also holds an ordinal and empty binding and column collections that other code fills.
 */
using System;
using System.Collections;
using JallaRel.Common;

namespace JallaRel.Oracle
{
  internal class SelectTableAdapter
  {
    public SelectTableAdapter(SelectTable table)
    {
      selectTable = table;
      string name = table.Name;
      if (name != null)
      {
        // A name such as "EMP"@"LNK" is split: pos is 4, linkName takes the 3 characters from
        // index 7 (LNK), and the table's name becomes EMP without the quotes. Without the
        // separator the name is kept and the link name is empty.
        int pos = name.IndexOf("\"@\"");
        if (pos >= 0)
        {
          linkName = name.Substring(pos + 3, name.Length - pos - 4);
          table.Name = name.Substring(1, pos - 1);
        }
        else
          linkName = "";
      }
      else
        linkName = "";
      bindings = new Hashtable();
      columns = new ArrayList();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetSchema()
    {
      return this.selectTable.Schema;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSchema(string value)
    {
      this.selectTable.Schema = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetName()
    {
      return this.selectTable.Name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetName(string value)
    {
      this.selectTable.Name = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetLinkName()
    {
      return this.linkName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLinkName(string value)
    {
      this.linkName = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetAlias()
    {
      return this.selectTable.Alias;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAlias(string value)
    {
      this.selectTable.Alias = value;
    }
    /// <summary>
    /// Public fields that are set outside the constructor; ordinal starts at 0.
    /// </summary>
    public SelectTable selectTable;
    public int ordinal;
    public Hashtable bindings;
    public ArrayList columns;
    private string linkName;
  }
}
