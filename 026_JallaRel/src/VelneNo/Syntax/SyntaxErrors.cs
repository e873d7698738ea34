/*
 * SortList whose indexer is typed as ISyntaxError; mismatched items read as null.
 */
using VelneNo.Common;

namespace VelneNo.Syntax {
  public class SyntaxErrors: SortList, ISyntaxErrors{
    public new ISyntaxError this[int index] { 
      get { return base[index] as ISyntaxError; } 
      set { base[index]=value; }
    }
  }

}
