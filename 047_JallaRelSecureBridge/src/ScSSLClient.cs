/*
 * Runs two background loops for an SSL client. One waits until the client's connection has
 * incoming data and raises an event for it. The other drains an asynchronous write buffer into the
 * client in chunks of up to 64 KiB. Both loop until terminated and stop themselves when a wait
 * fails or finds nothing to do. Any exception other than EAbort is passed to the owning wrapper,
 * and the loop goes on. Their static constructors first run the class constructor of the
 * ScSSLClient unit type.
 */
namespace JallaRel.SecureBridge
{
    using System;
    using System.Net.Sockets;
    using System.Threading;
    using System.Runtime.CompilerServices;

    using Borland.Vcl;

    internal class OwnedCRThread : TCRThread
    {
        protected internal override void InternalExecute()
        {
            if (FSSLClient == null)
                Borland.Delphi.Units.System.Assert
                ("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSLClient.pas", 325);
            while (!Terminated)
            {
                try
                {
                    // In secure mode, readiness comes from the client's Readable check. Otherwise
                    // the underlying socket is polled directly.
                    if (FSSLClient.IsSecure)
                    {
                        if (FSSLClient.FClient.Readable(1, int.MaxValue))
                        {
                            SendEvent(FSSLClient);
                        }
                        else
                        {
                            // A false result only sets the stop request, so the loop ends when
                            // Terminated is checked at the top.
                            Terminate();
                        }
                    }
                    else
                        if (FSSLClient.FClient.Poll(-1, SelectMode.SelectRead)
                            && !Terminated)
                        {
                            // Poll with -1 has no timeout, so this blocks until there is data, a
                            // close or an error. Terminated is checked again so that a stop
                            // requested while waiting skips the event.
                            SendEvent(FSSLClient);
                        }
                        else
                        {
                            Terminate();
                        }
                }
                catch (Exception E)
                {
                    Borland.Delphi.Units.System.LastException = E;
                    Exception Ex = E;
                    // EAbort is swallowed without being reported.
                    if (!(Ex is EAbort))
                    {
                        (FOwner as TSSHThreadWrapper).DoException(Ex);
                    }
                    // Cleared so the stored exception does not outlive this handler.
                    Borland.Delphi.Units.System.LastException = null;
                }
            }
        }

        static OwnedCRThread()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSLClient).TypeHandle);
        }

        public OwnedCRThread(TCRThreadWrapper Owner)
            : base(Owner)
        {

        }
    }

    internal class OwnedCRThreadAlt : TCRThread
    {
        protected internal override void InternalExecute()
        {
            if (FSSLClient == null)
                Borland.Delphi.Units.System.Assert
                ("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSLClient.pas", 358);
            // Reused for every pass, and its size caps each Read. For example, a 150000-byte
            // backlog goes out as 65536, 65536 and then 18928 bytes over three passes.
            byte[] SendBuffer = new byte[65536];
            while (!Terminated)
            {
                try
                {
                    bool Signaled = true;
                    // When the handle is null there is nothing to wait on, and the buffer length
                    // alone decides.
                    ManualResetEvent WaitHandle = FSSLClient.AsyncWriteBuffer.WaitDataHandle(1);
                    if (WaitHandle != null)
                        Signaled = WaitHandle.WaitOne();
                    if (Signaled && FSSLClient.AsyncWriteBuffer.DataLength > 0)
                    {
                        int ReadCount;

                        ReadCount = FSSLClient.AsyncWriteBuffer.Read(SendBuffer, 0,
                            65536);
                        // A short write counts as a failure. The thrown error is caught below and
                        // reported to the owner like any other.
                        if (FSSLClient.WriteBuffer(SendBuffer, 0, ReadCount) != ReadCount)
                        {
                            throw new EScError(Borland.Delphi.Units.System.LoadResourceString(
                                typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SCannotSendData"));
                        }
                    }
                    else
                    {
                        // Waking to an empty buffer stops the thread.
                        Terminate();
                    }
                }
                catch (Exception E)
                {
                    Borland.Delphi.Units.System.LastException = E;
                    Exception Ex = E;
                    if (!(Ex is EAbort))
                    {
                        (FOwner as TSSHThreadWrapper).DoException(Ex);
                    }
                    Borland.Delphi.Units.System.LastException = null;
                }
            }
        }

        static OwnedCRThreadAlt()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSLClient).TypeHandle);
        }

        public OwnedCRThreadAlt(TCRThreadWrapper Owner)
            : base(Owner)
        {

        }
    }
}
