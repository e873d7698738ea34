/*
 * Declares the diagram settings as public persistent fields: grid visibility, grid size and
 * snapping, shadows, and a background that can be switched on and given a colour. Each field's
 * initializer repeats the value in its DefaultValue attribute, so a change to one needs the same
 * change to the other to keep them in step.
 */
namespace Devart.SytaTor
{
	#region DiagramOptionGroup

    internal sealed class DiagramOptionGroup : OptionGroup
	{
		[System.ComponentModel.Category("General"),
        System.ComponentModel.DefaultValue(true),
        ]
        [System.ComponentModel.Description("DiagramOption_EnableGrid")]
        [Persistent]
		public bool EnableGrid = true;

		/// <summary>
		/// Grid spacing, 8 by default; no range is enforced here, so zero or negative values are
		/// not rejected by this class.
		/// </summary>
		[System.ComponentModel.Category("General"),
		System.ComponentModel.DefaultValue(8),
		]
		[System.ComponentModel.Description("DiagramOption_GridSize")]
		[Persistent]
		public int GridSize = 8;

		/// <summary>
		/// DefaultValue holds the text "Window" while the field starts as SystemColors.Window, and
		/// conversion between text and colour goes through ColorDataConvertor.
		/// </summary>
		[System.ComponentModel.Category("General"),
		System.ComponentModel.TypeConverter(typeof(ColorDataConvertor)),
		System.ComponentModel.DefaultValue("Window"),
		]
		[System.ComponentModel.Description("DiagramOption_BackgroundColor")]
		[Persistent]
		public System.Drawing.Color BackgroundColor = System.Drawing.SystemColors.Window;

		[System.ComponentModel.Category("General"),
		System.ComponentModel.DefaultValue(true),
		]
		[System.ComponentModel.Description("DiagramOption_EnableShadows")]
		[Persistent]
		public bool EnableShadows = true;

		[System.ComponentModel.Category("General"),
		System.ComponentModel.DefaultValue(true),
		]
		[System.ComponentModel.Description("DiagramOption_EnableGridSnap")]
		[Persistent]
		public bool EnableGridSnap = true;

		[System.ComponentModel.Category("General"),
		System.ComponentModel.DefaultValue(true),
		]
		[System.ComponentModel.Description("DiagramOption_EnableBackground")]
		[Persistent]
		public bool EnableBackground = true;
	}

	#endregion
}
