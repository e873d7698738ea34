/*
 * Builds the completion text and description for a database parameter, choosing the layout by
 * whether a qualifier is given.
 */
namespace JallaRel.DbTools.IntelliSense {
	public class DbParameterMember : VelneNo.Syntax.ParameterMember
	{
		public DbParameterMember(string name, string datatype, string qualifier)
		{
			Name = name;
			DataType = datatype;
			Qualifier = qualifier;
			FormatText();
		}

		protected virtual void FormatText()
		{
			if (string.IsNullOrEmpty(Qualifier))
            {
                // With no qualifier, name "@id" and type "int" give "@id int".
                Text = string.Format("{0} {1}", Name, DataType);
			} else {
			    Text = string.Format(CompletionProvider.MethodParameterFormat, Name, Qualifier, DataType);
			}
			base.Description = string.Format("{0} {1}", CodeCompletion.GetCompletionName(8), Text);
		}
	}
}
