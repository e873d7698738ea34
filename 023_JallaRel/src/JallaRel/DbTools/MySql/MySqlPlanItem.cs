/*
 * Holds one row of a MySQL plan result, or the synthetic root of the plan, as a plan item for the
 * tree. The constructor either reads the row's columns, choosing them by server version, or sets
 * up a root with id 0 and parent -1. Every row item gets parent 0, so the plan is two levels deep.
 * The constructor then builds the description text. Properties marked Browsable(false) are hidden
 * from a PropertyGrid, so only the plain properties are listed there.
 */
using System;
using System.Data;
using System.ComponentModel;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.MySql
{
    internal class MySqlPlanItem : IPlanItem
    {
        private long itemId;
        private long parentId;

        private int keyLen;
        private int rows;
        private string type;
        private string content;
        private string table;
        /// <summary>
        /// Holds the row's type column; it starts empty so that BuildDescription can treat an
        /// unread value as a missing join type.
        /// </summary>
        private string material = "";
        private string possibleKeys;
        private string key;
        private string keyReference;
        private string extra;
        private string description;
        private int step;
        private int stepCount;

        private string version;

        /// <summary>
        /// Root items extend this to SELECT STATEMENT, which ImageIndex and Name rely on.
        /// </summary>
        private string sqlText = "SELECT";

        public MySqlPlanItem(IDataReader reader, long itemId, string version)
        {
            this.version = version;
            // Positive ids mark real rows; zero or less makes the root, the only item with parent
            // -1.
            if (itemId > 0)
            {
                this.itemId = itemId;
                parentId = 0;
                CreateItem(reader);
            }
            else
            {
                this.itemId = 0;
                parentId = -1;
                sqlText += " STATEMENT";  
                content = sqlText;              
                type = sqlText;
            }
            BuildDescription();
        }

        [Browsable(false)]
        public string Content { get { return content; } }
        [Browsable(false)]
        public string Description { get { return description; } }
        [Browsable(false)]
        public long ItemId { get { return itemId; } }
        [Browsable(false)]
        public long ParentId { get { return parentId; } }
        [Browsable(false)]
        public int ImageIndex { 
            // Returns 500 for the root and 2 for every other item; ExecutionPlanControl maps these
            // ids to its icon list.
            get { return sqlText == "SELECT STATEMENT" ? 500 : 2; }
        }
        [Browsable(false)]
        public int Step { get { return step; } }

        public string Name { get { return sqlText; } }
        public string SelectType { get { return type; } }
        public string Table { get { return table; } }
        public string JoinType { get { return material; } }
        public string PossibleKeys { get { return possibleKeys; } }
        public string Key { get { return key; } }
        public int KeyLength { get { return keyLen; } }
        public string KeyReference { get { return keyReference; } }
        public int Rows { get { return rows; } }
        public string Extra { get { return extra; } }

        public void SetStep(int number, int count) {
            step = number;
            stepCount = count;
        }

        private void CreateItem(IDataReader reader) {
            // Versions below 40100 that return a single column give only a Comment, which is kept
            // in extra; the other fields keep their defaults.
            if (MySqlServerInformation.GetServerVersionNumber(version) < 40100 && reader.FieldCount == 1) { // simple select
                extra = reader.GetString(reader.GetOrdinal("Comment"));
            }
            else {
                keyLen = reader.GetInt32(reader.GetOrdinal("key_len"));
                rows = reader.GetInt32(reader.GetOrdinal("rows"));
                table = reader.GetString(reader.GetOrdinal("table"));
                material = reader.GetString(reader.GetOrdinal("type"));
                possibleKeys = reader.GetString(reader.GetOrdinal("possible_keys"));
                key = reader.GetString(reader.GetOrdinal("key"));
                keyReference = reader.GetString(reader.GetOrdinal("ref"));
                extra = reader.GetString(reader.GetOrdinal("Extra"));
            }
            // Older servers give no select_type column, so SIMPLE is assumed.
            if (MySqlServerInformation.GetServerVersionNumber(version) < 40100)
                type = "SIMPLE";
            else
                type = reader.GetString(reader.GetOrdinal("select_type"));
            // For type SIMPLE and table t the text is SIMPLE SELECT from "t"; with no table it is
            // SIMPLE SELECT.
            if (table == null || table == String.Empty)
                content = String.Format("{0} {1}", type, Name);
            else
                content = String.Format("{0} {1} from \"{2}\"", type, Name, table);
        }

        private void BuildDescription() {
            if (MySqlServerInformation.GetServerVersionNumber(version) < 40100) {
                description = MySqlPlanSR.SimpleSelect;
                return;
            }
            // A SIMPLE item with no join type is described as ALL; the root passes an empty join
            // type along with its own type.
            description = ExecutionPlan.GetDescriptionString(type, material == String.Empty && type == "SIMPLE" ? "ALL" : material);
        }

    }
}
