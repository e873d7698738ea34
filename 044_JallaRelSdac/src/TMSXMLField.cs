/*
 * Represents a SQL Server XML column as a field whose content is read and written through the
 * dataset's blob streams. Loading and saving go through a file or stream copied into or out of a
 * blob stream, and Clear opens a write stream without writing to it. SetSchemaCollection records
 * the XML schema collection and sets Typed when any of its three names is non-empty, and Value and
 * XML both map to the field's string content.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Delphi.Units;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;

namespace JallaRel.Sdac
{
    [TUnitName("JallaRel.Sdac.MSAccess")]
    public partial class TMSXMLField : TField
    {
        private const TFieldType ftMSXML = (TFieldType) 50;
        private const ushort fmOpenRead = 0;
        private const ushort fmCreate = 0xFFFF;

        protected internal bool FTyped;
        protected internal TMSSchemaCollection FSchemaCollection;

        /// <summary>
        /// The displayed text is always a placeholder rather than the content: "(xml)" for a null
        /// field and "(XML)" once the field holds a value.
        /// </summary>
        protected internal override void GetText(ref string Text, bool DisplayText)
        {
            Text = "(xml)";
            if (!GetIsNull())
                Text = JallaRel.Dac.Units.MemUtils.AnsiUpperCase(Text);
        }

        /// <summary>
        /// Writes directly into the struct field; FTyped becomes true if at least one of the three
        /// names is non-empty, so passing three empty strings marks the field as untyped.
        /// </summary>
        protected internal void SetSchemaCollection(string Name, string CatalogName, string SchemaName)
        {
            FSchemaCollection.Name = Name;
            FSchemaCollection.CatalogName = CatalogName;
            FSchemaCollection.SchemaName = SchemaName;
            FTyped = !string.IsNullOrEmpty(FSchemaCollection.Name) || !string.IsNullOrEmpty(FSchemaCollection.CatalogName) || !string.IsNullOrEmpty(FSchemaCollection.SchemaName);
        }

        /// <summary>
        /// Opens a read blob stream just to take its size, which is cast to int, and frees the
        /// stream even if reading the size throws.
        /// </summary>
        protected internal int GetBlobSize()
        {
            var s = DataSet.CreateBlobStream(this, TBlobStreamMode.bmRead);
            try
            {
                return (int) s.Size;
            }
            finally
            {
                s.Free();
            }
        }

        public TMSXMLField(System.ComponentModel.Component AOwner) : base(AOwner)
        {
            SetDataType(ftMSXML);
        }

        /// <summary>
        /// Opens a write-mode blob stream and frees it at once, writing no bytes.
        /// </summary>
        public override void Clear()
        {
            DataSet.CreateBlobStream(this, TBlobStreamMode.bmWrite).Free();
        }

        public void LoadFromFile([In] string FileName)
        {
            var s = new Borland.Vcl.TFileStream(FileName, fmOpenRead);
            try
            {
                LoadFromStream(s);
            }
            finally
            {
                s.Free();
            }
        }

        /// <summary>
        /// In VCL's TStream.CopyFrom a count of 0 copies the whole source from its beginning,
        /// whatever the source's current position.
        /// </summary>
        public void LoadFromStream(Borland.Vcl.TStream Stream)
        {
            var s = DataSet.CreateBlobStream(this, TBlobStreamMode.bmWrite);
            try
            {
                s.CopyFrom(Stream, 0);
            }
            finally
            {
                s.Free();
            }
        }

        public void SaveToFile([In] string FileName)
        {
            // fmCreate creates the file, or truncates it if it already exists, before the blob
            // content is written.
            var s = new Borland.Vcl.TFileStream(FileName, fmCreate);
            try
            {
                SaveToStream(s);
            }
            finally
            {
                s.Free();
            }
        }

        public void SaveToStream(Borland.Vcl.TStream Stream)
        {
            var s = DataSet.CreateBlobStream(this, TBlobStreamMode.bmRead);
            try
            {
                Stream.CopyFrom(s, 0);
            }
            finally
            {
                s.Free();
            }
        }

        /// <summary>
        /// Changes the field type directly, so the data type set by the constructor can be
        /// replaced.
        /// </summary>
        public override void SetFieldType(TFieldType Value)
        {
            this.SetDataType(Value);
        }

        #region Properties

        [Browsable(false)]
        public int BlobSize
        {
            get
            {
                var result = GetBlobSize();
                return result;
            }
        }

        [Browsable(false)]
        public string Value
        {
            get
            {
                var result = GetAsString();
                return result;
            }
            [param: In]
            set { SetAsString(value); }
        }

        /// <summary>
        /// Same content as Value; both read and write the field's string form.
        /// </summary>
        [Browsable(false)]
        public string XML
        {
            get
            {
                var result = GetAsString();
                return result;
            }
            [param: In]
            set { SetAsString(value); }
        }

        [Browsable(false)]
        public bool Typed
        {
            get
            {
                var result = FTyped;
                return result;
            }
        }

        /// <summary>
        /// Because TMSSchemaCollection is a struct, the getter returns a copy, and changing it does
        /// not affect the field; use SetSchemaCollection instead.
        /// </summary>
        [Browsable(false)]
        public TMSSchemaCollection SchemaCollection
        {
            get
            {
                var result = FSchemaCollection;
                return result;
            }
        }

        #endregion
    }

    [StructLayout(LayoutKind.Auto)]
    [TUnitName("JallaRel.Sdac.MSAccess")]
    public struct TMSSchemaCollection
    {
        public string Name;
        public string CatalogName;
        public string SchemaName;
    }
}
