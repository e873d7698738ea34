/*
 * Models a foreign-key constraint as an index that also carries the referenced table, its owner
 * and constraint, the delete and update rules, and the referenced column list. CopyTo copies the
 * base index data first and then the reference fields. Equals adds a field-by-field comparison
 * after the base check succeeds. GetDropText emits an ALTER TABLE ... DROP CONSTRAINT statement
 * against the owning table, with names validated by the factory-created name converter.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace JallaRel.DbTools.DbObjects
{
    public abstract class DbForeignKey : DbIndex
    {
        protected string referencedTable;
        protected string deleteRule;
        protected string updateRule;
        protected string referenceOwner;
        protected string referencedConstraint;
        protected ArrayList refColumns = new ArrayList();

        public DbForeignKey(string name, DbTable table):
            base(name, table) 
        {
            // Until ReferenceOwner is set, the reference points into the owning table's own
            // schema.
            this.referenceOwner = table.Owner;
            ObjectType = "ForeignKey";
        }

        [ReadOnly(true)]
        public string DeleteRule
        {
            get {return deleteRule;}
            set {deleteRule = value;}
        }

        [Browsable(false)]
        public ArrayList RefColumns
        {
            get {return refColumns;}
        }

        [ReadOnly(true)]
        public string ReferencedConstraint
        {
            get {return referencedConstraint;}
            set {referencedConstraint= value;}
        }

        [ReadOnly(true)]
        public string ReferenceOwner
        {
            get {return referenceOwner;}
            set {referenceOwner= value;}
        }


        [ReadOnly(true)]
        public string ReferencedTable
        {
            get {return referencedTable;}
            set {referencedTable = value;}
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual string UpdateRule
        {
            get {return updateRule;}
            set {updateRule = value;}
        }

        public override void CopyTo(DbObject o, DbTable destTable)
        {
            // A target of any other type is left untouched, with no base copy and no exception.
            if(o is DbForeignKey)
            {
                base.CopyTo(o, destTable);
                DbForeignKey foreignKey = (DbForeignKey) o;
                foreignKey.ReferencedTable = referencedTable;
                foreignKey.ReferenceOwner = referenceOwner;
                foreignKey.ReferencedConstraint = referencedConstraint;
                foreignKey.DeleteRule = deleteRule;
                foreignKey.UpdateRule = updateRule;
                // Clearing first means the destination ends with exactly this key's columns
                // instead of an appended list; AddRange copies the element references into the
                // destination's own ArrayList.
                foreignKey.RefColumns.Clear();
                foreignKey.RefColumns.AddRange(refColumns);
            }
        }

        // Constraints/Name
        public override string GetPath(SchemaType schemaType)
        {
            // Format index 0 is the separator character, so the result is parent path, Constraints
            // label and name joined by it. For example, a parent path P and a key FK1 give P,
            // separator, the Constraints label, separator, FK1.
            return string.Format("{1}{0}{2}{0}{3}", '\u0001', OwnerObject.GetPath(schemaType), GlossaryRes.Constraints, Name);
        }

        public override bool Equals(object obj)
        {
            bool result;
           
            result = base.Equals(obj);
            if(result)
            {
                // This branch runs only after base.Equals succeeds; RefColumns takes no part in
                // the comparison.
                DbForeignKey foreignKey = obj as DbForeignKey;
                result =  foreignKey.ReferencedTable == referencedTable &&
                    foreignKey.ReferenceOwner == referenceOwner &&
                    foreignKey.ReferencedConstraint == referencedConstraint &&
                    foreignKey.DeleteRule == deleteRule &&
                    foreignKey.UpdateRule == updateRule;
            }
            return result;
        }

        public override int GetHashCode()
        {
            // Uses only the base hash; foreign keys that are equal here have already passed
            // base.Equals.
            return base.GetHashCode();
        }

        public override string GetDropText(IOptionGroup options)
        {
            Utils.SchemaObjectNameConverter converter = (Utils.SchemaObjectNameConverter)
                ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
            string tableName;
            
            // A null options group selects the schema-qualified FullName; otherwise
            // UseSchemaNamePrefix chooses between that and the bare table name passed through
            // keyword validation.
            if (options == null || (bool) options.GetValue("UseSchemaNamePrefix"))
            {
                tableName = OwnerObject.FullName;
            }
            else
            {
                tableName = converter.Validate(OwnerObject.Name, Utils.ValidateOptions.ValidateKeywords);
            }

            // For example, a table S.T and a constraint FK1 produce ALTER TABLE S.T DROP
            // CONSTRAINT FK1;.
            return "ALTER TABLE " + tableName +
                " DROP CONSTRAINT " + converter.Validate(Name, Utils.ValidateOptions.ValidateKeywords) + ";";
        }
    }
}
