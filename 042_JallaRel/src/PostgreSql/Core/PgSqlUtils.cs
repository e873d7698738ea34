using System;
using System.Collections;
using System.ComponentModel;
using JallaRel.Common;

namespace JallaRel.PostgreSql
{
	/// <summary>The reserved words of SQL-92 (the ReservedWords metadata collection).</summary>
	internal static class PgSqlUtils
	{
		public static readonly Hashtable SQL92_KEYWORDSHash = new Hashtable(StringComparer.OrdinalIgnoreCase);

		static PgSqlUtils()
		{
			string words = "ABSOLUTE ACTION ADD ALL ALLOCATE ALTER AND ANY ARE AS ASC ASSERTION AT AUTHORIZATION AVG BEGIN BETWEEN BIT " +
				"BIT_LENGTH BOTH BY CASCADE CASCADED CASE CAST CATALOG CHAR CHARACTER CHAR_LENGTH CHARACTER_LENGTH CHECK CLOSE COALESCE " +
				"COLLATE COLLATION COLUMN COMMIT CONNECT CONNECTION CONSTRAINT CONSTRAINTS CONTINUE CONVERT CORRESPONDING COUNT CREATE " +
				"CROSS CURRENT CURRENT_DATE CURRENT_TIME CURRENT_TIMESTAMP CURRENT_USER CURSOR DATE DAY DEALLOCATE DEC DECIMAL DECLARE " +
				"DEFAULT DEFERRABLE DEFERRED DELETE DESC DESCRIBE DESCRIPTOR DIAGNOSTICS DISCONNECT DISTINCT DOMAIN DOUBLE DROP ELSE END " +
				"END-EXEC ESCAPE EXCEPT EXCEPTION EXEC EXECUTE EXISTS EXTERNAL EXTRACT FALSE FETCH FIRST FLOAT FOR FOREIGN FOUND FROM FULL " +
				"GET GLOBAL GO GOTO GRANT GROUP HAVING HOUR IDENTITY IMMEDIATE IN INDICATOR INITIALLY INNER INPUT INSENSITIVE INSERT INT " +
				"INTEGER INTERSECT INTERVAL INTO IS ISOLATION JOIN KEY LANGUAGE LAST LEADING LEFT LEVEL LIKE LOCAL LOWER MATCH MAX MIN " +
				"MINUTE MODULE MONTH NAMES NATIONAL NATURAL NCHAR NEXT NO NOT NULL NULLIF NUMERIC OCTET_LENGTH OF ON ONLY OPEN OPTION OR " +
				"ORDER OUTER OUTPUT OVERLAPS PAD PARTIAL POSITION PRECISION PREPARE PRESERVE PRIMARY PRIOR PRIVILEGES PROCEDURE PUBLIC " +
				"READ REAL REFERENCES RELATIVE RESTRICT REVOKE RIGHT ROLLBACK ROWS SCHEMA SCROLL SECOND SECTION SELECT SESSION " +
				"SESSION_USER SET SIZE SMALLINT SOME SPACE SQL SQLCODE SQLERROR SQLSTATE SUBSTRING SUM SYSTEM_USER TABLE TEMPORARY THEN " +
				"TIME TIMESTAMP TIMEZONE_HOUR TIMEZONE_MINUTE TO TRAILING TRANSACTION TRANSLATE TRANSLATION TRIM TRUE UNION UNIQUE " +
				"UNKNOWN UPDATE UPPER USAGE USER USING VALUE VALUES VARCHAR VARYING VIEW WHEN WHENEVER WHERE WITH WORK WRITE YEAR ZONE";
			foreach (string word in words.Split(' '))
				SQL92_KEYWORDSHash[word] = word;
		}
	}

	/// <summary>The crypt() password of the oldest servers (before 8.4); this client does not sign in with it.</summary>
	internal static class PgSqlCrypt
	{
		public static string Encrypt(string salt, string password)
		{
			throw new PgSqlException(ErrorMessages.GetString("Auth_Method_NotSupported"));
		}
	}

	/// <summary>
	/// The property descriptor of the connection-string builder's security values: reads and
	/// writes the builder's property; SetIntegratedSecurity marks the integrated-security one.
	/// </summary>
	internal sealed class SecurityPropertyDescriptor : PropertyDescriptor
	{
		private readonly Type componentType;
		private readonly Type propertyType;
		private readonly bool isReadOnly;
		private bool integratedSecurity;

		public SecurityPropertyDescriptor(string name, Type componentType, Type propertyType, bool isReadOnly, Attribute[] attributes)
			: base(name, attributes)
		{
			this.componentType = componentType;
			this.propertyType = propertyType;
			this.isReadOnly = isReadOnly;
		}

		public void SetIntegratedSecurity(bool isIntegratedSecurity)
		{
			integratedSecurity = isIntegratedSecurity;
		}

		public override Type ComponentType { get { return componentType; } }
		public override bool IsReadOnly { get { return isReadOnly; } }
		public override Type PropertyType { get { return propertyType; } }

		public override bool CanResetValue(object component)
		{
			return ((System.Data.Common.DbConnectionStringBuilder)component).ShouldSerialize(DisplayName);
		}

		public override object GetValue(object component)
		{
			return ((System.Data.Common.DbConnectionStringBuilder)component)[DisplayName];
		}

		public override void ResetValue(object component)
		{
			((System.Data.Common.DbConnectionStringBuilder)component).Remove(DisplayName);
		}

		public override void SetValue(object component, object value)
		{
			((System.Data.Common.DbConnectionStringBuilder)component)[DisplayName] = value;
		}

		public override bool ShouldSerializeValue(object component)
		{
			return ((System.Data.Common.DbConnectionStringBuilder)component).ShouldSerialize(DisplayName);
		}
	}
}
