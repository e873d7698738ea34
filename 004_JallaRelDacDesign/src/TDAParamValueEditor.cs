/*
 * An editor form for a single parameter value held as memo text. It has no component; because of
 * this, the base DoInit skips the caption and memo replacement. Edits in the memo set Modified.
 */
namespace JallaRel.Dac.Design
{
    using System.ComponentModel;
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.Dac;
    using JallaRel.Dac.Design.Units;
    using Borland.Delphi.Units;
    using Borland.Vcl.Design;
    using Borland.Vcl.Units;

    [TUnitName("JallaRel.Dac.Design.DAParamValueEditor")]
    public partial class TDAParamValueEditor : TCREditorForm
    {
        /// <summary>
        /// Any edit marks the form as modified, which makes the close query offer to save.
        /// </summary>
        public void MemoChange(object Sender)
        {
            Modified = true;
        }
        protected internal string GetValue()
        {
            string result = Memo.Lines.Text;
            return result;
        }
        /// <summary>
        /// Modified is reset after the text is assigned, because the assignment can fire
        /// MemoChange; a value loaded by code therefore does not count as an edit.
        /// </summary>
        protected internal void SetValue(string Value)
        {
            Memo.Lines.Text = Value;
            Modified = false;
        }
        protected internal override Component GetComponent()
        {
            Component result = null;
            return result;
        }
        protected internal override void SetComponent(Component Value)
        {
        }
        [Browsable(false)]
        public string Value
        {
            get
            {
                string result = GetValue();
                return result;

            }
            set
            {
                SetValue(value);
            }
        }

        public TDAParamValueEditor(Component Owner, TCRDesignUtilsClass CRDesignUtilsClass) : base(Owner, CRDesignUtilsClass)
        {
        }
    }
}
