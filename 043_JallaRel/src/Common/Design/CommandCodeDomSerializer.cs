/*
 * Adjusts the generated assignment statements for a command component. It finds the first property
 * assignment and sets any Name assignment to the component's site name. It then moves the
 * CommandType, ParameterCheck and CommandText assignments ahead of the other property assignments,
 * so the later statements run after those three are set.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;

namespace JallaRel.Common.Design
{
  public abstract class CommandCodeDomSerializer : CRCodeDomSerializer
  {
    protected override void ProcessStatements(object value, CodeStatementCollection statements)
    {
      CodeStatement commandTypeStatement = null;
      CodeStatement parameterCheckStatement = null;
      CodeStatement commandTextStatement = null;

      // Index of the first property assignment, where the moved statements are inserted. It stays
      // -1 only when no property assignment exists, and then none of the three statements was
      // found, so nothing is inserted.
      int firstAssignState = -1;      

	    // Parameters collection must be initialized after all its properties (CommandText and CommandType so the Parameters.Clear won't modify them.
      for (int i = 0; i < statements.Count; i++)
        if (statements[i] is CodeAssignStatement)
        {
          CodeAssignStatement codeAssignStatement = (CodeAssignStatement) statements[i];

          if (codeAssignStatement.Left is CodePropertyReferenceExpression)
          {
            if (firstAssignState == -1)
              firstAssignState = i;

            string propertyName = ((CodePropertyReferenceExpression) codeAssignStatement.Left).PropertyName;
            
            if (propertyName == "Name")
            {
              codeAssignStatement.Right = new CodePrimitiveExpression(((Component) value).Site.Name);
            }

            if (commandTextStatement == null && propertyName == "CommandText")
              commandTextStatement = codeAssignStatement;
            else if (commandTypeStatement == null && propertyName == "CommandType")
              commandTypeStatement = codeAssignStatement;
            else if (parameterCheckStatement == null && propertyName == "ParameterCheck")
              parameterCheckStatement = codeAssignStatement;
          }
        }
     
      if (commandTextStatement != null)
      {
        statements.Remove(commandTextStatement);
        statements.Insert(firstAssignState, commandTextStatement);        
      }
      
      if (parameterCheckStatement != null)
      {
        statements.Remove(parameterCheckStatement);
        statements.Insert(firstAssignState, parameterCheckStatement);        
      }
      
      // Each statement is inserted at the same index, so the one moved last ends up first. The
      // final order is CommandType, ParameterCheck, CommandText. A removed statement always lies
      // at or after firstAssignState, so removing it never shifts that index.
      if (commandTypeStatement != null)
      {
        statements.Remove(commandTypeStatement);
        statements.Insert(firstAssignState, commandTypeStatement);
      }
    }
  }
}
