using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
using JallaRel.XData;
using JallaRel.XEditors;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace JallaRel.DbTools.Wizards.TableMaintenance
{

    public partial class TableMaintenanceObjectPage : ScalableControl, IWizardPage
    {
        private ObjectSelectControl ocTables;

        // отображать все таблицы
        private CheckBox chkShowAll;

        private Container components = null;

        	#pragma warning disable 1591

	    // состояние задачи
	    private bool m_IsBusy;

	    private TablesHierarchy m_Hierarchy;

	    private EventHandler m_ShowAllChanged;

	    private NodeEventHandler m_OperationFinished;

	    private AsyncErrorHandler m_AsyncError;

	    private EventHandler m_ShowAllCheckChanged;

	    // обновлять дерево при открытии очередной страницы
	    private bool m_RefreshTree;

	    // занести в список дерева только текущую базу
	    private bool m_FillCurContextOnly;
	    private INode m_CurrentNode;

	    // мастер
	    private TableMaintenanceWizard m_Wizard;

	    // защита типа "вошли дважды"
	    private bool m_InTreeRestoring;

	    public new event EventHandler CanContinueChanged;

	    public new event EventHandler ImmediateChanges;

		#pragma warning restore 1591

        public TableMaintenanceObjectPage()
        {
            InitializeComponent();
            InitializeComponent2();

            m_OperationFinished = new NodeEventHandler(m_Hierarchy_RefreshFinished);
            m_ShowAllChanged = new EventHandler(m_Hierarchy_RefreshChanged);
            m_AsyncError = new AsyncErrorHandler(m_Hierarchy_AsyncError);
            m_ShowAllCheckChanged = new EventHandler(chkShowAll_CheckedChanged);
            chkShowAll.CheckedChanged += m_ShowAllCheckChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public string Caption
        {
            get
            {
                return MySql.MySqlSR.MaintenanceWizard_ObjectPage_Caption;
            }
        }

        public string Description
        {
            get
            {
                return MySql.MySqlSR.MaintenanceWizard_ObjectPage_Description;
            }
        }

        public bool CanContinue
        {
            get
            {
                return ocTables.SelectedObjectsCount > 0 && !m_Hierarchy.IsRefreshing && !m_IsBusy;
            }
        }

        public string HelpKeyword
        {
            get
            {
                return HelpKeywords.MaintenanceObjectPage;
            }
        }

        public void LoadState(IWizard wizard)
        {
            if (m_Wizard != null)
            {
                return;
            }

            // сохраняем ссылку на мастер
            m_Wizard = wizard as TableMaintenanceWizard;

            // если у нас нет мастера то все,делать нечего
            // нечего делать
            if (m_Wizard == null) return;

            m_RefreshTree = false;

            // если состав таблиц отличен от пустого,
            // то бух нужно обновитт дерево
            if (m_Wizard.Nodes.Count == 1 && m_Wizard.Nodes[0] != null)
            {
                m_CurrentNode = (INode)m_Wizard.Nodes[0];
            }

            // если был иерархи то закроем его
            if (m_Hierarchy != null)
            {
                m_Hierarchy.RefreshStarted -= m_OperationFinished;
                m_Hierarchy.Refreshed -= m_ShowAllChanged;
                m_Hierarchy.AsyncError -= m_AsyncError;
            }

            // получим иерархи поключения
            m_Hierarchy = new TablesHierarchy(m_Wizard.ConnectionSupport);

            // ставим метку, чтобы обновить полностью отображаемое содержимое
            m_FillCurContextOnly = true;

            // если таблицы из всей схемы, то проставим галочку
            var all = ((DataConnectionSupport)m_Wizard.ConnectionSupport).SchemaType != SchemaType.CurrentDatabase;


            // если "показывать все таблицы" неправильное,
            // то установим правильно - обработчик изменился
            // и все обновит
            if (all == chkShowAll.Checked)
            {
                chkShowAll_CheckedChanged(chkShowAll, null);
            }
            else
            {
                chkShowAll.Checked = all;
            }


            m_Hierarchy.RefreshStarted += m_OperationFinished;
            m_Hierarchy.Refreshed += m_ShowAllChanged;
            m_Hierarchy.AsyncError += m_AsyncError;
        }

        ///<summary>
        /// Сохранение таблиц
        ///</summary>
        public void SaveState(IWizard wizard) {
            // запретим продолжение
            m_Wizard.WaitAsyncOperation = true;
            OnImmediateChanges(EventArgs.Empty);
            // остановим обновление дерева
            ocTables.StopRefresh(true);
            // запустим продолжение
            m_Wizard.WaitAsyncOperation = false;
            OnImmediateChanges(EventArgs.Empty);

            // список обработанных объектов очистим от имени базы
            var list = m_Wizard.Nodes;
            list.Clear();
            foreach (DictionaryEntry entry in ocTables.SelectedObjects) {
                foreach (DictionaryEntry entry2 in (SortedList)entry.Value) {
                    list.Add((INode)entry2.Value);
                }
            }
            list.Sort();
        }

        public void LoadFromXml(XmlTextReader reader)
        {
        }

        public void SaveToXml(XmlTextWriter writer)
        {
        }

        protected virtual void OnCanContinueChanged(EventArgs e)
        {
            if (CanContinueChanged != null)
            {
                CanContinueChanged(this, e);
            }
        }

        protected virtual void OnImmediateChanges(EventArgs e)
        {
            if (ImmediateChanges != null)
            {
                ImmediateChanges(this, e);
            }
        }


        // инициализация контрола
        private void InitializeComponent()
        {
            ocTables = new ObjectSelectControl();
            chkShowAll = new System.Windows.Forms.CheckBox();
            SuspendLayout();

            //  ocTables
            ocTables.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ocTables.Location = new System.Drawing.Point(8, 8);
            ocTables.Name = "ocTables";
            ocTables.ShowHeader = false;
            ocTables.Size = new System.Drawing.Size(484, 228);
            ocTables.TabIndex = 0;
            ocTables.UseFullName = true;
            ocTables.Lock += new EventHandler(ocTables_Lock);
            ocTables.Unlock += new EventHandler(ocTables_Unlock);
            ocTables.SelectedObjectsChanged += new EventHandler(ocTables_SelectedObjectsChanged);

            // chkShowAll
            chkShowAll.FlatStyle = FlatStyle.System;
            chkShowAll.Location = new System.Drawing.Point(8, 244);
            chkShowAll.Name = "chkShowAll";
            chkShowAll.Size = new System.Drawing.Size(206, 16);
            chkShowAll.FlatStyle = FlatStyle.System;
            chkShowAll.TabIndex = 1;

            // Control
            Controls.AddRange(new Control[] { ocTables, chkShowAll });
            Location = new System.Drawing.Point(0, 72);
            Name = "MaintenanceObjectPage";
            Size = new System.Drawing.Size(500, 270);
            ResumeLayout(false);
        }

        // инициализация контрола
        private void InitializeComponent2()
        {
            chkShowAll.Text = MySqlWizardsRes.TableMaintenanceObjectPage_chkShowAllText;

        }

        // показать/скрыть все объекты дерева
        private void chkShowAll_CheckedChanged(object sender, EventArgs e)
        {
            ocTables.StoreTree();
            if (m_Hierarchy.IsRefreshing)
            {
                // если что-то обновляется - то не будем менять состояние
                chkShowAll.CheckedChanged -= m_ShowAllCheckChanged;
                chkShowAll.Checked = !chkShowAll.Checked;
                chkShowAll.CheckedChanged += m_ShowAllCheckChanged;
            }
            else
            {
                ServiceManager.Wait.Start();
                try
                {
                    // загрузим содержимое списка отметок
                    m_Hierarchy.ShowAll = chkShowAll.Checked;
                    // если у нас первое открытие страницы то начнем его заполнять
                    if (m_FillCurContextOnly)
                    {
                        ocTables.InitializeTree(m_Hierarchy);
                        m_FillCurContextOnly = false;
                    }
                    else
                    {
                        ocTables.ClearObjects();
                        m_Hierarchy.StartRefresh(null);
                    }
                }
                catch (Exception error)
                {
                    ServiceManager.Messages.ShowError(Parent, error);
                    Tracer.WriteException(error);
                }
                finally
                {
                    ServiceManager.Wait.Stop();
                }
            }
        }

        // если меняется выделение, то возможно нужно разрешить обработку
        private void ocForeignTables_SelectedObjectsChanged(object sender, ListChangedEventArgs e)
        {
            OnCanContinueChanged(EventArgs.Empty);
        }

        private void m_Hierarchy_RefreshFinished(object sender, NodeEventArgs e)
        {
            OnCanContinueChanged(EventArgs.Empty);
            chkShowAll.Enabled = false;
        }

        private void m_Hierarchy_RefreshChanged(object sender, EventArgs e)
        {
            string context = string.Empty;

            // если у нас собственный обновитель дерева
            // заполним начальные состояния
            if (!m_RefreshTree)
            {
                m_RefreshTree = true;
                if (m_CurrentNode != null)
                {
                    // если объекты заполнены из хранимой процедуры
                    // то обновим содержимое
                    if (m_CurrentNode is MySqlDatabaseNode)
                    {
                        context = m_CurrentNode.NodeObject.ToString();
                    }
                    else
                    {
                        ocTables.CheckNode(m_CurrentNode);
                    }
                    // очистим список объектов
                    m_Wizard.Nodes.Clear();
                    m_CurrentNode = null;
                }
                else
                {
                    context = m_Hierarchy.ConnectionSupport.Database;
                }
            }

            // если у нас пошло обновление дерева то затормозим его
            if (!m_InTreeRestoring)
            {
                // обновляем состояния дерева
                m_InTreeRestoring = true;
                try
                {
                    ocTables.RestoreTree(context);
                }
                finally
                {
                    m_InTreeRestoring = false;
                }
            }

            OnCanContinueChanged(EventArgs.Empty);
            chkShowAll.Enabled = true;
        }

        private void m_Hierarchy_AsyncError(object sender, AsyncExceptionEventArgs e)
        {
            OnCanContinueChanged(EventArgs.Empty);
            chkShowAll.Enabled = true;
        }

        private void ocTables_SelectedObjectsChanged(object sender, EventArgs e)
        {
            OnCanContinueChanged(EventArgs.Empty);
        }

        private void ocTables_Lock(object sender, EventArgs e)
        {
            chkShowAll.Enabled = false;
            m_IsBusy = true;
            OnCanContinueChanged(EventArgs.Empty);
        }

        private void ocTables_Unlock(object sender, EventArgs e)
        {
            chkShowAll.Enabled = true;
            m_IsBusy = false;
            OnCanContinueChanged(EventArgs.Empty);
        }

    }
}
