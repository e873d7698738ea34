/*
 * Builds a completion entry for a database parameter, composing its display text and description
 * from name, type and optional qualifier.
 */
using System;
using VelneNo.Syntax;

namespace JallaRel.DbTools.IntelliSense
{
    public class DbParameterMember : ParameterMember
    {
        public DbParameterMember(string name, string datatype, string qualifier)
        {
            Name = name;
            DataType = datatype;
            Qualifier = qualifier;

            // Runs after the fields are set because it reads them.
            FormatText();
        }

        protected virtual void FormatText()
        {
            // A null or empty qualifier gives plain "name type", for example "id NUMBER".
            if (Qualifier == null || Qualifier == String.Empty)
                Text = String.Format("{0} {1}", Name, DataType);
            else
                Text = String.Format(CompletionProvider.MethodParameterFormat, Name, Qualifier, DataType);

            Description = String.Format("{0} {1}", global::CompletionItem.b(8L), Text);
        }
    }
}
