using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using VelneNo.Syntax;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

/// <summary>
/// Provee un documento de SQL generico.
/// </summary>
internal class SqlQueryDocument : SqlDocument, ISqlDocument
{
    // Vista activa del documento.
    private IDocumentView activeView;

    // Indica si el documento trabaja en modo silencioso.
    private bool isSilent;

    // Contenedor del texto sql y sus parametros.
    private SqlBuffer sqlBuffer;

    // Panel del diagrama de datos.
    private EditorPanel compositores;

    private SelectParser selectParser;

    private SqlGenerator sqlGenerator;

    // Resultado del analisis del sql para el diagrama.
    private ResultSet resultSet;

    // Indica si el diagrama ha cambiado.
    private bool diagramChanged;

    // Rejilla del plan de ejecucion.
    private ResultGrid planGrid;

    // Indica si el documento acaba de cargarse.
    private bool justLoaded;

    // Indica si la ejecucion es sincrona.
    private bool synchronousExecution;

    // Indica si el texto sql ha sido modificado.
    private bool sqlModified;

    /// <summary>
    /// Crea los comandos de SQL de un paquete BD.
    /// </summary>
    public static void RegisterCommands()
    {
        // BARRA DE HERRAMIENTAS SQL
        ICommandBar commandBar1;

        commandBar1 = ServiceManager.CommandBars.Add(CommandBarType.Visible, CommandNames.m(),
        ResourceStrings.em());

        // MENU SQL
        ICommandBar commandBar2;

        commandBar2 = ServiceManager.CommandBars.Add(CommandBarType.Menu, CommandNames.l(),
        ResourceStrings.d0());

        // BARRA DE HERRAMIENTAS BD
        ICommandBar commandBar3;

        commandBar3 = ServiceManager.CommandBars.Add(CommandBarType.Visible,
        CommandNames.e(), ResourceStrings.hm());

        ICommandBar commandBar4; // MENU BD

        commandBar4 = ServiceManager.CommandBars.Add(CommandBarType.Menu,
        CommandNames.d(), ResourceStrings.hl());

        ICommandBar commandBar10; // BARRA DE HERRAMIENTAS Error List

        commandBar10 = ServiceManager.CommandBars.Add(CommandBarType.Default,
        CommandNames.c(), "");

        commandBar10.Id = AppKeys.hu;
        IContext context; // CONTEXTO OBJETO DOCUMENTO

        context = ServiceManager.Commands.Contexts[CommandNames.w()];
        context.Id = AppKeys.hj;
        context.CommandBars.Add(commandBar1);
        context.ToolsBarsLayout.Add(commandBar1);
        context.CommandBars.Add(commandBar2);

        // COMANDOS
        ICommand commandEjecutar;

        commandEjecutar = context.Commands.Add(AppKeys.it, ResourceStrings.rp(), ResourceStrings.ro(),
        ImageResources.a(404), OnExecuteCommand, UpdateExecuteEnabled);

        commandEjecutar.Shortcut = Shortcut.CtrlR;
        commandBar1.AddControl(commandEjecutar, false);

        // - Menu
        commandBar2.AddControl(commandEjecutar, false);
        IContext context_fuenteDatos;

        context_fuenteDatos = ServiceManager.Commands.Contexts[CommandNames.y()];
        context_fuenteDatos.Id = AppKeys.hk;

        IContext context_rejillaResultados;

        context_rejillaResultados = ServiceManager.Commands.Contexts[CommandNames.z()];
        context_rejillaResultados.Id = AppKeys.hl;

        IContext context_DbObjectDocument;

        context_DbObjectDocument = ServiceManager.Commands.Contexts[CommandNames.x()];
        context_DbObjectDocument.Id = AppKeys.hm;

        ICommandCollection commandsRejillaResultados;

        commandsRejillaResultados = context_rejillaResultados.Commands;

        ICommandCollection commandsDbObjectDocument;

        commandsDbObjectDocument = context_DbObjectDocument.Commands;
        commandsDbObjectDocument.Add(commandEjecutar);
        context_fuenteDatos.Commands.Add(commandEjecutar);

        ICommand commandCancelarEjecucion;

        commandCancelarEjecucion = context.Commands.Add(AppKeys.iw, ResourceStrings.cd(),
        ResourceStrings.cc(), ImageResources.a(405), OnCancelCommand,
        UpdateCancelEnabled);

        // - ToolBar
        commandBar1.AddControl(commandCancelarEjecucion, false);

        // - Menu
        commandBar2.AddControl(commandCancelarEjecucion, false);

        ICommand commandParametros;

        commandParametros = context.Commands.Add(AppKeys.ix, ResourceStrings.ht(),
        ResourceStrings.hs(), ImageResources.a(413), OnParametersCommand,
        UpdateExecuteEnabled);

        commandParametros.Shortcut = Shortcut.CtrlShiftP;

        // - ToolBar
        commandBar1.AddControl(commandParametros, false);

        // - Menu
        commandBar2.AddControl(commandParametros, false);

        ICommand commandModoTexto;

        commandModoTexto = context.Commands.Add(AppKeys.iy, ResourceStrings.bg(),
        ResourceStrings.bf(), ImageResources.a(438), OnToggleTextModeCommand,
        UpdateToggleTextMode);

        // - ToolBar
        commandBar1.AddControl(commandModoTexto, false);

        // - Menu
        commandBar2.AddControl(commandModoTexto, false);

        ICommand commandConsultaParametros;

        commandConsultaParametros = context.Commands.Add(AppKeys.iz, ResourceStrings.he(),
        ResourceStrings.hd(), ImageResources.a(411), OnGenerateQueryCommand, UpdateGenerateQueryEnabled);

        commandConsultaParametros.Shortcut = (Shortcut)(Keys.Control | Keys.Shift | Keys.Up);

        // - ToolBar
        commandBar1.AddControl(commandConsultaParametros, true);

        // - Menu
        commandBar2.AddControl(commandConsultaParametros, true);
        commandsDbObjectDocument.Add(commandConsultaParametros);
        context_fuenteDatos.Commands.Add(commandConsultaParametros);

        ICommand commandProduceScript;

        commandProduceScript = context.Commands.Add(AppKeys.i0, ResourceStrings.k5(),
        ResourceStrings.k4(), ImageResources.a(410), OnGenerateScriptCommand, UpdateGenerateScriptEnabled);

        commandProduceScript.Shortcut = (Shortcut)(Keys.Control | Keys.Shift | Keys.Down);

        // - ToolBar
        commandBar1.AddControl(commandProduceScript, false);

        // - Menu
        commandBar2.AddControl(commandProduceScript, false);
        commandsDbObjectDocument.Add(commandProduceScript);
        context_fuenteDatos.Commands.Add(commandProduceScript);

        ICommand commandEstadoEdicion;

        commandEstadoEdicion = context.Commands.Add(AppKeys.i1, ResourceStrings.on(),
        ResourceStrings.om(), ImageResources.a(412), OnApplyEditStateCommand, UpdateApplyEditStateEnabled);

        commandEstadoEdicion.Shortcut = (Shortcut)(Keys.Control | Keys.Alt | Keys.H);

        // - ToolBar
        commandBar1.AddControl(commandEstadoEdicion, false);

        // - Menu
        commandBar2.AddControl(commandEstadoEdicion, false);
        commandsRejillaResultados.Add(commandEstadoEdicion);
        commandsDbObjectDocument.Add(commandEstadoEdicion);
        context_fuenteDatos.Commands.Add(commandEstadoEdicion);

        ICommand commandPlanEjecucion;

        commandPlanEjecucion = context.Commands.Add(AppKeys.i3, ResourceStrings.rr(),
        ResourceStrings.rq(), ImageResources.a(422), OnShowPlanCommand,
        UpdateExecuteEnabled);

        commandPlanEjecucion.Shortcut = Shortcut.AltF5;

        // - ToolBar
        commandBar1.AddControl(commandPlanEjecucion, true);

        // - Menu
        commandBar2.AddControl(commandPlanEjecucion, true);
        commandsRejillaResultados.Add(commandPlanEjecucion);
        commandsDbObjectDocument.Add(commandPlanEjecucion);

        // CONTEXTO OBJETO BD
        context = ServiceManager.Commands.Contexts[CommandNames.x()];
        context.Id = AppKeys.hm;

        // BARRAS DEL EDITOR
        commandBar1 = ServiceManager.CommandBars.Add(
        CommandBarType.Visible, CommandNames.k(), ResourceStrings.gk());

        commandBar2 = ServiceManager.CommandBars.Add(
        CommandBarType.Menu, CommandNames.j(), ResourceStrings.gh());

        commandBar1.AddControl(commandEjecutar, false);
        commandBar2.AddControl(commandEjecutar, false);
        EditorPanel.a(commandBar1, commandBar2);

        // context fuenteDatos
        context_fuenteDatos.CommandBars.Add(commandBar3);
        context_fuenteDatos.ToolsBarsLayout.Add(commandBar3);
        context_fuenteDatos.CommandBars.Add(commandBar4);
        context_fuenteDatos.CommandBars.Add(commandBar10);

        // COMANDOS
        ICommand commandVista;

        commandVista = context_fuenteDatos.Commands.Add(AppKeys.i4, ResourceStrings.f6(),
        ResourceStrings.f5(), ImageResources.a(207), OnRefreshPlanCommand,
        UpdateExecuteEnabled);

        commandBar3.AddControl(commandVista, false);
        commandBar4.AddControl(commandVista, false);
        commandBar10.AddControl(commandVista, false);

        // COMANDOS
        commandVista = context_fuenteDatos.Commands.Add(AppKeys.i5, ResourceStrings.pp(),
        ResourceStrings.po(), ImageResources.a(423), OnNextItemCommand,
        UpdateNextItemEnabled);

        commandBar3.AddControl(commandVista, false);
        commandBar4.AddControl(commandVista, false);
        commandBar10.AddControl(commandVista, false);

        // COMANDOS
        commandVista = context_fuenteDatos.Commands.Add(AppKeys.i7, ResourceStrings.k1(),
        ResourceStrings.k0(), ImageResources.a(424), OnPreviousItemCommand,
        UpdatePreviousItemEnabled);

        commandBar3.AddControl(commandVista, false);
        commandBar4.AddControl(commandVista, false);
        commandBar10.AddControl(commandVista, false);

        // COMANDOS
        commandVista = context_fuenteDatos.Commands.Add(AppKeys.i6, ResourceStrings.hc(),
        ResourceStrings.hb(), ImageResources.a(425), OnClearCommand, UpdateClearEnabled);

        commandBar3.AddControl(commandVista, false);
        commandBar4.AddControl(commandVista, false);
        commandBar10.AddControl(commandVista, false);

        // COMANDOS
        commandVista = context_fuenteDatos.Commands.Add(AppKeys.i9, ResourceStrings.gn(),
        ResourceStrings.gm(), ImageResources.a(210), OnSettingsCommand, UpdateSettingsEnabled);
        commandBar3.AddControl(commandVista, false);
        commandBar4.AddControl(commandVista, false);
        commandBar10.AddControl(commandVista, false);

        // COMANDOS
        commandVista = context_fuenteDatos.Commands.Add(AppKeys.i8, ResourceStrings.te(),
        ResourceStrings.td(), ImageResources.a(426), OnToggleListCommand, UpdateToggleList);

        commandVista.Checked = true;

        // - ToolBar
        commandBar3.AddControl(commandVista, true);

        // - Menu
        commandBar4.AddControl(commandVista, true);

        // - ToolBar
        commandBar10.AddControl(commandVista, true);
    }

