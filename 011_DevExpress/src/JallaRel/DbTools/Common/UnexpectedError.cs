/*
 * Builds a plain-text error report from an exception and the running environment, saves it to a
 * file in the user's application data folder and optionally mails it. CreateMessage fills one
 * StringBuilder by calling the section writers in a fixed order, and each writer appends a header
 * built from the two separator fields followed by its own lines. The static ShowReport runs the
 * dialog flow: build and save the report, show the send dialog, optionally collect steps and
 * comments, prepend them and save again, send, then restart if asked. An instance instead builds
 * and saves the report when constructed, exposes it as a text box and sends it on request.
 */
namespace JallaRel.DbTools.Common
{
using System.Diagnostics;

using System.Reflection;
using System.Text;
using System;

using System.IO;
using System.Runtime.InteropServices;

using System.Windows.Forms;
using JallaRel.Common;

using Microsoft.Win32;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
#region UnexpectedError

/// <summary>Defines a class for handling unexpected errors occurred while the application is being executed.</summary>
public class UnexpectedError
{
	public static readonly String reportFileName = "Devart Error Report.txt";
	
	/// <summary>
	/// Full path of the report file: the current user's roaming application data folder joined with
	/// reportFileName. Every save overwrites this one file.
	/// </summary>
	private static readonly String rFileName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\" + UnexpectedError.reportFileName;
	private static readonly String rEnvSeparator = Environment.NewLine + "=========================";
	/// <summary>
	/// Section headers are written as rHeaderSeparator, the section name, then rEnvSeparator,
	/// giving a line break, a row of equals signs, the name indented by one space and a second row
	/// of equals signs.
	/// </summary>
	private static readonly String rHeaderSeparator = UnexpectedError.rEnvSeparator + Environment.NewLine + " ";

	private const String rPseudoAppName = "Controls";
	private const String rPseudoPrefixName = "";

	#region Support

	/// <summary>
	/// Starts a new instance of the current executable with the same command-line arguments; it
	/// neither waits for that process nor stops this one.
	/// </summary>
	private static void FollowParentInstance()
	{
		String command = System.Environment.CommandLine;

		// chopping the executable file name + space char off
		Int32 trimOffset = ((command.StartsWith("\"") ? command.IndexOf('"', 1) : command.IndexOf(' ')) + 1);
		// For a quoted command line such as "a.exe" -x, the closing quote is at index 6, so the
		// offset is 7 and args becomes " -x". For a.exe -x, the first space is at index 5 and args
		// becomes "-x".
		String args = command.Substring(trimOffset);

		System.Diagnostics.Process child = new System.Diagnostics.Process();
		
		ProcessStartInfo psi = new ProcessStartInfo(Application.ExecutablePath, args);
		child.StartInfo = psi;
		child.Start();

	}

	/// <summary>
	/// Appends the message, source, target site, help link, type and stack trace, then recurses
	/// into InnerException. The outermost exception therefore comes first, and the chain ends at a
	/// null inner exception.
	/// </summary>
	private static void FormatException(Exception errorInfo, StringBuilder env)
	{
		if (errorInfo == null)
			return;

		env.Append(Environment.NewLine);
		env.Append("Message: ");
		env.Append(errorInfo.Message);
		env.Append(Environment.NewLine);
		env.Append("Source: ");
		env.Append(errorInfo.Source);
		env.Append(Environment.NewLine);
		env.Append("TargetSite: ");
		env.Append(errorInfo.TargetSite);
		env.Append(Environment.NewLine);
		env.Append("HelpLink: ");
		env.Append(errorInfo.HelpLink);
		env.Append(Environment.NewLine);
		env.Append("Type: ");
		env.Append(errorInfo.GetType().ToString());
		env.Append(Environment.NewLine);

		string stackArr = errorInfo.StackTrace;

		// Library names in the stack trace are rewritten through rPseudoAppName and
		// rPseudoPrefixName before the trace is written; an empty trace is written unchanged.
		if (!MiscUtils.IsEmpty(stackArr))
		{
			stackArr = stackArr.Replace("DevExpress", UnexpectedError.rPseudoAppName);
			// strip it off
			stackArr = stackArr.Replace("Xtra", UnexpectedError.rPseudoPrefixName);
		}

		env.Append("Stack:");
		env.Append(Environment.NewLine);
		env.Append(stackArr);
		env.Append(Environment.NewLine);

		FormatException(errorInfo.InnerException, env);
	}

