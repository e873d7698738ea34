/*
 * Holds template parameters in a lock-guarded list and gives the same instance to VelneNo Syntax
 * both as its literal list and as the declaration, whose Literals property returns the collection
 * itself. AddLiteral and InsertLiteral create empty parameters and return them for the caller to
 * fill in. Objects is a separate collection that nothing in this class ever adds to.
 */
namespace JallaRel.DbTools.CodeTemplates
{
	using VelneNo.Syntax;

	/// <summary>
	/// Template parameters, exposed to VelneNo Syntax as both the literal list and the declaration.
	/// </summary>
	internal class CodeTemplateParameterCollection: System.Collections.CollectionBase, ICodeSnippetLiterals, ICodeSnippetDeclaration
	{
		public int Add(CodeTemplateParameter item)
		{
			lock(this.List.SyncRoot)
			{
				return InnerList.Add(item);
			}
		}

		[System.ComponentModel.Browsable(false)]
		public ICodeSnippetLiteral this[int index] 
		{
			get
			{
				lock(this.List.SyncRoot)
				{
					return (CodeTemplateParameter) InnerList[index];
				}
			}
		}

		public void AddRange(CodeTemplateParameterCollection parameterCollection)
		{
			lock(this.List.SyncRoot)
			{
				InnerList.AddRange(parameterCollection);
			}
		}

		public ICodeSnippetLiteral AddLiteral()
		{
			int index = Add(new CodeTemplateParameter());
			ICodeSnippetLiteral item = (ICodeSnippetLiteral)InnerList[index];
			return item;
		}

		public ICodeSnippetLiteral InsertLiteral(int index)
		{
			lock(this.List.SyncRoot)
			{
				// Insert shifts later items up one place, so the new parameter can be read back at
				// the same index.
				this.InnerList.Insert(index, new CodeTemplateParameter());
				ICodeSnippetLiteral literal = (ICodeSnippetLiteral)InnerList[index];
				return literal;
			}
		}

		CodeSnippetObjects objects = new CodeSnippetObjects();

		[System.ComponentModel.Browsable(false)]
		public ICodeSnippetLiterals Literals
		{
			get { return this; }
		}

		[System.ComponentModel.Browsable(false)]
		public ICodeSnippetObjects Objects
		{
			get { return this.objects; }
		}
	}
}
