// The list of read/write flows (socket <-> channel thread pairs, channel and session flows) that the SSH server and the
// forwarding channel keep, declared nowhere in the part: written from its callers.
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

        public void CreateFlow(Socket Sock, TScSSHChannel Channel)
        {
            throw new EScError("TListRWFlows.CreateFlow: pending");
        }

        public void CreateChannelFlow(TScSSHChannel Channel)
        {
            throw new EScError("TListRWFlows.CreateChannelFlow: pending");
        }

        public void CreateSessionFlow(TScSSHChannel Channel, TScTerminalInfo TerminalInfo, string Username, string Password, string Command)
        {
            throw new EScError("TListRWFlows.CreateSessionFlow: pending");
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
