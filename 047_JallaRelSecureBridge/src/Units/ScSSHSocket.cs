/*
 * Turns a host string and a port into a connected or bound socket. IsIpAddress picks the route. A
 * string made only of digits and dots is parsed directly as an address. Any other string is
 * resolved through DNS, and the first address returned is used. ConnectSocket and BindSocket share
 * this shape and differ only in calling Connect or Bind. Both reject a null socket first, and both
 * pass the endpoint and address objects to TObjectHelper.Free in a finally block, whether or not
 * the call throws.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Borland.Delphi;

namespace JallaRel.SecureBridge.Units
{
    public sealed class ScSSHSocket
    {
        public const UInt32 BUF_SIZE = 65536;

        public static bool IsIpAddress(System.String HostName)
        {
            System.Int32 I, Len;
            bool Result = false;
            if (!System.String.IsNullOrEmpty(HostName))
            {
                Len = (System.String.IsNullOrEmpty(HostName) ? 0 : HostName.Length);
                I = 1;
                if (Len >= I)
                {
                    Len++;
                    do
                    {
                        if ((HostName[I - 1] < '0' || HostName[I - 1] > '9') && HostName[I - 1] != '.')
                        {
                            // Result is still false here, so the first character that is neither a
                            // digit nor a dot ends the check.
                            return Result;
                        }
                        I++;
                    }
                    while (!(I == Len));
                }
                Result = true;
            }
            return Result;
        }

        public static void ConnectSocket(Socket Sock, System.String Host, System.Int32 Port)
        {
            if (Sock == null)				        // Assert
            {
                throw new System.Exception("Assertion failure");
            }
            IPEndPoint Address;
            IPHostEntry HostEnt;
            // A host made of digits and dots skips DNS. IPAddress.Parse throws if the text is not
            // a valid address.
            if (IsIpAddress(Host))
            {
                Address = null;
                IPAddress IP = IPAddress.Parse(Host);
                try
                {
                    Address = new IPEndPoint(IP, Port);
                    Sock.Connect(Address);
                }
                finally
                {
                    TObjectHelper.Free(Address);
                    TObjectHelper.Free(IP);
                }
            }
            else
            {
                Address = null;
                // Only AddressList[0] is tried. If connecting to it throws, the exception
                // propagates and no other resolved address is attempted.
                HostEnt = Dns.Resolve(Host);
                try
                {
                    // A lookup that returns no addresses fails here with a generic exception
                    // before any connect.
                    if (!(HostEnt.AddressList != null && HostEnt.AddressList.Length > 0))       // Assert
                    {
                        throw new System.Exception("Assertion failure");
                    }
                    Address = new IPEndPoint(HostEnt.AddressList[0], Port);
                    Sock.Connect(Address);
                }
                finally
                {
                    TObjectHelper.Free(Address);
                    TObjectHelper.Free(HostEnt);
                }
            }
        }

        /// <summary>
        /// Uses the same resolution rules as ConnectSocket but assigns the local endpoint instead.
        /// A port of 0 lets the system choose the port.
        /// </summary>
        public static void BindSocket(Socket Sock, System.String Host, System.Int32 Port)
        {
            if (Sock == null)				        // Assert
            {
                throw new System.Exception("Assertion failure");
            }
            IPEndPoint Address;
            IPHostEntry HostEnt;
            if (IsIpAddress(Host))
            {
                Address = null;
                IPAddress IP = System.Net.IPAddress.Parse(Host);
                try
                {
                    Address = new IPEndPoint(IP, Port);
                    Sock.Bind(Address);
                }
                finally
                {
                    TObjectHelper.Free(Address);
                    TObjectHelper.Free(IP);
                }
            }
            else
            {
                Address = null;
                HostEnt = Dns.Resolve(Host);
                try
                {
                    // An empty address list fails here before Bind is called.
                    if (!(HostEnt.AddressList != null && HostEnt.AddressList.Length > 0))        // Assert
                    {
                        throw new System.Exception("Assertion failure");
                    }
                    Address = new IPEndPoint(HostEnt.AddressList[0], Port);
                    Sock.Bind(Address);
                }
                finally
                {
                    TObjectHelper.Free(Address);
                    TObjectHelper.Free(HostEnt);
                }
            }
        }
    }
}