    #region Construccion

    /// <summary>
    /// Crea una instancia de la clase.
    /// </summary>
    /// <remarks> Este constructor solo debe invocarse para un documento sql libre. </remarks>
    /// <param name="pProviderFactory"> Referencia hacia la fabrica que creo esta documento. </param>
    /// <param name="pFileName"> Nombre del archivo sql. </param>
    /// <param name="pInitialView"> Vista inicial. Null para utilizar vistas por defecto del documento. </param>
    /// <param name="pParent"> Jerarquia a la que pertenece el nodo del objeto. </param>
    /// <param name="pNode"> Nodo que abre el documento. </param>
    public SqlQueryDocument(IDatabaseProviderObjectFactory pProviderFactory, string pFileName, string pInitialView, IHierarchy pParent, INode pNode) : 
        base(pProviderFactory, pParent, pNode, pInitialView)
    {
        sqlBuffer = new SqlBuffer(); 
        duy = pProviderFactory;
        bha = pFileName;
        f(pFileName);

        // INICIAN DOCUMENTOS COMPLEMENTARIOS
        bhb.a(new DocumentView(AppKeys.h3, ResourceStrings.tc(), ServiceManager.Commands.Contexts[
        CommandNames.x()], ImageResources.a(1301), ImageResources.a(1401)));
        bhb.a(new DocumentView(AppKeys.h4, ResourceStrings.bm(), ServiceManager.Commands.Contexts[
        CommandNames.w()], ImageResources.a(1300), ImageResources.a(1400)));
        bhb.a(new DocumentView(AppKeys.h5, ResourceStrings.yt(), ServiceManager.Commands.Contexts[
        AppKeys.h7], ImageResources.a(1302), ImageResources.a(1402)));

        bhb.a(new DocumentView(AppKeys.h6, ResourceStrings.hm(), ServiceManager.Commands.Contexts[
        CommandNames.y()], ImageResources.a(1303), ImageResources.a(1403)));
        if (pInitialView != "" && pInitialView != null)
        {
            CreateViewControl(bhb.a(pInitialView));
        }

        if ((bool) ServiceManager.Options.GetValue("ShowDataView") && pInitialView != AppKeys.h5)
        {
            CreateViewControl(bhb.a(AppKeys.h5));
        }

        if (pInitialView == AppKeys.h3)
        {
            CreateViewControl(bhb.a(AppKeys.h4));
        }

        if (pInitialView != "" && pInitialView != null)
        {
            activeView = bhb.a(pInitialView);
        }

        // SE PROCEDE A DEFINIR PROPIEDADES DE BBDD
        IDataConnection dataConnection; // CONEXION

        dataConnection = null;
        if (pParent is IProject && pNode != null)
        {
            dataConnection = ((IProject) pParent).Connection;
        }

        if (dataConnection == null)
        {
            dataConnection = ServiceManager.Connections.CurrentConnection;
        }

        if (dataConnection != null && dataConnection.Provider == pProviderFactory.Guid)
        {
            set_ConnectionSupport(dataConnection.ConnectionSupport);
        }
        else
        {
            for (int i = 0; i < ServiceManager.Connections.Count; i++)
            {
                if (ServiceManager.Connections[i].Provider == pProviderFactory.Guid)
                {
                    set_ConnectionSupport(ServiceManager.Connections[i].ConnectionSupport);
                    break;
                }
            }
        }

        dvh = (bool) ServiceManager.Options.GetValue("TextDataViewMode");

        // SE ACTUALIZAN LAS PROPIEDADES DE APOYO.
        if (pInitialView == AppKeys.h5)
        {
            ((IDataView) bhb.a(AppKeys.h5).Control).SqlExecutor = (IAsyncSqlOperation) GetSqlExecutor();
        }
    }

    #endregion

    #region Visualizaciones

