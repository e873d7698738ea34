/*
 * SortList with an indexer typed as ISyntaxAttribute; an item of another type reads as null.
 */
using VelneNo.Common;
using VelneNo.Editor;

namespace VelneNo.Syntax {
  public class SyntaxAttributes: SortList, ISyntaxAttributes{
    public new ISyntaxAttribute this [int index] { 
      get { return base[index] as ISyntaxAttribute; } 
      set { base[index]=value; }
    }

  }
} 
