namespace JallaRel.DbTools.CodeTemplates
{
	using System;
	using VelneNo.Syntax;

	/// <summary>
	/// One template parameter as a VelneNo Syntax snippet literal; all values stay null until set,
	/// except Editable.
	/// </summary>
	internal class CodeTemplateParameter: ICodeSnippetLiteral
	{
		private string id;
		private string defaultValue;
		private string type;
		private string toolTip;
		private string function;
		/// <summary>
		/// Parameters are editable unless turned off.
		/// </summary>
		private bool editable = true;

		public String ID
		{
			get {return id;}
			set {id = value;}
		}

		public String Default
		{
			get { return defaultValue;}
			set { defaultValue = value;}
		}

		public String Type
		{
			get { return type;}
			set { type = value;}
		}

		public String ToolTip
		{
			get { return toolTip;}
			set { toolTip = value;}
		}

		public String Function
		{
			get { return function;}
			set { function = value;}
		}

		public bool Editable
		{
			get { return editable;}
			set { editable = value;}
		}
	}
}
