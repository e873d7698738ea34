// Stands in for WPF's System.Windows.Application (PresentationFramework): a host without WPF has no application
// object, so Current is null and the package framework takes the thread it runs on as the UI thread.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    public class Application
    {
        public static Application Current
        {
            get { return null; }
        }
    }
}
