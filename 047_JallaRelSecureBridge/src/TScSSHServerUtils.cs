/*
 * Gives TScSSHServerUtils static entry points into a TScSSHServer and a TObject-like method set.
 * CheckUserPass and CheckUserKey take a context object and a server and pass the client info, the
 * credential and the Accept flag straight to that server's own check, so its answer comes back
 * through Accept. The remaining members pass each call on to TObjectHelper, either with this
 * instance or with the context object as Self.
 */
namespace JallaRel.SecureBridge {
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.SecureBridge.Units;
    
    
    [TUnitNameAttribute("JallaRel.SecureBridge.ScSSHServer")]
    public partial class TScSSHServerUtils {
        
        /// <summary>
        /// The server's CheckUserPass decides; Accept keeps whatever the caller set if that check
        /// leaves it unchanged, so callers should set it to false first.
        /// </summary>
        [TMethodAttribute(4)]
        public static void CheckUserPass(TScSSHServerUtils.ServerUtilsContext Self, TScSSHServer Obj, TScSSHClientInfo ClientInfo, [System.Runtime.InteropServices.InAttribute()] string Password, ref bool Accept) {
            Obj.CheckUserPass(ClientInfo, Password, ref Accept);
        }
        
        /// <summary>
        /// Same contract as CheckUserPass, but the server is given the key that the signature check
        /// produced.
        /// </summary>
        [TMethodAttribute(4)]
        public static void CheckUserKey(TScSSHServerUtils.ServerUtilsContext Self, TScSSHServer Obj, TScSSHClientInfo ClientInfo, TScKey Key, ref bool Accept) {
            Obj.CheckUserKey(ClientInfo, Key, ref Accept);
        }
        
        /// <summary>
        /// Looks up a field by name on this instance via TObjectHelper.
        /// </summary>
        public object FieldAddress([System.Runtime.InteropServices.InAttribute()] string AName) {
            return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
        }
        
        public void Free() {
            TObjectHelper.Free(this);
        }
        
        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public ClassReference ClassType() {
            return TObjectHelper.ClassType(this);
        }
        
        /// <summary>
        /// The class-level queries below act on the Self context object, not on an instance of this
        /// class.
        /// </summary>
        [TMethodAttribute(4)]
        public static string ClassName(TScSSHServerUtils.ServerUtilsContext Self) {
            return TObjectHelper.ClassName(Self);
        }
        
        [TMethodAttribute(4)]
        public static bool ClassNameIs(TScSSHServerUtils.ServerUtilsContext Self, [System.Runtime.InteropServices.InAttribute()] string Name) {
            return TObjectHelper.ClassNameIs(Self, Name);
        }
        
        [TMethodAttribute(4)]
        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public static ClassReference ClassParent(TScSSHServerUtils.ServerUtilsContext Self) {
            return TObjectHelper.ClassParent(Self);
        }
        
        [TMethodAttribute(4)]
        public static System.Type ClassInfo(TScSSHServerUtils.ServerUtilsContext Self) {
            return TObjectHelper.ClassInfo(Self);
        }
        
        [TMethodAttribute(4)]
        public static bool InheritsFrom(TScSSHServerUtils.ServerUtilsContext Self, ClassReference AClass) {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }
        
        [TMethodAttribute(4)]
        public static System.Reflection.MemberInfo MethodAddress(TScSSHServerUtils.ServerUtilsContext Self, [System.Runtime.InteropServices.InAttribute()] string AName) {
            return TObjectHelper.MethodAddress(Self, AName);
        }
        
        [TMethodAttribute(4)]
        public static string MethodName(TScSSHServerUtils.ServerUtilsContext Self, System.Reflection.MemberInfo ACode) {
            return TObjectHelper.MethodName(Self, ACode);
        }
        
        public void Dispatch(ref object Message) {
            TObjectHelper.Dispatch(this, ref Message);
        }
        
        /// <summary>
        /// Forces the ScSSHServer unit type's initializer to run before this class is used.
        /// </summary>
        static TScSSHServerUtils() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSHServer).TypeHandle);
        }
        
        public TScSSHServerUtils() {
        }
    }
}
