namespace JallaRel.SecureBridge.Design
{
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using JallaRel.SecureBridge;
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using DelphiSystem = Borland.Delphi.Units.System;

    [TUnitNameAttribute("JallaRel.SecureBridge.Design.ScKeysFrame")]
    public partial class TScKeyEdit
    {
        private const TOpenOptions OpenOptionPathMustExist = (TOpenOptions)256;
        private const TOpenOptions OpenOptionFileMustExist = (TOpenOptions)512;

        /// <summary>
        /// Shows a save dialog and exports Key in the format picked by the 1-based FilterIndex. The
        /// filter order must match the case numbers used here.
        /// </summary>
        [TMethodAttribute(4u)]
        internal static bool ExportKey(j Self, TScKey Key, [In] string Filter, bool PublicOnly)
        {
            bool flag;
            TSaveDialog Q1;
            if (Key == null)
            {
                DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScKeysFrame.pas", 0x84);
            }
            flag = false;

            Q1 = new TSaveDialog(Forms.Application);
            try
            {
                Q1.Title = "Export key to...";
                Q1.FileName = "";
                Q1.Filter = Filter;
                // The path must exist. An existing file is not confirmed before being replaced.
                Q1.Options = Q1.Options | OpenOptionPathMustExist;

                if (Q1.Execute())
                {
                    TScKeyFormat keyFormat = default(TScKeyFormat);
                    string extension = "";
                    // Private export uses indexes 1 = SSH/.ssl, 2 = PKCS8/.pem and 3 = IETF/.ietf.
                    // Public export uses 1 = SSH/.pub and 2 = IETF/.ietfpub.
                    if (PublicOnly == false)
                    {
                        int filterIndex = Q1.FilterIndex;
                        switch (filterIndex)
                        {
                            case 1:
                                keyFormat = TScKeyFormat.kfDefault;
                                extension = ".ssl";
                                break;
                            case 2:
                                keyFormat = TScKeyFormat.kfPKCS8;
                                extension = ".pem";
                                break;
                            case 3:
                                keyFormat = TScKeyFormat.kfIETF;
                                extension = ".ietf";
                                break;
                            default:
                                DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScKeysFrame.pas", 160);
                                break;
                        }
                    }
                    else
                    {
                        int filterIndex = Q1.FilterIndex;
                        switch (filterIndex)
                        {
                            case 1:
                                keyFormat = TScKeyFormat.kfDefault;
                                extension = ".pub";
                                break;
                            case 2:
                                keyFormat = TScKeyFormat.kfIETF;
                                extension = ".ietfpub";
                                break;
                            default:
                                DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScKeysFrame.pas", 173);
                                break;
                        }
                    }
                    // The extension always comes from the chosen format and overrides whatever the
                    // user typed: "key.txt" saved as PKCS8 becomes "key.pem". Export uses an empty
                    // password, so the key is not enciphered; 3DES is the one cipher ExportTo takes.
                    Key.ExportTo(SysUtils.ChangeFileExt(Q1.FileName, extension), PublicOnly, "", TScSymmetricAlgorithm.saTripleDES, keyFormat, "");
                    flag = true;
                }
            }
            finally
            {
                // The dialog is freed even if the export throws. In that case the exception
                // propagates and no result is returned.
                Q1.Free();
            }
            return flag;
        }

