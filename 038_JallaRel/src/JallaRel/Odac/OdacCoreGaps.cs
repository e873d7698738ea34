// Members the Oracle components' files use that no file of this part declares, for the classes still left out
// of the build (038_JallaRel.csproj): they come in with those classes.
using System;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.Odac
{
    internal partial class ap
    {
        [System.CLSCompliant(false)]
        public class ge : __na21253d601aa31a4612b438b { }
    }

    /// <summary>A table of a query being described: its schema, name and database link, its synonym and the
    /// describe flags (bit 1: still to describe, bit 2: in the current pass).</summary>
    internal struct ah
    {
        public string Schema;
        public string TableName;
        public string DBLink;
        public string Synonym;
        public byte Flag;
    }

    /// <summary>A column of a SELECT list: its name and table, or the expression, and the alias.</summary>
    internal class ai
    {
        public string Name = "";
        public string Table = "";
        public string Expr = "";
        public string Alias = "";
    }

    public partial class TOCIChangeNotification
    {
        /// <summary>Frees the handle that pins the object for the OCI callback; the subscription itself is
        /// dropped by Unregister while its connection stands.</summary>
        public virtual void Dispose()
        {
            if (Disposed_) return;
            if (FGCHandle != IntPtr.Zero) JallaRel.Dac.Units.MemUtils.FreeGCHandle(FGCHandle);
            FGCHandle = IntPtr.Zero;
            Disposed_ = true;
        }
    }
}
