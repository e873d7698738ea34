using System;
using JallaRel.Data;

namespace Devart.SytaTor
{
    /// <summary>
    /// How the summary window treats an object: None shows no summary, ChildObject lists the
    /// object's children (e.g. a connection lists the objects of its database).
    /// </summary>
    public enum SummaryType
    {
        None,
        ChildObject
    }

    /// <summary>
    /// A column of the summary grid: its caption name, the type of its values and its width.
    /// </summary>
    public class SummaryColumn
    {
        public SummaryColumn(string name, Type type, int size)
        {
            Name = name;
            Type = type;
            Size = size;
        }

        public int Size { get; private set; }

        public string Name { get; private set; }

        public Type Type { get; private set; }
    }

    /// <summary>
    /// An explorer object (connection, database, folder) that the summary window can list: the
    /// schema of its rows and, per object type, the rows read through the given command.
    /// </summary>
    public interface ISummaryObject
    {
        string Caption { get; }
        string Description { get; }
        SummaryType SummaryType { get; }
        SummaryColumn[] GetSummarySchema();
        object GetSummaryInfo(string objectType, IDbCommandExtension command, IAsyncOperation asyncOperation);
    }
}
