/*
 * Filters a component's generated property assignments. An assignment is removed when
 * ShouldSerialize rejects its property, and a Name assignment is rewritten to the component's site
 * name. By default every property is kept.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;

namespace JallaRel.Common.Design
{
  public abstract class PropertyCodeDomSerializer : CRCodeDomSerializer
  {
    protected override void ProcessStatements(object value, CodeStatementCollection statements)
    {      
     
      for (int i = 0; i < statements.Count; i++)
        if (statements[i] is CodeAssignStatement)
        {
          CodeAssignStatement codeAssignStatement = (CodeAssignStatement) statements[i];

          if (codeAssignStatement.Left is CodePropertyReferenceExpression)
          {
            string propertyName = ((CodePropertyReferenceExpression) codeAssignStatement.Left).PropertyName;
            
            if (!ShouldSerialize(propertyName))
            {
              statements.RemoveAt(i);
              // Stepping the index back after RemoveAt keeps the statement that slid into this
              // slot from being skipped.
              i--;
            }
            else if (propertyName == "Name")
            {
              codeAssignStatement.Right = new CodePrimitiveExpression(((Component) value).Site.Name);
            }
          }
        }
    }

    protected virtual bool ShouldSerialize(string propertyName)
    {
      return true;
    }
  }
}
