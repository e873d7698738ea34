/*
 * Represents an Oracle sequence as a tree node. LoadFromReader fills it from one row of a
 * catalogue query, its properties let the user edit it, and BuildScript turns it back into CREATE
 * or ALTER SEQUENCE text. The IncrementBy setter and the load routine keep the bounds in step with
 * the direction of the sequence, so a bound left at its direction's default is left out of the
 * generated script. Clone and CopyTo2 copy the fields directly, which bypasses those setter
 * adjustments. Deletion runs DROP SEQUENCE first, and only if that succeeds does it update the
 * tree, raise the change event and write a message.
 */
using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.Oracle;
using System;
using System.Data;
using System.Text;

namespace JallaRel.DbTools.DbObjects.Oracle
{
    internal class OracleSequence : DbObject
    {
        /// <summary>
        /// These are the default bounds for each direction: ascending sequences run from
        /// AscMinValue to AscMaxValue, descending ones from DescMinValue to DescMaxValue.
        /// BuildScript leaves out a bound equal to its direction's default unless CYCLE is set.
        /// </summary>
        public const decimal AscMaxValue = 1E27m;
        public const decimal AscMinValue = 1m;
        public const decimal DescMaxValue = -1m;
        public const decimal DescMinValue = -1E26m;
        /// <summary>
        /// A cache size equal to this value is left out of the script, while zero produces NOCACHE.
        /// </summary>
        public const int DefaultCacheSize = 20;

        private decimal minValue;
        private decimal maxValue;
        private decimal incrementBy;
        private bool cycle;
        private bool order;
        private int cacheSize;
        private decimal lastNumber;
        private string status;
        private DateTime created;
        private DateTime modified;

        /// <summary>
        /// Starts with ascending defaults (increment 1, bounds 1 to AscMaxValue) so that the
        /// IncrementBy setter's sign-flip logic has a consistent starting point.
        /// </summary>
        public OracleSequence(string name, string owner, IDataConnectionSupport conn) : base(name, owner, conn)
        {
            this.minValue = 1m;
            this.maxValue = AscMaxValue;
            this.incrementBy = 1m;
            this.cacheSize = DefaultCacheSize;
            this.lastNumber = 1m;
            this.status = "VALID";
            this.duq = "Sequence";
            this.dux = UiStrings.ej();
            this.duv = 0x15;
            this.duy = true;
            this.duz = true;
        }

        /// <summary>
        /// Chains to the name constructor so every field holds a default before the reader row
        /// overwrites it.
        /// </summary>
        public OracleSequence(IDataReader reader, IDataConnectionSupport conn) : this("", "", conn)
        {
            this.LoadFromReader(reader);
        }

        public int CacheSize
        {
            get
            {
                return this.cacheSize;
            }
            set
            {
                this.cacheSize = value;
            }
        }

        public DateTime Created
        {
            get
            {
                return this.created;
            }
            set
            {
                this.created = value;
            }
        }

        public bool Cycle
        {
            get
            {
                return this.cycle;
            }
            set
            {
                this.cycle = value;
            }
        }

        /// <summary>
        /// Changing direction moves any bound still at the old direction's default to the new one.
        /// For example, with min 1, max 1E27 and last 5, setting -1 gives min -1E26 and max -1, and
        /// last is clamped from 5 down to -1.
        /// </summary>
        public decimal IncrementBy
        {
            get
            {
                return this.incrementBy;
            }
            set
            {
                // The adjustments run only when the sign flips relative to the stored increment.
                // Setting zero, or a value of the same sign, just stores the value.
                if ((value < 0m) && (this.incrementBy > 0m))
                {
                    if (this.MinValue == 1m)
                    {
                        this.MinValue = DescMinValue;
                    }
                    if (this.MaxValue == AscMaxValue)
                    {
                        this.MaxValue = -1m;
                    }
                    // Keeps the last number inside the new range. A descending range has -1 as its
                    // default top.
                    if (this.LastNumber > this.MaxValue)
                    {
                        this.LastNumber = this.MaxValue;
                    }
                }
                else if ((value > 0m) && (this.incrementBy < 0m))
                {
                    if (this.MinValue == DescMinValue)
                    {
                        this.MinValue = 1m;
                    }
                    if (this.MaxValue == -1m)
                    {
                        this.MaxValue = AscMaxValue;
                    }
                    // For example, with bounds -1E26 to -1 and last -1, setting 2 restores bounds
                    // 1 to 1E27 and raises last from -1 to 1.
                    if (this.LastNumber < this.MinValue)
                    {
                        this.LastNumber = this.MinValue;
                    }
                }
                this.incrementBy = value;
            }
        }

        public DateTime Modified
        {
            get
            {
                // Equal timestamps are reported as DateTime.MinValue, so an object never changed
                // after creation shows no separate modification time.
                if (DateTime.Compare(this.modified, this.created) == 0)
                {
                    return DateTime.MinValue;
                }
                return this.modified;
            }
            set
            {
                this.modified = value;
            }
        }

