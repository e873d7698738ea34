/*
 * Holds no data; its type initializer makes the runtime initialize the Delphi System and Windows
 * units first, then calls the empty Initialize method.
 */
namespace Borland.Vcl.Units
{
	sealed internal class WinSvc
	{
		
		static WinSvc()
		{
			global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(WinSvc).TypeHandle);
			global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Borland.Delphi.Units.System).TypeHandle);
			global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
			Initialize();
		}
		
		static internal void Initialize()
		{
		}
	}
}
