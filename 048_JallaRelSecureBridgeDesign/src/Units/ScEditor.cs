/*
 * Provides helpers that editor forms use on memo-like controls, plus the unit's static start-up.
 * ReplaceControl swaps a control for a new instance of another class. It copies the stored
 * published properties through TypInfo reflection and keeps the control's name, parent, tab order,
 * memo text and focus. The Get and Set helpers read or write Lines, ReadOnly, SelStart and
 * SelLength. A TMemo is handled directly, and a control whose class name passes the TSynMemo check
 * is handled through property access by name. Any other class is passed, by class name, to
 * __na9e2653a6652c9751c5e0669.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;

namespace JallaRel.SecureBridge.Design.Units
{
    public sealed class ScEditor
    {
        /// <summary>
        /// Starts this unit's dependencies, then calls Initialize. These include TypInfo, whose
        /// reflection helpers ReplaceControl and the TSynMemo paths use.
        /// </summary>
        static ScEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScEditor).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Messages).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Graphics).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Controls).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Forms).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Dialogs).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(StdCtrls).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ExtCtrls).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Buttons).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(TypInfo).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Registry).TypeHandle);
            Initialize();
        }

        /// <summary>
        /// Returns false and leaves Control untouched when NewClass is null or its class name
        /// passes the TCRDBGrid check. Otherwise it creates the replacement under the old control's
        /// owner, copies properties and frees the old control. It then returns true with Control
        /// pointing at the new one. Callers must drop any other reference to the old control, since
        /// it is freed here.
        /// </summary>
        public static bool ReplaceControl(ref TWinControl Control, TWinControl.__n5ba6374a88a2a02f3be7817a NewClass)
        {
            bool Result = (object)NewClass != null;
            if (Result)
            {
                if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(TControl.ClassName((TControl.__n4ca8c4fc9c8d6b046098b255)NewClass), "TCRDBGrid") == 0)
                    Result = false;
                else
                {
                    // The replacement gets the same owner as the old control. The as-cast yields
                    // null if the created object is not a TWinControl.
                    TWinControl NewControl = NewClass.__n44d8890f883820620ec58307(TComponentHelper.get_Owner(Control)) as TWinControl;
                    // Parent, tab order and name are captured now because the old control is freed
                    // before they are applied to the new one.
                    TWinControl NewParent = Control.Parent;
                    int NewTabOrder = (int)Control.TabOrder;
                    string NewName = Control.Name;
                    string Text;
                    // Text is taken only when both controls are TMemo. If just the new control is
                    // a TMemo, it later receives an empty string.
                    if (Control is TMemo && NewControl is TMemo)
                        Text = (Control as TMemo).Lines.Text;
                    else
                        Text = "";
                    // True only when the owner is a TCustomForm whose ActiveControl is this
                    // control, so focus can be handed to the replacement after the swap. No owner,
                    // or a non-form owner, gives false.
                    bool ActiveControl = TComponentHelper.get_Owner(Control) != null
                        && TComponentHelper.get_Owner(Control) is TCustomForm
                        && object.Equals((TComponentHelper.get_Owner(Control) as TCustomForm).ActiveControl, Control);
                    Control.Parent = NewParent;
                    // Walks every property the new class publishes and looks each one up on the
                    // old control by name. Properties the old class lacks give a null PropInfo and
                    // are skipped. Name and properties not stored for the old control are skipped
                    // too. The name is applied only after the old control is freed, since two
                    // components of one owner cannot share a name.
                    System.Reflection.MemberInfo[] PropList = TypInfo.GetPropList(TControl.ClassInfo((TControl.__n4ca8c4fc9c8d6b046098b255)NewClass), (TTypeKinds)262143, false);
                    int PropCount = (PropList != null ? PropList.Length : 0);
                    for (int i = 0; i < PropCount; i++)
                    {
                        System.Reflection.MemberInfo PropInfo = TypInfo.GetPropInfo((object)Control, PropList[i].Name, (TTypeKinds)0);
                        if (((object)PropInfo != null) && Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(PropList[i].Name, "Name") != 0 && TypInfo.IsStoredProp((object)Control, PropInfo))
                            switch (TTypeInfoHelper.Kind(TPropInfoHelper.PropType(PropList[i])))
                            {
                                // An object property is transferred only when its value is
                                // non-null and its class name does not pass the
                                // TMemoStrings$StdCtrls check. Memo text is restored separately
                                // through Text.
                                case TTypeKind.tkClass:
                                   MarshalByRefObject Obj = (MarshalByRefObject)TypInfo.GetObjectProp((object)Control, PropInfo, null);
                                   if (Obj != null && Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(
                                       TObjectHelper.ClassName(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc((object)Obj)), "TMemoStrings$StdCtrls") != 0)
                                   {
                                       if (Obj == null)
                                           Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScEditor.pas", 235);
                                       MarshalByRefObject NewObj = (MarshalByRefObject)TypInfo.GetObjectProp((object)NewControl, PropList[i].Name, null);
                                       // If the new control holds no object here, it takes the old
                                       // object itself. The old control's property is set to null
                                       // first, so the object is referenced only by the new
                                       // control when the old one is freed.
                                       if (NewObj == null)
                                       {
                                           NewObj = Obj;
                                           TypInfo.SetObjectProp((object)Control, PropInfo, (object)null, true);
                                       }
                                       else
                                       {
                                           // When the new control already holds an object, it
                                           // keeps that object and copies the old object's content
                                           // into it with Assign.
                                           if (NewObj == null)
                                               Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScEditor.pas", 248);
                                           (NewObj as TPersistent).Assign(Obj);
                                       }
                                       // PropInfo is fetched again from NewControl because the
                                       // value from the loop was looked up on the old control's
                                       // class.
                                       PropInfo = TypInfo.GetPropInfo((object)NewControl, PropList[i].Name, (TTypeKinds)0);
                                       TypInfo.SetObjectProp((object)NewControl, PropInfo, (object)NewObj, true);
                                   }
                                   break;
                                // Event handlers are copied as method values, so the new control
                                // calls the same handlers the old one did.
                                case TTypeKind.tkMethod:
                                   TypInfo.SetMethodProp((object)NewControl, PropList[i], TypInfo.GetMethodProp((object)Control, PropInfo));
                                   break;
                                // Every other property kind is read by name from the old control
                                // and written by name to the new one as a plain value.
                                default:
                                   TypInfo.SetPropValue((object)NewControl, PropList[i].Name, (object)TypInfo.GetPropValue((object)Control,
                                       PropList[i].Name));
                                   break;
                            }
                    }
                    // The old control is freed before the saved name is applied. Control is
                    // rebound through the ref parameter, so the caller's variable now holds the
                    // replacement.
                    Control.Free();
                    Control = NewControl;
                    Control.Name = NewName;
                    Control.Parent = NewParent;
                    // TabOrder is set after Parent because a tab order is counted among the
                    // parent's children. A control saved with TabOrder 3 gets position 3 again
                    // under its restored parent.
                    Control.TabOrder = NewTabOrder;
                    if (Control is TMemo)
                        (Control as TMemo).Lines.Text = Text;
                    // Focus moves to the replacement on the owner form only if the old control had
                    // it.
                    if (ActiveControl)
                        (TComponentHelper.get_Owner(Control) as TCustomForm).ActiveControl = Control;
                }
            }
            return Result;
        }

        /// <summary>
        /// Returns the Lines of a TMemo directly. For a control passing the TSynMemo check, it
        /// reads the published Lines property by name through TypInfo. For any other class it calls
        /// __na9e2653a6652c9751c5e0669 with the class name.
        /// </summary>
        public static TStrings GetLines(TWinControl Memo)
        {
            TStrings Result;
            if (Memo is TMemo)
                Result = (Memo as TMemo).Lines;
            else if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(TControl.ClassName((TControl.__n4ca8c4fc9c8d6b046098b255)(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc((object)Memo)
                as TWinControl.__n5ba6374a88a2a02f3be7817a)), "TSynMemo") == 0)
                Result = TypInfo.GetObjectProp((object)Memo, "Lines", null) as TStrings;
            else
            {
                // Result is set to null before that call, so null is what comes back if the call
                // returns.
                Result = null;
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(TControl.ClassName((TControl.__n4ca8c4fc9c8d6b046098b255)(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc((object)Memo)
                    as TWinControl.__n5ba6374a88a2a02f3be7817a)), "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScEditor.pas", 297);
            }
            return Result;
        }

        /// <summary>
        /// For a TMemo, the strings are copied into its own Lines with Assign, so Value stays with
        /// the caller. In the TSynMemo case, the Value object itself is passed to the Lines
        /// property setter.
        /// </summary>
        public static void SetLines(TWinControl Memo, TStrings Value)
        {
            if (Memo is TMemo)
                (Memo as TMemo).Lines.Assign(Value);
            else if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(TControl.ClassName((TControl.__n4ca8c4fc9c8d6b046098b255)(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc((object)Memo)
                as TWinControl.__n5ba6374a88a2a02f3be7817a)), "TSynMemo") == 0)
                TypInfo.SetObjectProp((object)Memo, "Lines", (object)Value);
            else
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(TControl.ClassName((TControl.__n4ca8c4fc9c8d6b046098b255)(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc((object)Memo)
                    as TWinControl.__n5ba6374a88a2a02f3be7817a)), "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScEditor.pas", 309);
        }

        /// <summary>
        /// In the TSynMemo case, ReadOnly is read as an ordinal, so any nonzero value counts as
        /// true.
        /// </summary>
        public static bool GetReadOnly(TWinControl Memo)
        {
            bool Result;
            if (Memo is TMemo)
                Result = (Memo as TMemo).ReadOnly;
            else if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(TControl.ClassName((TControl.__n4ca8c4fc9c8d6b046098b255)(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc((object)Memo)
                as TWinControl.__n5ba6374a88a2a02f3be7817a)), "TSynMemo") == 0)
                Result = 0 != TypInfo.GetOrdProp((object)Memo, "ReadOnly");
            else
            {
                Result = false;
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(TControl.ClassName((TControl.__n4ca8c4fc9c8d6b046098b255)(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc((object)Memo)
                    as TWinControl.__n5ba6374a88a2a02f3be7817a)), "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScEditor.pas", 322);
            }
            return Result;
        }

        /// <summary>
        /// In the TSynMemo case, true is written as 1 and false as 0. Unlike the other helpers, a
        /// control of any other class is left as it is with no further call.
        /// </summary>
        public static void SetReadOnly(TWinControl Memo, bool Value)
        {
            if (Memo is TMemo)
                (Memo as TMemo).ReadOnly = Value;
            else if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(TControl.ClassName((TControl.__n4ca8c4fc9c8d6b046098b255)(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc((object)Memo)
                as TWinControl.__n5ba6374a88a2a02f3be7817a)), "TSynMemo") == 0)
                TypInfo.SetOrdProp((object)Memo, "ReadOnly", Value ? 1 : 0);
        }

        /// <summary>
        /// The caret position is read only from a TMemo. Every other class, TSynMemo included,
        /// reaches __na9e2653a6652c9751c5e0669 and gets 0.
        /// </summary>
        public static int GetSelStart(TWinControl Memo)
        {
            int Result;
            if (Memo is TMemo)
                Result = (Memo as TMemo).SelStart;
            else
            {
                Result = 0;
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(TControl.ClassName((TControl.__n4ca8c4fc9c8d6b046098b255)(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc((object)Memo)
                    as TWinControl.__n5ba6374a88a2a02f3be7817a)), "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScEditor.pas", 347);
            }
            return Result;
        }

        /// <summary>
        /// Handles only TMemo, like GetSelStart.
        /// </summary>
        public static void SetSelStart(TWinControl Memo, int Value)
        {
            if (Memo is TMemo)
                (Memo as TMemo).SelStart = Value;
            else
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(TControl.ClassName((TControl.__n4ca8c4fc9c8d6b046098b255)(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc((object)Memo)
                    as TWinControl.__n5ba6374a88a2a02f3be7817a)), "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScEditor.pas", 361);
        }

        /// <summary>
        /// Pairs with SetSelStart on a TMemo: SelStart 5 followed by SelLength 3 selects the three
        /// characters starting at zero-based offset 5.
        /// </summary>
        public static void SetSelLength(TWinControl Memo, int Value)
        {
            if (Memo is TMemo)
                (Memo as TMemo).SelLength = Value;
            else
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(TControl.ClassName((TControl.__n4ca8c4fc9c8d6b046098b255)(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc((object)Memo)
                    as TWinControl.__n5ba6374a88a2a02f3be7817a)), "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScEditor.pas", 374);
        }

        /// <summary>
        /// Empty; runs once, at the end of the static constructor.
        /// </summary>
        public static void Initialize()
        {
        }

        /// <summary>
        /// Names TScEditorForm and TDAMemo as the types this unit declares.
        /// </summary>
        private static class UnitTypes
        {
            private static TScEditorForm TScEditorForm;
            private static TDAMemo TDAMemo;
        }
    }
}
