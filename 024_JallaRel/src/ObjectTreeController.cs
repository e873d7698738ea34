/*
 * Supplies the object tree's contents: one project node at the root, database objects beneath it,
 * and under each object either its members or MemberCategory groups, depending on SortingType.
 * GetChildNodes decides which items a parent gets and in what order. CreateNode then wraps each
 * item in the matching node class and gives each MemberCategory the schema object of its parent
 * node, which GetChildNodes later uses to query that category's members. The three context menu
 * items switch SortingType, and the setter keeps their check marks in step with it.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using VelneNo.Syntax;

using JallaRel.DbTools;
using JallaRel.DbTools.Projects;

internal class ObjectTreeController : CommonTreeBinding
{
	public ObjectTreeController(ImageList imageList, CheckBoxes checkBoxes, ProjectNode projectNode) 
		: base(imageList, checkBoxes)
	{
		_projectNode = projectNode;
		_indComparer = new DbIndexArgComparer();
		// The order GroupByType, SortByName, NoSorting is relied on by MenuItemHandler and by the
		// SortingType setter, which indexes this array with the enum's numeric value.
		contextMenuItems = new ContextMenuItem[] { 
											new ContextMenuItem(ResourceStrings.GroupByType, new EventHandler(MenuItemHandler)), 
											new ContextMenuItem(ResourceStrings.SortByName, new EventHandler(MenuItemHandler)),
											new ContextMenuItem(ResourceStrings.NoSorting, new EventHandler(MenuItemHandler)) };

		((MenuItem)contextMenuItems[1]).Checked = true;
		contextMenuItems[2].BeginGroup = true;
	}

	public Packages CreateSqlEditor(string connectionDescr)
	{
		return new Packages(connectionDescr, OracleTreeRoot, ImageCatalog.Instance);
	}

	#region Properties
	public override IList GetContextMenuItems(INode node)
	{
		if (node is OracleTreeRootNode)
		{
			OracleTreeRootNode otn = node as OracleTreeRootNode;
			ArrayList items = new ArrayList();
			// The shared items are copied into a new list so that the root node's additions do not
			// alter contextMenuItems.
			items.AddRange(contextMenuItems);
			otn.GetContextMenuItems(items);
			return items;
		}
		if (node is MemberCategoryNode || node == null)
		{
			return new ArrayList (contextMenuItems);
		}

		return base.GetContextMenuItems (node);
	}

	#region Sorting
	public override SortingType SortingType
	{
		get
		{
			return base.SortingType;
		}
		set
		{
			// Clears every check mark first so that exactly one item ends up checked.
			foreach (MenuItem menuItem in contextMenuItems)
				menuItem.Checked = false;
			((MenuItem)contextMenuItems[(int)value]).Checked = true;
			base.SortingType = value;
		}
	}
	#endregion

	#endregion
	#region Overrides
	protected override IList GetChildNodes(object parent, bool quickProbe, IAsyncOperation operation)
	{
		Assortment assortment = null;
		ArrayList result;

		// A null parent means the tree root, which is always the single project node.
		if (parent == null)
		{
			result = new ArrayList();
			result.Add(_projectNode);
			return result;
		}
		
		if (parent == _projectNode)
		{
			return OracleTreeRoot.GetDbObjects(String.Empty, 8192L, true) as IList;
		}

		MemberCategory typeNode = parent as MemberCategory;

		bool isTypeNode = typeNode != null;
		// For a category node, members are looked up under the schema object that CreateNode
		// stored in it.
		SchemaObject parentObject = isTypeNode ? typeNode.NodeObject : (SchemaObject)parent;
		string owner = parentObject != null ? parentObject.Owner : null;
		string parentName = String.Empty;

		// Builds the search pattern. Example: owner "HR" and name "EMP" give "HR.EMP", which is
		// queried as "HR.EMP.*"; with no owner, just the name is used.
		if (owner != null && owner != String.Empty)
			parentName = string.Format("{0}.{1}", owner, parentObject.Name);
		else
			parentName = parentObject != null ? parentObject.Name : String.Empty;

		// A category narrows the query to its own flag plus 8192 plus the parent's type. Without a
		// category, the all-types mask is used minus the 6291456 bits. In both cases the
		// 4398046511104 bit is then removed.
		long objType = isTypeNode ? typeNode.TypeFlag : 17592186044415L;
		if (objType != 17592186044415L)
		{
			objType |= 8192L;
			if (parent is MemberCategory && parentObject != null)
				objType |= parentObject.ObjectType;
		}
		else
		{
			objType &= ~6291456L;
		}

		objType &= ~4398046511104L;

		assortment = new Assortment(SortingType == SortingType.NoSorting, true);
		Assortment objects = OracleTreeRoot.GetDbObjects(string.Format("{0}.*", parentName), objType, true, false);
		if (objects != null)
			foreach (SchemaObject dbObj in objects)
			{
				// Objects already present are skipped, so duplicates returned by the query appear
				// only once.
				if (assortment.IndexOf(dbObj) < 0)
				{
					assortment.Add(dbObj);
				}
			}

		// Children of type 128 or 64 are never grouped into categories; under GroupByType they
		// come back in query order.
		if (parentObject != null && (parentObject.ObjectType == 128L || parentObject.ObjectType == 64L))
		{
			if (SortingType == SortingType.NoSorting)
			{
				assortment.AttachFunnel();
				return assortment;
			}

			if (SortingType == SortingType.SortByName)
			{
				ArrayList sortedList = new ArrayList(assortment);
				sortedList.Sort(_indComparer);
				return sortedList;
			}
			
			return assortment;
		}

		// In group mode an object's children are category nodes built from its members' types, and
		// expanding a category then lists the members themselves.
		if (SortingType == SortingType.GroupByType)
		{
			if (isTypeNode)
				return assortment;
			return CreateAssortmentWithoutSystem(assortment);
		}

		if (SortingType == SortingType.NoSorting)
		{
			assortment.AttachFunnel();
			return assortment;
		}

		if (SortingType == SortingType.SortByName)
		{
			ArrayList sortedList = new ArrayList(assortment);
			sortedList.Sort(_indComparer);
			return sortedList;
		}

		// Any other SortingType value yields no list.
		return null;
	}

	/// <summary>
	/// A null item becomes an expandable node with no object behind it.
	/// </summary>
	protected override INode CreateNode(INode parent, object obj)
	{
		if (obj == null)
		{
			Node res = new Node(null);
			res.IsAlwaysLeaf = false;
			return res;
		}
		if (obj is SchemaObject)
			return new OracleDbObjectNode(obj as SchemaObject);
		if (obj is ProjectNode)
			return new OracleTreeRootNode(obj);

		MemberCategory typeNode = obj as MemberCategory;
		// A non-null parent must be an OracleDbObjectNode, because its object becomes the
		// category's NodeObject.
		typeNode.NodeObject = parent != null ? (parent as OracleDbObjectNode).NodeObject as SchemaObject : null;
		return new MemberCategoryNode(typeNode);
	}

	// --------------- Type node creation routine ----------------
	private ArrayList CreateAdHocAssortment(Hashtable types, params long[] amounts)
	{
		ArrayList nodes = new ArrayList();

		bool containsSchema;
		bool containsOwner;
		bool containsUser;

		foreach (long amount in amounts)
		{
			// 229376 is the sum of 32768, 65536 and 131072, and any of those three produces a
			// single combined category. Example: types {64, 32768, 65536} with amounts 64 and
			// 229376 gives categories 64 and 229376 and leaves types empty.
			if (amount == 229376L)
			{
				containsSchema = types.ContainsKey(32768L);
				containsOwner = types.ContainsKey(65536L);
				containsUser = types.ContainsKey(131072L);

				if (containsSchema || containsOwner || containsUser)
					nodes.Add(new MemberCategory(amount, null));
					
				if (containsSchema)
					types.Remove(32768L);
				if (containsOwner)
					types.Remove(65536L);
				if (containsUser)
					types.Remove(131072L);
				continue;
			}
							
			if (types.ContainsKey(amount))
			{
				nodes.Add(new MemberCategory(amount, null));
				types.Remove(amount);
			}
		}

		return nodes;
	}

	private ArrayList CreateAssortmentWithoutSystem(IList originalAssortment)
	{
		Hashtable totalSchemaProps = new Hashtable();

		SchemaObject schemaObject;
		foreach (IListMember member in originalAssortment)
		{
			schemaObject = member as SchemaObject;
			if (schemaObject != null && !totalSchemaProps.ContainsKey(schemaObject.ObjectType))
				totalSchemaProps.Add(schemaObject.ObjectType, null);
		}

		// schemaProps is the same table, so the removals made by CreateAdHocAssortment leave only
		// the unlisted types here.
		Hashtable schemaProps = totalSchemaProps;

		ArrayList types = CreateAdHocAssortment(schemaProps, 
			64L, 128L, 2048L, 1024L, 512L, 
			1048576L, 229376L, 4096L, 16384L);
		// Unlisted types follow the fixed ones in the Hashtable's own enumeration order.
		foreach (long prop in schemaProps.Keys)
		{
			types.Add(new MemberCategory(prop, null));
		}

		return types;
	}
	#endregion

	#region Event Handlers

	private void MenuItemHandler(object sender, EventArgs e)
	{
		if (sender == contextMenuItems[2])
		{
			SortingType = SortingType.NoSorting;
			return;
		}
		if (sender == contextMenuItems[1])
		{
			SortingType = SortingType.SortByName;
			return;
		}
		if (sender == contextMenuItems[0])
		{
			SortingType = SortingType.GroupByType;
			return;
		}
	}
	#endregion

	/// <summary>
	/// Returned as the sole root child and recognised in GetChildNodes by reference.
	/// </summary>
	private ProjectNode _projectNode;
	private DbIndexArgComparer _indComparer;
}
