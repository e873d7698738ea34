/*
 * Holds an Oracle user's or role's granted roles and authentication mode, and builds Oracle DDL
 * text that grants and revokes privileges and sets default roles. The static Append methods write
 * into the caller's StringBuilder. The Ddl variants script every entry of one collection when the
 * options allow it. The Alter variants compare an old collection with a new one, writing revokes
 * first and buffering grants so they follow. System and role privileges go through
 * appendPrivilegeText, which emits either a PL/SQL package call ended by a slash line or a plain
 * GRANT/REVOKE; object privileges use their own grant and whole-object revoke helpers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using System.ComponentModel;
namespace JallaRel.DbTools.Security.Oracle
{
	// Role
	// User
	public class OraclePrivilegeGroup : DbPrivilegeGroup, IOraclePrivilegeGroup
	{
		/// <summary>
		/// Name and connection support are handled entirely by the base class; this class adds only
		/// the role list and authentication mode.
		/// </summary>
		public OraclePrivilegeGroup(string name, IDataConnectionSupport connectionSupport) : base(name, connectionSupport)
        {
        }
		
		#region IOraclePrivilegeGroup Members
		/// <summary>
		/// Created once and never replaced, so callers fill and clear this same instance through
		/// the getter; Browsable(false) hides it from property grids.
		/// </summary>
		private PrivilegeCollection _RolePrivileges = new PrivilegeCollection();
		[Browsable(false)]
		public PrivilegeCollection RolePrivileges
		{
			get { return _RolePrivileges; }
		}
		
		/// <summary>
		/// Defaults to Database; ReadOnly(true) only makes a property grid show it as read-only,
		/// since the setter stays public.
		/// </summary>
		private Authentications _Authentication = Authentications.Database;
		[ReadOnly(true)]
		public Authentications Authentication
		{
			set { _Authentication = value; }
			get { return _Authentication; }
		}
		/// <summary>
		/// The target's role list is cleared before this group's list is copied into it.
		/// Authentication is not copied here but in CopyToGeneral.
		/// </summary>
		public override void CopyTo(DbObject o)
		{
			base.CopyTo(o);
			// Throws InvalidCastException if the target is any other DbObject type.
			OraclePrivilegeGroup _o = (OraclePrivilegeGroup)o;
			_o.RolePrivileges.Clear();
			this.RolePrivileges.CopyTo(_o.RolePrivileges);
		}
		
		/// <summary>
		/// Two groups are equal only when the base fields, the role collections and the
		/// authentication mode all match.
		/// </summary>
		public override bool Equals(object obj)
		{
			bool retValue = base.Equals(obj);
			if (retValue)
			{
				// This cast is reached only after base.Equals returns true, so it relies on the
				// base rejecting objects of other types.
				OraclePrivilegeGroup privilegeGroup = (OraclePrivilegeGroup)obj;
				retValue = RolePrivileges.Equals(privilegeGroup.RolePrivileges)
					&& Authentication.Equals(privilegeGroup.Authentication);
			}
			return retValue;
		}

		/// <summary>
		/// Hashes only the base fields. Objects that are equal here also pass base.Equals, so equal
		/// objects still get equal hashes.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion
		/// <summary>
		/// Writes one GRANT per entry with its own admin option and never writes a revoke. A null
		/// options group means grants are included; otherwise the IncludeGrants value must be a
		/// boxed bool, or the unboxing cast throws.
		/// </summary>
		public static void AppendDdlPrivilegesText(StringBuilder text, string privilegeGroupName, PrivilegeCollection oldPrivileges, SchemaObjectNameConverter nameConverter, IOptionGroup options)
		{
			if (options != null && !(bool)options.GetValue("IncludeGrants")) return;

			for (int i = 0; i < oldPrivileges.Count; i++)
			{
				Privilege privilege = oldPrivileges[i];
				appendAddPrivilegeText(text, privilegeGroupName, privilege.Name, privilege.AdminOption, nameConverter);
			}
		}
		
		/// <summary>
		/// Revokes go straight into text, and grants collect in textGrants and are appended at the
		/// end, so every REVOKE comes before every GRANT. When an admin option changes, the
		/// privilege is revoked and then granted again; if the grant came first, the later revoke
		/// would remove it.
		/// </summary>
		public static void AppendAlterPrivilegesText(StringBuilder text, string privilegeGroupName, PrivilegeCollection oldPrivileges, PrivilegeCollection newPrivileges, SchemaObjectNameConverter nameConverter)
		{
			StringBuilder textGrants = new StringBuilder();
			
			for (int i = 0; i < oldPrivileges.Count; i++)
			{
				Privilege privilege = oldPrivileges[i];
				// An index of -1 means the old entry has no match in the new list, so it is
				// revoked.
				int index = newPrivileges.Find(privilege);
				if (index == -1)
				{
					appendRemovePrivilegeText(text, privilegeGroupName, privilege.Name, nameConverter);
				}
			}
			for (int i = 0; i < newPrivileges.Count; i++)
			{
				Privilege privilege = newPrivileges[i];
				//AdminOption updated
				int index = oldPrivileges.Find(privilege);
				if (index == -1)
				{
					appendAddPrivilegeText(textGrants, privilegeGroupName, privilege.Name, privilege.AdminOption, nameConverter);
				}
				else
				{
					// The entry exists in both lists. It is rewritten only when the admin option
					// differs, for example old without admin and new with admin gives REVOKE X
					// then, later, GRANT X ... WITH ADMIN OPTION.
					Privilege op = (Privilege)oldPrivileges[index];
					if (op.AdminOption != privilege.AdminOption)
					{
						appendRemovePrivilegeText(text, privilegeGroupName, privilege.Name, nameConverter);
						appendAddPrivilegeText(textGrants, privilegeGroupName, privilege.Name, privilege.AdminOption, nameConverter);
					}
				}
			}
			text.Append(textGrants.ToString());
		}
		
		/// <summary>
		/// Every entry is cast to OracleUserRolePrivilege, so a plain Privilege in the list throws
		/// InvalidCastException. An empty list writes nothing. Non-default roles are joined with
		/// commas to form the EXCEPT list.
		/// </summary>
		public static void AppendDdlPrivilegesDefaultText(StringBuilder text, string privilegeGroupName, PrivilegeCollection oldPrivileges, SchemaObjectNameConverter nameConverter, IOptionGroup options)
		{
			// 新建的用户只授予默认角色
			if (options != null && !(bool)options.GetValue("IncludeGrants")) return;
			if (oldPrivileges.Count == 0) return;
			
			StringBuilder default_str = new StringBuilder();
			int default_on = 0;
			for (int i = 0; i < oldPrivileges.Count; i++)
			{
				OracleUserRolePrivilege privilege = (OracleUserRolePrivilege)oldPrivileges[i];
				if (privilege.DefaultOption)
				{
					default_on++;
				}
				else
				{
					if (default_str.Length > 0)
						default_str.Append(", ");
					// Only role names go through the name converter; privilegeGroupName is
					// inserted into the statement exactly as passed.
					default_str.Append(nameConverter == null ? privilege.Name : nameConverter.Validate(privilege.Name));
				}
			}
			// Worked example: roles A (default), B (not default) and C (default) give default_on =
			// 2 of 3, which produces ALTER USER U DEFAULT ROLE ALL EXCEPT B;.
			if (default_on == 0) // 没有一个是默认角色
			{
				text.Append(string.Format("ALTER USER {0} DEFAULT ROLE NONE;", privilegeGroupName));
			}
			else if (default_on == oldPrivileges.Count) // 全部都是默认角色
			{
				text.Append(string.Format("ALTER USER {0} DEFAULT ROLE ALL;", privilegeGroupName));
			}
			else // 部分是默认角色
			{
				text.Append(string.Format("ALTER USER {0} DEFAULT ROLE ALL EXCEPT {1};", privilegeGroupName, default_str.ToString()));
			}
			text.Append(Environment.NewLine);
		}
		
		/// <summary>
		/// Writes a DEFAULT ROLE statement only when the role set or any default flag differs
		/// between the lists. The statement itself is computed from the new list alone, in the same
		/// three ways as AppendDdlPrivilegesDefaultText.
		/// </summary>
		public static void AppendAlterPrivilegesDefaultText(StringBuilder text, string privilegeGroupName, PrivilegeCollection oldPrivileges, PrivilegeCollection newPrivileges, SchemaObjectNameConverter nameConverter)
		{
			// 现有用户，判断是否需要修改默认角色
			bool changed = false;
			
			// The loop stops at the first old role that IndexOf does not locate in the new list,
			// because a dropped role already forces the statement.
			for (int i = 0; i < oldPrivileges.Count && !changed; i++)
			{
				Privilege privilege = oldPrivileges[i];
				changed = newPrivileges.IndexOf(privilege) == -1;
			}
			
			int default_on = 0;
			StringBuilder default_str = new StringBuilder();
			for (int i = 0; i < newPrivileges.Count; i++)
			{
				OracleUserRolePrivilege privilege = (OracleUserRolePrivilege)newPrivileges[i];
				OracleUserRolePrivilege op = null;
				int index = oldPrivileges.Find(privilege);
				if (index > -1) op = (OracleUserRolePrivilege)oldPrivileges[index];
				
				// A new role with no old match, or a matching role whose default flag flipped,
				// also sets changed, and once set it stays true.
				changed = changed || (op == null) || ((op != null) && (op.DefaultOption != privilege.DefaultOption));
				if (privilege.DefaultOption) // 默认角色
				{
					default_on++;
				}
				else
				{
					if (default_str.Length > 0)
						default_str.Append(", ");
					default_str.Append(nameConverter == null ? privilege.Name : nameConverter.Validate(privilege.Name));
				}
			}
			
			if (changed)
			{
				// If the new list is empty but roles were dropped, default_on is 0 and this branch
				// writes NONE. The ALL test below is never reached with a count of 0.
				if (default_on == 0) // 没有一个是默认角色
				{
					text.Append(string.Format("ALTER USER {0} DEFAULT ROLE NONE;", privilegeGroupName));
				}
				else if (default_on == newPrivileges.Count) // 全部都是默认角色
				{
					text.Append(string.Format("ALTER USER {0} DEFAULT ROLE ALL;", privilegeGroupName));
				}
				else // 部分是默认角色
				{
					text.Append(string.Format("ALTER USER {0} DEFAULT ROLE ALL EXCEPT {1};", privilegeGroupName, default_str.ToString()));
				}
				text.Append(Environment.NewLine);
			}
		}
		
		/// <summary>
		/// Controlled by the separate IncludeObjectGrants option rather than IncludeGrants. The
		/// comment header is written only when at least one object grant follows.
		/// </summary>
		public static void AppendDdlObjectPrivilegesText(StringBuilder text, string privilegeGroupName, PrivilegeCollection oldPrivileges, SchemaObjectNameConverter nameConverter, IOptionGroup options)
		{
			if (options != null && !(bool)options.GetValue("IncludeObjectGrants")) return;
			
			if (oldPrivileges.Count > 0)
				text.Append("-- Object privileges:").Append(Environment.NewLine);
			for (int i = 0; i < oldPrivileges.Count; i++)
			{
				Privilege privilege = oldPrivileges[i];
				appendObjectPrivilegeText(text, privilegeGroupName, privilege, nameConverter);
			}
		}
		
		/// <summary>
		/// The revoked list is shared by every revoke call below, so each privilege-and-object pair
		/// is revoked only once even when several column grants or option changes hit it. Grants
		/// are buffered in textGrant and appended after all revokes.
		/// </summary>
		public static void AppendAlterObjectPrivilegesText(StringBuilder text, string privilegeGroupName, PrivilegeCollection oldPrivileges, PrivilegeCollection newPrivileges, SchemaObjectNameConverter nameConverter, IOptionGroup options)
		{
			StringBuilder textGrant = new StringBuilder();
			List<string> revoked = new List<string>();
			for (int i = 0; i < oldPrivileges.Count; i++)
			{
				Privilege privilege = oldPrivileges[i];
				int index = newPrivileges.Find(privilege);
				if (index == -1)
				{
					//删除
					appendRemovePrivilegeText(text, privilegeGroupName, privilege, nameConverter, revoked);
				}
			}
			for (int i = 0; i < newPrivileges.Count; i++)
			{
				Privilege privilege = newPrivileges[i];
				int index = oldPrivileges.Find(privilege);
				// An entry present in both lists is normally left alone. It is written again only
				// if its grant option changed, or if another grant's revoke on the same object has
				// already taken it away.
				if (index > -1)
				{
					Privilege op = oldPrivileges[index];
					if (op.AdminOption != privilege.AdminOption)
					{
						//删除、添加
						appendRemovePrivilegeText(text, privilegeGroupName, privilege, nameConverter, revoked);
						appendObjectPrivilegeText(textGrant, privilegeGroupName, privilege, nameConverter);
					}
					else if (isRevokedOnObject(privilege, oldPrivileges, newPrivileges))
					{
						// The revoke of another grant of this privilege on the object took this
						// one too, so it is granted again.
						appendObjectPrivilegeText(textGrant, privilegeGroupName, privilege, nameConverter);
					}
				}
				else
				{
					//增加
					appendObjectPrivilegeText(textGrant, privilegeGroupName, privilege, nameConverter);
				}
			}
			// Appending the buffered grants last keeps every re-grant after the whole-object
			// revokes that would otherwise cancel it.
			text.Append(textGrant.ToString());
		}
	
		
		/// <summary>
		/// Authentication is copied here, alongside the base class's general fields, and not in
		/// CopyTo.
		/// </summary>
		protected override void CopyToGeneral(DbObject o)
		{
			base.CopyToGeneral(o);
			OraclePrivilegeGroup _o = (OraclePrivilegeGroup)o;
			_o.Authentication = this.Authentication;
		}
		
		private static void appendAddPrivilegeText(StringBuilder text, string username, string privilegename, bool adminoption, SchemaObjectNameConverter nameConverter)
		{
			appendPrivilegeText(text, username, privilegename, adminoption, nameConverter, true);
		}
		
		/// <summary>
		/// REVOKE takes no admin clause, so the admin flag is passed as false and is ignored on
		/// this path.
		/// </summary>
		private static void appendRemovePrivilegeText(StringBuilder text, string username, string privilegename, SchemaObjectNameConverter nameConverter)
		{
			appendPrivilegeText(text, username, privilegename, false, nameConverter, false);
		}
		
		/// <summary>
		/// Picks one of two output forms. A fixed set of privilege names is handled by a package
		/// call wrapped in BEGIN ... END, and every other name becomes a plain GRANT or REVOKE
		/// statement.
		/// </summary>
		private static void appendPrivilegeText(StringBuilder text, string Username, string PrivilegeName, bool AdminOption, SchemaObjectNameConverter nameConverter, bool grant)
		{
			// The length recorded before any special case lets the end of the method tell whether
			// one of the blocks below wrote anything.
			int historyLength = text.Length;
			string privilege_validate = PrivilegeName;
			
			// Each test compares the original PrivilegeName exactly and the checks are not chained
			// with else, so every name is tested against all blocks, but at most one can match and
			// append.
			if (PrivilegeName.Equals("ADMINISTER RESOURCE MANAGER"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "ADMINISTER_RESOURCE_MANAGER";
				if (grant)
					text.Append(string.Format("BEGIN DBMS_RESOURCE_MANAGER_PRIVS.GRANT_SYSTEM_PRIVILEGE(privilege_name=>'{0}', grantee_name=>'{1}', admin_option=>{2}); END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN DBMS_RESOURCE_MANAGER_PRIVS.REVOKE_SYSTEM_PRIVILEGE(privilege_name=>'{0}', revokee_name=>'{1}'); END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("DEQUEUE ANY QUEUE"))
			{
				privilege_validate = "DEQUEUE_ANY";
				// The queue-privilege blocks end with a COMMIT inside the block, which the
				// resource-manager and rule blocks do not do.
				if (grant)
					text.Append(string.Format("BEGIN DBMS_AQADM.GRANT_SYSTEM_PRIVILEGE(privilege=>'{0}', grantee=>'{1}', admin_option=>{2}); COMMIT; END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN DBMS_AQADM.REVOKE_SYSTEM_PRIVILEGE(privilege=>'{0}', grantee=>'{1}'); COMMIT; END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("ENQUEUE ANY QUEUE"))
			{
				privilege_validate = "ENQUEUE_ANY";
				if (grant)
					text.Append(string.Format("BEGIN DBMS_AQADM.GRANT_SYSTEM_PRIVILEGE(privilege=>'{0}', grantee=>'{1}', admin_option=>{2}); COMMIT; END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN DBMS_AQADM.REVOKE_SYSTEM_PRIVILEGE(privilege=>'{0}', grantee=>'{1}'); COMMIT; END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("MANAGE ANY QUEUE"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "MANAGE_ANY";
				if (grant)
					text.Append(string.Format("BEGIN DBMS_AQADM.GRANT_SYSTEM_PRIVILEGE(privilege=>'{0}', grantee=>'{1}', admin_option=>{2}); COMMIT; END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN DBMS_AQADM.REVOKE_SYSTEM_PRIVILEGE(privilege=>'{0}', grantee=>'{1}'); COMMIT; END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("ALTER ANY EVALUATION CONTEXT"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "SYS.DBMS_RULE_ADM.ALTER_ANY_EVALUATION_CONTEXT";
				// For the rule and evaluation-context privileges, the privilege argument is
				// written without quotes, so PL/SQL reads it as an identifier, while the grantee
				// is quoted as a string literal.
				if (grant)
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.GRANT_SYSTEM_PRIVILEGE(privilege => {0}, GRANTEE => '{1}', GRANT_OPTION => {2}); END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.REVOKE_SYSTEM_PRIVILEGE(privilege => {0}, REVOKEE => '{1}'); END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("CREATE ANY EVALUATION CONTEXT"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "SYS.DBMS_RULE_ADM.CREATE_ANY_EVALUATION_CONTEXT";
				if (grant)
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.GRANT_SYSTEM_PRIVILEGE(privilege => {0}, GRANTEE => '{1}', GRANT_OPTION => {2}); END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.REVOKE_SYSTEM_PRIVILEGE(privilege => {0}, REVOKEE => '{1}'); END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("CREATE EVALUATION CONTEXT"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "SYS.DBMS_RULE_ADM.CREATE_EVALUATION_CONTEXT_OBJ";
				if (grant)
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.GRANT_SYSTEM_PRIVILEGE(privilege => {0}, GRANTEE => '{1}', GRANT_OPTION => {2}); END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.REVOKE_SYSTEM_PRIVILEGE(privilege => {0}, REVOKEE => '{1}'); END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("DROP ANY EVALUATION CONTEXT"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "SYS.DBMS_RULE_ADM.DROP_ANY_EVALUATION_CONTEXT";
				if (grant)
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.GRANT_SYSTEM_PRIVILEGE(privilege => {0}, GRANTEE => '{1}', GRANT_OPTION => {2}); END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.REVOKE_SYSTEM_PRIVILEGE(privilege => {0}, REVOKEE => '{1}'); END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("EXECUTE ANY EVALUATION CONTEXT"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "SYS.DBMS_RULE_ADM.EXECUTE_ANY_EVALUATION_CONTEXT";
				if (grant)
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.GRANT_SYSTEM_PRIVILEGE(privilege => {0}, GRANTEE => '{1}', GRANT_OPTION => {2}); END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.REVOKE_SYSTEM_PRIVILEGE(privilege => {0}, REVOKEE => '{1}'); END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("ALTER ANY RULE"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "SYS.DBMS_RULE_ADM.ALTER_ANY_RULE";
				if (grant)
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.GRANT_SYSTEM_PRIVILEGE(privilege => {0}, GRANTEE => '{1}', GRANT_OPTION => {2}); END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.REVOKE_SYSTEM_PRIVILEGE(privilege => {0}, REVOKEE => '{1}'); END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("ALTER ANY RULE SET"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "SYS.DBMS_RULE_ADM.ALTER_ANY_RULE_SET";
				if (grant)
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.GRANT_SYSTEM_PRIVILEGE(privilege => {0}, GRANTEE => '{1}', GRANT_OPTION => {2}); END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.REVOKE_SYSTEM_PRIVILEGE(privilege => {0}, REVOKEE => '{1}'); END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("CREATE ANY RULE"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "SYS.DBMS_RULE_ADM.CREATE_ANY_RULE";
				if (grant)
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.GRANT_SYSTEM_PRIVILEGE(privilege => {0}, GRANTEE => '{1}', GRANT_OPTION => {2}); END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.REVOKE_SYSTEM_PRIVILEGE(privilege => {0}, REVOKEE => '{1}'); END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("CREATE ANY RULE SET"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "SYS.DBMS_RULE_ADM.CREATE_ANY_RULE_SET";
				if (grant)
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.GRANT_SYSTEM_PRIVILEGE(privilege => {0}, GRANTEE => '{1}', GRANT_OPTION => {2}); END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.REVOKE_SYSTEM_PRIVILEGE(privilege => {0}, REVOKEE => '{1}'); END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("CREATE RULE"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "SYS.DBMS_RULE_ADM.CREATE_RULE_OBJ";
				if (grant)
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.GRANT_SYSTEM_PRIVILEGE(privilege => {0}, GRANTEE => '{1}', GRANT_OPTION => {2}); END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.REVOKE_SYSTEM_PRIVILEGE(privilege => {0}, REVOKEE => '{1}'); END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("CREATE RULE SET"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "SYS.DBMS_RULE_ADM.CREATE_RULE_SET_OBJ";
				if (grant)
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.GRANT_SYSTEM_PRIVILEGE(privilege => {0}, GRANTEE => '{1}', GRANT_OPTION => {2}); END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.REVOKE_SYSTEM_PRIVILEGE(privilege => {0}, REVOKEE => '{1}'); END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("DROP ANY RULE"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "SYS.DBMS_RULE_ADM.DROP_ANY_RULE";
				if (grant)
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.GRANT_SYSTEM_PRIVILEGE(privilege => {0}, GRANTEE => '{1}', GRANT_OPTION => {2}); END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.REVOKE_SYSTEM_PRIVILEGE(privilege => {0}, REVOKEE => '{1}'); END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("DROP ANY RULE SET"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "SYS.DBMS_RULE_ADM.DROP_ANY_RULE_SET";
				if (grant)
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.GRANT_SYSTEM_PRIVILEGE(privilege => {0}, GRANTEE => '{1}', GRANT_OPTION => {2}); END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.REVOKE_SYSTEM_PRIVILEGE(privilege => {0}, REVOKEE => '{1}'); END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("EXECUTE ANY RULE"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "SYS.DBMS_RULE_ADM.EXECUTE_ANY_RULE";
				if (grant)
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.GRANT_SYSTEM_PRIVILEGE(privilege => {0}, GRANTEE => '{1}', GRANT_OPTION => {2}); END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.REVOKE_SYSTEM_PRIVILEGE(privilege => {0}, REVOKEE => '{1}'); END;", privilege_validate, Username));
			}
			
			if (PrivilegeName.Equals("EXECUTE ANY RULE SET"))
			{
				// 不能在一个PL/SQL块里同时调用autonomous procedures
				privilege_validate = "SYS.DBMS_RULE_ADM.EXECUTE_ANY_RULE_SET";
				if (grant)
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.GRANT_SYSTEM_PRIVILEGE(privilege => {0}, GRANTEE => '{1}', GRANT_OPTION => {2}); END;", privilege_validate, Username, AdminOption ? "TRUE" : "FALSE"));
				else
					text.Append(string.Format("BEGIN SYS.DBMS_RULE_ADM.REVOKE_SYSTEM_PRIVILEGE(privilege => {0}, REVOKEE => '{1}'); END;", privilege_validate, Username));
			}
			
			// privilege_validate is overwritten only inside the blocks above, so when nothing was
			// appended the else branch still holds the original name and applies the rename table
			// to it.
			if (historyLength != text.Length)
			{
				// 带BEGIN END的SQL以这种方式结尾
				text.Append(Environment.NewLine).Append("/").Append(Environment.NewLine);
			}
			else // 拼成以分号结尾的SQL
			{
				// 一般的的SQL以下面的方式结尾
				
				/* 10g中"ADMINISTER SECURITY"更名为“ADMINISTER ENCRYPTION”
				 * 11g中"ALTER ANY SECURITY PROFILE", "CREATE ANY SECURITY PROFILE",
				 * "CREATE SECURITY PROFILE", "DROP ANY SECURITY PROFILE"更名为"*ANY ENCRYPTION PROFILE"
				 */
				if (privilege_validate == "ADMINISTER SECURITY") privilege_validate = "ADMINISTER ENCRYPTION";
				else if (privilege_validate == "ALTER ANY SECURITY PROFILE") privilege_validate = "ALTER ANY ENCRYPTION PROFILE";
				else if (privilege_validate == "CREATE ANY SECURITY PROFILE") privilege_validate = "CREATE ANY ENCRYPTION PROFILE";
				else if (privilege_validate == "CREATE SECURITY PROFILE") privilege_validate = "CREATE ENCRYPTION PROFILE";
				else if (privilege_validate == "DROP ANY SECURITY PROFILE") privilege_validate = "DROP ANY ENCRYPTION PROFILE";
				
				// Worked example: CREATE SESSION with AdminOption for user U1 gives GRANT CREATE
				// SESSION TO U1 WITH ADMIN OPTION;. The converter is applied to the privilege name
				// but never to the grantee.
				if (grant)
				{
					string format = AdminOption ? "GRANT {0} TO {1} WITH ADMIN OPTION;" : "GRANT {0} TO {1};";
					text.Append(string.Format(format, nameConverter == null ? privilege_validate : nameConverter.Validate(privilege_validate), Username))
						.Append(Environment.NewLine);
				}
				else
				{
					text.Append(string.Format("REVOKE {0} FROM {1};", nameConverter == null ? privilege_validate : nameConverter.Validate(privilege_validate), Username))
						.Append(Environment.NewLine);
				}
			}
		}
		
		/// <summary>
		/// For object privileges the AdminOption flag maps to WITH GRANT OPTION. A non-empty Column
		/// adds a column list, so SELECT on S.T column C for U1 gives GRANT SELECT (C) ON S.T TO
		/// U1;.
		/// </summary>
		private static void appendObjectPrivilegeText(StringBuilder text, string Username, Privilege privilege, SchemaObjectNameConverter nameConverter)
		{
			if (privilege.Column != null && !privilege.Column.Equals(string.Empty))
			{
				// The column fills placeholder {4}, which is written before {1} and {2} in the
				// template; the argument order must stay as listed below.
				string format = privilege.AdminOption ? "GRANT {0} ({4}) ON {1}.{2} TO {3} WITH GRANT OPTION;" : "GRANT {0} ({4}) ON {1}.{2} TO {3};";
				text.Append(string.Format(format,
				                          privilege.Name,
				                          nameConverter == null ? privilege.ObjectOwner : nameConverter.Validate(privilege.ObjectOwner),
				                          nameConverter == null ? privilege.ObjectName : nameConverter.Validate(privilege.ObjectName),
				                          Username,
				                          nameConverter == null ? privilege.Column : nameConverter.Validate(privilege.Column)));
			}
			else
			{
				string format = privilege.AdminOption ? "GRANT {0} ON {1}.{2} TO {3} WITH GRANT OPTION;" : "GRANT {0} ON {1}.{2} TO {3};";
				text.Append(string.Format(format,
				                          privilege.Name,
				                          nameConverter == null ? privilege.ObjectOwner : nameConverter.Validate(privilege.ObjectOwner),
				                          nameConverter == null ? privilege.ObjectName : nameConverter.Validate(privilege.ObjectName),
				                          Username));
			}
			text.Append(Environment.NewLine);
		}
		
		/// <summary>
		/// The revoke always targets the whole object with no column list, even if the privilege
		/// was granted on a column, so it takes every grant of the privilege on the object and is
		/// written once per object; revoked lists the privileges and objects already revoked.
		/// </summary>
		private static void appendRemovePrivilegeText(StringBuilder text, string Username, Privilege privilege, SchemaObjectNameConverter nameConverter, List<string> revoked)
		{
			// The key is built from the raw, unconverted name, owner and object and leaves out the
			// column, so column grants of one privilege on one object share a single key and a
			// single revoke.
			string key = privilege.Name + " ON " + privilege.ObjectOwner + "." + privilege.ObjectName;
			if (revoked.Contains(key))
				return;
			revoked.Add(key);
			text.Append(string.Format("REVOKE {0} ON {1}.{2} FROM {3};",
			                          privilege.Name,
			                          nameConverter == null ? privilege.ObjectOwner : nameConverter.Validate(privilege.ObjectOwner),
			                          nameConverter == null ? privilege.ObjectName : nameConverter.Validate(privilege.ObjectName),
			                          Username)).Append(Environment.NewLine);
		}
		
		/// <summary>
		/// Tells whether the alter script revokes the privilege on the privilege's object: some
		/// grant of it on the object is dropped or changes its grant option.
		/// </summary>
		private static bool isRevokedOnObject(Privilege privilege, PrivilegeCollection oldPrivileges, PrivilegeCollection newPrivileges)
		{
			// Example: old has UPDATE(A) and UPDATE(B) on S.T, and new keeps only UPDATE(B). The
			// scan finds UPDATE(A) missing from new, so UPDATE(B) is granted again after the
			// whole-object revoke.
			for (int i = 0; i < oldPrivileges.Count; i++)
			{
				Privilege op = oldPrivileges[i];
				// The column is not compared, so every column grant of the same privilege on the
				// same object counts as the same object.
				if (op.Name != privilege.Name || op.ObjectOwner != privilege.ObjectOwner || op.ObjectName != privilege.ObjectName)
					continue;
				int index = newPrivileges.Find(op);
				// These are exactly the two conditions under which AppendAlterObjectPrivilegesText
				// writes a revoke for the old grant.
				if (index == -1 || newPrivileges[index].AdminOption != op.AdminOption)
					return true;
			}
			return false;
		}
	}
}