	/// <summary>
	/// Writes the processor architecture, processor count, each processor's name and identifier,
	/// total physical memory and available page file size using Win32 calls, which is why it runs
	/// only on NT platforms.
	/// </summary>
	private static void GetEnvironment(StringBuilder env)
	{
		// Processors count & types
		System.Version ver = Environment.OSVersion.Version;
		JallaRel.Common.NativeMethods.SYSTEMINFO sysinfo = new JallaRel.Common.NativeMethods.SYSTEMINFO();

		// The IsWow64Process function is supported beginning with Windows XP (5.1). All 64-bit versions of Windows are more recent that that
		bool wow64 = ((ver.Major > 5) || ((ver.Major == 5) && (ver.Minor >= 1)));
		// wow64 arrives holding the version check above and is overwritten by IsWow64Process with
		// whether this process runs under WOW64. When that is true, GetNativeSystemInfo reports
		// the machine's native architecture instead of the emulated one.
		if (wow64 && (UnsafeNativeMethods.IsWow64Process(System.Diagnostics.Process.GetCurrentProcess().Handle, ref wow64)))
		{
			if (wow64)
			{
				env.Append("Wow64 detected." + Environment.NewLine);
				JallaRel.Common.UnsafeNativeMethods.GetNativeSystemInfo(ref sysinfo);
			}
		}

		// GetSystemInfo is used when the OS predates 5.1 or the process does not run under WOW64.
		if (!wow64)
			UnsafeNativeMethods.GetSystemInfo(ref sysinfo);

		string[] processorType = new string[] {"intel", "mips", "alpha", "ppc", "shx", "arm", "ia64", "alpha64", "msil", "amd64", "ia32_on_win64"};

		env.Append("Processor architecture: ");
		// Architecture codes index processorType directly, so 9 gives amd64 and 0 gives intel;
		// 0xFFFF is printed as unknown and any other value as its number.
		if ((sysinfo.wProcessorArchitecture >= 0) && (sysinfo.wProcessorArchitecture < processorType.Length))
			env.Append(processorType[sysinfo.wProcessorArchitecture]);
		else if (sysinfo.wProcessorArchitecture == 0xFFFF)
			env.Append("unknown");
		else
			env.Append(sysinfo.wProcessorArchitecture);
		// Processor names & IDs
		env.AppendFormat("{1}Processor quantity: {0}{1}", sysinfo.dwNumberOfProcessors, Environment.NewLine);

		// Processor subkeys are named 0, 1, 2 and so on; the loop reads them in order and stops at
		// the first index that cannot be opened.
		RegistryKey RKProc = Registry.LocalMachine.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\CentralProcessor");
		if (RKProc != null)
		{
			int Index = 0;
			while (true)
			{
				RegistryKey RKCurrentProc = RKProc.OpenSubKey(Index.ToString());
				if (RKCurrentProc == null)
					break;

				env.AppendFormat("{0}  {1}{2}", RKCurrentProc.GetValue("ProcessorNameString"),
					RKCurrentProc.GetValue("Identifier"), Environment.NewLine);

				RKCurrentProc.Close();
				Index++;
			}

			RKProc.Close();
		}
		env.Append(Environment.NewLine);

		// Get physical memory
		ulong totalPhysical = 0;
		ulong availPageFile = 0;

		// The GlobalMemoryStatusEx function is supported beginning with Windows 2000 Professional (5.0)
		if (ver.Major >= 5)
		{
			JallaRel.Common.NativeMethods.MEMORYSTATUSEX ms = new JallaRel.Common.NativeMethods.MEMORYSTATUSEX();
			// GlobalMemoryStatusEx needs dwLength to hold the structure size before the call; if
			// the call fails, both figures stay 0.
			ms.dwLength = (uint)Marshal.SizeOf(ms);

			if (UnsafeNativeMethods.GlobalMemoryStatusEx(ref ms))
			{
				totalPhysical = ms.ullTotalPhys;
				availPageFile = ms.ullAvailPageFile;
			}
		}
		else
		{
			JallaRel.Common.NativeMethods.MEMORYSTATUS ms = new JallaRel.Common.NativeMethods.MEMORYSTATUS();
			UnsafeNativeMethods.GlobalMemoryStatus(ref ms);

			totalPhysical = ms.dwTotalPhys;
			availPageFile = ms.dwAvailPageFile;
		}
		// Byte counts are divided by 1048576 using integer division, so 8589934592 bytes prints as
		// 8192Mb and anything under one megabyte prints as 0.
		env.AppendFormat("Total physical memory: {0}Mb", totalPhysical / (1024 * 1024));
		env.Append(Environment.NewLine);
		env.AppendFormat("Available virtual memory: {0}Mb", availPageFile / (1024 * 1024));
		env.Append(Environment.NewLine);
	}

