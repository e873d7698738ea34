namespace JallaRel.SecureBridge {
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.SecureBridge.Units;
    
    
    [TUnitNameAttribute("JallaRel.SecureBridge.ScSSHServer")]
    public partial class TScSSHServerUtils {
        
        /// <summary>
        /// Forwards to the server object, which sets Accept; Accept keeps its incoming value if the
        /// server leaves it unchanged.
        /// </summary>
        [TMethodAttribute(4)]
        public static void CheckUserPass(TScSSHServerUtils.ServerUtilsContext Self, TScSSHServer Obj, TScSSHClientInfo ClientInfo, [System.Runtime.InteropServices.InAttribute()] string Password, ref bool Accept) {
            Obj.CheckUserPass(ClientInfo, Password, ref Accept);
        }
        
        /// <summary>
        /// Same forwarding for public key checks; the key stays owned by the caller, which frees it
        /// after the call.
        /// </summary>
        [TMethodAttribute(4)]
        public static void CheckUserKey(TScSSHServerUtils.ServerUtilsContext Self, TScSSHServer Obj, TScSSHClientInfo ClientInfo, TScKey Key, ref bool Accept) {
            Obj.CheckUserKey(ClientInfo, Key, ref Accept);
        }
        
        /// <summary>
        /// The remaining members forward to TObjectHelper so this class offers the Delphi TObject
        /// methods.
        /// </summary>
        public object FieldAddress([System.Runtime.InteropServices.InAttribute()] string AName) {
            object result = Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
            return result;
        }
        
        public void Free() {
            TObjectHelper.Free(this);
        }
        
        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public ClassReference ClassType() {
            ClassReference result = TObjectHelper.ClassType(this);
            return result;
        }
        
        [TMethodAttribute(4)]
        public static string ClassName(TScSSHServerUtils.ServerUtilsContext Self) {
            string result = TObjectHelper.ClassName(Self);
            return result;
        }
        
        [TMethodAttribute(4)]
        public static bool ClassNameIs(TScSSHServerUtils.ServerUtilsContext Self, [System.Runtime.InteropServices.InAttribute()] string Name) {
            bool result = TObjectHelper.ClassNameIs(Self, Name);
            return result;
        }
        
        [TMethodAttribute(4)]
        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public static ClassReference ClassParent(TScSSHServerUtils.ServerUtilsContext Self) {
            ClassReference result = TObjectHelper.ClassParent(Self);
            return result;
        }
        
        [TMethodAttribute(4)]
        public static System.Type ClassInfo(TScSSHServerUtils.ServerUtilsContext Self) {
            System.Type result = TObjectHelper.ClassInfo(Self);
            return result;
        }
        
        [TMethodAttribute(4)]
        public static bool InheritsFrom(TScSSHServerUtils.ServerUtilsContext Self, ClassReference AClass) {
            bool result = TObjectHelper.InheritsFrom(Self, AClass);
            return result;
        }
        
        [TMethodAttribute(4)]
        public static System.Reflection.MemberInfo MethodAddress(TScSSHServerUtils.ServerUtilsContext Self, [System.Runtime.InteropServices.InAttribute()] string AName) {
            System.Reflection.MemberInfo result = TObjectHelper.MethodAddress(Self, AName);
            return result;
        }
        
        [TMethodAttribute(4)]
        public static string MethodName(TScSSHServerUtils.ServerUtilsContext Self, System.Reflection.MemberInfo ACode) {
            string result = TObjectHelper.MethodName(Self, ACode);
            return result;
        }
        
        public void Dispatch(ref object Message) {
            TObjectHelper.Dispatch(this, ref Message);
        }
        
        /// <summary>
        /// Runs the ScSSHServer unit's class constructor first so unit-level state exists before
        /// this class is used.
        /// </summary>
        static TScSSHServerUtils() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSHServer).TypeHandle);
        }
        
        public TScSSHServerUtils() {
        }
    }
}
