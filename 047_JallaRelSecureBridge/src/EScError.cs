/*
 * Exception type for the library's errors, exposing Delphi-style class methods and instance
 * helpers as thin wrappers. Each static method takes an EScErrorFactory as Self, casts it to
 * ClassReference and hands the call to ExceptionHelper for the Create family or to TObjectHelper
 * for class-information queries, so results follow the class Self refers to. The instance members
 * Free, ClassType, FieldAddress and Dispatch pass this to TObjectHelper. Constructors that take a
 * message run it through ResolveResString first, and the static constructor makes ScSSHUtil's
 * class constructor run before EScError is used.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;
using Borland.Delphi;
using Borland.Delphi.System;
using Borland.Vcl;
using JallaRel.SecureBridge.Units;
namespace JallaRel.SecureBridge
{
    [TUnitNameAttribute("JallaRel.SecureBridge.ScSSHUtil")]
    public partial class EScError : Exception
    {
        #region Methods
        /// <summary>
        /// Delphi class methods receive the class reference as Self, so the exception built here is
        /// of whatever class Self stands for, which may be a descendant of EScError rather than
        /// EScError itself. Msg, or the text of the resource key it holds, is used as a format string and filled in
        /// from Args.
        /// </summary>
        [TMethodAttribute(4u)]
        public static new Exception CreateFmt(EScErrorFactory Self, [In] String Msg, [In] params object[] Args)
        {
            return ExceptionHelper.CreateFmt((ClassReference)Self, Borland.Delphi.Units.System.ResolveResString(Msg), Args);
        }

        [TMethodAttribute(4u)]
        public static new Exception CreateHelp(EScErrorFactory Self, [In] String Msg, int AHelpContext)
        {
            // In this method Msg reaches ExceptionHelper unchanged, without the ResolveResString
            // step that CreateFmt and the message constructors apply.
            return ExceptionHelper.CreateHelp((ClassReference)Self, Msg, AHelpContext);
        }

        [TMethodAttribute(4u)]
        public static new Exception CreateFmtHelp(EScErrorFactory Self, [In] String Msg, [In] object[] Args, int AHelpContext)
        {
            return ExceptionHelper.CreateFmtHelp((ClassReference)Self, Msg, Args, AHelpContext);
        }

        [TMethodAttribute(4u)]
        public static new Exception CreateRes(EScErrorFactory Self, [In] String Msg)
        {
            // Msg is forwarded as given, with no ResolveResString call here; whatever lookup
            // CreateRes performs happens inside ExceptionHelper.
            return ExceptionHelper.CreateRes((ClassReference)Self, Msg);
        }

        [TMethodAttribute(4u)]
        public static new Exception CreateResFmt(EScErrorFactory Self, [In] String Msg, [In] params object[] Args)
        {
            return ExceptionHelper.CreateResFmt((ClassReference)Self, Msg, Args);
        }

        public new void Free()
        {
            // Delphi code releases objects by calling Free; here that call is forwarded to
            // TObjectHelper.Free with this instance.
            TObjectHelper.Free(this);
        }

        #region C# Implementation of class methods
        [return: TAliasType(typeof(ClassReference))]
        public new ClassReference ClassType()
        {
            return TObjectHelper.ClassType(this);
        }
        #endregion C# Implementation of class methods

        [TMethodAttribute(4u)]
        public static new String ClassName(EScErrorFactory Self)
        {
            // Class-name queries work on the class reference Self rather than an instance, so they
            // can be asked of EScError or a descendant without creating an exception.
            return TObjectHelper.ClassName((ClassReference)Self);
        }

        [TMethodAttribute(4u)]
        public static new bool ClassNameIs(EScErrorFactory Self, [In] String Name)
        {
            return TObjectHelper.ClassNameIs((ClassReference)Self, Name);
        }

        [TMethodAttribute(4u)]
        [return: TAliasType(typeof(ClassReference))]
        public static new ClassReference ClassParent(EScErrorFactory Self)
        {
            return TObjectHelper.ClassParent((ClassReference)Self);
        }

        [TMethodAttribute(4u)]
        public static new Type ClassInfo(EScErrorFactory Self)
        {
            // Returns the Type that TObjectHelper associates with the class Self refers to.
            return TObjectHelper.ClassInfo((ClassReference)Self);
        }

        [TMethodAttribute(4u)]
        public static new bool InheritsFrom(EScErrorFactory Self, ClassReference AClass)
        {
            // The check is made on the class Self stands for, with AClass as the possible
            // ancestor.
            return TObjectHelper.InheritsFrom((ClassReference)Self, AClass);
        }

        [TMethodAttribute(4u)]
        public static new MemberInfo MethodAddress(EScErrorFactory Self, [In] String AName)
        {
            // Looks up a method by the name AName on Self's class and returns it as a MemberInfo,
            // which MethodName below can map back to a name.
            return TObjectHelper.MethodAddress((ClassReference)Self, AName);
        }

        [TMethodAttribute(4u)]
        public static new String MethodName(EScErrorFactory Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName((ClassReference)Self, ACode);
        }

        public new Object FieldAddress([In] String AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public new void Dispatch(ref Object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
        #endregion //method

        #region C# constructors and destructors

        static EScError()
        {
            // Running ScSSHUtil's class constructor first initialises the unit named in
            // TUnitNameAttribute before any EScError member runs.
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHUtil).TypeHandle);
        }
        public EScError()
            :
            base()
        {
        }

        /// <summary>
        /// The message passes through ResolveResString before it reaches Exception, so a resource
        /// key given here ends up as its resolved text.
        /// </summary>
        public EScError(string message)
            :
            base(Borland.Delphi.Units.System.ResolveResString(message))
        {
        }

        /// <summary>
        /// Same resolution as the single-argument constructor, with innerException kept as the
        /// cause.
        /// </summary>
        public EScError(string message, Exception innerException)
            :
            base(Borland.Delphi.Units.System.ResolveResString(message), innerException)
        {
        }
        #endregion
    }
}