        public decimal LastNumber
        {
            get
            {
                return this.lastNumber;
            }
            set
            {
                this.lastNumber = value;
            }
        }

        public decimal MaxValue
        {
            get
            {
                return this.maxValue;
            }
            set
            {
                this.maxValue = value;
            }
        }

        public decimal MinValue
        {
            get
            {
                return this.minValue;
            }
            set
            {
                this.minValue = value;
            }
        }

        public bool Order
        {
            get
            {
                return this.order;
            }
            set
            {
                this.order = value;
            }
        }

        public override string Path
        {
            get
            {
                // Joins the connection node's text, the owner and a UI string with backslashes.
                // This requires the connection support to be registered with
                // ServiceManager.Connections.
                return string.Format("{0}\\{1}\\{2}", ((INode) ServiceManager.Connections.GetConnection(base.ConnectionSupport)).Text, this.Owner, UiStrings.l());
            }
        }

        public string Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }

        public override object Clone()
        {
            // Builds the copy from name, owner and connection, then copies the remaining state
            // with CopyTo2.
            OracleSequence instance = new OracleSequence(this.Name, this.Owner, base.ConnectionSupport);
            this.CopyTo2(instance);
            return instance;
        }

        public override void CopyTo2(DbObject target)
        {
            base.CopyTo2(target);
            // The cast throws InvalidCastException if the target is not an OracleSequence. Fields
            // are assigned directly, so the IncrementBy setter's bound changes do not run.
            OracleSequence sequence = (OracleSequence) target;
            sequence.cacheSize = this.cacheSize;
            sequence.created = this.created;
            sequence.cycle = this.cycle;
            sequence.incrementBy = this.incrementBy;
            sequence.modified = this.modified;
            sequence.lastNumber = this.lastNumber;
            sequence.maxValue = this.maxValue;
            sequence.minValue = this.minValue;
            sequence.order = this.order;
            sequence.status = this.status;
        }

        public override ChildFactory CreateScriptPage()
        {
            return new lj();
        }

        public override void Describe()
        {
        }

        /// <summary>
        /// Returns true when sys.all_objects holds at least one SEQUENCE for this owner whose
        /// lower-cased name matches. The owner is compared exactly and the name case-insensitively.
        /// Single quotes are doubled, and a null owner becomes an empty string.
        /// </summary>
        public override bool CanCreate()
        {
            IDataReader dataReader = null;
            bool flag = false;
            try
            {
                dataReader = base.ConnectionSupport.ExecuteReader(string.Format("SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'", (this.Owner ?? "").Replace("'", "''"), "SEQUENCE", this.Name.ToLower().Replace("'", "''")));
                while (dataReader.Read())
                {
                    flag = true;
                }
            }
            finally
            {
                // The reader is closed in finally, so it is released even if the query or Read
                // throws.
                if (dataReader != null)
                {
                    dataReader.Close();
                }
            }
            return flag;
        }

        /// <summary>
        /// Expects columns in this order: 0 name, 1 status, 2 created, 3 modified, 4 min, 5 max, 6
        /// increment, 7 cycle flag, 8 order flag, 9 cache size, 10 last number, 11 owner.
        /// </summary>
        protected override void LoadFromReader(IDataReader reader)
        {
            base.Name = reader.GetString(0);
            this.Owner = reader.GetString(11);
            this.Status = reader.GetString(1);
            // Only the exact status "INVALID" gets overlay 130; every other status clears the
            // overlay with -1.
            if (this.Status == "INVALID")
            {
                base.OverlayIndex = 130;
            }
            else
            {
                base.OverlayIndex = -1;
            }
            object obj2 = reader.GetValue(2);
            // The date columns must be non-null, because unboxing DBNull to DateTime throws.
            this.Created = (DateTime) obj2;
            obj2 = reader.GetValue(3);
            this.Modified = (DateTime) obj2;
            // The increment is set before the bounds so that the checks below see the loaded
            // direction. Any bound changes the setter makes are then overwritten by the reader
            // values.
            this.IncrementBy = reader.GetDecimal(6);
            this.MinValue = reader.GetDecimal(4);
            // Snaps a stored minimum close to DescMinValue onto the constant, so the script treats
            // it as the default. The decimal ratio must round to 1, meaning it lies strictly
            // between 0.5 and 1.5. For example, -99999999999999999999999999 gives a ratio just
            // above 1 and is snapped.
            if (((this.incrementBy < 0m) && (this.MinValue < 0m)) && (Math.Round(DescMinValue / this.MinValue) == 1m))
            {
                this.MinValue = DescMinValue;
            }
            this.MaxValue = reader.GetDecimal(5);
            // Same rule for an ascending maximum. For example, 27 nines divided into 1E27 gives
            // about 1.0, so it becomes AscMaxValue.
            if (((this.incrementBy > 0m) && (this.MaxValue > 0m)) && (Math.Round(AscMaxValue / this.MaxValue) == 1m))
            {
                this.MaxValue = AscMaxValue;
            }
            // Only an exact "Y" counts as set; any other text leaves the flag false.
            this.Cycle = reader.GetString(7) == "Y";
            this.Order = reader.GetString(8) == "Y";
            this.CacheSize = reader.GetInt32(9);
            this.LastNumber = reader.GetDecimal(10);
        }

