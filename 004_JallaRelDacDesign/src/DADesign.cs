/*
 * Design-time support for the data access components. TDAConnectionList asks the designer for
 * every component name of the connection class its subclass reports. It returns null when there is
 * none and the component directly when there is one; otherwise it shows a small modal list-box
 * picker near the edited component and resolves the chosen name back through the designer. The
 * editor classes reach a shared design-utilities class through FCRDesignUtilsClass. Some editors
 * add verbs that create loader columns or launch SQL monitoring tools.
 */
using Borland.Vcl;
using Borland.Vcl.Design;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Dac.Units;

namespace JallaRel.Dac.Design
{
    public abstract partial class TDAConnectionList : TCRConnectionList, System.IDisposable
    {
        /// <summary>
        /// Names gathered by StrProc during GetConnection; created in the constructor and freed
        /// once by Dispose.
        /// </summary>
        protected internal Borland.Vcl.TStrings Items;
        protected internal Borland.Vcl.TForm Form;
        /// <summary>
        /// Screen position computed in GetConnection before ShowModal and read by FormShow; only
        /// the branch where the designer root is a form assigns it.
        /// </summary>
        protected internal int FormLeft;
        protected internal int FormTop;
        /// <summary>
        /// Guards Dispose so Items is freed no more than once.
        /// </summary>
        protected internal bool Disposed_;

        internal void ListBoxDblClick(object Sender)
        {
            Form.ModalResult = TModalResult.mrOk;
        }
        
        /// <summary>
        /// Setting ModalResult closes the modal picker; Enter accepts the selected name, Escape
        /// cancels, and other keys are left to the list box.
        /// </summary>
        internal void ListBoxKeyPress(object Sender, ref char Key)
        {
            if (Key == '\r') { Form.ModalResult = TModalResult.mrOk; }
            else if (Key == '\x1b') { Form.ModalResult = TModalResult.mrCancel; }
        }
        
        /// <summary>
        /// Runs when the picker appears and moves it 20 pixels up and left of the stored position.
        /// </summary>
        internal void FormShow(object Sender)
        {
            Form.Left = FormLeft - 20;
            Form.Top = FormTop - 20;
        }
        
        /// <summary>
        /// Callback for GetComponentNames, which invokes it with one name per matching component.
        /// </summary>
        protected internal void StrProc(string S)
        {
            Items.Add(S);
        }
        
        public TDAConnectionList() 
        {
            Items = new TStringList();
        }


        public virtual void Dispose()
        {
            if (!Disposed_)
            {
                Items.Free();
                Disposed_ = true;
            }
        }

        public TCustomDAConnection GetConnection(System.ComponentModel.Component Component, Borland.Vcl.Design.IDesigner Designer)
        {
            // Type data for the connection class reported by the subclass, which filters the names
            // the designer enumerates.
            TTypeData td = new TTypeData(GetConnectionType().InstanceType());
            ((IDesigner60)Designer).GetComponentNames(td, StrProc);
            if (Items.Count == 0)
            {
                return null;
            }
            else if (Items.Count == 1)
            {
                return ((IDesigner60)Designer).GetComponent(Items[0]) as TCustomDAConnection;
            }
            else
            {
                // Two or more candidates remain, so the user picks one from a temporary form.
                Form = new Borland.Vcl.TForm(null);
                Borland.Vcl.TListBox ListBox = new Borland.Vcl.TListBox(Form);
                Form.BorderStyle = Borland.Vcl.TFormBorderStyle.bsSizeToolWin;
                Borland.Vcl.TPoint P;
                if (((IDesigner60)Designer).GetRoot() is Borland.Vcl.TForm)
                {
                    // DesignInfo packs a design-time position into 32 bits, and the ushort casts
                    // take the low half as X and the high half as Y; that root point is then
                    // converted to screen coordinates.
                    P = ((Borland.Vcl.TForm)((IDesigner60)Designer).GetRoot()).ClientToScreen(
                      Borland.Vcl.TPoint.Create(
                        (ushort)Borland.Vcl.TComponentHelper.get_DesignInfo(((IDesigner60)Designer).GetRoot()),
                        (ushort)(Borland.Vcl.TComponentHelper.get_DesignInfo(((IDesigner60)Designer).GetRoot()) >> 16)));
                    // With screen point P = (300, 200) and component DesignInfo 0x00500030 (high
                    // 80, low 48), FormLeft = 300 + 80 - 41 = 339 and FormTop = 200 + 48 - 5 =
                    // 243. FormShow then places the form at 319, 223.
                    FormLeft = P.X + (ushort)(Borland.Vcl.TComponentHelper.get_DesignInfo(Component) >> 16) - 41;
                    FormTop = P.Y + (ushort)Borland.Vcl.TComponentHelper.get_DesignInfo(Component) - 5;
                }
                else
                {
                    P = Borland.Vcl.TPoint.Create(
                        (ushort)Borland.Vcl.TComponentHelper.get_DesignInfo(((IDesigner60)Designer).GetRoot()),
                        (ushort)(Borland.Vcl.TComponentHelper.get_DesignInfo(((IDesigner60)Designer).GetRoot()) >> 16));
                }
                Form.Width = 124;
                Form.Height = 180;
                Form.Caption = "Connection List";
                Form.InsertControl(ListBox);
                // The list box gets the same order as Items, so ItemIndex maps straight back to a
                // name.
                ListBox.Items.Assign(Items);
                ListBox.Align = Borland.Vcl.TAlign.alClient;
                // Preselects the first entry so pressing Enter immediately returns a connection.
                ListBox.ItemIndex = 0;
                ListBox.OnDblClick = ListBoxDblClick;
                ListBox.OnKeyPress = ListBoxKeyPress;
                Form.OnShow = FormShow;
                TCustomDAConnection Result;
                // Blocks until a handler sets ModalResult or the form is closed; any result other
                // than mrOk yields null.
                if (Form.ShowModal() == (int)Borland.Vcl.TModalResult.mrOk)
                {
                    Result = ((IDesigner60)Designer).GetComponent(Items[ListBox.ItemIndex]) as TCustomDAConnection;
                }
                else
                {
                    Result = null;
                }
                // Freeing the form also frees the list box it owns, so the selection is read
                // before this.
                Form.Free();
                return Result;
            }
        }
    }


