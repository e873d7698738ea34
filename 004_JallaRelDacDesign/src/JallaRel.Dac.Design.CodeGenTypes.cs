/*
 * Base design-time helper whose virtual methods either return fixed defaults or raise
 * EAssertionFailed through AssertFailure. GetProjectName, DBToolsAvailable and DBToolsService
 * return constants, and HasConnection returns false for a non-null component. Every other method
 * raises unconditionally, some with the text "Must be overriden", so a caller gets a usable result
 * from them only through an overriding class. The methods share no state.
 */
using System.ComponentModel;

using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac.Design
{
    [TUnitName("JallaRel.Dac.Design.CRDesignUtils")]
    public partial class TCRDesignUtilsAlias
    {
        /// <summary>
        /// Formats the text as the message followed by the file name and line number in
        /// parentheses, then throws. Because it never returns, each default assigned to ret before
        /// a call to it is never returned to a caller.
        /// </summary>
        private static void AssertFailure(string Message, string FileName, int LineNumber)
        {
            throw new EAssertionFailed(string.Format("{0} ({1}, line {2})", Message, FileName, LineNumber));
        }

        virtual public string GetProjectName()
        {
            string ret = "DAC";
            return ret;
        }

        virtual public bool GetDesignCreate(System.ComponentModel.Component Obj)
        {
            bool ret = false;
            // A null Obj raises a plain assertion, and a non-null Obj raises on the next line, so
            // this method never returns normally.
            if (Obj == null)
                AssertFailure("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\CRDesignUtils.pas", 77);
            // The message is the runtime class name of Obj rather than fixed text.
            AssertFailure(Obj.GetType().Name, "D:\\Projects\\Delphi\\Dac\\Source\\Design\\CRDesignUtils.pas", 78);
            return ret;
        }

        virtual public void SetDesignCreate(System.ComponentModel.Component Obj, bool Value)
        {
            if (Obj == null)
                AssertFailure("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\CRDesignUtils.pas", 83);
            // As in GetDesignCreate, this raises for every input, so Value is never stored.
            AssertFailure(Obj.GetType().Name, "D:\\Projects\\Delphi\\Dac\\Source\\Design\\CRDesignUtils.pas", 84);
        }

        virtual public object GetConnectionList()
        {
            object ret = null;
            AssertFailure("Must be overriden on Product layer", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\CRDesignUtils.pas", 90);
            return ret;
        }

        virtual public bool HasConnection(System.ComponentModel.Component Obj)
        {
            // Only a null Obj raises here, and any other component yields false.
            if (Obj == null)
                AssertFailure("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\CRDesignUtils.pas", 95);
            bool ret = false;
            return ret;
        }

        /// <summary>
        /// Returns false without raising, unlike the other DBTools members.
        /// </summary>
        virtual public bool DBToolsAvailable()
        {
            bool ret = false;
            return ret;
        }

        virtual public object DBToolsService()
        {
            object ret = null;
            return ret;
        }

        virtual public TNeedToCheckDbTools NeedToCheckDbTools()
        {
            TNeedToCheckDbTools ret = TNeedToCheckDbTools.ncNone;
            AssertFailure("Must be overriden", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\CRDesignUtils.pas", 132);
            return ret;
        }

        virtual public long GetDBToolsServiceVersion()
        {
            long ret = 0L;
            AssertFailure("Must be overriden", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\CRDesignUtils.pas", 138);
            return ret;
        }

        virtual public string GetDBToolsMenuCaption()
        {
            string ret = "";
            AssertFailure("Must be overriden", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\CRDesignUtils.pas", 160);
            return ret;
        }

        virtual public string GetFullName(System.ComponentModel.Component Obj)
        {
            string ret = "";
            // Raises for every Obj, with Obj's runtime class name as the message.
            AssertFailure(Obj.GetType().Name, "D:\\Projects\\Delphi\\Dac\\Source\\Design\\CRDesignUtils.pas", 115);
            return ret;
        }

        virtual public string GetObjectType(System.ComponentModel.Component Obj)
        {
            string ret = "";
            AssertFailure(Obj.GetType().Name, "D:\\Projects\\Delphi\\Dac\\Source\\Design\\CRDesignUtils.pas", 121);
            return ret;
        }

        /// <summary>
        /// Both flags are ignored because the method raises before using them.
        /// </summary>
        virtual public void SetDBToolsDownloadParams(bool VerbCheck, bool Incompatible)
        {
            AssertFailure("Must be overriden", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\CRDesignUtils.pas", 165);
        }
    }
}
