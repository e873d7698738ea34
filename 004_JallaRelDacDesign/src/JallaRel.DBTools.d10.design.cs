namespace JallaRel.Dac.Design {

    /// <summary>
    /// Abstract panel base, so only derived frames can be created.
    /// </summary>
    public abstract partial class TCustomDACSqlEditorFrame : Borland.Vcl.TPanel {

    } /* TCustomDACSqlEditorFrame */
    
    public abstract partial class TCustomSqlSource : System.IDisposable {

    } /* TCustomSqlSource */
    
    public abstract partial class TCustomSourceNotifier {

    } /* TCustomSourceNotifier */
}