    /// <summary>
    /// Crea el control de la vista indicada si aun no existe.
    /// </summary>
    /// <param name="view"> Vista del documento. </param>
    protected override void CreateViewControl(IDocumentView view)
    {
        if (view.Control == null)
        {
            // --Diagrama De Datos--
            if (view.Name == AppKeys.h3)
            {
                compositores = new EditorPanel();
                compositores.a(this);
                compositores.a(GetSqlGenerator());
                resultSet = new ResultSet();
                compositores.a(resultSet);
                compositores.n().a(get_ConnectionSupport());
                compositores.a(OnDiagramChanged);
                ((DocumentView) view).a(compositores);
            }
            else if (view.Name == AppKeys.h6) //Plan Ejecucion.....
            {
                planGrid = new ResultGrid();
                planGrid.a(this);
                ((DocumentView) view).a(planGrid);
            }

            // Visualizacion
            base.CreateViewControl(view);

            // Visualizacion del texto
            if (view.Name == AppKeys.h4)
            {
                ILanguageService parser;
                parser = (ILanguageService) duy.CreateObject("SyntaxParser");
                if (am() is CompletionProvider)
                {
                    CompletionProvider completion;
                    completion = am() as CompletionProvider;
                    if (at() != null)
                    {
                        parser.CompletionRepository = (ICodeCompletionRepository) completion.v();
                    }
                }

                parser.c(ac());

                dvb = true;
                duz.Text = r();
                dvb = false;
                duz.Parser = parser;
            }
        }
    }
#endregion

#region Propiedades

    /// <summary>
    /// Devuelve el icono del documento segun la vista activa.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override Image GetIcon()
    {
        if (bhk == AppKeys.h3)
        {
            return ImageResources.a(508);
        }
        else if (bhk == AppKeys.h5)
        {
            return ImageResources.a(510);
        }
        else
        {
            return ImageResources.a(509);
        }
    }

    /// <summary>
    /// Comando que es procesado por este documento.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public IDbCommand GetDbCommand()
    {
        return GetSqlExecutor().GetCommand();
    }

    /// <summary>
    /// Parser que analiza la instruccion con el fin de descubrir si es un select o no.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public SelectParser GetSelectParser()
    {
        if (selectParser == null)
        {
            selectParser = (SelectParser) duy.CreateObject("SelectParser");
        }

        return selectParser;
    }

    /// <summary>
    /// Devuelve la clase que produce su instruccion sql.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public SqlGenerator GetSqlGenerator()
    {
        if (sqlGenerator == null)
        {
            sqlGenerator = (SqlGenerator) duy.CreateObject("SqlGenerator");
        }

        return sqlGenerator;
    }

    /// <summary>
    /// Devuelve o establece la cadena sql de la fuente de datos.
    /// </summary>
    string ISqlDocument.Sql
    {
        get
        {
            if (diagramChanged && activeView != null && activeView.Control == compositores)
            {
                sqlBuffer.a(GetSqlGenerator().h(resultSet));
                diagramChanged = false;
            }

            return sqlBuffer.j().c();
        }

        set
        {
            sqlBuffer.a(value);
            if (duz != null)
            {
                SetText(value);
            }

            dva = true;
            if (activeView != null && aq() != null && activeView.Control == compositores)
            {
                compositores.r();
                bool aborted;
                ParseSql(value, resultSet, out aborted);
                compositores.m();
                if (dva)
                {
                    aq().ActiveView = bhb.a(AppKeys.h4);
                }

                compositores.e();
            }
        }
    }

    /// <summary>
    /// Devuelve si el documento trabaja en modo silencioso.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsSilent()
    {
        return isSilent;
    }

    /// <summary>
    /// Establece si el documento trabaja en modo silencioso.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override void SetSilent(bool value)
    {
        isSilent = value;
        if (isSilent)
        {
            SetIsNew(false);
        }
    }

    /// <summary>
    /// Establece si el documento esta modificado o no.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override void SetModified(bool value)
    {
        base.SetModified(value | sqlModified);
    }

    /// <summary>
    /// Devuelve si el texto del sql fue modificado o no.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsDirty()
    {
        return sqlModified;
    }

    /// <summary>
    /// Establece si el texto sql ha sido modificado o no.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void MarkDirty(bool value)
    {
        sqlModified = value;
        SetModified(value);
    }

    /// <summary>
    /// Componente que implementa la ejecucion asincrona.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override AsyncSqlExecutor GetSqlExecutor()
    {
        if (dvd == null)
        {
            dvd = base.GetSqlExecutor();
            dvd.d(OnOperationFinished);
            dvd.c(OnOperationCompleted);
            dvd.b(OnOperationFailed);
        }

        return dvd;
    }
#endregion

#region Serializacion

