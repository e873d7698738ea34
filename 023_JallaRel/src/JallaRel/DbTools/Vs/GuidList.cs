/*
 * Holds GUIDs for two packages, their command sets and one menu group as static read-only fields.
 * VsMySqlProjectWizard returns the MySQL package id as its OwnerPackage.
 */
using System;

namespace JallaRel.DbTools.Vs
{
	public class GuidList
	{
		public GuidList()
		{
		}

		public static readonly Guid guidDbToolsPkg = new Guid("39E9E59C-8300-4c33-8891-EC7769533530");
		public static readonly Guid guidDbToolsCmdSet = new Guid("C64BC9B6-C3EC-4dfa-81CA-50F88271BB0F");
		public static readonly Guid guidDbToolsMySqlPkg = new Guid("b593d99d-094e-4bfe-be32-a52744872d82");
		public static readonly Guid guidDbToolsMySqlCmdSet = new Guid("2649BC8D-7444-4ba7-A657-CC8CBE183904");
		public static readonly Guid guidDbToolsMySqlMenuGrp = new Guid("9D8E4D7A-0B47-4845-89DB-738222F0A546");
	}
}
