/*
 * Builds the fixed button set for a navigator tied to a navigatable control: the CreateButtons
 * override adds one helper per button, each given the shared buttons object. The collection holds
 * them in insertion order: first, previous page, previous, next, next page, last, then the editing
 * buttons.
 */
namespace DevExpress.XtraEditors {
	public class ControlNavigatorButtonCollection : NavigatorButtonCollectionBase {
		public ControlNavigatorButtonCollection(NavigatorButtonsBase buttons) : base(buttons) {}
		protected override void CreateButtons(NavigatorButtonsBase buttons) {
			AddButton(new NavigatorButtons.ControlNavigatorFirstButtonHelper(buttons));
			AddButton(new NavigatorButtons.ControlNavigatorPrevPageButtonHelper(buttons));
			AddButton(new NavigatorButtons.ControlNavigatorPrevButtonHelper(buttons));
			AddButton(new NavigatorButtons.ControlNavigatorNextButtonHelper(buttons));
			AddButton(new NavigatorButtons.ControlNavigatorNextPageButtonHelper(buttons));
			AddButton(new NavigatorButtons.ControlNavigatorLastButtonHelper(buttons));

			// The five record-editing helpers come after the six movement helpers, so they follow
			// them in the collection.
			AddButton(new NavigatorButtons.ControlNavigatorAddButtonHelper(buttons));
			AddButton(new NavigatorButtons.ControlNavigatorRemoveButtonHelper(buttons));
			AddButton(new NavigatorButtons.ControlNavigatorEditButtonHelper(buttons));
			AddButton(new NavigatorButtons.ControlNavigatorEndEditButtonHelper(buttons));
			AddButton(new NavigatorButtons.ControlNavigatorCancelEditButtonHelper(buttons));
		}
	}
}