    /// <summary>
    /// Devuelve la propiedad enumerada del proveedor que indica el tipo del parametro.
    /// </summary>
    private PropertyDescriptor GetProviderTypeProperty(IDbDataParameter parameter)
    {
        foreach (PropertyDescriptor item in TypeDescriptor.GetProperties(
        parameter))
        {
            if (item.PropertyType.IsEnum && item.PropertyType.Assembly == parameter.GetType().Assembly)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Abre una fuente de datos nueva desde un archivo.
    /// </summary>
    /// <param name="fileName"> Archivo a cargar. </param>
    /// <returns>bool. True si la se pudo cargar la fuente de datos.</returns>
    public override bool LoadFile(string fileName)
    {
        try
        {
            bha = fileName;
            bgz = Path.GetFileName(fileName);
            if (Path.GetExtension(fileName) == ResourceStrings.gj())
            {
                XmlDocument doc;
                XmlElement documentElement; // doc.DocumentElement;
                XmlNode node; // nodo con información varia.
                IDatabaseProvider provider; // Provider
                string connectionName; // Nombre de la conexion
                string connectionString; // Cadena de coneccion.
                XmlNode maind; // Nodo principal.
                XmlAttribute attDir; // Atributo generico.
                IDbDataParameter parameter; // parameter.
                string parameterName; // nombre del parametro.
                System.ComponentModel.PropertyDescriptor pd;
                doc = new XmlDocument();
                // XmlResolver is cleared before Load so the file cannot make the parser fetch
                // external entities or DTDs; only the file's own content is read.
                doc.XmlResolver = null;
                doc.Load(fileName);
                documentElement = doc.DocumentElement;

                // SQL
                node = documentElement["Sql"];
                if (node == null)
                {
                    throw new ApplicationException(ResourceStrings.d6());
                }

                // Project.
                node = documentElement["Properties"];
                if (node == null)
                {
                    throw new ApplicationException(ResourceStrings.d6());
                }

                // Database Provider.
                node = node["DatabaseProvider"];
                if (node == null)
                {
                    throw new ApplicationException(ResourceStrings.d6());
                }

                provider = (IDatabaseProvider)ServiceManager.Providers[node.InnerText];
                // The file's provider must match the one this document was created for; a file
                // saved under another provider is refused with its display name rather than opened
                // with the wrong parser and executor.
                if (provider.Guid != get_Provider())
                {
                    throw new ApplicationException(string.Format(ResourceStrings.d7(),
                        provider.DisplayName));
                }

                // Conexion
                connectionName = null;
                connectionString = "";
                node = documentElement["Connection"];
                if (node != null)
                {
                    attDir = node.Attributes["Name"];
                    if (attDir != null)
                    {
                        connectionName = attDir.InnerText;
                    }

                    node = node["ConnectionString"];
                    if (node != null)
                    {
                        connectionString = node.InnerText;
                    }
                }

                // The connection is looked up by provider, string and name, or added when none
                // matches, so opening a file never fails for a missing connection. An absent
                // Connection node gives an empty string and a null name.
                this.set_ConnectionSupport( DataConnectionSupport.FindOrAddConnection( provider.Guid, connectionString, connectionName ).ConnectionSupport );
                

                // Sql
                this.c(documentElement["Sql"].InnerText);
                if (!ConfirmLongLines(r()))
                {
                    return false;
                }

                // Parameters
                maind = documentElement["Parameters"];
                if (maind != null)
                {
                    // The command text is set before the parameters are read so the provider can
                    // fill Parameters from the text; a saved parameter with the same name is then
                    // updated in place instead of added twice.
                    GetDbCommand().CommandText = r();
                    // parameterName is set once outside the loop, so a Parameter node with no Name
                    // attribute reuses the previous node's name, or "" for the first one.
                    parameterName = "";
                    foreach (XmlNode pNode in maind.ChildNodes)
                    {
                        parameter = null;
                        attDir = pNode.Attributes["Name"];
                        if (attDir != null)
                        {
                            parameterName = attDir.InnerText;
                            parameter = (IDbDataParameter)((IDataParameterCollection) (GetDbCommand().Parameters))[parameterName];
                        }

                        if (parameter == null)
                        {
                            parameter = GetDbCommand().CreateParameter();
                            parameter.ParameterName = parameterName;
                            GetDbCommand().Parameters.Add(parameter);
                        }

                        attDir = pNode.Attributes["Direction"];
                        if (attDir != null)
                        {
                            parameter.Direction = (ParameterDirection) Enum.Parse(
                            typeof(ParameterDirection), attDir.InnerText);
                        }

                        attDir = pNode.Attributes["DbType"];
                        if (attDir != null)
                        {
                            pd = this.GetProviderTypeProperty(parameter);
                            // DbType is stored as the name of the provider's own type enum, not
                            // System.Data.DbType, so it is parsed against the property found by
                            // GetProviderTypeProperty.
                            pd.SetValue(parameter, Enum.Parse(pd.PropertyType, attDir.InnerText));
                        }

                        // Every parameter value is restored as a string, whatever type it had when
                        // saved, because SaveFile writes Value.ToString().
                        parameter.Value = pNode.InnerText;
                    }
                }

                // Vistas
                maind = documentElement["Views"];
                // The text view is always made the active view and created first, so the editor
                // exists before the diagram is parsed from its text.
                bhk = AppKeys.h4;
                CreateViewControl(bhb.a(AppKeys.h4));

                // Diagrama
                node = documentElement["DataDiagram"];
                if (node != null)
                {
                    // Se carga diagrama y la informacion de las vistas.
                    CreateViewControl(bhb.a(AppKeys.h3));
                }
                else
                {
                    bhb.a(AppKeys.h3).Visible = false;
                }

                // The diagram is rebuilt only when the file has a DataDiagram node and a
                // connection exists, since parsing needs the database schema.
                if (get_ConnectionSupport() != null && node != null)
                {
                    // The diagram is put into loading state for the whole block and taken out in
                    // the finally, so an exception in the parse or layout load cannot leave it
                    // stuck.
                    compositores.a(true);
                    compositores.r();
                    try
                    {
                        bool inState;
                        ParseSql(r(), resultSet, out inState);
                        bool isDiagramView;
                        // dva is read right after ParseSql because ParseSql clears it on success
                        // and sets it on failure; a true value means the diagram could not be
                        // built from the text.
                        isDiagramView = dva;
                        if (maind != null)
                        {
                            bool showDiagram;
                            showDiagram = false;
                            foreach (XmlNode viewNode in maind.ChildNodes)
                            {
                                attDir = viewNode.Attributes["Name"];
                                if (attDir != null && attDir.Value == AppKeys.h3)
                                {
                                    showDiagram = true;
                                    // If the parse failed, the diagram is not made active even
                                    // when the file saved it as the selected view, and the check
                                    // below hides it.
                                    if (isDiagramView)
                                    {
                                        break;
                                    }

                                    bhk = AppKeys.h3;
                                    break;
                                }
                            }

                            // The diagram tab is hidden when the saved Views list does not name it
                            // or when the parse failed; with no Views node at all it keeps its
                            // visibility.
                            if (!showDiagram || isDiagramView)
                            {
                                bhb.a(AppKeys.h3).Visible = false;
                            }
                        }

                        compositores.n().a(node);
                    }
                    finally
                    {
                        compositores.m();
                        compositores.a(false);
                    }
                }
            }
            else
            {
                bhk = AppKeys.h4;
                CreateViewControl(bhb.a(AppKeys.h4));

                // Cargar.
                StreamReader reader;
                // Plain scripts are read in the system ANSI code page (Encoding.Default) and
                // written the same way in SaveFile, so a file saved here reopens with the same
                // characters.
                reader = new StreamReader(fileName, Encoding.Default);
                if (reader != null)
                {
                    c(reader.ReadToEnd());
                    reader.Close();
                    if (!ConfirmLongLines(r()))
                    {
                        return false;
                    }
                }
            }

            // justLoaded makes the first switch to the text view consume the just-loaded state,
            // and bhd is cleared so the freshly loaded text does not count as a change.
            justLoaded = true;
            bhd = false;
            // The read-only state follows the file's attribute; a file that does not exist is
            // treated as writable.
            g(File.Exists(fileName) && (File.GetAttributes(fileName) & FileAttributes.ReadOnly) != 0);
            // MarkDirty(false) runs last so the text and parameter changes made while loading do
            // not leave the document modified.
            MarkDirty(false);
            return true;
        }
        catch (Exception oErr)
        {
            // Any failure, including a malformed file or wrong provider, is shown to the user and
            // reported as false instead of thrown.
            ServiceManager.Messages.ShowError(null, oErr);
            return false;
        }
    }

    /// <summary>
    /// Genera un nodo xml con la información de la vista. Si no existe la vista devuelve null.
    /// </summary>
    /// <param name="document"> Documento xml al que pertenecerá el nodo. </param>
    /// <param name="pViewName"> Nombre de la vista. </param>
    /// <returns>XmlNode.</returns>
    private XmlNode CreateViewNode(XmlDocument document, string pViewName)
    {
        XmlElement viewNode;
        viewNode = null;
        if (bhb.a(pViewName) != null)
        {
            viewNode = (XmlElement) document.CreateNode(XmlNodeType.Element, "View",
            "");
            viewNode.SetAttribute("Name", pViewName);
        }

        return viewNode;
    }

    /// <summary>
    /// Guarda la fuente de datos con el nombre indicado.
    /// </summary>
    /// <param name="fileName"> Nombre del archivo. Si es vacio, se toma el actual. </param>
    public override void SaveFile(string fileName)
    {
        // In silent mode with no file name nothing is written; the document is only marked clean
        // and the table cache refreshed below.
        if (!isSilent || !Utils.IsEmpty(fileName))
        {
            string text;
            // The text is read before the file name is resolved so the same text goes to the XML
            // Sql node or to the plain file.
            text = r();
            if (fileName == "" || fileName == null)
            {
                fileName = bha;
            }

            if (Path.GetExtension(fileName) == ResourceStrings.gj())
            {
                XmlDocument doc;
                XmlNode documentElement; // doc.DocumentElement;
                XmlNode node; // nodo con información varia.
                XmlElement cValue; // Valor simple
                IDataConnection conn; // Conexion de SQL.
                XmlNode parameters;
                PropertyDescriptor pd;
                doc = new XmlDocument();
                // The root node is created with an encoding declaration so doc.Save writes UTF-8
                // whatever the content.
                doc.LoadXml("<?xml version = '1.0' encoding='utf-8' ?> " + 
                        "<SqlDocument> " + 
                        "</SqlDocument>");
                documentElement = doc.DocumentElement;

                // Informacion adicional.
                node = documentElement;
                XmlNode propertiesNode;
                propertiesNode = doc.CreateNode(XmlNodeType.Element, "Properties",
                "");
                node.AppendChild(propertiesNode);
                cValue = (XmlElement) doc.CreateNode(XmlNodeType.Element,
                "DatabaseProvider", "");
                cValue.InnerText = get_Provider().ToString();
                propertiesNode.AppendChild(cValue);
                cValue = (XmlElement) doc.CreateNode(XmlNodeType.Element,
                "ProviderVersion", "");
                // ProviderVersion is the version of this assembly and SchemaVersion is fixed at
                // "1.0"; LoadFile reads neither.
                cValue.InnerText = this.GetType().Assembly.GetName().Version.ToString();
                propertiesNode.AppendChild(cValue);
                cValue = (XmlElement) doc.CreateNode(XmlNodeType.Element,
                "SchemaVersion", "");
                cValue.InnerText = "1.0";
                propertiesNode.AppendChild(cValue);

                // Conexion
                if (get_ConnectionSupport() != null)
                {
                    XmlElement connection;
                    connection = (XmlElement) doc.CreateNode(XmlNodeType.Element,
                        "Connection", "");
                    node.AppendChild(connection);
                    conn = get_ConnectionSupport().DataConnection;
                    connection.SetAttribute("Name", conn.Name);
                    cValue = (XmlElement) doc.CreateNode(XmlNodeType.Element,
                        "ConnectionString", "");
                    // The display form of the connection string is saved, and LoadFile looks the
                    // connection up by it, so what is saved is what the user sees.
                    cValue.InnerText = conn.DisplayConnectionString;
                    connection.AppendChild(cValue);
                }

                // Sql
                cValue = (XmlElement) doc.CreateNode(XmlNodeType.Element,
                "Sql", "");
                cValue.InnerText = text;
                node.AppendChild(cValue);

                // parameters.
                if (GetDbCommand() != null && GetDbCommand().Parameters.Count > 0)
                {
                    parameters = doc.CreateNode(XmlNodeType.Element,
                        "Parameters", "");
                    node.AppendChild(parameters);
                    for (int i = 0; i < GetDbCommand().Parameters.Count; i++)
                    {
                        cValue = (XmlElement) doc.CreateNode(XmlNodeType.Element, 
                            "Parameter", "");
                        ((XmlElement) cValue).SetAttribute("Name", ((IDbDataParameter)(((IList)(GetDbCommand().Parameters))[i])).ParameterName);
                        ((XmlElement) cValue).SetAttribute("Direction", ((IDbDataParameter)(((IList)(GetDbCommand().Parameters))[i])).Direction.ToString());
                        // GetProviderTypeProperty returns null for a parameter class that exposes
                        // no enum property from its own assembly, and the next line reads through
                        // the result without a check.
                        pd = this.GetProviderTypeProperty((IDbDataParameter)(((IList)(GetDbCommand().Parameters))[i]));
                        ((XmlElement) cValue).SetAttribute("DbType", pd.GetValue((IDbDataParameter)(((IList)(GetDbCommand().Parameters))[i])).ToString());
                        // Only the text form of Value is stored, and a null Value is stored as
                        // empty text.
                        cValue.InnerText = Convert.ToString(((IDbDataParameter)(((IList)(GetDbCommand().Parameters))[i])).Value);
                        parameters.AppendChild(cValue);
                    }
                }

                // Vistas (diagrama)
                if (compositores != null)
                {
                    // The diagram layout is written only once the diagram control has been
                    // created; LoadFile rebuilds the diagram only when this node is present.
                    compositores.n().a(doc, node);
                }

                // Vistas, opcion seleccionada.                   
                cValue = (XmlElement) doc.CreateNode(XmlNodeType.Element, "Views",
                "");
                node.AppendChild(cValue);

                XmlNode subnode;
                // CreateViewNode gives null for an unregistered view, so the Views list names only
                // views the document has; LoadFile uses the diagram entry to choose the view to
                // activate.
                subnode = this.CreateViewNode(doc, AppKeys.h3);
                if (subnode != null)
                {
                    cValue.AppendChild(subnode);
                }

                subnode = this.CreateViewNode(doc, AppKeys.h4);
                if (subnode != null)
                {
                    cValue.AppendChild(subnode);
                }

                doc.Save(fileName);
            }
            else
            {
                StreamWriter outStream;
                // The plain script is overwritten (append false) in the system ANSI code page, and
                // the finally closes the stream even when the write fails.
                outStream = new StreamWriter(fileName, false, Encoding.Default);
                try
                {
                    outStream.Write(text);
                    outStream.Flush();
                }
                finally
                {
                    outStream.Close();
                }
            }

            bhd = false;
            // A save under another name renames the document only in normal mode; a silent save
            // writes a copy and keeps the current file name.
            if (fileName != bha && !isSilent)
            {
                bha = fileName;
                bgz = Path.GetFileName(fileName);
                // The window is told about the new name only when @as() is false and a window
                // exists.
                if (!@as() && aq() != null)
                {
                    aq().OnDocumentStateChanged();
                }
            }

            if (!isSilent)
            {
                MarkDirty(false);
            }
        }
        else
        {
            MarkDirty(false);
        }

        // Actualizar cache de tablas.
        sqlBuffer.h();
        if (duz != null && duz.Parser != null)
        {
            ((ILanguageService) duz.Parser).c(fileName);
        }
    }

    /// <summary>
    /// Cambia de una vista a otra.
    /// </summary>
    /// <param name="view"> Vista a la que se efectua el cambio. </param>
    /// <param name="stateChanged"> Variable que recibe si el estado de la vista de texto ha cambiado. </param>
    public override void OnDocumentViewChanging(IDocumentView view, ref bool stateChanged)
    {
        // Pending edits in the data grid are committed before the view changes so they are not
        // lost when it loses focus.
        if (aq().ActiveView != null && aq().ActiveView.Control == bhb.a(AppKeys.h5).Control)
        {
            ((IDataView) bhb.a(AppKeys.h5).Control).EndEdit();
        }

        if (view.Control == duz)
        {
            duz.ShowNavigationBar = true; 
            // Returning to the text from the diagram rewrites the editor text only when the SQL
            // was changed, which keeps the cursor and undo history for an unchanged query.
            if (activeView != null && activeView.Control == compositores && sqlModified)
            {
                SetText(r());
            }

            if (dvg || justLoaded)
            {
                dvg = false;
                justLoaded = false;
            }
        }
        else if (view.Control == compositores)
        {
            // The diagram is rebuilt from the text only while dva says it is stale;
            // whitespace-only text clears the diagram instead of being parsed.
            if (dva)
            {
                compositores.r();
                try
                {
                    string sSql;
                    sSql = r().Trim();
                    if (!Utils.IsEmpty(sSql))
                    {
                        ParseSql(r(), resultSet, out stateChanged);
                    }
                    else
                    {
                        compositores.n().r().k();
                    }
                }
                finally
                {
                    compositores.m();
                }
            }
        }
        else if (aq().ActiveView != null && aq().ActiveView == bhb.a(AppKeys.h3) && view.Name == AppKeys.h5 &&
            duz != null)
        {
            SetText(r());
        }

        // The status bar is updated only when the executor is idle, so a switch during a run does
        // not overwrite the run's progress.
        if (GetSqlExecutor().ad())
        {
            UpdateStatusBar(view);
        }

        // activeView is assigned only after the branches above, which compare against the view
        // being left.
        activeView = view;
        if (view.Control == compositores)
        {
            compositores.n().s();
        }
    }

    /// <summary>
    /// Ejecuta  BeforeClose() de los contenidos del documento.
    /// </summary>
    public override void CloseDocument()
    {
        if (@as() && am() is CompletionProvider)
            ((CompletionProvider)am()).b(ac());

        base.CloseDocument();
    }

    /// <summary>
    /// Actualiza el sql y el estado del documento cuando cambia el texto del editor.
    /// </summary>
    protected override void OnEditorChanged()
    {
        if (activeView != null && activeView.Control == duz)
        {
            string sSql;
            sSql = duz.Text;
            bool oldState;
            // The window is told the state changed only on a change that can alter command
            // availability: the text was empty before, is empty now, or bhd and g() were both set.
            // Other keystrokes only update the buffer.
            oldState = (bhd && sqlBuffer.g() || sSql == "") ||
                sqlBuffer.j().c() == string.Empty;
            sqlBuffer.a(sSql);
            if (oldState)
            {
                aq().OnDocumentStateChanged();
            }
        }
    }

    /// <summary>
    /// Devuelve si el documento contiene texto sql.
    /// </summary>
    /// <returns> bool. True si el texto del documento no esta vacio. </returns>
    protected override bool HasSql()
    {
        return r() != string.Empty;
    }

    /// <summary>
    /// Ejecuta acciones que deban de hacerse cuando se abre una vista.
    /// </summary>
    /// <param name="view"> Vista que se abre. </param>
    public override void OpenView2(IDocumentView view)
    {
        base.OpenView2(view);
        if (view.Name == AppKeys.h6 && HasSql())
        {
            ShowExecutionPlan();
        }
    }
#endregion

#region Acciones

    /// <summary>
    /// Analiza el sql y carga el resultado en el diagrama.
    /// </summary>
    /// <param name="sql"> Sql a analizar. El sql puede ser vacio para limpiar el resultado. </param>
    /// <param name="target"> Resultado que recibe el analisis. </param>
    /// <param name="aborted"> Recibe si la operacion fue abortada. </param>
    private void ParseSql(string sql, ResultSet target, out bool aborted)
    {
        aborted = false;

        ServiceManager.ErrorList.RemoveErrors(this);

        // An empty string clears the result; the caller trims it first, so whitespace-only text
        // also clears it.
        if (sql == "")
        {
            target.k();
        }
        else
        {
            if (get_ConnectionSupport() != null)
            {
                ServiceManager.Wait.Start();
                ResultSet changedParameters;
                changedParameters = new ResultSet();
                bool fatalError;
                try
                {
                    get_ConnectionSupport().Open();
                    GetSelectParser().a(get_ConnectionSupport());

                    // Enviar parametros.
                    GetSelectParser().a(target);

                    // identificar cambios parametros.
                    target.a(changedParameters);
                    ((SqlCommandRunner) GetSelectParser()).a(sql.TrimEnd(' ', '\t', '\r', '\n', ';'));
                }
                catch (Exception oErr)
                {
                    aborted = oErr is OperationAbortedException;
                    changedParameters.a(resultSet);
                    fatalError = oErr is SqlSyntaxException;
                    if (fatalError)
                    {
                        int position;
                        int line;
                        position = 0;
                        line = 0;
                        // The error position is turned into a line number by counting newlines up
                        // to it; with text "a\nb\nc" and position 3, two newlines come first, so
                        // the error goes on line 2. The first line reports as 1 because line 0 is
                        // raised.
                        while (position > -1 && position < ((SqlSyntaxException) oErr).a() && 
                                duz.Text.Length > position + 1)
                        {
                            position = duz.Text.IndexOf('\n', position + 1);
                            line++;
                        }

                        if (line == 0)
                        {
                            line = 1;
                        }

                        AddError(ErrorCategory.Error, oErr.Message, 
                                ac(), line, 1, 1);
                            ServiceManager.ErrorList.Window.Activate();
                    }
                    else
                    {
                        ServiceManager.Messages.ShowError(null, oErr);
                    }

                    // On any failure dva stays true so the next switch to the diagram parses
                    // again; only a full run to the end clears it.
                    dva = true;
                    return;
                }
                finally
                {
                    ServiceManager.Wait.Stop();
                }
            }
            else
            {
                // Without a connection the diagram cannot be built, and dva is left as it was.
                ServiceManager.Messages.ShowError(null,
                ResourceStrings.kw());
                return;
            }
        }

        dva = false;
    }
#endregion
#region Evenetos del documento.

    /// <summary>
    /// Evento producido cuando el diagrama varia en algun sentido.
    /// </summary>
    private void OnDiagramChanged(object sender, EventArgs e)
    {
        MarkDirty(true);
        diagramChanged = true;
    }
#endregion

#region Ejecucion y planes de ejecucion.

    /// <summary>
    /// Ejecuta el comando.
    /// </summary>
    public override void ExecuteQuery()
    {
        try
        {
            // Nothing runs while the executor is busy (ad() false); an AlreadyRunningException
            // from a race is logged, not shown.
            if (GetSqlExecutor().ad())
            {
                GetSqlExecutor().g(au());
                GetSqlExecutor().d(ac());
                GetSqlExecutor().e(r());
                GetSqlExecutor().e(false);
                ah();
                // Synchronous runs, used through Execute, always ignore text mode; background runs
                // follow dvh.
                if (synchronousExecution)
                {
                    dvd.f(false);
                    GetSqlExecutor().Invoke();
                }
                else
                {
                    dvd.f(dvh);
                    GetSqlExecutor().Start();
                }
            }
        }
        catch (AlreadyRunningException oErr)
        {
            ErrorLogger.a(oErr);
            return;
        }
    }

    /// <summary>
    /// Ejecuta el sql seleccionado.
    /// </summary>   
    public void ExecuteSelection()
    {
        if (GetSqlExecutor().ad())
        {
            GetSqlExecutor().g(au());
            GetSqlExecutor().d(ac());
            GetSqlExecutor().e(r());
            // e(true) marks this as a partial run; the cursor position and the selected text are
            // then passed so results and errors map back to the selection's place in the script.
            GetSqlExecutor().e(true);
            GetSqlExecutor().SetCursorPosition(duz.SelectionRect.Location);
            GetSqlExecutor().SetScriptText(duz.SelectedText);
            dvd.f(dvh);
            ah();
            GetSqlExecutor().Start();
        }
    }

    /// <summary>
    /// Ejecuta el sql sincronamente.
    /// </summary>
    public void Execute()
    {
        if (GetSqlExecutor().ad())
        {
            ServiceManager.Wait.Start();
            // The flag is restored in finally so a failed synchronous run cannot leave every later
            // ExecuteQuery running synchronously.
            synchronousExecution = true;
            try
            {
                ExecuteQuery();
            }
            finally
            {
                synchronousExecution = false;
                ServiceManager.Wait.Stop();
            }
        }
    }

    /// <summary>
    /// Ejecuta las acciones necesarias cuando se ha finalizado la ejecucion asincrona.
    /// </summary>
    private void OnOperationFinished(object sender, AsyncOperationEventArgs e)
    {
        // The executed command is recorded in the buffer as successful on finish or completion,
        // and as failed below, only when al() or the document is silent; these results are what
        // the generate-query and generate-script commands read.
        if (al() || IsSilent())
        {
            sqlBuffer.a(true, GetSqlExecutor().GetCommand());
        }
    }

    /// <summary>
    /// Ejecuta las acciones necesarias cuando se ha completado la ejecucion asincrona.
    /// </summary>
    private void OnOperationCompleted(object sender, AsyncOperationEventArgs e)
    {
        if (al() || IsSilent())
        {
            sqlBuffer.a(true, GetSqlExecutor().GetCommand());
        }
    }

    /// <summary>
    /// Ejecuta acciones que realiza este documento cuando una operación asincrona falla.
    /// </summary>
    private void OnOperationFailed(object sender, AsyncExceptionEventArgs e)
    {
        // A failure is recorded only while the document has a window.
        if (aq() != null)
        {
            if (al() || IsSilent())
            {
                sqlBuffer.a(false, GetSqlExecutor().GetCommand());
            }
        }
    }

    /// <summary>
    /// Genera un nuevo plan de ejecucion.
    /// </summary>
    public ExecutionPlanView CreateExecutionPlan()
    {
        ExecutionPlanBuilder plan;
        plan = (ExecutionPlanBuilder) duy.CreateObject("ExecutionPlan");
        plan.a(planGrid);
        return plan;
    }

    /// <summary>
    /// Muestra el plan de ejecucion de la cadena SQL activa.
    /// </summary>
    private void ShowExecutionPlan()
    {
        ServiceManager.Wait.Start();
        try
        {
            // If building the plan throws, the grid is cleared and the text view is shown again,
            // so the empty plan tab is never left in front.
            planGrid.p();
            aq().ActiveView = bhb.a(AppKeys.h6);
        }
        catch (Exception)
        {
            planGrid.n();
            aq().ActiveView = bhb.a(AppKeys.h4);
        }
        finally
        {
            ServiceManager.Wait.Stop();
        }
    }
#endregion

#region Estado de ejecucion

    /// <summary>
    /// Devuelve si se pueden procesar opciones de ejecucion.
    /// </summary>
    public override bool IsSqlExecutionEnabled()
    {
        bool canExecute;
        canExecute = get_ConnectionSupport() != null && GetSqlExecutor().ad();

        if (canExecute)
        {
            // While the diagram has changes not yet turned into SQL, execution depends on the
            // diagram having result columns instead of the older buffer text.
            if (diagramChanged)
            {
                canExecute = resultSet.d().Count > 0;
            }
            else
            {
                canExecute = sqlBuffer.j().c() != string.Empty;
            }
        }

        return canExecute;
    }

    /// <summary>
    /// Indica si es posible ejecutar tan solo una secuencia del documento (seleccionada por el usuario).
    /// </summary>
    public bool CanExecuteSelection()
    {
        bool canExecute;
        canExecute = IsSqlExecutionEnabled();
        if (canExecute)
        {
            canExecute = aq() != null && aq().ActiveView == aj()[AppKeys.h4] && duz != null &&
                duz.SelectedText != string.Empty;
        }

        return canExecute;
    }
#endregion

#region IDataParameterEditor

    /// <summary>
    /// Aplica los cambios del editor de estado al texto sql y a sus parametros.
    /// </summary>
    private void ApplyEditState()
    {
        EditState res;
        res = EditStateManager.a(ref sqlBuffer);
        // EditState.c means nothing was applied and the view is left alone.
        if (res == EditState.c)
        {
            return;
        }

        if (aq() != null)
        {
            aq().ActiveView = bhb.a(AppKeys.h4);
        }

        // EditState.b replaces the text and the command's parameters with clones from the buffer,
        // so later edits to the command do not change the buffer's copies; any other result
        // appends the generated SQL on a new line after the current text.
        if (res == EditState.b)
        {
            SetText(sqlBuffer.j().c());
            if (sqlBuffer.j().d() != null)
            {
                GetDbCommand().Parameters.Clear();
                for (int i = 0; i < sqlBuffer.j().d().Count; i++)
                {
                    GetDbCommand().Parameters.Add(((ICloneable)(((IList)(sqlBuffer.j().d()))[i])).Clone());
                }
            }
        }
        else
        {
            SetText(string.Format("{0} \n{1}", GetText(), sqlBuffer.j().c()));
        }

        dva = true;
        ((IWindow)aq()).Activate();
        aq().ActiveView = bhb.a(AppKeys.h4);
    }
#endregion

#region Comandos

    /// <summary>
    /// Recupera la instancia del documento que esta activo.
    /// </summary>
    /// <returns> SqlQueryDocument </returns>
    [System.Runtime.CompilerServices.SpecialName]
    protected static SqlQueryDocument GetActiveDocument()
    {
        return ServiceManager.Documents.ActiveDocument as SqlQueryDocument;
    }

    /// <summary>
    /// Ejecuta el sql.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void OnExecuteCommand(object sender, EventArgs e)
    {
        SqlDocument doc;
        doc = ServiceManager.Documents.ActiveDocument as SqlDocument;
        if (doc != null)
        {
            doc.ExecuteQuery();
        }
    }

    /// <summary>
    /// Configura el comando para que se pueda ejecutar correctamente.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    protected static void UpdateExecuteEnabled(object sender, EventArgs e)
    {
        SqlDocument doc;
        doc = ServiceManager.Documents.ActiveDocument as SqlDocument;
        bool CanExecute;
        // No SQL command is enabled while the document is being debugged.
        CanExecute = doc != null && !ServiceManager.Debugger.IsDocumentDebugging( doc.ac() );
        if (CanExecute)
        {
            // For a database-object document, Execute is allowed only for stored procedures and
            // only when al() is false.
            if (doc is IDbObjectDocument &&
                    (sender as ICommand).Name == AppKeys.it)
            {
                // Solo se ejecutan los procedimientos almacenados.
                CanExecute = ((IDbObjectDocument) doc).DbObject is DbStoredProcedure &&
                        !doc.al();
            }
            else
            {
                CanExecute = doc.IsSqlExecutionEnabled();
            }
        }

        ((ICommand) sender).Enabled = CanExecute;
    }

    /// <summary>
    /// Cancela la ejecucion del comando.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void OnCancelCommand(object sender, EventArgs e)
    {
        // The update handler enables this only for an active SqlQueryDocument, so
        // GetActiveDocument is not checked for null.
        GetActiveDocument().GetSqlExecutor().Cancel();
    }

    /// <summary>
    /// Configura el comando para que se pueda cancelar la ejecucion.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void UpdateCancelEnabled(object sender, EventArgs e)
    {
        ((ICommand) sender).Enabled = GetActiveDocument() != null && !GetActiveDocument().GetSqlExecutor().ad() && !
        ServiceManager.Debugger.IsDocumentDebugging( GetActiveDocument().ac() );
    }

    /// <summary>
    /// Aplica el estado de edicion del documento activo.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void OnApplyEditStateCommand(object sender, EventArgs e)
    {
        SqlQueryDocument doc;
        doc = GetActiveDocument();
        if (doc != null)
        {
            doc.ApplyEditState();
        }
    }

    /// <summary>
    /// Configura el comando para que se pueda aplicar el estado de edicion.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void UpdateApplyEditStateEnabled(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        ((ICommand) sender).Enabled = fd != null && fd.GetSqlExecutor().ad() && (fd.al() ||
        fd.IsSilent()) && !fd.sqlBuffer.f();
    }

