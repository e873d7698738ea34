/*
 * Exposes the library's four parameter directions and an interface version as compile-time
 * constants on a sealed class. Its static constructor calls Initialize, which has an empty body
 * here. A nested class holds private static slots for a connection array and two other references.
 */
namespace JallaRel.Dac.Design.Units
{
  using Borland.Delphi;
  using Borland;
  using Borland.Vcl;
  
  public sealed class SytaTorClientImp {
    /// <summary>
    /// These constants alias the sytaTor parameter directions, so they always match the library
    /// enum rather than copying its values.
    /// </summary>
    public const Devart.SytaTor.ParameterType ParameterType_Input = Devart.SytaTor.ParameterType.Input;
    
    public const Devart.SytaTor.ParameterType ParameterType_InputOutput = Devart.SytaTor.ParameterType.InputOutput;
    
    public const Devart.SytaTor.ParameterType ParameterType_Output = Devart.SytaTor.ParameterType.Output;
    
    public const Devart.SytaTor.ParameterType ParameterType_ReturnValue = Devart.SytaTor.ParameterType.ReturnValue;
    
    /// <summary>
    /// The major and minor values together give interface version 2.0.
    /// </summary>
    public const byte JallaRel_DbTools_InterfacesMajorVersion = 2;
    
    public const byte JallaRel_DbTools_InterfacesMinorVersion = 0;
    
    private static class SharedState {
      
      private static global::Devart.SytaTor.ConnectionInfo[] TConnectionInfoArray;
      
      private static TDACSqlEditorFrameF TDACSqlEditorFrameF;
      
      private static TSourceNotifierF TSourceNotifierF;
    }
    
    /// <summary>
    /// The constants are inlined into callers, so reading them never triggers this constructor;
    /// other static member use does.
    /// </summary>
    static SytaTorClientImp() {
      Initialize();
    }
    
    public static void Initialize() {
    }
  }
}