	/// <summary>
	/// Lists connections only when the connection service is loaded and holds at least one. Each
	/// line gives the name, a (current) mark for the current connection, the display connection
	/// string, and the server version for connections that are both valid and open.
	/// </summary>
	private static void GetConnections(StringBuilder env)
	{
		if (ServiceManager.IsServiceLoaded(typeof(IDataConnectionService)))
		{
			if (((System.Collections.ICollection)ServiceManager.Connections).Count > 0)
			{
				env.AppendFormat("{0}Connections{1}", UnexpectedError.rHeaderSeparator, UnexpectedError.rEnvSeparator);
				foreach (IDataConnection connection in ServiceManager.Connections)
				{
					env.Append(Environment.NewLine + connection.Name);

					if (ServiceManager.Connections.CurrentConnection == connection)
						env.Append(" (current)");

					env.AppendFormat(" - '{0}'", connection.DisplayConnectionString);
					
					if (connection.IsValid && connection.IsOpen)
						env.AppendFormat(". Server version {0}", connection.ConnectionSupport.ServerVersion);
				}
				env.Append(Environment.NewLine);
			}
		}
	}

	/// <summary>
	/// Writes the active document window and the active window. When they are the same window, it
	/// is reported once as the active document window, followed by its active view name or a
	/// tool-window mark.
	/// </summary>
	private static void GetWindowLayout(StringBuilder env)
	{
		if (ServiceManager.IsServiceLoaded(typeof(IWindowService)))
		{
			IWindow activeDocWindow = ServiceManager.Windows.ActiveDocumentWindow;
			IWindow activeWindow = ServiceManager.Windows.ActiveWindow;

			env.AppendFormat("{1}Window Layout{2}{0}", Environment.NewLine, UnexpectedError.rHeaderSeparator, UnexpectedError.rEnvSeparator);
			if (activeDocWindow == null)
				env.AppendFormat("No active document{0}", Environment.NewLine);
			else
			{
				if (activeWindow == activeDocWindow)
					env.AppendFormat("Active document window: '{0}'", activeDocWindow.Caption);
				else
					env.AppendFormat("Active document: '{0}'", activeDocWindow.Caption);

				if (activeDocWindow is IDocumentWindow)
				{
					if (((IDocumentWindow)activeDocWindow).ActiveView != null)
						env.AppendFormat(" ({0})", ((IDocumentWindow)activeDocWindow).ActiveView.Name);
				}
				else if (activeDocWindow is IToolWindow)
					env.Append(" (tabbed toolwindow)");

				env.Append(Environment.NewLine);
			}

			// The active window gets its own line only when it differs from the active document
			// window, because the equal case was already written above.
			if (activeWindow == null)
				env.AppendFormat("No active window{0}", Environment.NewLine);
			else if (activeWindow != activeDocWindow)
				env.AppendFormat("Active window: '{1}'{0}", Environment.NewLine, activeWindow.Caption);
		}
	}

