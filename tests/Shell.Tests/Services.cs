using System;
using System.Windows.Forms;
using JallaRel.DbTools;

namespace Shell.Tests
{
    /// <summary>
    /// The few shell services the wizards call, registered once for the test run.
    /// </summary>
    internal class Services : IShellService, IWaitService, IOutputService
    {
        public const string Root = @"Software\SytaTorTests\";
        public string LastOutput;

        /// <summary>
        /// Adds each service not yet there (the tests of a run share ServiceManager).
        /// </summary>
        public static void Register()
        {
            Services services = new Services();
            foreach (Type type in new[] { typeof(IShellService), typeof(IWaitService), typeof(IOutputService) })
                if (!ServiceManager.IsServiceRegistered(type))
                    ServiceManager.AddService(type, services);
        }

        public string RegistryRoot { get { return Root; } }
        public string IdeType { get { return "STUDIO"; } }
        public IProductInfo ProductInfo { get { return null; } }

        public Cursor DefaultWaitCursor { get; set; }
        public void Start() { }
        public void Start(Cursor waitCursor) { }
        public void Stop() { }

        public string ActivePane { get; set; }
        public IWindow Window { get { return null; } }
        public void AddPane(string paneName, string caption, int iconIndex, bool showTime) { }
        public object GetPane(string paneName) { return null; }
        public void OutputString(string paneName, string text) { LastOutput = text; }
        public void OutputString(string paneName, string text, bool activatePane) { LastOutput = text; }
        public void OutputErrorString(string paneName, string text, IError error) { LastOutput = text; }
        public void Clear(string paneName) { }
        public void Unload() { }
    }
}
