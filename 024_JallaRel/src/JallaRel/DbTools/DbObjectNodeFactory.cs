/*
 * Maps database object type names, and the same names with "Folder" appended, to image indexes for
 * tree nodes, and leaves node creation to subclasses. The constructor fills the map once per
 * instance. GetNodeImageIndex only reads the map and falls back to a fixed index for any name it
 * does not hold. The connection support object is kept in a protected field for subclasses.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
	public abstract class DbObjectNodeFactory
	{
		/// <summary>
		/// Stored for subclasses; nothing in this class reads it.
		/// </summary>
		protected IDataConnectionSupport connectionSupport;

		public DbObjectNodeFactory(IDataConnectionSupport connectionSupport)
		{
			this.connectionSupport = connectionSupport;

			// The images field initializer runs before this constructor body, so the table already
			// exists here. Each key is added once, since Hashtable.Add throws on a repeated key.
			// Several types share an index, for example "Array Type", "Object Type" and "Table
			// Type".
			images.Add("Array Type", 16);
			images.Add("CheckConstraint", 15);
			images.Add("Cluster", 34);
			images.Add("Column", 4);
			images.Add("Database Link", 35);
			images.Add("Event", 33);
			images.Add("ForeignKey", 6);
			images.Add("Function", 11);
			images.Add("Index", 8);
			images.Add("Job", 33);
			images.Add("Materialized View", 28);
			images.Add("Materialized View Log", 29);
			images.Add("Object Table", 24);
			images.Add("Object Type", 16);
			images.Add("Type Body", 32);
			images.Add("Package", 22);
			images.Add("Package Body", 31);
			images.Add("Profile", 1108);
			images.Add("Role", 1103);
			images.Add("Sequence", 21);
			images.Add("Synonym", 17);
			images.Add("Table", 2);
			images.Add("Tablespace", 23);
			images.Add("Table Type", 16);
			images.Add("Trigger", 9);
			images.Add("Udf", 11);
			images.Add("User", 1100);
			images.Add("UniqueKey", 7);
			images.Add("View", 3);
			images.Add("Primary", 5);
			images.Add("Procedure", 10);
			images.Add("XmlSchema", 26);
			images.Add("Xml Table", 25);

			// Folder keys are a type key plus "Folder", so "Table" and "TableFolder" are separate
			// entries.
			images.Add("TableFolder", 2100);
			images.Add("ViewFolder", 2101);
			images.Add("ColumnFolder", 2114);
			images.Add("IndexFolder", 2115);
			images.Add("ProcedureFolder", 2103);
			images.Add("FunctionFolder", 2104);
			images.Add("TriggerFolder", 2105);
			images.Add("SynonymFolder", 2110);
			images.Add("ProfileFolder", 0);
			images.Add("RoleFolder", 0);
			images.Add("SequenceFolder", 2107);
			images.Add("Array TypeFolder", 2106);
			images.Add("Materialized ViewFolder", 2108);
			images.Add("Materialized View LogFolder", 2109);
			images.Add("Object TableFolder", 2100);
			images.Add("Object TypeFolder", 2106);
			images.Add("PackageFolder", 2102);
			images.Add("Table TypeFolder", 2106);
			images.Add("XmlSchemaFolder", 2113);
			images.Add("Xml TableFolder", 2100);
			images.Add("UdfFolder", 2104);
			images.Add("EventFolder", 2118);
			images.Add("JobFolder", 2118);
			images.Add("Database LinkFolder", 2112);
			images.Add("ClusterFolder", 2111);
			images.Add("DependencyFolder", 2117);
			images.Add("ConstraintFolder", 2116);
		}

		public int GetNodeImageIndex(string objectType)
		{
			// The lookup is exact and case-sensitive, so "table" finds nothing. A missing key
			// yields null rather than throwing, which selects the fallback below; a null
			// objectType throws.
			object imageId = images[objectType];
			if (imageId == null)
			{
				return 19;
			}
			return (int) imageId;
		}

		private Hashtable images = new Hashtable();

		public abstract INode CreateNode(object dbObject);
	}
}
