/*
 * Declares the handler delegate for change notifications, which takes OracleNotificationEventArgs.
 */
using System.ComponentModel.Design.Serialization;

namespace JallaRel.Oracle
{
    public delegate void OnChangeEventHandler(object sender, OracleNotificationEventArgs e);
}
