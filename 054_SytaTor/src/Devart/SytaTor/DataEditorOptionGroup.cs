/*
 * Holds the persisted data editor settings: colors for odd, even, focused, selected and inactive
 * rows, print flags, and data view modes and page lengths. Each public field carries
 * PersistentAttribute and a DefaultValue attribute. Color fields also name ColorDataConvertor as
 * their type converter and give their default as a color name string rather than a Color, matching
 * their initializer, so OddRowBackColor starts as Color.LightYellow under
 * DefaultValue("LightYellow").
 */
using System.Drawing;
using Devart.SytaTor;

namespace Devart.SytaTor
{
    /// <summary>
    /// Internal and sealed; the general options page casts the group it gets for "DataEditor" to
    /// this type.
    /// </summary>
    internal sealed class DataEditorOptionGroup : OptionGroup
    {
        /// <summary>
        /// Odd rows start with the fixed named color LightYellow, while most colors below start
        /// from SystemColors values, which follow the current Windows color scheme.
        /// </summary>
        [PersistentAttribute]
        [System.ComponentModel.TypeConverter((typeof(ColorDataConvertor)))]
        [System.ComponentModel.DefaultValue("LightYellow")]
        public Color OddRowBackColor = Color.LightYellow;
        [System.ComponentModel.TypeConverter((typeof(ColorDataConvertor)))]
        [System.ComponentModel.DefaultValue("ControlText")]
        [PersistentAttribute]
        public Color OddRowForeColor = SystemColors.ControlText;
        [System.ComponentModel.TypeConverter((typeof(ColorDataConvertor)))]
        [System.ComponentModel.DefaultValue("Window")]
        [PersistentAttribute]
        public Color EvenRowBackColor = SystemColors.Window;
        [System.ComponentModel.TypeConverter((typeof(ColorDataConvertor)))]
        [System.ComponentModel.DefaultValue("ControlText")]
        [PersistentAttribute]
        public Color EvenRowForeColor = SystemColors.ControlText;
        /// <summary>
        /// Both focused-row colors start as Transparent, unlike the focused-cell pair below, which
        /// starts at Highlight and HighlightText just like the selected-row pair.
        /// </summary>
        [System.ComponentModel.TypeConverter((typeof(ColorDataConvertor)))]
        [System.ComponentModel.DefaultValue("Transparent")]
        [PersistentAttribute]
        public Color FocusedRowBackColor = Color.Transparent;
        [System.ComponentModel.TypeConverter((typeof(ColorDataConvertor)))]
        [System.ComponentModel.DefaultValue("Transparent")]
        [PersistentAttribute]
        public Color FocusedRowForeColor = Color.Transparent;
        [System.ComponentModel.TypeConverter((typeof(ColorDataConvertor)))]
        [System.ComponentModel.DefaultValue("Highlight")]
        [PersistentAttribute]
        public Color FocusedCellBackColor = SystemColors.Highlight;
        [System.ComponentModel.TypeConverter((typeof(ColorDataConvertor)))]
        [System.ComponentModel.DefaultValue("HighlightText")]
        [PersistentAttribute]
        public Color FocusedCellForeColor = SystemColors.HighlightText;
        [System.ComponentModel.TypeConverter((typeof(ColorDataConvertor)))]
        [System.ComponentModel.DefaultValue("Highlight")]
        [PersistentAttribute]
        public Color SelectedRowBackColor = SystemColors.Highlight;
        [System.ComponentModel.TypeConverter((typeof(ColorDataConvertor)))]
        [System.ComponentModel.DefaultValue("HighlightText")]
        [PersistentAttribute]
        public Color SelectedRowForeColor = SystemColors.HighlightText;
        /// <summary>
        /// The inactive-row pair starts from the inactive caption system colors.
        /// </summary>
        [System.ComponentModel.TypeConverter((typeof(ColorDataConvertor)))]
        [System.ComponentModel.DefaultValue("InactiveCaption")]
        [PersistentAttribute]
        public Color InactiveRowBackColor = SystemColors.InactiveCaption;
        [System.ComponentModel.TypeConverter((typeof(ColorDataConvertor)))]
        [System.ComponentModel.DefaultValue("InactiveCaptionText")]
        [PersistentAttribute]
        public Color InactiveRowForeColor = SystemColors.InactiveCaptionText;
        /// <summary>
        /// Print flags: lines, card captions and empty fields start on, and printing only selected
        /// cards starts off.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [PersistentAttribute]
        public bool PrintVerticalLines = true;
        [System.ComponentModel.DefaultValue(true)]
        [PersistentAttribute]
        public bool PrintHorizontalLines = true;
        [System.ComponentModel.DefaultValue(true)]
        [PersistentAttribute]
        public bool PrintCardCaptions = true;
        [System.ComponentModel.DefaultValue(true)]
        [PersistentAttribute]
        public bool PrintEmptyFields = true;
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool PrintSelectedCards = false;
        [System.ComponentModel.DefaultValue(true)]
        [PersistentAttribute]
        public bool AutoWidth = true;
        [System.ComponentModel.DefaultValue("G")]
        [PersistentAttribute]
        public string DateEditFormat = "";
        /// <summary>
        /// The options page in this document reads and writes BestFitColumns, ActivateDataWindow,
        /// DefaultPageLength, DefaultPaginalMode, DefaultCachedUpdates, DefaultAutoSearchMode,
        /// ShowDataView, ShowTableDataView and RedirectToDataWindow from this group.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool BestFitColumns = false;
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool ActivateDataWindow = false;
        /// <summary>
        /// Starts at 100; the options page shows it as text and stores whatever ToInt32 parses from
        /// the box.
        /// </summary>
        [System.ComponentModel.DefaultValue(100)]
        [PersistentAttribute]
        public int DefaultPageLength = 100;
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool DefaultPaginalMode = false;
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool DefaultCachedUpdates = false;
        /// <summary>
        /// No control on the general options page shown here reads or writes this flag.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool DefaultCardViewMode = false;
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool DefaultAutoSearchMode = false;
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool ShowDataView = false;
        [System.ComponentModel.DefaultValue(true)]
        [PersistentAttribute]
        public bool ShowTableDataView = true;
        [System.ComponentModel.DefaultValue(true)]
        [PersistentAttribute]
        public bool RedirectToDataWindow = true;
        /// <summary>
        /// AutoSearchMode, CachedUpdatesMode, PaginalMode, PageLength and CardViewMode sit beside
        /// the Default-prefixed fields with the same starting values; the general options page
        /// writes only the Default-prefixed ones.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool AutoSearchMode = false;
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool CachedUpdatesMode = false;
        /// <summary>
        /// Has no Default-prefixed partner and starts off.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool ObserverMode = false;
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool PaginalMode = false;
        [System.ComponentModel.DefaultValue(100)]
        [PersistentAttribute]
        public int PageLength = 100;
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool CardViewMode = false;
    }
}
