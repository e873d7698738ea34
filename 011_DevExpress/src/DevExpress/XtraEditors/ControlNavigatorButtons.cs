/*
 * Exposes the buttons of a navigator that drives an INavigatableControl as separately named,
 * designer-serializable properties. The button objects live in a ControlNavigatorButtonCollection
 * made by the factory override, and each named property looks its button up by NavigatorButtonType
 * through ButtonByButtonType. Control is reached only through the owner, so it is null when the
 * owner does not implement IGetNavigatableControl. Each button property is paired with a private
 * ShouldSerialize method that the designer finds by name when deciding whether to write that
 * button's settings into generated code.
 */
using System.ComponentModel;
using System.Drawing.Design;
using DevExpress.XtraEditors.Controls;


namespace DevExpress.XtraEditors {
	/// <summary>
	/// ExpandableObjectConverter lets the property grid show this object as an expandable node that
	/// lists the individual buttons.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ControlNavigatorButtons : NavigatorButtonsBase {
		public ControlNavigatorButtons(INavigatorOwner owner) : base(owner) { 
		}

		/// <summary>
		/// Hidden from the property grid because the control is taken from the owner and cannot be
		/// set here.
		/// </summary>
		[Browsable(false)]
		public INavigatableControl Control {
			get { 
				// The as-cast turns an owner without IGetNavigatableControl into a null result
				// instead of an exception.
				IGetNavigatableControl nInfo = Owner as IGetNavigatableControl;
				if(nInfo != null) return nInfo.Control;
				return null;
			}
		}

		/// <summary>
		/// Supplies the collection whose CreateButtons adds the eleven control-navigator helpers
		/// that the properties below look up by type.
		/// </summary>
		protected override NavigatorButtonCollectionBase CreateNavigatorButtonCollection() {
			return new ControlNavigatorButtonCollection(this);
		}

		/// <summary>
		/// Passes on the button's own ShouldSerialize flag, so an unchanged First button adds
		/// nothing to designer-generated code.
		/// </summary>
		private bool ShouldSerializeFirst() { return First.ShouldSerialize; }
		/// <summary>
		/// Content visibility makes the designer write the button's inner properties, since this
		/// property has no setter to assign a new button to.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.ControlNavigatorButtons,First"),
		]
		public NavigatorButton First { get { return ButtonByButtonType(NavigatorButtonType.First); } }

		private bool ShouldSerializePrevPage() { return PrevPage.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.ControlNavigatorButtons,PrevPage"),
		]
		public NavigatorButton PrevPage { get { return ButtonByButtonType(NavigatorButtonType.PrevPage); } }

		private bool ShouldSerializePrev() { return Prev.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
		DXDescription("DevExpress.XtraEditors.ControlNavigatorButtons,Prev")
		]
		public NavigatorButton Prev { get { return ButtonByButtonType(NavigatorButtonType.Prev); } }

		private bool ShouldSerializeNext() { return Next.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.ControlNavigatorButtons,Next"),
		]
		public NavigatorButton Next { get { return ButtonByButtonType(NavigatorButtonType.Next); } }

		private bool ShouldSerializeNextPage() { return NextPage.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.ControlNavigatorButtons,NextPage"),
		]
		public NavigatorButton NextPage { get { return ButtonByButtonType(NavigatorButtonType.NextPage); } }

		private bool ShouldSerializeLast() { return Last.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.ControlNavigatorButtons,Last"),
		]
		public NavigatorButton Last { get { return ButtonByButtonType(NavigatorButtonType.Last); } }

		private bool ShouldSerializeAppend() { return Append.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.ControlNavigatorButtons,Append"),
		]
		public NavigatorButton Append { get { return ButtonByButtonType(NavigatorButtonType.Append); } }

		private bool ShouldSerializeRemove() { return Remove.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.ControlNavigatorButtons,Remove"),
		]
		public NavigatorButton Remove { get { return ButtonByButtonType(NavigatorButtonType.Remove); } }

		/// <summary>
		/// Edit is exposed only here; DataNavigatorButtons has no matching property.
		/// </summary>
		private bool ShouldSerializeEdit() { return Edit.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.ControlNavigatorButtons,Edit"),
		]
		public NavigatorButton Edit { get { return ButtonByButtonType(NavigatorButtonType.Edit); } }

		private bool ShouldSerializeEndEdit() { return EndEdit.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.ControlNavigatorButtons,EndEdit"),
		]
		public NavigatorButton EndEdit { get { return ButtonByButtonType(NavigatorButtonType.EndEdit); } }

		private bool ShouldSerializeCancelEdit() { return CancelEdit.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.ControlNavigatorButtons,CancelEdit"),
		]
		public NavigatorButton CancelEdit { get { return ButtonByButtonType(NavigatorButtonType.CancelEdit); } }
	}
}
