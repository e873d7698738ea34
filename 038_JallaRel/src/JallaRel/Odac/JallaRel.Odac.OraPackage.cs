/*
 * Declares TOraPackage, a concrete component built on TCustomOraPackage, and a nested factory that
 * creates it. The class adds one browsable PackageName property that passes through to the base.
 * The factory records the instance type and a parent link, and builds TOraPackage components on
 * demand. Static constructors make sure the unit class and the component class initialize before
 * use.
 */
namespace JallaRel.Odac
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Borland.Delphi;
    using Borland.Delphi.Units;
    using JallaRel.Dac;
    using JallaRel.Odac.Units;

    [TUnitName("JallaRel.Odac.OraPackage")]
    public class TOraPackage : TCustomOraPackage
    {
        /// <summary>
        /// Runs the OraPackage unit's class constructor first, so unit-level setup is done before
        /// any TOraPackage exists.
        /// </summary>
        static TOraPackage()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraPackage).TypeHandle);
        }

        public TOraPackage(Component AOwner) : base(AOwner)
        {
        }

        [ComVisible(false), CLSCompliant(false)]
        public class OraPackageFactory : TCustomOraPackage.PackageFactoryBase
        { public static OraPackageFactory pq;
            static OraPackageFactory()
            {
                // The shared factory instance is stored in pq before TOraPackage's static
                // constructor is forced to run.
                pq = new TOraPackage.OraPackageFactory();
                RuntimeHelpers.RunClassConstructor(typeof(TOraPackage).TypeHandle);
            }

            public OraPackageFactory()
            {
                this.FInstanceTypeHandle = typeof(TOraPackage).TypeHandle;
                this.FClassParent = TCustomOraPackage.PackageFactoryBase.po;
            }

            public override object CreateInstance(Component AOwner)
            {
                // Lets code that holds only the factory create a package component owned by
                // AOwner.
                return new TOraPackage(AOwner);
            }
        }

		#region Exported Metadata
		/// <summary>
		/// Re-declares the base PackageName with Browsable(true) so it shows up in property
		/// editors; both accessors hand off to the base, so no value is stored here.
		/// </summary>
		[Browsable(true)]
		public string PackageName
		{
			get
			{
				string result = String.Empty;
		
				result = base.PackageName;
				return result;
		
			}
			[param: In]
				set
			{
				base.PackageName = value;
			}
		}
		#endregion
    }
}