        public override string GetDdl()
        {
            return this.BuildScript(false);
        }

        public override string GetScript(DbObject newObject)
        {
            // newObject is ignored; the ALTER script reflects this instance's current values.
            return this.BuildScript(true);
        }

        /// <summary>
        /// Builds one statement with each clause on its own indented line. For example, name S with
        /// defaults, increment 1, last 1 and cache 20 yields only the CREATE line, START WITH 1 and
        /// INCREMENT BY 1.
        /// </summary>
        private string BuildScript(bool alter)
        {
            StringBuilder builder = new StringBuilder(0x100);
            if (alter)
            {
                builder.Append("ALTER SEQUENCE ");
            }
            else
            {
                builder.Append("CREATE SEQUENCE ");
            }
            builder.Append(this.FullName);
            // START WITH is written only for CREATE and is seeded from LastNumber; ALTER never
            // carries it.
            if (!alter)
            {
                builder.AppendFormat("{0}  START WITH {1}", Environment.NewLine, this.LastNumber);
            }
            builder.AppendFormat("{0}  INCREMENT BY {1}", Environment.NewLine, this.IncrementBy);
            // A zero increment falls into the descending branch and is compared against the
            // descending defaults.
            if (this.incrementBy > 0m)
            {
                // When cycling, both bounds are always written, whatever their values.
                if (this.cycle || (this.maxValue != AscMaxValue))
                {
                    builder.AppendFormat("{0}  MAXVALUE {1}", Environment.NewLine, this.maxValue);
                }
                if (this.cycle || (this.minValue != 1m))
                {
                    builder.AppendFormat("{0}  MINVALUE {1}", Environment.NewLine, this.minValue);
                }
            }
            else
            {
                if (this.cycle || (this.maxValue != -1m))
                {
                    builder.AppendFormat("{0}  MAXVALUE {1}", Environment.NewLine, this.maxValue);
                }
                if (this.cycle || (this.minValue != DescMinValue))
                {
                    builder.AppendFormat("{0}  MINVALUE {1}", Environment.NewLine, this.minValue);
                }
            }
            // A cache of 0 gives NOCACHE, the default size of 20 is omitted, and any other value
            // gives CACHE n.
            if (this.cacheSize == 0)
            {
                builder.AppendFormat("{0}  NOCACHE", Environment.NewLine);
            }
            else if (this.cacheSize != DefaultCacheSize)
            {
                builder.AppendFormat("{0}  CACHE {1}", Environment.NewLine, this.cacheSize);
            }
            if (this.cycle)
            {
                builder.AppendFormat("{0}  CYCLE", Environment.NewLine);
            }
            if (this.order)
            {
                builder.AppendFormat("{0}  ORDER", Environment.NewLine);
            }
            return builder.ToString();
        }

        private void OnOpenClick(object sender, EventArgs e)
        {
            this.OpenDocument();
        }

        public override string QualifiedName()
        {
            // Prefixes the owner only when the connection lists all objects. The cast requires an
            // OracleDataConnectionSupport.
            if (((OracleDataConnectionSupport) base.ConnectionSupport).SchemaType == SchemaType.AllObjects)
            {
                return (this.Owner + "." + base.Name);
            }
            return base.Name;
        }

        public override bool CanDeleteNode()
        {
            return true;
        }

        public override ContextMenuItem[] GetContextMenuItems()
        {
            // Puts the open command first, shifts the inherited items down by one, and marks the
            // first inherited item as the start of a new group.
            ContextMenuItem[] items = base.GetContextMenuItems();
            ContextMenuItem[] destinationArray = new ContextMenuItem[items.Length + 1];
            items.CopyTo(destinationArray, 1);
            destinationArray[0] = new ContextMenuItem(UiStrings.an(), new EventHandler(this.OnOpenClick));
            destinationArray[1].BeginGroup = true;
            return destinationArray;
        }

        public override void OnDelete()
        {
            // The wait indicator is stopped in finally, even if DROP fails. If the DROP throws,
            // the node is not removed and no event or message is produced.
            ServiceManager.Wait.Start();
            try
            {
                base.ConnectionSupport.ExecuteNonQuery("DROP SEQUENCE " + this.FullName);
                base.OnDelete();
                ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
                ServiceManager.Output.OutputString(string.Format(ResourceStrings.f6(), this.FullName));
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }

        public override void OnDoubleClick()
        {
            this.OpenDocument();
        }
    }
}