	private static void GetLoadedAssemblies(StringBuilder env)
	{
		env.AppendFormat("{1}Loaded Assemblies{2}{0}", Environment.NewLine, UnexpectedError.rHeaderSeparator, UnexpectedError.rEnvSeparator);

		foreach (Assembly asm in System.AppDomain.CurrentDomain.GetAssemblies())
		{
			AssemblyName asmName = asm.GetName();
			// An assembly emitted in memory has no code base.
			env.AppendFormat("{0} {1} {2} {3}", asmName.FullName, asmName.Version, (asmName.CodeBase ?? string.Empty).Replace("file:///", string.Empty), Environment.NewLine);
		}
	}
	
    static void GetExperts(StringBuilder env)
    {
		// The stored IDE version is unboxed as uint, so the global must hold exactly a uint.
		// Shifting right by 8 keeps the upper byte: 0x0500 becomes 5 and the key version 5.0.
		int regVersion = (int)((uint)ServiceManager.Globals[ConfigRes.IdeVersion] >> 8);
		string ideVersion = regVersion.ToString() + ".0";
		
		env.AppendFormat("{1}Installed Experts{2}{0}", Environment.NewLine, UnexpectedError.rHeaderSeparator, UnexpectedError.rEnvSeparator);
		RegistryKey expertKey = Registry.CurrentUser.OpenSubKey(@"Software\Borland\BDS\" + ideVersion + @"\Experts", false);
		// The no-expert line is written both when the key is missing and when it exists with no
		// values; otherwise each value name is listed with its value.
		if ((expertKey == null) || (expertKey.ValueCount == 0))
			env.AppendFormat("No expert found{0}", Environment.NewLine);

		if (expertKey != null)
        {
			foreach (string  valueName in expertKey.GetValueNames())
			{
				env.AppendFormat("{1} {2}{0}", Environment.NewLine, valueName, expertKey.GetValue(valueName));
			}		
			expertKey.Close();
		}
    }

	private static void GetOSInformation(StringBuilder env)
	{
		env.AppendFormat("{1}System Information{2}{0}", Environment.NewLine, UnexpectedError.rHeaderSeparator, UnexpectedError.rEnvSeparator);
		// The processor and memory figures come from Windows calls that other systems lack.
		if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			GetEnvironment(env);
		env.Append(Environment.NewLine);

		// The product name comes from the registry and is skipped if the key cannot be opened; the
		// version line from Environment.OSVersion is always written.
		RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
		if (key != null)
		{
			env.Append("Operating System Name: " + key.GetValue("ProductName") + Environment.NewLine);
			key.Close();
		}

		env.Append("Operating System Version: " + Environment.OSVersion + Environment.NewLine);
	}

	private static void GetAsmInformation(StringBuilder env, string applicationName, System.Reflection.Assembly assembly, bool trial)
	{
		// TrimStart drops the leading line break of the header separator, so the report's first
		// line is the separator row rather than a blank line.
		env.AppendFormat("{0}General{1}{2}", UnexpectedError.rHeaderSeparator.TrimStart(), UnexpectedError.rEnvSeparator, Environment.NewLine);
		if ((applicationName != null) && (applicationName != ""))
			env.Append("Application: " + applicationName + Environment.NewLine);
		
		env.Append("Assembly: ");
		env.Append(assembly.FullName);

		env.Append(Environment.NewLine);
		env.Append(assembly.Location);

		if (trial)
			env.Append(", Trial");

		env.Append(Environment.NewLine);
		env.Append("Global cache: ");
		env.Append(assembly.GlobalAssemblyCache.ToString());
		env.Append(Environment.NewLine);
		env.Append("Framework: ");
		env.Append(Environment.Version);
	}


	/// <summary>
	/// Writes the instance count, original culture, process start time and report time. Times use
	/// the invariant culture's date format, so they read the same on any locale.
	/// </summary>
	private static void GetEnvInformation(StringBuilder env)
	{
		Process curProc = Process.GetCurrentProcess();
		int instancesNumber = 0;

		// may be SecurityException exception -- ignoring
		try
		{
			Process[] processes = MiscUtils.GetCurrentProcessInstances();
			if (processes != null)
				instancesNumber = processes.Length;
		}
		catch {}

		env.Append(Environment.NewLine);
		// A zero count covers both a failed lookup and a null result, and is printed as Unknown.
		if (instancesNumber != 0)
			env.Append("Instances: " + instancesNumber);
		else
			env.Append("Instances: Unknown");
		env.Append(Environment.NewLine);

		env.Append("Culture: " + ServiceManager.OriginalCulture.EnglishName);
		
		env.Append(Environment.NewLine);
		env.Append("Process started at ");
		try
		{
			// If reading StartTime throws InvalidOperationException, [forbidden] is written in its
			// place; other exceptions reach the caller.
			env.Append(curProc.StartTime.ToString(System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat));
		}
		catch (System.InvalidOperationException)
		{
			env.Append("[forbidden]");
		}
		env.Append(Environment.NewLine);
		env.Append("Report created at ");
		env.Append(DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat));
	}

