using System;
using System.Collections;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;

// ########################################################################
/// <summary>
/// Describe implementacion del manejador de menu, barra de herramientas
/// </summary>
class CommandBarImpl : ICommandBar
{
    private string m_name = null;
    private string m_displayname = null;
    private DbToolsPackage m_package = null;
    private Guid m_guid = Guid.Empty;
    private CommandBarType m_type;
    //**********************************************************************
    /// <summary>
    /// Crea la instancia
    /// </summary>
    /// <param name="type">Tipo de contenedor (menu, toolbar)</param>
    /// <param name="name">Nombre de la barra</param>
    /// <param name="displayName">Nombre a mostrar</param>
    /// <param name="package">Clase principal del paquete Vs</param>
    public CommandBarImpl(CommandBarType type, string name, 
		string displayName, DbToolsPackage package)
    {
        // The guid starts empty until Id is assigned; an empty guid is what ShowPopup passes when
        // no id was set.
        m_type = type;
        m_name = name;
        m_displayname = displayName;
        m_package = package;
        m_guid = Guid.Empty;
    }
    //**********************************************************************
    /// <summary>
    /// retorna el nombre a mostrar
    /// </summary>
    public string DisplayName { get { return this.m_displayname; } }
    //**********************************************************************
    /// <summary>
    /// Retorna el nombre de la barra
    /// </summary>
    public string Name { get { return this.m_name; } }
    //**********************************************************************
    /// <summary>
    /// Asigna o retorna el Guid del elemento
    /// </summary>
    public string Id 
    {
        get { return this.m_guid.ToString(); } 
        set
        {
            // A malformed guid string does not throw; it falls back to Guid.Empty.
            try { this.m_guid = new Guid(value); }
            catch { this.m_guid = Guid.Empty; }
        }
    }
    //**********************************************************************
    public CommandBarType Type { get { return this.m_type; } }
    //**********************************************************************
    /// <summary>
    /// Retorna la visibilidad
    /// </summary>
    public bool Visible
    {
		// Visibility is fixed; the setter discards the value.
		get { return true; }
		set { }
    }
    //**********************************************************************
    /// <summary>
    /// Retorna la visibilidad
    /// </summary>
    public Visibility Visibility
    {
        get { return Visibility.Visible; }
        set { }
    }
	//**********************************************************************
    /// <summary>
    /// Agrega un control a la barra
    /// </summary>
    /// <param name="command">Comando vinculado al control</param>
    /// <param name="beginGroup">true, muestra un separador</param>
    public object AddControl(ICommand command, bool beginGroup) { return null; }
    /// <summary>
    /// Agrega un control a la barra
    /// </summary>
    /// <param name="command">Comando vinculado al control</param>
    /// <param name="type">Estilo</param>
    /// <param name="position">Posicion en la barra</param>
    public object AddControl(ICommand command, CommandBarControlType type, int position)
    {
        // Only combo box and drop-down styles produce a control; position is ignored and every
        // other style gets null.
        switch(type)
        {
            case CommandBarControlType.ComboBox:
            case CommandBarControlType.DropDown:
                return new ComboBoxControl(this, command);
        }
        return null;
    }
    //**********************************************************************
    public void Delete()
    {
        ((IList)ServiceManager.CommandBars).Remove(this);
    }
    //**********************************************************************
    public void RemoveControl(object control) { }
    //**********************************************************************
    public void ShowPopup(System.Drawing.Point position, 
		ICommandTarget priorCommandTarget)
    {
        // Only context menus can be shown as a popup.
        if (m_type != CommandBarType.ContextMenu)
            throw new NotSupportedException(ButtonCaptions.o1());

        Microsoft.VisualStudio.Shell.Interop.POINTS[] pPonts = 
			new Microsoft.VisualStudio.Shell.Interop.POINTS[1];
		// The casts to short truncate coordinates outside the range -32768..32767.
		pPonts[0].x = (short)position.X;
		pPonts[0].y = (short)position.Y;

        IVsUIShell shell = m_package.GetVsService(
			typeof(SVsUIShell), typeof(IVsUIShell)) as IVsUIShell;
        // Popup is raised before the modal ShowContextMenu, so handlers prepare the shown menu.
        if (this.Popup != null)
            this.Popup(this, EventArgs.Empty);

        // Commands from the menu go through the bridge to priorCommandTarget; the m_guid menu
        // group with id 1 selects the menu.
        shell.ShowContextMenu(0, ref m_guid, 1, pPonts, 
            new CommandTargetBridge(priorCommandTarget));
    }
    //**********************************************************************
    public void UpdateControlState(object control, ICommand command) { }
    //**********************************************************************
    public ICommandBarControlCollection Controls
    {
        get { throw new NotSupportedException(); }
    }

    public event EventHandler Popup;

    // ********************************************************************
}