    /// <summary>
    /// Muestra el editor de parametros del comando del documento activo.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void OnParametersCommand(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        bool hasFatalError;
        hasFatalError = false;
        if (fd != null)
        {
            try
            {
                // The locked connection is always released in the finally, with the fatal-error
                // flag so a broken connection can be dropped, and the command's Connection is
                // cleared so the command does not keep a released connection.
                fd.GetDbCommand().Connection = fd.get_ConnectionSupport().LockIDbConnection();
                fd.GetDbCommand().CommandText = fd.r();
                ParameterEditor textEditor;
                textEditor = (ParameterEditor) fd.get_ConnectionSupport().Factory.CreateObject(
                "ParametersEditor");
                ParametersDialog frm;
                frm = new ParametersDialog(fd.GetDbCommand(), textEditor);
                // The document is marked modified only when the dialog is accepted and
                // textEditor.n() is true.
                if (frm.ShowDialog(MessageFormatter.e()) == DialogResult.OK &&
                        textEditor.n())
                {
                    fd.MarkDirty(true);
                }
            }
            catch (Exception oErr)
            {
                hasFatalError = fd.get_ConnectionSupport().IsFatalError(oErr);
                ServiceManager.Messages.ShowError(null, oErr);
            }
            finally
            {
                if (fd.get_ConnectionSupport() != null)
                {
                    fd.get_ConnectionSupport().UnlockIDbConnection(fd.GetDbCommand().Connection,
                    hasFatalError);
                    fd.GetDbCommand().Connection = null;
                }
            }
        }
    }

    /// <summary>
    /// Alterna entre modo texto y modo planar.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void OnToggleTextModeCommand(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();

        // Text mode is switched only once the executor exists; the value is read when the next run
        // starts.
        if (fd.dvd != null)
        {
            fd.dvh = !fd.dvh;
        }
    }

    /// <summary>
    /// Configura el comando para alternar entre modo texto y modo planar.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void UpdateToggleTextMode(object sender, EventArgs e)
    {
        ICommand command;
        command = (ICommand) sender;
        SqlQueryDocument fd;
        fd = GetActiveDocument();

        command.Enabled = !(fd == null);
        command.Checked = fd != null && fd.dvh;
    }

    /// <summary>
    /// Genera la consulta del documento activo y la muestra en el editor.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void OnGenerateQueryCommand(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        if (fd != null)
        {
            if (fd.sqlBuffer.e())
            {
                fd.SetText(fd.sqlBuffer.d().c());
                if (fd.sqlBuffer.j().d() != null)
                {
                    fd.GetDbCommand().Parameters.Clear();
                    for (int i = 0; i < fd.sqlBuffer.j().d().Count; i++)
                    {
                        fd.GetDbCommand().Parameters.Add(((ICloneable)(((IList)(fd.sqlBuffer.j().d()))[i])).Clone());
                    }
                }
            
                fd.dva = true;
                ((IWindow)fd.aq()).Activate();
                fd.aq().ActiveView = fd.bhb.a(AppKeys.h4);
            }
        }
    }

    /// <summary>
    /// Configura el comando que genera la consulta del sql.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void UpdateGenerateQueryEnabled(object sender, EventArgs e)
    {
        ICommand comd;
        comd = (ICommand) sender;
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        comd.Enabled = fd != null && fd.duz != null && fd.GetSqlExecutor().ad() && (fd.al() ||
        fd.IsSilent()) && fd.sqlBuffer.e();
    }

    /// <summary>
    /// Genera el script del documento activo y lo muestra en el editor.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void OnGenerateScriptCommand(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        if (fd != null)
        {
            if (fd.sqlBuffer.g())
            {
                fd.SetText(fd.sqlBuffer.b().c());
                if (fd.sqlBuffer.j().d() != null)
                {
                    fd.GetDbCommand().Parameters.Clear();
                    for (int i = 0; i < fd.sqlBuffer.j().d().Count; i++)
                    {
                        fd.GetDbCommand().Parameters.Add(((ICloneable)(((IList)(fd.sqlBuffer.j().d()))[i])).Clone());
                    }
                }
                
                fd.dva = true;
                ((IWindow)fd.aq()).Activate();
                fd.aq().ActiveView = fd.bhb.a(AppKeys.h4);
            }
        }
    }

    /// <summary>
    /// Configura el comando para producir sql de la fuente de datos.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void UpdateGenerateScriptEnabled(object sender, EventArgs e)
    {
        ICommand comd;
        comd = (ICommand) sender;
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        comd.Enabled = fd != null && fd.duz != null && fd.GetSqlExecutor().ad() && (fd.al() ||
        fd.IsSilent()) && fd.sqlBuffer.g();
    }

    /// <summary>
    /// Muestra el plan de ejecucion del documento activo.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void OnShowPlanCommand(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        if (fd == null)
            return;
        // The plan view is created on first use and reported to the window as opened before it is
        // filled.
        if (fd.planGrid == null)
        {
            fd.CreateViewControl(fd.bhb.a(AppKeys.h6));
            if (fd.aq() != null)
            {
                fd.aq().OnViewOpen(fd.bhb.a(AppKeys.h6));
            }
        }

        fd.ShowExecutionPlan();
    }

    /// <summary>
    /// Comando que ordena refrescar el plan de ejecucion.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void OnRefreshPlanCommand(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        if (fd.planGrid != null)
        {
            fd.ShowExecutionPlan();
        }
    }

    /// <summary>
    /// Ejecuta el comando.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void OnNextItemCommand(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        if (fd != null)
        {
            ((ResultGrid) fd.aj()[AppKeys.h6].Control).j();
        }
    }

    /// <summary>
    /// Configura el comando segun el estado de la vista del plan de ejecucion.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void UpdateNextItemEnabled(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        ((ICommand) sender).Enabled = fd != null && fd.aj()[AppKeys.h6] != null &&
        fd.aj()[AppKeys.h6].Control != null && ((ResultGrid) fd.aj()[AppKeys.h6].Control).g();
    }

    /// <summary>
    /// Ejecuta el comando.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void OnPreviousItemCommand(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        if (fd != null)
        {
            ((ResultGrid) fd.aj()[AppKeys.h6].Control).e();
        }
    }

    /// <summary>
    /// Configura el comando segun el estado de la vista del plan de ejecucion.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void UpdatePreviousItemEnabled(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        ((ICommand) sender).Enabled = fd != null && fd.aj()[AppKeys.h6] != null &&
        fd.aj()[AppKeys.h6].Control != null && ((ResultGrid) fd.aj()[AppKeys.h6].Control).l();
    }

    /// <summary>
    /// Ejecuta el comando.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void OnClearCommand(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        if (fd != null)
        {
            ((ResultGrid) fd.aj()[AppKeys.h6].Control).k();
        }
    }

    /// <summary>
    /// Configura el comando segun el estado de la vista del plan de ejecucion.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void UpdateClearEnabled(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        ((ICommand) sender).Enabled = fd != null && fd.aj()[AppKeys.h6] != null &&
        fd.aj()[AppKeys.h6].Control != null && ((ResultGrid) fd.aj()[AppKeys.h6].Control).q();
    }

    /// <summary>
    /// Ejecuta el comando.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void OnSettingsCommand(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        if (fd != null)
        {
            ((ResultGrid) fd.aj()[AppKeys.h6].Control).m();
        }
    }

    /// <summary>
    /// Configura el comando segun el estado de la vista del plan de ejecucion.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void UpdateSettingsEnabled(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        ((ICommand) sender).Enabled = fd != null && fd.aj()[AppKeys.h6] != null &&
        fd.aj()[AppKeys.h6].Control != null && ((ResultGrid) fd.aj()[AppKeys.h6].Control).d();
    }

    /// <summary>
    /// Alterna la visualizacion de la lista del plan de ejecucion.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void OnToggleListCommand(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        ResultGrid view;
        view = null;
        if (fd != null && fd.aj()[AppKeys.h6] != null)
        {
            view = fd.aj()[AppKeys.h6].Control as ResultGrid;
        }

        if (view != null)
        {
            view.i();
            ((ICommand) sender).Checked = view.h();
        }
    }

    /// <summary>
    /// Configura el comando para que se pueda mostrar o no la lista del plan de ejecucion.
    /// </summary>
    /// <param name="sender"> El comando. </param>
    /// <param name="e"> Parametros del comando. </param>
    private static void UpdateToggleList(object sender, EventArgs e)
    {
        SqlQueryDocument fd;
        fd = GetActiveDocument();
        ResultGrid view;
        view = null;
        if (fd != null && fd.aj()[AppKeys.h6] != null)
        {
            view = fd.aj()[AppKeys.h6].Control as ResultGrid;
        }

        ((ICommand) sender).Enabled = view != null && view.o();
        ((ICommand) sender).Checked = view != null && view.h();
    }