        /// <summary>
        /// Returns true as soon as a file is picked, before ImportFrom runs. If the import throws,
        /// the exception propagates instead. The import uses an empty password, and its out value
        /// is ignored.
        /// </summary>
        [TMethodAttribute(4u)]
        public static bool ImportKey(j Self, TScKey Key)
        {
            bool flag;
            TOpenDialog Q1;
            if (Key == null)
            {
                DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScKeysFrame.pas", 0x6b);
            }
            flag = false;

            Q1 = new TOpenDialog(Forms.Application);
            try
            {
                (Q1 as TOpenDialog).Title = "Import key";
                (Q1 as TOpenDialog).FileName = "";
                (Q1 as TOpenDialog).Filter = "All formats |*.ssl;*.pem;*.ietf;*.pub;*.ietfpub|OpenSSL format (*.ssl)|*.ssl|PKCS8 format (*.pem)|*.pem|IETF format (*.ietf)|*.ietf|Public key (*.pub)|*.pub|Public IETF key (*.ietfpub)|*.ietfpub|All files (*.*)|*.*";
                (Q1 as TOpenDialog).Options = (Q1 as TOpenDialog).Options | OpenOptionPathMustExist | OpenOptionFileMustExist;
                if ((Q1 as TOpenDialog).Execute())
                {
                    flag = true;
                    string str;
                    Key.ImportFrom((Q1 as TOpenDialog).FileName, "", out str);
                }
            }
            finally
            {
                Q1.Free();
            }
            return flag;
        }

        [TMethodAttribute(4u)]
        public static bool ExportPublicKey(j Self, TScKey Key)
        {
            bool flag;
            // The order here must match ExportKey's public-only cases: 1 = SSH, 2 = IETF.
            string Filter = "OpenSSL format (*.pub)|*.pub|IETF format (*.ietfpub)|*.ietfpub";

            flag = ExportKey(Self, Key, Filter, true);
            return flag;
        }

        [TMethodAttribute(4u)]
        public static bool ExportPrivateKey(j Self, TScKey Key)
        {
            bool flag;
            // The order here must match ExportKey's private cases: 1 = SSH, 2 = PKCS8, 3 = IETF.
            string Filter = "OpenSSL format (*.ssl)|*.ssl|PKCS8 format (*.pem)|*.pem|IETF format (*.ietf)|*.ietf";

            flag = ExportKey(Self, Key, Filter, false);
            return flag;
        }

        public void Free()
        {
            TObjectHelper.Free(this);
        }

        public __na21253d601aa31a4612b438b ClassType()
        {
            __na21253d601aa31a4612b438b _na;
            _na = TObjectHelper.ClassType(this);
            return _na;
        }

        [TMethodAttribute(4u)]
        public static string ClassName(j Self)
        {
            string str;
            str = TObjectHelper.ClassName((__na21253d601aa31a4612b438b)Self);
            return str;
        }

        [TMethodAttribute(4u)]
        public static bool ClassNameIs(j Self, [In] string Name)
        {
            bool flag;
            flag = TObjectHelper.ClassNameIs((__na21253d601aa31a4612b438b)Self, Name);
            return flag;
        }

        [TMethodAttribute(4u)]
        public static __na21253d601aa31a4612b438b ClassParent(j Self)
        {
            __na21253d601aa31a4612b438b _na;
            _na = TObjectHelper.ClassParent((__na21253d601aa31a4612b438b)Self);
            return _na;
        }

        [TMethodAttribute(4u)]
        public static Type ClassInfo(j Self)
        {
            Type type;
            type = TObjectHelper.ClassInfo((__na21253d601aa31a4612b438b)Self);
            return type;
        }

        [TMethodAttribute(4u)]
        public static bool InheritsFrom(j Self, __na21253d601aa31a4612b438b AClass)
        {
            bool flag;
            flag = TObjectHelper.InheritsFrom((__na21253d601aa31a4612b438b)Self, AClass);
            return flag;
        }

        [TMethodAttribute(4u)]
        public static MemberInfo MethodAddress(j Self, [In] string AName)
        {
            MemberInfo info;
            info = TObjectHelper.MethodAddress((__na21253d601aa31a4612b438b)Self, AName);
            return info;
        }

        [TMethodAttribute(4u)]
        public static string MethodName(j Self, MemberInfo ACode)
        {
            string str;
            str = TObjectHelper.MethodName((__na21253d601aa31a4612b438b)Self, ACode);
            return str;
        }

        public object FieldAddress([In] string AName)
        {
            object objectToDispatch;
            objectToDispatch = TObjectHelper.FieldAddress(this, AName);
            return objectToDispatch;
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }

        static TScKeyEdit()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Units.ScKeysFrame).TypeHandle);
        }
    }
}
