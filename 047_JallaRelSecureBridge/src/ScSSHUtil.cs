/*
 * Declares byte-sized enums for the outcome of an authentication step (success, failure or prompt)
 * and for its method, public key or password.
 */
using System.Security.Cryptography;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using Borland.Vcl;
namespace JallaRel.SecureBridge
{ 
    public enum AuthenticationResult : byte
    {
        arSuccess,
        arFailure,
        arPrompt
    }

    public enum AuthenticationType : byte
    {
        atPublicKey,
        atPassword
    }
}
