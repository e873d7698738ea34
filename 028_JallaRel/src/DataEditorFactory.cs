/*
 * Empty subclass of DataEditorFactory2 whose Guid attribute gives it a distinct COM identity.
 */
using System;
using System.Runtime.InteropServices;

[Guid("0EE8C8B6-2F29-468e-8B62-CEF1AD1F428F")]
internal class DataEditorFactory : DataEditorFactory2
{
}