	/// <summary>
	/// The call order here is the report's layout: general, exception, connections, windows,
	/// assemblies, experts (only for one IDE type), system, and environment.
	/// </summary>
	private static StringBuilder CreateMessage(Exception unhandledException, String applicationName, System.Reflection.Assembly assembly, bool trial)
    {
		StringBuilder message = new StringBuilder();

		GetAsmInformation(message, applicationName, assembly, trial);

		message.AppendFormat("{0}{1}Exception Information{2}", Environment.NewLine, UnexpectedError.rHeaderSeparator, UnexpectedError.rEnvSeparator);
		FormatException(unhandledException, message);

		GetConnections(message);
		GetWindowLayout(message);
		GetLoadedAssemblies(message);

		if ((string)ServiceManager.Globals[ConfigRes.IdeType] == ConfigRes.IdeTypeBds)
			GetExperts(message);

		GetOSInformation(message);
		GetEnvInformation(message);

    	return message;
    }

    /// <summary>
    /// Deletes any existing file at path and writes the whole report in its place. An IOException
    /// while writing is only traced, while other exceptions, including any thrown by the delete,
    /// reach the caller.
    /// </summary>
    static void SaveReport(String path, StringBuilder message)
    {
		if (File.Exists(path))
			File.Delete(path);

		try
		{
			using (TextWriter tw = new StreamWriter(path, false))
			{
				tw.Write(message);
			}
		}
		catch (System.IO.IOException e)
		{
			Tracer.WriteException(e);
		}
    }

