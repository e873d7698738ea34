using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using JallaRel.DbTools.Debugging;
using Microsoft.VisualStudio.Debugger.Interop;
using Xunit;

namespace VsParts.Tests
{
    public class ValneVanTests
    {
        [Fact]
        public void HelperWithoutUrlExitsWithMinusOne()
        {
            using (var helper = StartHelper(""))
            {
                Assert.True(helper.WaitForExit(60000));
                Assert.Equal(255, helper.ExitCode);
            }
        }

        /// <summary>
        /// The IDE side of a session, as 028 sets it up: a loopback channel serving the proxy singleton;
        /// the helper connects back, gives its process id and raises OnProgramCreate, and the proxy then
        /// answers the debugger with the helper as the program node's host.
        /// </summary>
        [Fact]
        public void HelperConnectsBackAndTheProxyNamesItsProcess()
        {
            IDictionary properties = new Hashtable();
            properties["name"] = "ValneVanTests";
            properties["port"] = 0;
            properties["bindTo"] = "127.0.0.1";
            properties["rejectRemoteRequests"] = true;
            var channel = new TcpChannel(properties, null, null);
            ChannelServices.RegisterChannel(channel, false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(VsDebugProgramProxy), "MyURI", WellKnownObjectMode.Singleton);
            VsDebugProgramProxy created = null;
            var signal = new ManualResetEvent(false);
            EventHandler onCreate = (sender, e) => { created = (VsDebugProgramProxy)sender; signal.Set(); };
            VsDebugProgramProxy.OnProgramCreate += onCreate;
            try
            {
                using (var helper = StartHelper(channel.GetUrlsForUri("MyURI")[0]))
                {
                    bool connected = signal.WaitOne(60000);
                    if (!helper.HasExited)
                        helper.Kill();
                    Assert.True(connected);
                    Assert.Equal((uint)helper.Id, created.ProcessId);
                    Assert.True(created.Alive);
                    var pid = new AD_PROCESS_ID[1];
                    Assert.Equal(0, ((IDebugProgramNode2)created).GetHostPid(pid));
                    Assert.Equal((uint)helper.Id, pid[0].dwProcessId);
                }
            }
            finally
            {
                VsDebugProgramProxy.OnProgramCreate -= onCreate;
                ChannelServices.UnregisterChannel(channel);
            }
        }

        private static Process StartHelper(string arguments)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ValneVan.exe");
            return Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments) { UseShellExecute = false });
        }
    }
}