    public partial class TDAComponentEditor : TCRComponentEditor
    {
        internal TDADesignUtilsAlias.k GetDADesignUtilsClass()
        {
            // The as-cast yields null when the stored utilities class is not of the expected kind.
            return FCRDesignUtilsClass as TDADesignUtilsAlias.k;
        }
        protected internal TDADesignUtilsAlias.k DADesignUtilsClass
        {
            get { return GetDADesignUtilsClass(); }
        }
        
        public TDAComponentEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }
    }

    public partial class TDAConnectionEditor : TDAComponentEditor
    {
        public TDAConnectionEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }
    }

    public partial class TDASQLEditor : TDAComponentEditor
    {
        public TDASQLEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }
    }

    public partial class TDAScriptEditor : TDAComponentEditor
    {
        public TDAScriptEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }
    }

    public partial class TDAUpdateSQLEditor : TDAComponentEditor
    {
        public TDAUpdateSQLEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }
    }

    public partial class TDADataSetEditor : TCRDataSetEditor
    {
        internal TDADesignUtilsAlias.k GetDADesignUtilsClass()
        {
            return FCRDesignUtilsClass as TDADesignUtilsAlias.k;
        }
        
        protected internal override void ShowDataEditor()
        {
            // Opens the data editor form for this dataset with the shared utilities class and an
            // empty final argument.
            JallaRel.Dac.Design.Units.CRDesign.ShowEditor(
                TDADataEditorForm.MetaClass.Instance, FCRDesignUtilsClass, Component, Designer, "");
        }

        protected internal TDADesignUtilsAlias.k DADesignUtilsClass
        {
            get { return GetDADesignUtilsClass(); }
        }
        
        public TDADataSetEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }
    }

    
    public partial class TDALoaderEditor : TDAComponentEditor
    {
        protected internal override void InitVerbs()
        {
            // Base verbs are registered first, so "Create Columns" follows them in verb order.
            base.InitVerbs();
            AddVerb("Create Columns", CreateColumns);
        }
        
        protected internal void ShowColEditor()
        {
        }
        
        protected internal void CreateColumns()
        {
            // Columns are created without asking when none exist; otherwise they are recreated
            // only if the user answers Yes.
            if ((Component as TDALoader).Columns.Count == 0 || Borland.Vcl.Units.Dialogs.MessageDlg("Do you want recreate columns for table " + 
                  (Component as TDALoader).TableName + "?", Borland.Vcl.TMsgDlgType.mtConfirmation,
                  Borland.Vcl.TMsgDlgButtons.mbYes | Borland.Vcl.TMsgDlgButtons.mbNo, 0) == (int)Borland.Vcl.TModalResult.mrYes)
            {
                (Component as TDALoader).CreateColumns();
                ShowColEditor();
            }
        }
        
        public TDALoaderEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }
    }

    public partial class TDASQLMonitorEditor : TDAComponentEditor
    {
        protected internal void RunDBMonitor()
        {
            string Filename = DBMonitorClient.WhereMonitor();
            // Opens the program path returned by WhereMonitor through the Windows shell.
            Borland.Vcl.Units.ShellAPI.ShellExecute(System.IntPtr.Zero, "open", Filename, "", "", Borland.Vcl.Units.Windows.SW_SHOW);
        }
        
        protected internal void RunSQLMonitor()
        {
            Borland.Vcl.Units.ShellAPI.ShellExecute(System.IntPtr.Zero, "open", "sqlmon.exe", "", "", Borland.Vcl.Units.Windows.SW_SHOW);
        }

        /// <summary>
        /// The base verbs are not added. DBMonitor takes index 0 only when HasMonitor reports it;
        /// otherwise SQL Monitor is first.
        /// </summary>
        protected internal override void InitVerbs()
        {
            if (DBMonitorClient.HasMonitor())
            {
                AddVerb("Run DBMonitor...", RunDBMonitor);
            }
            AddVerb("Run SQL Monitor...", RunSQLMonitor);
        }

        /// <summary>
        /// Double-clicking the component runs whichever verb is at index 0.
        /// </summary>
        public override void Edit()
        {
            if (GetVerbCount() > 0)
            {
                ExecuteVerb(0);
            }
        }
        
        public TDASQLMonitorEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }
    }

    
    internal struct TComponentPropInfo
    {
        public System.ComponentModel.Component Component;
        public System.Reflection.MemberInfo PropInfo;
    }

    public class TDesignMacros : TMacros
    {
        /// <summary>
        /// Only clears the macro collection; the SQL argument is neither read nor changed.
        /// </summary>
        public void Scan(ref string SQL)
        {
            Clear();
        }
        
        public TDesignMacros(System.MarshalByRefObject Owner) : base(Owner)
        {
        }
    }
}
