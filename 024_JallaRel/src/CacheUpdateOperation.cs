/*
 * Runs a cache-update callback as the work of an AsyncUIOperation named "UpdateCache", invoking it
 * from DoWork.
 */
using System.Windows.Forms;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.IntelliSense;

internal class CacheUpdateOperation : AsyncUIOperation
{
	private readonly UpdateCacheDelegate updateCacheDlg;

	public CacheUpdateOperation(UpdateCacheDelegate updateCacheHandler)
	{
		this.name = "UpdateCache";
		this.updateCacheDlg = updateCacheHandler;
	}

	protected override void DoWork()
	{
		this.updateCacheDlg();
	}
}
