// The list of read/write flows (socket <-> channel thread pairs, channel and session flows) that the SSH server and the
// forwarding channel keep, declared nowhere in the part: written from its callers and the flow threads
// (DerivedWorkerThread, ChildWorkerThread, SenderThread, ReaderThread, MonitorThread).
using System.Collections.Generic;
using System.Net.Sockets;

namespace JallaRel.SecureBridge
{
    internal class TListRWFlows
    {
        /// <summary>Flows still running; each socket reader counts itself out when it ends.</summary>
        internal int FFlowCount;
        internal List<TSSHThreadWrapper> FFlows = new List<TSSHThreadWrapper>();

        public int FlowCount { get { return FFlowCount; } }

        TSSHThreadWrapper Add(TCRThread.TCRThreadFactory ThreadClass, TScSSHChannel Channel)
        {
            TSSHThreadWrapper Flow = new TSSHThreadWrapper(ThreadClass, true);
            FFlows.Add(Flow);
            return Flow;
        }

        /// <summary>A socket accepted on a forwarded port and its channel: one thread carries socket data into the channel,
        /// the other channel data back to the socket; the first stops the second when the socket closes.</summary>
        public void CreateFlow(Socket Sock, TScSSHChannel Channel)
        {
            TSSHThreadWrapper Writer = Add(ChildWorkerThread.ChildWorkerThreadFactory.Instance, Channel);
            ChildWorkerThread W = (ChildWorkerThread)Writer.Thread;
            W.FFromClientSocket = Sock;
            W.FChannel = Channel;
            TSSHThreadWrapper Reader = Add(DerivedWorkerThread.DerivedWorkerThreadFactory.Instance, Channel);
            DerivedWorkerThread R = (DerivedWorkerThread)Reader.Thread;
            R.FFromClientSocket = Sock;
            R.FChannel = Channel;
            R.FOwnerList = this;
            R.FWriteFlow = Writer;
            FFlowCount++;
            Writer.Resume();
            Reader.Resume();
        }

        /// <summary>A channel with no socket behind it: its data is read and dropped until it closes.</summary>
        public void CreateChannelFlow(TScSSHChannel Channel)
        {
            TSSHThreadWrapper Flow = Add(SenderThread.SenderThreadFactory.Instance, Channel);
            ((SenderThread)Flow.Thread).FChannel = Channel;
            Flow.Resume();
        }

        /// <summary>A session: the command (or shell) runs as the user; one thread sends its output to the channel, the
        /// other feeds channel data to its input and is stopped by the first when the process ends.</summary>
        public void CreateSessionFlow(TScSSHChannel Channel, TScTerminalInfo TerminalInfo, string Username, string Password, string Command)
        {
            ProcessLauncher Shell = new ProcessLauncher();
            Shell.UserName = Username;
            Shell.Password = Password;
            Shell.CommandLine = Command;
            Shell.Open(TerminalInfo);
            TSSHThreadWrapper Monitor = Add(MonitorThread.MonitorThreadFactory.Instance, Channel);
            MonitorThread M = (MonitorThread)Monitor.Thread;
            M.FChannel = Channel;
            M.FShell = Shell;
            TSSHThreadWrapper Reader = Add(ReaderThread.ReaderThreadFactory.Instance, Channel);
            ReaderThread R = (ReaderThread)Reader.Thread;
            R.FChannel = Channel;
            R.FShell = Shell;
            R.FReadSessionChannelFlow = Monitor;
            Monitor.Resume();
            Reader.Resume();
        }

        /// <summary>Stops every flow and forgets them.</summary>
        public void ClearFlows()
        {
            foreach (TSSHThreadWrapper Flow in FFlows)
                Flow.Free();
            FFlows.Clear();
            FFlowCount = 0;
        }

        public void Free()
        {
            ClearFlows();
        }
    }
}