#endregion

#region IDatabaseDocument.

    /// <summary>
    /// Indica si acepta conexiones.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool SupportsConnection()
    {
        return true;
    }

    /// <summary>
    /// Establece la conexion.
    /// </summary>
    /// <param name="value"> Conexion. </param>
    [System.Runtime.CompilerServices.SpecialName]
    public override void SetConnectionSupport(IDataConnectionSupport value)
    {
        // The connection cannot change while a query runs, because the executor holds the current
        // one.
        if (!GetSqlExecutor().ad())
        {
            throw new ApplicationException(ResourceStrings.aax());
        }

        if (get_ConnectionSupport() != value)
        {
            if (bhb.a(AppKeys.h5) != null && bhb.a(AppKeys.h5).Control != null)
            {
                ((IDataView)bhb.a(AppKeys.h5).Control).ConnectionSupport = value;
            }

            if (compositores != null)
            {
                compositores.n().a(value);
            }

            if (dvd != null)
            {
                // The new connection is passed to the data view, the diagram and the executor only
                // when it differs from the current one; the base property is always set.
                dvd.a(value);
            }
        }

        base.set_ConnectionSupport(value);
    }

    /// <summary>
    /// Devuelve si la conexion se encuentra disponible.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsIdle()
    {
        // A document whose executor has not been created yet counts as idle.
        return base.IsIdle() && (dvd != null && dvd.ad() || dvd == null);
    }

    /// <summary>
    /// Devuelve si muestra o no opciones de conexion.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool CanSaveAs()
    {
        return true;
    }
#endregion
}
