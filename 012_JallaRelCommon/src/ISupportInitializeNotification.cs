/*
 * Extends ISupportInitialize with an IsInitialized flag and an Initialized event so callers can
 * learn when initialization has finished.
 */
using System;
using System.ComponentModel;

namespace JallaRel.Common
{
	public interface ISupportInitializeNotification : ISupportInitialize
	{
        /// <include file='.\dotnet_docs\ISupportInitialize.Doc.xml' path='docs/property[@name="Initialized"]/*' /> 
        event EventHandler Initialized;

        /// <include file='.\dotnet_docs\ISupportInitialize.Doc.xml' path='docs/property[@name="IsInitialized"]/*' /> 
        bool IsInitialized { get; }
	}
}
