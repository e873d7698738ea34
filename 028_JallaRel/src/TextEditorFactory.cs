/*
 * Empty subclass of DataEditorFactory2 whose Guid attribute gives it a distinct COM identity.
 */
using System;
using System.Runtime.InteropServices;

[Guid("0CE289DA-75B1-429c-8FB7-EC46015C2CFE")]
internal class TextEditorFactory : DataEditorFactory2
{
}
