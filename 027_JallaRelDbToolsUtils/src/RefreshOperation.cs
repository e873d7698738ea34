using System;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.Utils
{
   public delegate void RefreshDelegate(INode node, bool force);

   /// <summary>
   /// Represents a database specific asynchronous operation.
   /// </summary>
   [CLSCompliant(false)]
   public class RefreshOperation : AsyncUIOperation
   {
      private INode foWorkingNode;
      private bool fbForce;
      private readonly RefreshDelegate fRefresh;

      /// <summary>
      /// The delegate performs the refresh; this class only carries the node and flag to it.
      /// </summary>
      public RefreshOperation(RefreshDelegate refresh)
         : base()
      {
         name = "Refresh";
         this.fRefresh = refresh;
      }

      /// <summary>
      /// The node to refresh
      /// </summary>
      public INode WorkingNode
      {
         get { return foWorkingNode; }
         set { foWorkingNode = value; }
      }

      public bool Force
      {
         get { return fbForce; }
         set { fbForce = value; }
      }

      /// <summary>
      /// Override this function to perform the asynchronous operation.
      /// </summary>
      protected override void DoWork()
      {
         // Uses the values current when the work runs, so set WorkingNode and Force beforehand.
         fRefresh(foWorkingNode, fbForce);
      }
   }
}
