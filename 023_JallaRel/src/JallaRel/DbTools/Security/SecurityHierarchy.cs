using System.Collections;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security
{
	/// <summary>
	/// The security manager's tree of one connection (written from its callers: the providers' security hierarchies,
	/// the security manager, the security editors' pages): the provider's security object stands at the root, its
	/// users (and roles) below, their nodes made by the connection's node factory.
	/// </summary>
	internal class SecurityHierarchy : DbObjects.DataConnectionHierarchy
	{
		/// <summary>The provider's security object; the provider's hierarchy creates it.</summary>
		protected DbSecurity securityObject;

		public SecurityHierarchy(IDataConnectionSupport connectionSupport)
			: base(connectionSupport)
		{
			allowRefreshNotExpanded = true;
		}

		public DbSecurity SecurityObject
		{
			get { return securityObject; }
		}

		public override object GetProperty(string propertyName)
		{
			if (propertyName == ConfigRes.SecurityObject)
				return securityObject;
			return base.GetProperty(propertyName);
		}

		/// <summary>The root's children are those of the security object.</summary>
		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			return base.CreateChildren(nodeObject ?? securityObject, force, asyncOperation);
		}

		/// <summary>A path is looked for among the nodes the manager's tree has loaded (the explorer's connection node is no root here).</summary>
		protected override INode ExpandPath(IList nodes, string path, bool expand, bool canIgnoreStep, bool exactPath)
		{
			return nodes == null ? null : base.ExpandPath(nodes, path, expand, canIgnoreStep, exactPath);
		}
	}
}
