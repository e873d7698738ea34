/*
 * Static helpers that save a key to a file or load one from a file through the VCL file dialogs.
 * ExportPublicKey and ExportPrivateKey each pass their own filter list to ExportKey. ExportKey
 * maps the chosen filter position to a key format and file extension and then calls ExportTo.
 * ImportKey hands the chosen file to ImportFrom. The remaining members forward to TObjectHelper.
 */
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
        /// <summary>
        /// Flags OR'd into the dialog's default Options: the folder must already exist, and for
        /// import the file as well.
        /// </summary>
        private const TOpenOptions OpenOptionPathMustExist = (TOpenOptions)256;
        private const TOpenOptions OpenOptionFileMustExist = (TOpenOptions)512;

        /// <summary>
        /// Returns true when the user confirmed the dialog and ExportTo returned, and false when
        /// the dialog was cancelled; the dialog is freed in every case. A null Key makes the
        /// 'Assertion failure' call before the dialog is created.
        /// </summary>
        [TMethodAttribute(4u)]
        internal static bool ExportKey(j Self, TScKey Key, [In] string Filter, bool PublicOnly)
        {
            bool result;
            TSaveDialog dialog;
            if (Key == null)
            {
                DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScKeysFrame.pas", 0x84);
            }
            result = false;

            dialog = new TSaveDialog(Forms.Application);
            try
            {
                dialog.Title = "Export key to...";
                dialog.FileName = "";
                dialog.Filter = Filter;
                dialog.Options = dialog.Options | OpenOptionPathMustExist;

                if (dialog.Execute())
                {
                    TScKeyFormat keyFormat = default(TScKeyFormat);
                    string extension = "";
                    // FilterIndex is 1-based and follows the order of entries in Filter, so these
                    // cases must stay in step with the filter strings in ExportPrivateKey and
                    // ExportPublicKey: private index 2 gives PKCS8 with .pem, public index 2 gives
                    // IETF with .ietfpub.
                    if (PublicOnly == false)
                    {
                        int filterIndex = dialog.FilterIndex;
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
                            // In either switch an index outside the cases makes the 'Assertion
                            // failure' call; past it, keyFormat keeps its default value and
                            // extension stays empty.
                            default:
                                DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScKeysFrame.pas", 160);
                                break;
                        }
                    }
                    else
                    {
                        int filterIndex = dialog.FilterIndex;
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
                    Key.ExportTo(SysUtils.ChangeFileExt(dialog.FileName, extension), PublicOnly, "", TScSymmetricAlgorithm.saTripleDES, keyFormat, "");
                    result = true;
                }
            }
            finally
            {
                dialog.Free();
            }
            return result;
        }

        /// <summary>
        /// Returns true once a file is chosen; an exception from ImportFrom propagates instead of
        /// returning. The chosen filter does not select a format, because only the file name
        /// reaches ImportFrom.
        /// </summary>
        [TMethodAttribute(4u)]
        public static bool ImportKey(j Self, TScKey Key)
        {
            bool result;
            TOpenDialog dialog;
            if (Key == null)
            {
                DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScKeysFrame.pas", 0x6b);
            }
            result = false;

            dialog = new TOpenDialog(Forms.Application);
            try
            {
                dialog.Title = "Import key";
                dialog.FileName = "";
                // The first entry lists every extension ExportKey can write, and the last one
                // allows any file.
                dialog.Filter = "All formats |*.ssl;*.pem;*.ietf;*.pub;*.ietfpub|OpenSSL format (*.ssl)|*.ssl|PKCS8 format (*.pem)|*.pem|IETF format (*.ietf)|*.ietf|Public key (*.pub)|*.pub|Public IETF key (*.ietfpub)|*.ietfpub|All files (*.*)|*.*";
                dialog.Options = dialog.Options | OpenOptionPathMustExist | OpenOptionFileMustExist;
                if (dialog.Execute())
                {
                    result = true;
                    string comment;
                    // Imported with an empty password; the comment read along with the key is
                    // discarded.
                    Key.ImportFrom(dialog.FileName, "", out comment);
                }
            }
            finally
            {
                dialog.Free();
            }
            return result;
        }

        [TMethodAttribute(4u)]
        public static bool ExportPublicKey(j Self, TScKey Key)
        {
            // Entry order fixes the FilterIndex values that ExportKey switches on: 1 is .pub and 2
            // is .ietfpub.
            string Filter = "OpenSSL format (*.pub)|*.pub|IETF format (*.ietfpub)|*.ietfpub";

            return ExportKey(Self, Key, Filter, true);
        }

        [TMethodAttribute(4u)]
        public static bool ExportPrivateKey(j Self, TScKey Key)
        {
            // Index 1 is .ssl, 2 is .pem and 3 is .ietf, matching the private-key cases in
            // ExportKey.
            string Filter = "OpenSSL format (*.ssl)|*.ssl|PKCS8 format (*.pem)|*.pem|IETF format (*.ietf)|*.ietf";

            return ExportKey(Self, Key, Filter, false);
        }

        /// <summary>
        /// This method and the ones below pass this instance, or Self cast to
        /// __na21253d601aa31a4612b438b, straight to the matching TObjectHelper method.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }

        public __na21253d601aa31a4612b438b ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        [TMethodAttribute(4u)]
        public static string ClassName(j Self)
        {
            return TObjectHelper.ClassName((__na21253d601aa31a4612b438b)Self);
        }

        [TMethodAttribute(4u)]
        public static bool ClassNameIs(j Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs((__na21253d601aa31a4612b438b)Self, Name);
        }

        [TMethodAttribute(4u)]
        public static __na21253d601aa31a4612b438b ClassParent(j Self)
        {
            return TObjectHelper.ClassParent((__na21253d601aa31a4612b438b)Self);
        }

        [TMethodAttribute(4u)]
        public static Type ClassInfo(j Self)
        {
            return TObjectHelper.ClassInfo((__na21253d601aa31a4612b438b)Self);
        }

        [TMethodAttribute(4u)]
        public static bool InheritsFrom(j Self, __na21253d601aa31a4612b438b AClass)
        {
            return TObjectHelper.InheritsFrom((__na21253d601aa31a4612b438b)Self, AClass);
        }

        [TMethodAttribute(4u)]
        public static MemberInfo MethodAddress(j Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress((__na21253d601aa31a4612b438b)Self, AName);
        }

        [TMethodAttribute(4u)]
        public static string MethodName(j Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName((__na21253d601aa31a4612b438b)Self, ACode);
        }

        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }

        /// <summary>
        /// Runs the class constructor of Units.ScKeysFrame before this type is first used.
        /// </summary>
        static TScKeyEdit()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Units.ScKeysFrame).TypeHandle);
        }
    }
}
