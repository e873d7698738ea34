/*
 * Holds three integer key-size bounds, a minimum, a maximum and a skip value, that callers can
 * read and change through properties. Its object-model members pass the instance, or a
 * KeySizesFactory argument, straight to the matching TObjectHelper call. Its static constructor
 * makes the ScSymmetricAlgorithm unit type finish its static setup before this class is first
 * used.
 */
namespace JallaRel.SecureBridge {
    using Borland.Delphi;
    using Borland.Delphi.System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Borland.Vcl;
    
    
    [TUnitNameAttribute(@"JallaRel.SecureBridge.ScSymmetricAlgorithm")]
    public partial class TKeySizes {
        
        internal int FMaxSize;
        
        internal int FMinSize;
        
        internal int FSkipSize;
        
        /// <summary>
        /// Stores the values exactly as given, with no check that MinSize is at most MaxSize or
        /// that SkipSize is positive; for example, (448, 64, 0) is kept unchanged.
        /// </summary>
        public TKeySizes(int MinSize, int MaxSize, int SkipSize) {
            this.FMinSize = MinSize;
            this.FMaxSize = MaxSize;
            this.FSkipSize = SkipSize;
        }
        
        /// <summary>
        /// Browsable(false) hides each of these properties from design-time property grids; every
        /// setter writes straight to its field without validation, so the bounds can change after
        /// construction.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int MaxSize {
            get {
                return FMaxSize;
            }
            set {
                this.FMaxSize = value;
            }
        }
        
        [System.ComponentModel.Browsable(false)]
        public int MinSize {
            get {
                return FMinSize;
            }
            set {
                this.FMinSize = value;
            }
        }
        
        [System.ComponentModel.Browsable(false)]
        public int SkipSize {
            get {
                return FSkipSize;
            }
            set {
                this.FSkipSize = value;
            }
        }
        
        /// <summary>
        /// The instance is handed to TObjectHelper.Free, so what releasing involves is decided
        /// there.
        /// </summary>
        public void Free() {
            TObjectHelper.Free(this);
        }
        
        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public ClassReference ClassType() {
            return TObjectHelper.ClassType(this);
        }
        
        /// <summary>
        /// These static members take a KeySizesFactory as Self rather than a TKeySizes and pass it
        /// unchanged to the matching TObjectHelper call.
        /// </summary>
        [TMethodAttribute(4)]
        public static string ClassName(KeySizesFactory Self) {
            return TObjectHelper.ClassName(Self);
        }
        
        [TMethodAttribute(4)]
        public static bool ClassNameIs(KeySizesFactory Self, [In()] string Name) {
            return TObjectHelper.ClassNameIs(Self, Name);
        }
        
        [TMethodAttribute(4)]
        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public static ClassReference ClassParent(KeySizesFactory Self) {
            return TObjectHelper.ClassParent(Self);
        }
        
        [TMethodAttribute(4)]
        public static System.Type ClassInfo(KeySizesFactory Self) {
            return TObjectHelper.ClassInfo(Self);
        }
        
        [TMethodAttribute(4)]
        public static bool InheritsFrom(KeySizesFactory Self, ClassReference AClass) {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }
        
        [TMethodAttribute(4)]
        public static System.Reflection.MemberInfo MethodAddress(KeySizesFactory Self, [In()] string AName) {
            return TObjectHelper.MethodAddress(Self, AName);
        }
        
        [TMethodAttribute(4)]
        public static string MethodName(KeySizesFactory Self, System.Reflection.MemberInfo ACode) {
            return TObjectHelper.MethodName(Self, ACode);
        }
        
        /// <summary>
        /// Looks the field up by name on this instance through TObjectHelper.
        /// </summary>
        public object FieldAddress([In()] string AName) {
            return TObjectHelper.FieldAddress(this, AName);
        }
        
        public void Dispatch(ref object Message) {
            TObjectHelper.Dispatch(this, ref Message);
        }
        
        /// <summary>
        /// Forcing the ScSymmetricAlgorithm unit type's class constructor here runs its static
        /// initialization before any TKeySizes member is first used.
        /// </summary>
        static TKeySizes() {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSymmetricAlgorithm).TypeHandle);
        }
    }
}
