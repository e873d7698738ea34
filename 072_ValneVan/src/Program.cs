/*
 * Connects over .NET Remoting to a VsDebugProgramProxy at the URL in the first argument, stamps it
 * with this process and thread ID, and publishes it as a debug program node. It then polls the
 * proxy's Alive flag every 50 ms and unpublishes once that flag is false. Any exception ends in an
 * error box and exit code -1.
 */
using System;
using System.Windows.Forms;

using System.Threading;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

using System.Runtime.InteropServices;

using Microsoft.VisualStudio.Debugger.Interop;

namespace ValneVan
{
	class Program
	{
		[DllImport( "kernel32.dll" )]
		private static extern uint GetCurrentProcessId();


		[DllImport( "kernel32.dll" )]
		private static extern uint GetCurrentThreadId();


		[STAThread]
		static int Main( string[] args )
		{
			int result = 0;
			try
			{
				result = MainProc( args );
			}
			catch ( Exception ex )
			{
				MessageBox.Show( ex.Message, "Critical Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
				result = -1;
			}

			return result;
		}

		static int MainProc( string[] args )
		{
			// Without a URL there is nothing to connect to, so exit with -1 before registering a
			// channel.
			if ( args.Length == 0 )
				return -1;


			var url = args[ 0 ];


			ChannelServices.RegisterChannel( new TcpChannel() );

			RemotingConfiguration.RegisterWellKnownClientType( typeof( JallaRel.DbTools.Debugging.VsDebugProgramProxy ), url );


			JallaRel.DbTools.Debugging.VsDebugProgramProxy program = null;
			try
			{
				program = Activator.GetObject( typeof( JallaRel.DbTools.Debugging.VsDebugProgramProxy ), url ) as JallaRel.DbTools.Debugging.VsDebugProgramProxy;
			}
			catch ( Exception ex )
			{
				MessageBox.Show( "Could not create program!" + Environment.NewLine + "URL: \"" + url + "\"" + Environment.NewLine + "Msg: " + ex.Message, "Critical Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
				return -1;
			}

			program.ProcessId = GetCurrentProcessId();
			program.ThreadId = GetCurrentThreadId();

			program.OnCreate();


			IDebugProgramPublisher2 publisher = new DebugProgramPublisher() as IDebugProgramPublisher2;
			int i = publisher.PublishProgramNode( program );

			// A failing HRESULT becomes an exception, which Main reports as -1, skipping the loop.
			Marshal.ThrowExceptionForHR( i );

			// Blocks until the proxy stops reporting Alive.
			while ( program.Alive )
			{
				Thread.Sleep( 50 );
			}

			publisher.UnpublishProgramNode( program );

			publisher = null;
			program = null;

			return 0;
		}
	}
}
