/*
 * Extends Privilege with a default-role flag that the Oracle default-role scripts read, and
 * includes that flag in cloning and equality.
 */
using System;
namespace JallaRel.DbTools.Security.Oracle
{
	public class OracleUserRolePrivilege : Privilege
	{
		public OracleUserRolePrivilege() : this(string.Empty, string.Empty, false)
		{
		}

        /// <summary>
        /// Defaults to true, including for roles built with the parameterless constructor, which
        /// has an empty name and group and no admin option.
        /// </summary>
        private bool _defaultOption = true;
		public OracleUserRolePrivilege(string name, string group, bool adminOption) : base(name, group, adminOption)
		{
		}
		
		#region UserRole1    Properties
		
		public bool DefaultOption
		{
			set { _defaultOption = value; }
			get { return _defaultOption; }
		}
		
		#endregion    Properties		
		
		#region ICloneable Members

		/// <summary>
		/// The copy carries over name, group, admin option, object name, owner and the default
		/// flag.
		/// </summary>
		public override object Clone()
		{
			OracleUserRolePrivilege privilege = new OracleUserRolePrivilege(base.Name, base.Group, base.AdminOption);
			privilege.ObjectName = base.ObjectName;
			privilege.ObjectOwner = base.ObjectOwner;
			privilege.DefaultOption = DefaultOption;
			return privilege;
		}

		#endregion

		/// <summary>
		/// This cast assumes base.Equals returns true only for this type.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals(obj) && (DefaultOption == ((OracleUserRolePrivilege)obj).DefaultOption);
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
