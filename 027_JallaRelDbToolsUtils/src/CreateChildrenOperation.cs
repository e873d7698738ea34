using System;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.Utils
{
   public delegate System.Collections.IList CreateChildrenDelegate(INode node, bool recursive);

   /// <summary>
   /// Represents a database specific asynchronous operation.
   /// </summary>
   [CLSCompliant(false)]
   public class CreateChildrenOperation : AsyncUIOperation
   {
      private INode foWorkingNode;
      private bool fbRecursive;
      private readonly CreateChildrenDelegate fCreateChildren;

      /// <summary>
      /// The delegate does the actual work; this class only carries the node and flag to it when
      /// the operation runs.
      /// </summary>
      public CreateChildrenOperation(CreateChildrenDelegate createChildren)
         : base()
      {
         name = "CreateChildren";
         this.fCreateChildren = createChildren;
      }

      /// <summary>
      /// The node to create children for
      /// </summary>
      public INode WorkingNode
      {
         get { return foWorkingNode; }
         set { foWorkingNode = value; }
      }

      public bool Recursive
      {
         get { return fbRecursive; }
         set { fbRecursive = value; }
      }

      /// <summary>
      /// Override this function to perform the asynchronous operation.
      /// </summary>
      protected override void DoWork()
      {
         // Reads the fields at run time, so set WorkingNode and Recursive before the operation
         // starts.
         fCreateChildren(foWorkingNode, fbRecursive);
      }
   }
}