	/// <summary>Shows a standard exception message box containing the information about the exception.</summary>
	/// <param name="unhandledException">The unhandled exception occurred while the application is being exectued.</param>
	/// <param name="applicationName">The name of the application to be shown in the message box. If empty, the product name will be displayed.</param>
	/// <param name="productName">The product name to be used as a name for the message box.</param>
	/// <param name="assembly">The assembly instance that contains the unhandled exception.</param>
	/// <param name="trial">The flag that defines if the trial version of the product is used.</param>
	/// <param name="emailName">The email to be used for sending the report.</param>
	/// <param name="isTerminating">Determines if the exception is terminating or not.</param>
	/// <param name="adviseRestart">Determines if a restart of the current application is needed.</param>
	public static void ShowReport(Exception unhandledException, String applicationName, String productName, System.Reflection.Assembly assembly, bool trial, String emailName, bool isTerminating, bool adviseRestart)
	{
		StringBuilder message;
		// The report is saved before any dialog opens, so a copy exists even if the user never
		// sends it.
		message = CreateMessage(unhandledException, applicationName, assembly, trial);

		string noteToExtend = string.Empty;
		SaveReport(UnexpectedError.rFileName, message);

		// Using productName as applicationName is empty
		if ((applicationName == null) || (applicationName == ""))
			applicationName = productName;

		ErrorReportContentsForm errorText = new ErrorReportContentsForm(message, UnexpectedError.rFileName);
		ErrorReportForm errForm = new ErrorReportForm(applicationName, productName, errorText, isTerminating, adviseRestart, assembly);
		DialogResult res = errForm.ShowDialog();

		// While sendAddMes is true nothing is mailed; it starts true and only the Send result can
		// clear it. sendMainReport becomes true only when the additional-info dialog returns Yes,
		// and only then are steps and comments added.
		bool sendMainReport = false;
		bool sendAddMes = true;

		if (res == DialogResult.Yes)
		{
			// Send the main report, too
			sendAddMes = false;
			AdditionalInfoForm ownForm = new AdditionalInfoForm();

			if (errForm.ShowAdditional)
			{
				res = ownForm.ShowDialog();
				if (res == DialogResult.Yes)
					sendMainReport = true;
				else
				{
					if (ServiceManager.IsServiceLoaded(typeof(IMessageService)))
						sendAddMes = !ServiceManager.Messages.AskQuestion(null, StringsRes.AdditionalCancel);
					else
						sendAddMes = (DialogResult.No == MessageBox.Show(StringsRes.AdditionalCancel, Application.SafeTopLevelCaptionFormat, MessageBoxButtons.YesNo, MessageBoxIcon.Question));
				}
			}

			if (!sendAddMes)
			{
				if (sendMainReport)
				{
					// Steps and comments are each added only when non-empty, so two empty fields
					// leave noteToExtend empty and the report unchanged.
					if (ownForm.Steps.Length > 0)
						noteToExtend = string.Format("Steps to reproduce the error:{0}{1}", Environment.NewLine, ownForm.Steps);
					if (ownForm.Comments.Length > 0)
						noteToExtend += string.Format("{0}{0}User comments:{0}{1}", Environment.NewLine, ownForm.Comments);
				}
			}
		}

		if (noteToExtend != string.Empty)
		{
			// The notes go in front of the report, followed by three line breaks, and the file is
			// saved again so it matches what is mailed.
			message.Insert(0, string.Format("{0}{1}{1}{1}", noteToExtend, Environment.NewLine));
			SaveReport(UnexpectedError.rFileName, message);
		}

		if (!sendAddMes)
			SendMail.Send(emailName, "Devart Support", productName + " user", productName + " Error Report", message.ToString(), null, IntPtr.Zero);

		// The trace is closed before the new instance starts. A non-terminating error then ends
		// this process through TerminateProcess with exit code 0; when isTerminating is true, this
		// method does not end the process itself.
		if (errForm.NeedRestart)
		{
			Tracer.Close();
			UnexpectedError.FollowParentInstance();

			if (!isTerminating)
				UnsafeNativeMethods.TerminateProcess(UnsafeNativeMethods.GetCurrentProcess(), 0);
		}
	}
    #endregion Support

	private readonly StringBuilder report;
	private readonly string productName = Application.ProductName;

	/// <summary>A report of one error, shown inside the owner's own window rather than in the error dialog.</summary>
	public UnexpectedError(Exception error, Control owner, bool trial, bool isTerminating, bool adviseRestart)
	{
		// The owner's Text serves as the application name and may be null. The entry assembly is
		// used when present, falling back to the assembly that holds this class. The report is
		// saved at once.
		report = CreateMessage(error, owner != null ? owner.Text : null, Assembly.GetEntryAssembly() ?? typeof(UnexpectedError).Assembly, trial);
		SaveReport(UnexpectedError.rFileName, report);
	}

	/// <summary>When set, SendErrorReport first asks the user for the steps and comments to add.</summary>
	public bool SpecifyAdditionalInfo { get; set; }

	/// <summary>A read-only box showing the report.</summary>
	public Control CreateErrorContentControl()
	{
		// Each call builds a new box from the report as it currently stands; the box has no
		// parent, so the caller must add and place it.
		return new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Height = 200, Left = 8, Text = report.ToString() };
	}

	public void SendErrorReport()
	{
		string message = report.ToString();
		// With SpecifyAdditionalInfo set, any result other than Yes from the dialog cancels
		// sending entirely. On Yes, both note sections are prepended even when empty, unlike in
		// ShowReport.
		if (SpecifyAdditionalInfo)
		{
			AdditionalInfoForm infoForm = new AdditionalInfoForm();
			if (infoForm.ShowDialog() != DialogResult.Yes)
				return;
			message = string.Format("Steps to reproduce the error:{0}{1}{0}{0}User comments:{0}{2}{0}{0}{0}{3}", Environment.NewLine, infoForm.Steps, infoForm.Comments, message);
		}
		SendMail.Send(string.Empty, "Devart Support", productName + " user", productName + " Error Report", message, null, IntPtr.Zero);
	}
}

#endregion UnexpectedError
}
