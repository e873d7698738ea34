/*
 * Exception that carries a numeric socket error code alongside its message, with the same
 * Delphi-style class-method wrappers as EScError. FErrorCode is set only in the constructors and
 * is read through the read-only ErrorCode property. The static Create methods take a
 * SocketExceptionFactory as Self, cast it to ClassReference and forward to ExceptionHelper, while
 * class queries and instance helpers forward to TObjectHelper. The static constructor makes
 * ScSSHUtil's class constructor run before the type is used.
 */
using System;
using System.ComponentModel;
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
    public partial class SocketException : Exception
    {
        #region Fields
        /// <summary>
        /// The value depends on the constructor used: -1 for the message-only constructor, the
        /// passed ErrorCode for the three-argument one, and 0, the int default, for the
        /// parameterless and inner-exception constructors.
        /// </summary>
        protected internal int FErrorCode;
        #endregion //field

        #region C# constructors and destructors

        static SocketException()
        {
            // Initialises the ScSSHUtil unit this type is tagged with before any SocketException
            // member runs.
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHUtil).TypeHandle);
        }
        public SocketException()
            :
            base()
        {
        }

        public SocketException([In] String msg)
            :
            base(msg)
        {
            // A message-only exception reports -1 from ErrorCode, which differs from the 0 left by
            // the parameterless and inner-exception constructors.
            FErrorCode = (-1);
        }

        public SocketException(String message, Exception innerException)
            :
            base(message, innerException)
        {
        }

        /// <summary>
        /// Stores ErrorCode for the ErrorCode property; for example ("failed", 5, 0) produces an
        /// exception with Message "failed" and ErrorCode 5.
        /// </summary>
        public SocketException([In] String msg, int ErrorCode, [DefaultParameterValue(0)] int AHelpContext)
            :
            base(msg)
        {
            FErrorCode = ErrorCode;
        }
        #endregion

        #region Property accessor methods
        #region ErrorCode
        /// <summary>
        /// Browsable(false) hides the property from design-time property browsers; with no setter,
        /// the value stays as the constructor left it.
        /// </summary>
        [Browsable(false)]
        public int ErrorCode
        {
            get
            {
                int result__ = default(int);
                result__ = FErrorCode;
                return result__;
            }
        }
        #endregion
        #endregion //Property accessor methods

        #region Methods
        [TMethodAttribute(4u)]
        public static new Exception CreateFmt(SocketExceptionFactory Self, [In] String Msg, [In] params object[] Args)
        {
            // Msg is used as the format string exactly as given, whereas EScError.CreateFmt first
            // runs it through ResolveResString.
            return ExceptionHelper.CreateFmt((ClassReference)Self, Msg, Args);
        }

        [TMethodAttribute(4u)]
        public static new Exception CreateHelp(SocketExceptionFactory Self, [In] String Msg, int AHelpContext)
        {
            return ExceptionHelper.CreateHelp((ClassReference)Self, Msg, AHelpContext);
        }

        [TMethodAttribute(4u)]
        public static new Exception CreateFmtHelp(SocketExceptionFactory Self, [In] String Msg, [In] object[] Args, int AHelpContext)
        {
            return ExceptionHelper.CreateFmtHelp((ClassReference)Self, Msg, Args, AHelpContext);
        }

        [TMethodAttribute(4u)]
        public static new Exception CreateRes(SocketExceptionFactory Self, [In] String Msg)
        {
            // Msg is forwarded unchanged; any resource handling is left to
            // ExceptionHelper.CreateRes.
            return ExceptionHelper.CreateRes((ClassReference)Self, Msg);
        }

        [TMethodAttribute(4u)]
        public static new Exception CreateResFmt(SocketExceptionFactory Self, [In] String Msg, [In] params object[] Args)
        {
            return ExceptionHelper.CreateResFmt((ClassReference)Self, Msg, Args);
        }

        public new void Free()
        {
            // The Delphi-style Free call is forwarded to TObjectHelper.Free with this instance.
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
        public static new String ClassName(SocketExceptionFactory Self)
        {
            // Works on the class reference Self, so the name can be read for SocketException or a
            // descendant without creating an instance.
            return TObjectHelper.ClassName((ClassReference)Self);
        }

        [TMethodAttribute(4u)]
        public static new bool ClassNameIs(SocketExceptionFactory Self, [In] String Name)
        {
            return TObjectHelper.ClassNameIs((ClassReference)Self, Name);
        }

        [TMethodAttribute(4u)]
        [return: TAliasType(typeof(ClassReference))]
        public static new ClassReference ClassParent(SocketExceptionFactory Self)
        {
            return TObjectHelper.ClassParent((ClassReference)Self);
        }

        [TMethodAttribute(4u)]
        public static new Type ClassInfo(SocketExceptionFactory Self)
        {
            return TObjectHelper.ClassInfo((ClassReference)Self);
        }

        [TMethodAttribute(4u)]
        public static new bool InheritsFrom(SocketExceptionFactory Self, ClassReference AClass)
        {
            // Tests the class Self refers to against AClass as the possible ancestor.
            return TObjectHelper.InheritsFrom((ClassReference)Self, AClass);
        }

        [TMethodAttribute(4u)]
        public static new MemberInfo MethodAddress(SocketExceptionFactory Self, [In] String AName)
        {
            return TObjectHelper.MethodAddress((ClassReference)Self, AName);
        }

        [TMethodAttribute(4u)]
        public static new String MethodName(SocketExceptionFactory Self, MemberInfo ACode)
        {
            // Maps a MemberInfo such as one returned by MethodAddress back to its method name on
            // Self's class.
            return TObjectHelper.MethodName((ClassReference)Self, ACode);
        }

        public new Object FieldAddress([In] String AName)
        {
            // Looks up the field named AName on this instance through TObjectHelper.
            return TObjectHelper.FieldAddress(this, AName);
        }

        public new void Dispatch(ref Object Message)
        {
            // Message is passed by ref so that a change the dispatched handler makes to it is
            // visible to the caller.
            TObjectHelper.Dispatch(this, ref Message);
        }
        #endregion //method
    }
}
