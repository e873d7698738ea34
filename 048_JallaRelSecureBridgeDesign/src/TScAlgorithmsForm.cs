using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Borland.Design.DesignIntf;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Design.DesignEditors;
using Borland.Design.DesignWindows;
using Borland.Studio.VCL.Design;
using Borland.Vcl;
using Borland.Vcl.Design.ImageListEditor;
using Borland.Vcl.Design.IDEImageList;
using Borland.Vcl.Units;
using JallaRel.SecureBridge.Design.Units;

namespace JallaRel.SecureBridge.Design
{
    /// <summary>
    /// Dual-list editor for a component's SSH cipher, SSH host key algorithm or TLS cipher suite
    /// collection; FCurType and FCollection must be set before the lists are filled or saved.
    /// </summary>
    public class TScAlgorithmsForm : TScDualListEditorForm
    {
        public TScAlgorithmsForm(System.ComponentModel.Component Owner)
            : base(Owner)
        {
        }

        [TIdentifier("CreateNew")]
        public TScAlgorithmsForm(System.ComponentModel.Component AOwner, int Dummy = 0, [In] Borland.Vcl.TCustomForm.__n0be0df517a220723ab663310 Overload = default(Borland.Vcl.TCustomForm.__n0be0df517a220723ab663310))
            : base(AOwner, Dummy, Overload)
        {
        }

        internal Type FCurType;

        internal TScCollection FCollection;

        protected internal override bool DoSave()
        {
            bool Result = true;
            // Reaching this point without a collection raises an assertion failure rather than
            // saving to nothing.
            if (FCollection == null)
                Borland.Delphi.Units.System.@__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScCollectionEditor.pas", 146);
            // Items are joined with commas and no spaces, in destination-list order, so the saved
            // order is the order the developer arranged; an empty list saves an empty string.
            string Algs = "";
            int I;
            int LastIndex = DstList.Items.Count - 1;
            for (I = 0; (I <= LastIndex); I++)
            {
                if (I > 0)
                    Algs += ",";
                Algs += DstList.Items.get_Strings(I);
            }
            // AsString is set through the concrete type because each collection kind defines its
            // own; a collection of any other kind is left unchanged while the method still reports
            // success.
            if (FCollection is TScSSHCiphers)
            {
                ((TScSSHCiphers)FCollection).AsString = Algs;
            }
            else
            {
                if (FCollection is TScSSHHostKeyAlgorithms)
                {
                    ((TScSSHHostKeyAlgorithms)FCollection).AsString = Algs;
                }
                else
                {
#if SSL_CLIENT
                    if (FCollection is TScSSLCipherSuites)
                        ((TScSSLCipherSuites)FCollection).AsString = Algs;
#endif
                }
            }
            return Result;
        }

        protected internal override void GetSrcListItems(TStrings Items)
        {
            if (FCollection == null)
                Borland.Delphi.Units.System.@__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScCollectionEditor.pas", 183);
            int I;
            // The enum's declared bounds drive the loop, so every value of the current algorithm
            // type is offered in the source list, in declaration order.
            int FirstValue = (int)(TypInfo.GetTypeData(FCurType).MinValue());
            int LastValue = (int)(TypInfo.GetTypeData(FCurType).MaxValue());
            for (I = FirstValue; (I <= LastValue); I++)
            {
                // FCurType picks which name converter is used; a type other than these three adds
                // nothing, leaving the source list empty.
                if (Equals(FCurType, typeof(TScSymmetricAlgorithm)))
                {
                    // Each ordinal is narrowed to byte before the cast, so this relies on the enum
                    // fitting in a byte.
                    Items.Add(CipherFactory.AlgorithmToSSH2Name(CipherFactory.CipherFactoryActivator.Instance, (TScSymmetricAlgorithm)(byte)I));
                }
                else
                {
                    if (Equals(FCurType, typeof(TScAsymmetricAlgorithm)))
                    {
                        Items.Add(CipherFactory.PublicKeyAlgorithmToSSH2Name(CipherFactory.CipherFactoryActivator.Instance, (TScAsymmetricAlgorithm)(byte)I));
                    }
                    else
                    {
#if SSL_CLIENT
                        if (Equals(FCurType, typeof(TScSSLCipherAlgorithm)))
                            Items.Add(TCipherSuites.CipherAlgorithmToName(TCipherSuites.__n46c3284cf030d8f6328733a6.__nb235c1e93c71e7796b98d39c, (TScSSLCipherAlgorithm)(byte)I));
#endif
                    }
                }
            }
        }

        protected internal override void GetDstListItems(TStrings Items)
        {
            if (FCollection == null)
                Borland.Delphi.Units.System.@__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScCollectionEditor.pas", 167);
            int I;
            // The destination list starts from the collection's current items, each shown by its
            // own AsString text, so reopening the editor reflects what was last saved.
            int LastIndex = ((Borland.Vcl.TCollection)FCollection).Count - 1;
            for (I = 0; (I <= LastIndex); I++)
            {
                if (FCollection is TScSSHCiphers)
                {
                    Items.Add(((TScSSHCipherItem)(object)((Borland.Vcl.TCollection)(TScSSHCiphers)FCollection).get_Items(I)).AsString);
                }
                else
                {
                    if (FCollection is TScSSHHostKeyAlgorithms)
                    {
                        Items.Add(((TScSSHHostKeyAlgorithmItem)(object)((Borland.Vcl.TCollection)(TScSSHHostKeyAlgorithms)FCollection).get_Items(I)).AsString);
                    }
                    else
                    {
#if SSL_CLIENT
                        if (FCollection is TScSSLCipherSuites)
                            Items.Add(((TScSSLCipherSuiteItem)(object)((Borland.Vcl.TCollection)(TScSSLCipherSuites)FCollection).get_Items(I)).AsString);
#endif
                    }
                }
            }
        }

        protected internal override System.ComponentModel.Component GetComponent()
        {
            System.ComponentModel.Component Result;
            if (FCollection != null)
            {
                // The component owning the collection is the one the designer treats as edited;
                // with no collection there is none.
                Result = (System.ComponentModel.Component)(object)((Borland.Vcl.TCollection)FCollection).Owner();
            }
            else
            {
                Result = null;
            }
            return Result;
        }

        [Browsable(false)]
        public TScCollection Collection
        {
            get
            {
                return FCollection;
            }
            set
            {
                    FCollection = value;
            }
        }

        static TScAlgorithmsForm()
        {
            // Running the unit's class constructor first makes sure its static setup is done
            // before this form is used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Design.Units.ScCollectionEditor).TypeHandle);
        }
    }
}
