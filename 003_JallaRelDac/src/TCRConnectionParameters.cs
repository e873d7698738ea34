/*
 * Holds the settings for one connection pool: minimum and maximum pool size, user name, password,
 * server, connection lifetime and a validation flag. Assign and AssignTo copy these values between
 * instances, and Equals compares them, so two parameter sets can be checked for being the same.
 * The remaining members pass object and persistence behaviour on to TPersistentHelper and
 * TObjectHelper. The nested MetaClass gives class-level access to the type and can create new
 * instances.
 */
using JallaRel.Dac.Units;
using System;

namespace JallaRel.Dac
{
    using System.Runtime.InteropServices;
    using Borland.Delphi;
    using Borland.Vcl.Units;
    using Borland.Vcl;

    [TUnitName("JallaRel.Dac.CRConnectionPool")]
    public partial class TCRConnectionParameters : System.MarshalByRefObject, Borland.Vcl.__n55dcf512b8b3d981086a5e3e
    {
        static TCRConnectionParameters()
        {
            // Runs the class constructor of CRConnectionPool before this class is first used, so
            // that class is set up before any parameters exist.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CRConnectionPool).TypeHandle);
        }

        /// <summary>
        /// Only the seven pool settings are copied. Any other type of Dest goes to
        /// TPersistentHelper instead.
        /// </summary>
        protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
        {
            // A subclass instance also passes this test, so it receives only these seven values.
            if (Dest is TCRConnectionParameters)
            {
                ((TCRConnectionParameters)Dest).MinPoolSize = this.MinPoolSize;
                ((TCRConnectionParameters)Dest).MaxPoolSize = this.MaxPoolSize;
                ((TCRConnectionParameters)Dest).Username = this.Username;
                ((TCRConnectionParameters)Dest).Password = this.Password;
                ((TCRConnectionParameters)Dest).Server = this.Server;
                ((TCRConnectionParameters)Dest).ConnectionLifeTime = this.ConnectionLifeTime;
                ((TCRConnectionParameters)Dest).Validate = this.Validate;
            }
            else
            {
                TPersistentHelper.AssignTo(this, Dest);
            }
        }

        /// <summary>
        /// The interface calls go through the virtual methods, so an override in a subclass also
        /// runs when the object is reached through the interface.
        /// </summary>
        void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.AssignTo(System.MarshalByRefObject Dest)
        {
            this.AssignTo(Dest);
        }

        public TCRConnectionParameters()
        {
            // Sets up the persistent base state before any default value is set. MaxPoolSize
            // starts at 100. MinPoolSize and the other settings are not set here.
            TPersistentHelper.Create(this);
            this.MaxPoolSize = 100;
        }

        /// <summary>
        /// This overloads Equals for this type and does not override object.Equals. A null argument
        /// gives false.
        /// </summary>
        public virtual bool Equals(TCRConnectionParameters ConnectionParameters)
        {
            bool @as = false;
            if (ConnectionParameters != null)
            {
                int by;
                // User name and server go through AnsiCompareText, which ignores case, so "Scott"
                // and "SCOTT" count as equal. The password uses a different helper, and only a
                // result of 0 counts as a match. The sizes, the lifetime and Validate must match
                // exactly.
                if (this.MinPoolSize != ConnectionParameters.MinPoolSize || this.MaxPoolSize != ConnectionParameters.MaxPoolSize || this.ConnectionLifeTime != ConnectionParameters.ConnectionLifeTime || SysUtils.AnsiCompareText(this.Username, ConnectionParameters.Username) != 0 || SysUtils.AnsiCompareText(this.Server, ConnectionParameters.Server) != 0 || Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(this.Password, ConnectionParameters.Password) != 0 || this.Validate != ConnectionParameters.Validate)
                {
                    by = 0;
                }
                else
                {
                    by = 1;
                }

                @as = by != 0;
            }

            return @as;
        }

        public virtual bool SetProp(int Prop, [In] [Borland.Vcl.Variant] object Value)
        {
            // Passes the property number as text, together with a source path and position, to a
            // helper. If that call returns, the method returns false.
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(SysUtils.IntToStr(Prop), "D:\\Projects\\Delphi\\Dac\\Source\\CRConnectionPool.pas", 219);
            bool @as = false;
            return @as;
        }

        protected internal virtual void DefineProperties(TFiler Filer)
        {
            TPersistentHelper.DefineProperties(this, Filer);
        }

        void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.DefineProperties(TFiler Filer)
        {
            this.DefineProperties(Filer);
        }

        protected internal virtual System.MarshalByRefObject GetOwner()
        {
            return TPersistentHelper.GetOwner(this);
        }

        System.MarshalByRefObject Borland.Vcl.__n55dcf512b8b3d981086a5e3e.GetOwner()
        {
            return this.GetOwner();
        }

        /// <summary>
        /// Assign calls TPersistentHelper with this instance as the target. The typed copying is
        /// done in AssignTo, where this instance is the source.
        /// </summary>
        public virtual void Assign(System.MarshalByRefObject Source)
        {
            TPersistentHelper.Assign(this, Source);
        }

        public virtual string GetNamePath()
        {
            return TPersistentHelper.GetNamePath(this);
        }

        public virtual IDesignerNotify GetRootDesigner()
        {
            return TPersistentHelper.GetRootDesigner(this);
        }

        /// <summary>
        /// Each class-level method below gets MetaClass as Self and passes it unchanged to
        /// TObjectHelper.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }

        [return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
        public __na21253d601aa31a4612b438b ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        [Borland.Delphi.TMethod(4u)]
        public static string ClassName(MetaClass Self)
        {
            return TObjectHelper.ClassName(Self);
        }

        [Borland.Delphi.TMethod(4u)]
        public static bool ClassNameIs(MetaClass Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [Borland.Delphi.TMethod(4u)]
        [return: Borland.Delphi.TAliasType(typeof(__na21253d601aa31a4612b438b))]
        public static __na21253d601aa31a4612b438b ClassParent(MetaClass Self)
        {
            return TObjectHelper.ClassParent(Self);
        }

        [Borland.Delphi.TMethod(4u)]
        public static System.Type ClassInfo(MetaClass Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }

        [Borland.Delphi.TMethod(4u)]
        public static bool InheritsFrom(MetaClass Self, __na21253d601aa31a4612b438b AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }

        [Borland.Delphi.TMethod(4u)]
        public static System.Reflection.MemberInfo MethodAddress(MetaClass Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [Borland.Delphi.TMethod(4u)]
        public static string MethodName(MetaClass Self, System.Reflection.MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class MetaClass : __na21253d601aa31a4612b438b
        {
            public MetaClass()
            {
                // Records the type handle of TCRConnectionParameters, which ties this metaclass
                // object to that type.
                this.FInstanceTypeHandle = typeof(TCRConnectionParameters).TypeHandle;
            }

            static MetaClass()
            {
                // Creates the shared MetaClass instance in kk and then runs the outer class
                // constructor. The outer constructor in turn runs the one for CRConnectionPool.
                TCRConnectionParameters.MetaClass.kk = new TCRConnectionParameters.MetaClass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCRConnectionParameters).TypeHandle);
            }

            public virtual object __n44d8890f883820620ec58307()
            {
                // Builds the object with the public constructor, so a new instance starts with
                // MaxPoolSize at 100.
                object @as = (object)new TCRConnectionParameters();
                return @as;
            }
        }

        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }

        /// <summary>
        /// Message is passed by reference, so TObjectHelper.Dispatch can replace it for the caller.
        /// </summary>
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
    }
}
