/*
 * Holds the default SSH port number, 22, as a byte constant.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.SecureBridge.Units
{
    public sealed class ScClient
    {
        public const System.Byte SSH_DEFAULT_PORT = 22;
    }
}
