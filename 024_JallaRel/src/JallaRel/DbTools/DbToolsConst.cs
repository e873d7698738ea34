/*
 * Declares find-object callback delegates and CaretPlace, which classifies the caret relative to a
 * token: before it, at its start, inside it or after it.
 */
using System.Diagnostics.CodeAnalysis;
using JallaRel.ComponentModel.Design;
using JallaRel.DbTools.Vs;
using JallaRel.XData;
using JallaRel.DbTools.Data;
using System.Runtime.CompilerServices;

namespace JallaRel.DbTools
{
	public delegate void FindObjectDelegate();

	public delegate void DelegateAddItem(IFindObjectResult findResult);

	public enum CaretPlace
	{
		BeforeToken = 0,
		OnTokenStart = 1,
		OnToken = 2,
		AfterToken = 3,
	}
}
