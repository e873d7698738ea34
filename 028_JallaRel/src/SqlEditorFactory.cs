/*
 * Empty subclass of DataEditorFactory2 whose Guid attribute gives it a distinct COM identity.
 */
using System;
using System.Runtime.InteropServices;

[Guid("0DE17B81-2A39-45a5-8D91-101C7D2C3419")]
internal class SqlEditorFactory : DataEditorFactory2
{
}
